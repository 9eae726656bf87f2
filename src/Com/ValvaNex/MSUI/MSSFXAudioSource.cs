using UnityEngine;

namespace Com.ValvaNex.MSUI
{
    /// <summary>
    /// One AudioSource for the UI's one-shot sounds, created on first use on its own object that
    /// survives scene loads.
    /// </summary>
    public class MSSFXAudioSource : MonoBehaviour
    {
        private static MSSFXAudioSource _instance;
        public static MSSFXAudioSource instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(MSSFXAudioSource).Name + "(singleton)").AddComponent<MSSFXAudioSource>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private AudioSource audioSource;

        private void Awake()
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// A null clip plays nothing, so buttons and popups without a sound can call it too.
        /// </summary>
        public void Play(AudioClip clip, float volume)
        {
            if (clip == null)
                return;

            audioSource.PlayOneShot(clip, volume);
        }
    }
}
