/*
 * Wraps a list of seashell buttons numbered from 1. Clicks report that number through OnSelected,
 * and the number shows as a skin on each shell's Spine skeleton. Single-shell methods take the
 * same 1-based number and map it to index num - 1.
 */
using Com.ValvaNex.Spine4U;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace A01_02_counting {
    public class NumButtonGroup : MonoBehaviour {

    public Action<int> OnSelected;
    public List<Button> buttonList;

    private void Awake()
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            // Each pass copies the number into its own variable, so every listener keeps its own
            // value rather than sharing i.
            int num = i + 1;
            buttonList[i].onClick.AddListener(() => { OnButtonClick(num); });
        }
    }

    private void OnButtonClick(int num)
    {
        // While OnSelected is null, a click reports nothing.
        OnSelected?.Invoke(num);
    }

    public int GetCount()
    {
        return buttonList.Count;
    }

    public void ShowNum(int num)
    {
        // The skin name uses two digits, so button 7 shows "number_07".
        buttonList[num - 1].gameObject.GetSkeletonAnimationInChildren().skeleton.SetSkin(string.Concat("number_", num.ToString("D2")));
    }

    public void ShowNumAll()
    {
        for (int i = 1; i <= buttonList.Count; i++)
        {
            ShowNum(i);
        }
    }

    public void HideNum(int num)
    {
        // Hides the number by playing the numberless idle animation and leaves the skin unchanged.
        buttonList[num - 1].gameObject.GetSkeletonAnimationInChildren().PlayAnimation("seashell_idle_none", true);
    }

    public void HideNumAll()
    {
        for (int i = 1; i <= buttonList.Count; i++)
        {
            HideNum(i);
        }
    }

    public void SetInteractable(bool interactable)
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].interactable = interactable;
        }
    }

    public void PlayAnimation(int num, string name, bool loop = false)
    {
        buttonList[num - 1].gameObject.GetSkeletonAnimationInChildren().PlayAnimation(name, loop);
    }

    public void PlayAnimationAll(string name, bool loop = false)
    {
        for (int i = 0; i < buttonList.Count; i++)
        {
            buttonList[i].gameObject.GetSkeletonAnimationInChildren().PlayAnimation(name, loop);
        }
    }

    /// <summary>
    /// Returns the world positions of buttons 1 to count, whose last entry FishGroup.Move uses as
    /// its target.
    /// </summary>
    public List<Vector2> GetPositon(int count)
    {
        List<Vector2> list = new List<Vector2>();
        for (int i = 0; i < count; i++)
        {
            list.Add(buttonList[i].transform.position);
        }
        return list;
    }
}

}
