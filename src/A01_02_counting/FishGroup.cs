/*
 * Keeps a list of fish objects that quizzes show, animate and move by count, always working on the
 * first n entries. Awake records each fish skeleton's local position. Show restores those
 * positions, because Move tweens the same skeleton transforms away from them.
 */
using Com.ValvaNex.Spine4U;
using DG.Tweening;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


namespace A01_02_counting {
    public class FishGroup : MonoBehaviour {

    public List<GameObject> list;
    public GridLayoutGroup gridLayoutGroup;

    List<Vector2> originPositionList;

    private void Awake()
    {
        originPositionList = new List<Vector2>();
        for (int i = 0; i < list.Count; i++)
        {
            originPositionList.Add(list[i].GetSkeletonAnimationInChildren().transform.localPosition);
        }
    }

    public int GetCount()
    {
        return list.Count;
    }

    public void Show(int count)
    {
        for (int i = 0; i < count; i++)
        {
            list[i].GetSkeletonAnimationInChildren().transform.localPosition = originPositionList[i];
            list[i].SetActive(true);
        }

        // Turning the grid off and on again makes it lay out the newly activated fish.
        gridLayoutGroup.enabled = false;
        gridLayoutGroup.enabled = true;
    }

    public void Hide()
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].SetActive(false);
        }
    }

    public void PlayAnimation(int count, string name, bool loop)
    {
        for (int i = 0; i < count; i++)
        {
            list[i].GetSkeletonAnimationInChildren().PlayAnimation(name, loop);
        }
    }

    public void Move(int count, List<Vector2> positionList, float duration)
    {
        // Every fish moves to the same point, positionList[count - 1], in world space.
        for (int i = 0; i < count; i++)
        {
            list[i].GetSkeletonAnimationInChildren().transform.DOMove(positionList[count - 1], duration);
        }
    }
}
}
