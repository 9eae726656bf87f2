/*
 * Singleton MonoBehaviour that runs the coroutines behind Utillity's static helpers: delayed and
 * next-frame actions, reverse Spine and Animation playback, alternating footstep sounds, per-frame
 * following moves, a timed drag lock, and Spine first-frame setup. The first read of instance
 * creates it on a new GameObject kept across scene loads, so each coroutine started here runs on
 * that object rather than on the caller's.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class UtillitySupport : MonoBehaviour {

    static UtillitySupport _instance;

    public void PlayActionAfterOneFrame(Action action)
    {
        StartCoroutine(PlayActionAfterOneFrame_Coroutine(action));
    }

    IEnumerator PlayActionAfterOneFrame_Coroutine(Action action)
    {
        yield return null;
        action();
    }

    public Coroutine PlayReverseAnimation_Spine(SkeletonGraphic animation, string animationName, bool loop, float frameSpeed, Action completeAction = null)
    {
        return StartCoroutine(PlayReverseAnimation_Spine_Coroutine(animation, animationName, loop, frameSpeed, completeAction));
    }

    IEnumerator PlayReverseAnimation_Spine_Coroutine(SkeletonGraphic animation, string animationName, bool loop, float frameSpeed, Action completeAction = null)
    {
        // Each step moves the track back by frameSpeed/30 seconds and waits that long; frameSpeed
        // 1 gives steps of 1/30 s, so the animation runs backwards at about normal speed.
        float frameWaitTime = frameSpeed / 30;
        var track = animation.AnimationState.SetAnimation(0, animationName, false);
        // A zero timeScale stops Spine from advancing the track, so the loop sets the time by
        // hand; starting one step past the end makes the first decrement land on the duration.
        animation.timeScale = 0;
        track.TrackTime = animation.SkeletonData.FindAnimation(animationName).duration + frameWaitTime;

        WaitForSeconds waitTime = new WaitForSeconds(frameWaitTime);
        while (true)
        {
            track.TrackTime -= frameWaitTime;
            // Once the time drops below zero, looping jumps back to the end; otherwise the loop
            // ends without applying a negative time.
            if (track.TrackTime < 0)
            {
                if (loop)
                {
                    track.TrackTime = animation.SkeletonData.FindAnimation(animationName).duration;
                }
                else
                {
                    break;
                }
            }

            yield return waitTime;
        }

        // Restores normal playback, clears all tracks and removes this coroutine's entry from
        // Utillity before running completeAction.
        animation.timeScale = 1;
        track.TrackTime = 0;
        animation.AnimationState.ClearTracks();
        Utillity.StopReverseAnimation_Spine(animation);
        completeAction?.Invoke();
    }

    public void PlayReverseAnimation_Unity(Animation animation, string clipName, float speed)
    {
        StartCoroutine(PlayReverseAnimation_Unity_Coroutine(animation, clipName, speed));
    }

    IEnumerator PlayReverseAnimation_Unity_Coroutine(Animation animation, string clipName, float speed)
    {
        // With a negative speed, starting at the clip end plays it backwards; the wait uses the
        // absolute speed, so a 2 s clip at speed -0.5 waits 4 s.
        animation[clipName].speed = speed;
        animation[clipName].time = animation[clipName].length;
        animation.Play(clipName);
        yield return new WaitForSeconds(animation[clipName].length / Mathf.Abs(speed));
        // Leaves the clip at speed 1 and time 0 before stopping.
        animation[clipName].speed = 1;
        animation[clipName].time = 0;
        animation.Stop();
    }

    public void PlayFootStepSound(SoundManager soundManager, int[] soundNumberArray, float delay, int repeatCount)
    {
        StartCoroutine(PlayFootStepSound_Coroutine(soundManager, soundNumberArray, delay, repeatCount));
    }

    IEnumerator PlayFootStepSound_Coroutine(SoundManager soundManager, int[] soundNumberArray, float delay, int repeatCount)
    {
        WaitForSeconds waitTime = new WaitForSeconds(delay);
        for (int i = 0; i < repeatCount; i++)
        {
            // Plays the first entry, then swaps the first two, so sounds alternate, and the
            // caller's array is changed in place: {3, 4} with repeatCount 3 plays 3, 4, 3 and
            // leaves {4, 3}. Needs at least two entries; a wait follows even the last sound.
            soundManager.PlayFXSound(soundNumberArray[0]);
            var temp = soundNumberArray[0];
            soundNumberArray[0] = soundNumberArray[1];
            soundNumberArray[1] = temp;
            yield return waitTime;
        }
    }

    public void ExecuteActionWithDelay(float frontDelay, Action action)
    {
        StartCoroutine(ExecuteActionWithDelay_Coroutine(frontDelay, action));
    }

    private IEnumerator ExecuteActionWithDelay_Coroutine(float frontDelay, Action action)
    {
        yield return new WaitForSeconds(frontDelay);
        action();
    }

    public void MoveLocalTransform(Transform tr, Transform followTr, float time)
    {
        StartCoroutine(MoveLocalTransform_Coroutine(tr, followTr, time));
    }

    private IEnumerator MoveLocalTransform_Coroutine(Transform tr, Transform followTr, float time)
    {
        float nowMoveTime = 0f;
        while (nowMoveTime < 1)
        {
            // Progress grows by deltaTime/time each frame, but each Lerp starts from the current
            // position, so the move starts fast and slows; once progress reaches 1, the clamped
            // Lerp lands on followTr, which is read every frame and may itself be moving.
            nowMoveTime += Time.deltaTime / time;
            tr.localPosition = Vector3.Lerp(tr.localPosition, followTr.localPosition, nowMoveTime);
            yield return null;
        }
    }

    public static UtillitySupport instance
    {
        get
        {
            // Unity's null check is also true after the object is destroyed, so a fresh one is
            // created then.
            if (_instance == null)
            {
                UtillitySupportInit();
            }
            return _instance;
        }
    }

    static void UtillitySupportInit()
    {
        var go = new GameObject();
        go.name = "UtilltySupport";
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<UtillitySupport>();
    }
    #region  COMMON
    /// <summary>
    /// 마우스 클릭 Unlock
    /// </summary>
    public void BackMovePause(float fTime)
    {
        StartCoroutine(BackMovePause_co(fTime));
    }
    IEnumerator BackMovePause_co(float fTime)
    {
        // Locks each DragObject in the list, waits fTime, then reads the list again to unlock.
        for (int a = 0; a < Utillity.m_pDragObjectList.Count; a++)
        {
            DragObject pDrag;
            pDrag = Utillity.m_pDragObjectList[a].GetComponent<DragObject>();
            if (pDrag != null) { pDrag.m_bEnable = false; }
        }

        yield return new WaitForSeconds(fTime);
        for (int a = 0; a < Utillity.m_pDragObjectList.Count; a++)
        {
            DragObject pDrag;
            pDrag = Utillity.m_pDragObjectList[a].GetComponent<DragObject>();
            if (pDrag != null) { pDrag.m_bEnable = true; }
        }
    }
    #endregion
    public void SpineAniFirstFrame(SkeletonAnimation pSkeletonGraphic, string AniName, bool bLoop = false, bool bActive = false)
    {
        StartCoroutine(SpineAniFirstFrame_co(pSkeletonGraphic, AniName, bLoop, bActive));
    }
    IEnumerator SpineAniFirstFrame_co(SkeletonAnimation pSkeletonGraphic, string AniName, bool bLoop, bool bActive = false)
    {
        // Saves timeScale and scale, shows the object at zero scale, starts the animation and
        // waits one frame so its first pose is applied while hidden; then restores scale and
        // timeScale and sets the object active or not per bActive.
        var fTimeScale = pSkeletonGraphic.timeScale;
        pSkeletonGraphic.timeScale = 0.1f;
        pSkeletonGraphic.enabled = true;
        pSkeletonGraphic.gameObject.SetActive(true);
        var pScale = pSkeletonGraphic.transform.localScale;
        pSkeletonGraphic.AnimationState.ClearTrack(0);
        pSkeletonGraphic.transform.localScale = Vector3.zero;
        pSkeletonGraphic.AnimationState.SetAnimation(0, AniName, bLoop);
        yield return null;
        pSkeletonGraphic.transform.localScale = pScale;
        pSkeletonGraphic.timeScale = fTimeScale;
        pSkeletonGraphic.gameObject.SetActive(bActive);
    }
    public void SpineAniFirstFrame(SkeletonGraphic pSkeletonGraphic, string AniName, bool bLoop = false, bool bActive = false)
    {
        StartCoroutine(SpineAniFirstFrame_co(pSkeletonGraphic, AniName, bLoop, bActive));
    }
    IEnumerator SpineAniFirstFrame_co(SkeletonGraphic pSkeletonGraphic, string AniName, bool bLoop, bool bActive = false)
    {
        // Same steps as the SkeletonAnimation version above.
        var fTimeScale = pSkeletonGraphic.timeScale;
        pSkeletonGraphic.timeScale = 0.1f;
        pSkeletonGraphic.enabled = true;
        pSkeletonGraphic.gameObject.SetActive(true);
        var pScale = pSkeletonGraphic.transform.localScale;
        pSkeletonGraphic.AnimationState.ClearTrack(0);
        pSkeletonGraphic.transform.localScale = Vector3.zero;
        pSkeletonGraphic.AnimationState.SetAnimation(0, AniName, bLoop);
        yield return null;
        pSkeletonGraphic.transform.localScale = pScale;
        pSkeletonGraphic.timeScale = fTimeScale;
        pSkeletonGraphic.gameObject.SetActive(bActive);
    }

}
