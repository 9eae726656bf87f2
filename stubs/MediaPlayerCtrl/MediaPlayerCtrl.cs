// Stand-in for the Easy Movie Texture video player component (MediaPlayerCtrl). There is no video:
// the player keeps a length and a play position. The first Play shows the first frame on the next
// frame (OnVideoFirstFrameReady); after the video's length of playing, OnEnd. It prints when the
// video starts and when it ends.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoFirstFrameReady();
    public delegate void VideoEnd();

    public VideoFirstFrameReady OnVideoFirstFrameReady;
    public VideoEnd OnEnd;

    /// <summary>The video's length in seconds.</summary>
    public float length = 3f;

    [NonSerialized] bool playing, firstFrameShown;
    [NonSerialized] float position;

    /// <summary>Starts or resumes the video; a finished one starts again. Play while playing changes nothing.</summary>
    public void Play()
    {
        if (playing) return;
        if (position >= length) position = 0;
        playing = true;
        Debug.Log("[video] play");
    }

    void Update()
    {
        if (!playing) return;
        if (!firstFrameShown)
        {
            firstFrameShown = true;
            if (OnVideoFirstFrameReady != null) OnVideoFirstFrameReady();
            return;
        }
        position += Time.deltaTime;
        if (position < length) return;
        playing = false;
        Debug.Log("[video] end");
        if (OnEnd != null) OnEnd();
    }
}
