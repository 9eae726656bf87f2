/*
 * Plays a splash video through MediaPlayerCtrl and calls onFinished when it ends. Excute waits a
 * second and starts playback with a first-frame handler. When the first frame is ready, that
 * handler registers the end handler and calls Play again, so onFinished is tied to the end of
 * playback.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Com.ValvaNex.Kidmath.Splash
{
    public class VideoSplash : MonoBehaviour
    {
        public Action onFinished;

        [SerializeField]
        private MediaPlayerCtrl videoPlayer;

        private IEnumerator IExcute()
        {
            yield return new WaitForSeconds(1);

            videoPlayer.OnVideoFirstFrameReady = OnVideoReady;
            videoPlayer.Play();
        }

        private void OnVideoReady()
        {
            videoPlayer.OnEnd = OnVideoEnd;
            videoPlayer.Play();
        }

        private void OnVideoEnd()
        {
            if (onFinished != null)
                onFinished();
        }

        public void Excute()
        {
            StartCoroutine(IExcute());
        }
    }
}
