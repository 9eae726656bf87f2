using UnityEngine;

namespace Example
{
    /// <summary>The spoken numbers: m_pAudio[n - 1] counts "n" (type 0), m_pAudio[10 + n - 1] says the total n (type 1).</summary>
    public static class VoiceSoundManagerPrefab
    {
        [Prefab("VoiceSoundManager")]
        static GameObject VoiceSoundManager()
        {
            var go = Build.Object("VoiceSoundManager");
            var voice = go.Add<global::VoiceSoundManager>();
            voice.m_pAudioSource = go.Add<AudioSource>();
            voice.m_pAudioSource.playOnAwake = false;
            voice.m_pAudio = new AudioClip[20];
            for (int i = 0; i < 10; i++)
            {
                voice.m_pAudio[i] = Build.Clip("count_" + (i + 1));
                voice.m_pAudio[10 + i] = Build.Clip("total_" + (i + 1));
            }
            return go;
        }
    }
}
