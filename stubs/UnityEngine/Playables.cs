// Stand-in for the UnityEngine.Playables namespace: A03_02_shape has `using UnityEngine.Playables;`
// but calls nothing from it, so one declaration lets the using resolve.
namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
}
