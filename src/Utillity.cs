/*
 * Static helpers for UI and animation: Transform, graphic and list extensions, DOTween shakes and
 * wrong-answer feedback, Spine first-frame and reverse playback, and a chained movement along
 * points. Timed work is forwarded to the UtillitySupport singleton, which owns the coroutines.
 * Shared state sits in static fields: the drag list that UtillitySupport.BackMovePause toggles,
 * the running shake sequences, the running reverse Spine coroutines, and a pool of helper
 * Transforms that MoveLocalBezierCurve borrows and frees after its move time.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public static class Utillity
{
    public delegate void EventDelegate(Transform Tr);
    public static DragObject m_pDragObject;
    /// <summary>
    /// Read by UtillitySupport.BackMovePause to lock and unlock dragging.
    /// </summary>
    public static List<DragObject> m_pDragObjectList = new List<DragObject>();
    public static Color offColor = new Color(1f, 1f, 1f, 0f);
    public static Color onColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// 하위객체 호출 이벤트
    /// </summary>
    public static void ChildAction(this Transform Tr, EventDelegate pEvent)
    {
        // Direct children only, in sibling order.
        for (int a = 0; a < Tr.childCount; a++)
        {
            pEvent(Tr.GetChild(a));
        }
    }

    public static void BackMovePause(float fTime)
    {
        UtillitySupport.instance.BackMovePause(fTime);
    }

    /// <summary>
    /// 마우스 클릭시 이미지 범위 체크
    /// </summary>
    public static bool CheckImagePos(Vector3 pPos, RectTransform pRectTransform)
    {
        Vector3 pPoint;
        // Puts the point in the parent's space, where localPosition is measured; with no parent
        // the point is used as is.
        if (pRectTransform.parent != null)
            pPoint = pRectTransform.parent.InverseTransformPoint(pPos);
        else
            pPoint = pPos;

        // Treats localPosition as the centre and sizeDelta as the full size, with open ranges:
        // localPosition (100, 0) and sizeDelta (50, 20) accept x strictly between 75 and 125 and y
        // strictly between -10 and 10.
        var startX = pRectTransform.localPosition.x - pRectTransform.sizeDelta.x * 0.5f;
        var endX = pRectTransform.localPosition.x + pRectTransform.sizeDelta.x * 0.5f;
        var startY = pRectTransform.localPosition.y - pRectTransform.sizeDelta.y * 0.5f;
        var endY = pRectTransform.localPosition.y + pRectTransform.sizeDelta.y * 0.5f;

        if (pPoint.x > startX && pPoint.x < endX && pPoint.y > startY && pPoint.y < endY)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 배열요소 돌리기
    /// </summary>
    public static void ShuffleNumber<T>(this List<T> pList)
    {
        for (int a = 0; a < pList.Count; a++)
        {
            T temp = pList[a];
            // The int overload of Range excludes the upper bound, so any index, a itself included,
            // can be picked.
            int randomIndex = Random.Range(0, pList.Count);
            pList[a] = pList[randomIndex];
            pList[randomIndex] = temp;
        }
    }

    /// <summary>
    /// SpineGraphic usually ignores SetActive(false), thus using this.
    /// </summary>
    public static void SpineAniFirstFrame(SkeletonGraphic pSkeletonGraphic, bool bActive, string AniName = "", bool bLoop = false)
    {
        // With no name, reuses track 0's animation and loop flag, or, if that track is empty, the
        // skeleton's first animation without looping.
        if (AniName == string.Empty)
        {
            var track = pSkeletonGraphic.AnimationState.GetCurrent(0);
            if (track != null)
            {
                AniName = track.Animation.Name;
                bLoop = track.Loop;
            }
            else
            {
                AniName = pSkeletonGraphic.SkeletonData.Animations.Items[0].name;
                bLoop = false;
            }
        }

        UtillitySupport.instance.SpineAniFirstFrame(pSkeletonGraphic, AniName, bLoop, bActive);

    }

    public static void SpineAniFirstFrame(SkeletonAnimation pSkeletonGraphic, bool bActive, string AniName = "", bool bLoop = false)
    {
        if (AniName == string.Empty)
        {
            var track = pSkeletonGraphic.AnimationState.GetCurrent(0);
            if (track != null)
            {
                AniName = track.Animation.Name;
                bLoop = track.Loop;
            }
            else
            {
                AniName = pSkeletonGraphic.skeleton.Data.Animations.Items[0].name;
                bLoop = false;
            }
        }

        UtillitySupport.instance.SpineAniFirstFrame(pSkeletonGraphic, AniName, bLoop, bActive);

    }

    /// <summary>
    /// 투명도 변화
    /// </summary>
    public static void SetAlpha(this MaskableGraphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    #region 흔들기
    /// <summary>
    /// One running shake per Transform, removed only by StopShake; StartShake on a Transform
    /// already listed does nothing.
    /// </summary>
    private static Dictionary<Transform, Sequence> _shakeSequences = new Dictionary<Transform, Sequence>();

    public static void StartShake(this Transform trans)
    {
        if (!_shakeSequences.ContainsKey(trans))
        {
            // Tilts to -10, 0, +10 and 0 degrees, 0.5 s each, so one cycle is 2 s, repeated
            // forever by SetLoops(-1).
            var sequence = DOTween.Sequence();
            sequence.Append(trans.DOLocalRotate(new Vector3(0, 0, -10), 0.5f).SetEase(Ease.InOutSine));
            sequence.Append(trans.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.InOutSine));
            sequence.Append(trans.DOLocalRotate(new Vector3(0, 0, 10), 0.5f).SetEase(Ease.InOutSine));
            sequence.Append(trans.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.InOutSine));
            sequence.SetLoops(-1);
            _shakeSequences.Add(trans, sequence);
        }
    }

    public static void StopShake(this Transform trans)
    {
        if (_shakeSequences.ContainsKey(trans))
        {
            if (_shakeSequences[trans].IsActive())
            {
                // Kill(false) stops without jumping to the end; rotation is then set to zero, not
                // to its value before the shake.
                _shakeSequences[trans].Kill(false);
            }

            _shakeSequences.Remove(trans);
            trans.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }
    #endregion

    #region 틀렸을 때 흔들기
    /// <summary>
    /// Fades to changeColor while scaling up, shakes sideways around the starting x, then fades
    /// back to the colours saved at call time while scaling down, and only then calls action.
    /// </summary>
    public static float PlayWrongAnimation_1(MaskableGraphic[] colorChangeImages, Transform moveTrans, Color changeColor, Action action = null)
    {
        List<Color> preColorList = new List<Color>();
        for (int i = 0; i < colorChangeImages.Length; i++)
        {
            preColorList.Add(colorChangeImages[i].color);
            colorChangeImages[i].DOColor(changeColor, 0.4f);
        }

        float preLocalX = moveTrans.localPosition.x;
        moveTrans.DOScale(1.2f, 0.4f).OnComplete(() =>
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(moveTrans.DOLocalMoveX(preLocalX + 20, 0.1f));
            sequence.Append(moveTrans.DOLocalMoveX(preLocalX - 20, 0.2f));
            sequence.Append(moveTrans.DOLocalMoveX(preLocalX + 20, 0.2f));
            sequence.Append(moveTrans.DOLocalMoveX(preLocalX, 0.1f));
            sequence.AppendCallback(() =>
            {
                for (int i = 0; i < preColorList.Count; i++)
                {
                    colorChangeImages[i].DOColor(preColorList[i], 0.4f);
                }

                moveTrans.DOScale(1f, 0.4f).OnComplete(() =>
                {
                    action?.Invoke();
                });
            });
        });

        // 0.4 up + 0.6 shake + 0.4 restore = 1.4 s, the length of the chain above, returned so
        // callers can wait without a callback.
        float sumTime = 0.4f + 0.1f + 0.2f + 0.2f + 0.1f + 0.4f;
        return sumTime;
    }
    #endregion

    #region 유틸리티 서포트 매니저

    public static void ExecuteActionAfterOneFrame(Action action)
    {
        UtillitySupport.instance.PlayActionAfterOneFrame(action);
    }

    /// <summary>
    /// Maps each SkeletonGraphic to its reverse-play coroutine so a new play or a stop can end it.
    /// </summary>
    private static Dictionary<SkeletonGraphic, Coroutine> _reverseAnimations = new Dictionary<SkeletonGraphic, Coroutine>();
    public static void PlayReverseAnimation_Spine(SkeletonGraphic animation, string animationName, bool loop, float frameSpeed, Action completeAction = null)
    {
        //기존 플레이하고 있던 코루틴이 있다면 중지
        StopReverseAnimation_Spine(animation);

        // The coroutine's first step sets the track time to the duration, which is not negative,
        // so it yields before its cleanup runs and the entry below exists by then; Add cannot
        // collide because the stop above removed any older entry.
        Coroutine reverseAnim = UtillitySupport.instance.PlayReverseAnimation_Spine(animation, animationName, loop, frameSpeed, completeAction);
        _reverseAnimations.Add(animation, reverseAnim);
    }

    public static void StopReverseAnimation_Spine(SkeletonGraphic animation)
    {
        // An animation not started here is left untouched, timeScale included.
        if (_reverseAnimations.ContainsKey(animation))
        {
            UtillitySupport.instance.StopCoroutine(_reverseAnimations[animation]);
            _reverseAnimations.Remove(animation);
            // The reverse play froze the skeleton's own playback; a stop gives it back.
            animation.timeScale = 1;
        }
    }

    public static void PlayReverseAnimation_Unity(Animation animation, string clipName, float speed)
    {
        UtillitySupport.instance.PlayReverseAnimation_Unity(animation, clipName, speed);
    }


    public static void PlayFootStepSound(SoundManager soundManager, int[] soundNumberArray, float delay, int repeatCount)
    {
        UtillitySupport.instance.PlayFootStepSound(soundManager, soundNumberArray, delay, repeatCount);
    }

    public static void ExecuteActionWithDelay(float frontDelay, Action action)
    {
        UtillitySupport.instance.ExecuteActionWithDelay(frontDelay, action);
    }

    #endregion

    #region Transform 관련

    /// <summary>
    /// A null axis keeps its current world value; ChangePosition(y: 0) changes only y.
    /// </summary>
    public static void ChangePosition(this Transform trans, float? x = null, float? y = null, float? z = null)
    {
        var pos = trans.position;
        pos.x = x != null ? x.Value : pos.x;
        pos.y = y != null ? y.Value : pos.y;
        pos.z = z != null ? z.Value : pos.z;
        trans.position = pos;
    }

    public static void ChangeLocalPosition(this Transform trans, float? x = null, float? y = null, float? z = null)
    {
        var pos = trans.localPosition;
        pos.x = x != null ? x.Value : pos.x;
        pos.y = y != null ? y.Value : pos.y;
        pos.z = z != null ? z.Value : pos.z;
        trans.localPosition = pos;
    }

    private static Dictionary<Transform, bool> _usableTransforms = new Dictionary<Transform, bool>();
    /// <summary>
    /// Chains linear moves: the start and the benchmarks become fixed pooled points, and each level
    /// then has one mover fewer, mover i going from point i toward point i+1 of the level before;
    /// the last mover is trans itself. Two benchmarks give three fixed points, two pooled movers,
    /// then trans following the first mover toward the second. The curve's shape comes from this
    /// chaining plus MoveLocalTransform's per-frame lerp.
    /// </summary>
    public static void MoveLocalBezierCurve(Transform trans, float time, params Vector3[] benchmarks)
    {
        int curveCount = benchmarks.Length;
        Transform[] linkTrs = GetMovableTransform(curveCount + 1);
        linkTrs[0].localPosition = trans.localPosition;
        for (int i = 0; i < benchmarks.Length; i++)
        {
            linkTrs[i + 1].localPosition = benchmarks[i];
        }

        // The start points stay in use, so that no pass below gets them, until the move ends.
        for (int i = 0; i < linkTrs.Length; i++)
        {
            Transform linkTr = linkTrs[i];
            _usableTransforms[linkTr] = false;
            ExecuteActionWithDelay(time, () => _usableTransforms[linkTr] = true);
        }

        // With no benchmarks this loop is skipped and trans does not move.
        while (curveCount != 0)
        {
            Transform[] newMovableTransforms = null;
            if (curveCount == 1)
            {
                newMovableTransforms = new Transform[] { trans };
            }
            else
            {
                newMovableTransforms = GetMovableTransform(curveCount);
            }

            for (int i = 0; i < newMovableTransforms.Length; i++)
            {
                Transform nowTr = newMovableTransforms[i];
                nowTr.localPosition = linkTrs[i].localPosition;
                UtillitySupport.instance.MoveLocalTransform(nowTr, linkTrs[i + 1], time);

                // trans never enters the pool; pooled movers stay held until their delayed
                // callback.
                if (nowTr != trans) _usableTransforms[nowTr] = false;
                ExecuteActionWithDelay(time, () =>
                {
                    // Purges destroyed entries first; trans has no entry, so only pooled movers
                    // are freed.
                    ClearDictionary(_usableTransforms);
                    if (_usableTransforms.ContainsKey(nowTr))
                    {
                        _usableTransforms[nowTr] = true;
                    }
                });
            }

            curveCount--;
            linkTrs = newMovableTransforms;
        }
    }

    /// <summary>
    /// Reuses free pooled Transforms and creates new empty GameObjects only when there are not
    /// enough. Returns exactly count.
    /// </summary>
    private static Transform[] GetMovableTransform(int count)
    {
        List<Transform> transforms = new List<Transform>();
        ClearDictionary(_usableTransforms);
        foreach (Transform key in _usableTransforms.Keys)
        {
            if (_usableTransforms[key] && transforms.Count < count)
            {
                transforms.Add(key);
            }
        }

        while (transforms.Count < count)
        {
            // A new GameObject has no parent, so its local position is its world position; it is
            // registered as free and the caller marks it in use.
            Transform newTr = new GameObject().GetComponent<Transform>();
            transforms.Add(newTr);
            _usableTransforms.Add(newTr, true);
        }

        return transforms.ToArray();
    }

    /// <summary>
    /// Keys are gathered first and removed afterwards, since changing a Dictionary while
    /// enumerating Keys throws; the == null test is Unity's, which is true for destroyed objects.
    /// </summary>
    private static void ClearDictionary<TKey, TValue>(Dictionary<TKey, TValue> dictionary) where TKey : UnityEngine.Object
    {
        List<TKey> keyList = new List<TKey>();
        foreach (TKey key in dictionary.Keys)
        {
            if (key == null)
            {
                keyList.Add(key);
            }
        }

        for (int i = 0; i < keyList.Count; i++)
        {
            dictionary.Remove(keyList[i]);
        }
    }
    #endregion
}
