/*
 * Persistent sound-effect player: the first read of instance loads the VoiceSoundManager prefab
 * from Resources and keeps it across scenes, and PlayFXSound plays one clip from m_pAudio by
 * number.
 */
using UnityEngine;

public class VoiceSoundManager : MonoBehaviour
{
    public AudioSource m_pAudioSource;
    public AudioClip[] m_pAudio;
    public GameObject m_pVoiceSoundManager;
    #region 인스턴스 만들기
    static VoiceSoundManager _instance;
    public static VoiceSoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                VoiceSoundManagerInit();
            }
            return _instance;
        }
    }

    static void VoiceSoundManagerInit()
    {
        var pVoiceSoundManager = (GameObject)GameObject.Instantiate(Resources.Load("VoiceSoundManager"));
        pVoiceSoundManager.name = "VoiceSoundManager";
        GameObject.DontDestroyOnLoad(pVoiceSoundManager);
        _instance = pVoiceSoundManager.GetComponent<VoiceSoundManager>();
    }
    #endregion
    public void Set()
    {
    }

    public void PlayFXSound(int iNum, int iType = 0)
    {
        if (m_pAudioSource == null)
        {
            m_pAudioSource = _instance.GetComponent<AudioSource>();
        }

        int add = 0;
        if (iType == 1)
        {
            add += 10;
        }
        else if (iType == 2)
        {
            add += 30;
        }
        // iNum is 1-based and iType shifts the bank: 1 adds 10, 2 adds 30, and any other value
        // adds nothing, so iNum 3 with iType 1 plays index 12. Indexes out of range return without
        // playing.
        int id = iNum - 1 + add;
        if (id < 0)
        {
            return;
        }
        if (id >= m_pAudio.Length)
        {
            return;
        }

        m_pAudioSource.PlayOneShot(m_pAudio[id]);

    }
}
