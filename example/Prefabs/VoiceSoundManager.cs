using System.Linq;
using UnityEngine;

namespace Example
{
    /// <summary>The counting voice: m_pAudio[n - 1] says "n" while counting (type 0), m_pAudio[10 + n - 1] says the total n (type 1).</summary>
    public static class VoiceSoundManagerPrefab
    {
        [Prefab("VoiceSoundManager")]
        static GameObject VoiceSoundManager()
        {
            var go = Build.Object("VoiceSoundManager");
            go.Add<AudioSource>().playOnAwake = false;
            go.Add<VoiceSoundManager>().m_pAudio = Enumerable.Range(1, 10).Select(n => Build.Clip("count_" + n))
                .Concat(Enumerable.Range(1, 10).Select(n => Build.Clip("total_" + n))).ToArray();
            return go;
        }
    }
}
