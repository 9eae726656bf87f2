/*
 * Boot scene: in Awake it runs a zero-duration DOTween move on a helper transform, and after one
 * frame it reads MSSFXAudioSource.instance and asks SceneManager.instance to load nextScene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Com.ValvaNex.Kidmath.Main;
using Com.ValvaNex.MSUI;

namespace Com.ValvaNex.Kidmath.SceneController
{
    public class SceneInit : MonoBehaviour
    {
        [SerializeField] string nextScene;
        [SerializeField] Transform dotweenInitHelper;

        void Awake()
        {
            dotweenInitHelper.DOMove(Vector2.zero, 0);
        }
        IEnumerator Start()
        {
            yield return null;
            var msSFXAudioSource = MSSFXAudioSource.instance;
            SceneManager.instance.LoadScene(nextScene);
        }
    }
}
