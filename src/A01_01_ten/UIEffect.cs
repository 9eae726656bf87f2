/*
 * Plays the feedback for each hit. A number pops up at the whale and flies to the round's number
 * image. A counting image drops into the next slot and lights it, then tells A01_01_ten to finish
 * the round or re-arm the weapon. m_pA01_01_ten must be set before any of this runs; A01_01_ten
 * sets it in its Start.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace A01_01_ten
{
  public class UIEffect : MonoBehaviour
  {
    [SerializeField]
    private float _delay;
    [SerializeField]
    private float _countAniSpeed = 1f;
    [SerializeField]
    private UnityEngine.UI.Image[] _targets;
    [SerializeField]
    private UnityEngine.UI.Image[] _countAniImgs;
    [SerializeField]
    private UnityEngine.Animation[] _lightEffects;
    [SerializeField]
    private ParticleSystem[] _particles;
    [SerializeField]
    private AudioSource _audio;
    [SerializeField]
    private AudioClip _getSound;
    [SerializeField]
    private SkeletonAnimation _numberEffect;
    public A01_01_ten m_pA01_01_ten;
    /// <summary>
    /// Makes every slot transparent white, so a new round starts with no filled slots.
    /// </summary>
    public void ResetWhaleUI()
    {
      for (int i = 0; i < _targets.Length; i++)
      {
        _targets[i].color = new Color(1f, 1f, 1f, 0f);
      }
    }

    public void PlayNumberAnimation(int number, Vector3 startPosition, Vector3 targetPosition)
    {
      _numberEffect.gameObject.SetActive(true);
      // Both points take the effect's own z, so the move happens only in x and y.
      targetPosition.z = _numberEffect.transform.position.z;
      startPosition.z = _numberEffect.transform.position.z;
      _numberEffect.transform.position = startPosition;
      _numberEffect.transform.localScale = new Vector3(1f, 1f, 1f);
      _numberEffect.transform.Find("Text").GetComponent<Text>().text = number.ToString();
      _numberEffect.transform.Find("Text").localScale = Vector3.zero;
      _numberEffect.transform.Find("Text").DOScale(1, 0.5f);
      // Once the idle animation completes, the number flies to the target in 0.7 s. The sprite is
      // chosen from the hit count at landing, so a count of 3 uses _numberSprites[2].
      _numberEffect.state.SetAnimation(0, "idle", false).Complete += (track) =>
     {
       _numberEffect.transform.DOMove(targetPosition, 0.7f).OnComplete(() =>
        {
          m_pA01_01_ten._numberImg.sprite = m_pA01_01_ten._numberSprites[m_pA01_01_ten._huntingCount - 1];
          _numberEffect.gameObject.SetActive(false);
        });
       _numberEffect.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 1f);
     };
    }

    public void PlayCountingAnimation(int number)
    {
      StartCoroutine(CountingAnimation(number, _delay));
    }

    /// <summary>
    /// Waits delay seconds and then takes the first inactive counting image; if none is free, the
    /// coroutine ends here.
    /// </summary>
    public IEnumerator CountingAnimation(int count, float delay)
    {
      yield return new WaitForSeconds(delay);
      Vector3 position = _targets[count].transform.position;
      position.y += 0.1f;
      Image nowCountImage = null;
      for (int i = 0; i < _countAniImgs.Length; i++)
      {
        if (!_countAniImgs[i].gameObject.activeSelf)
        {
          nowCountImage = _countAniImgs[i];
          nowCountImage.gameObject.SetActive(true);
          // The image starts 1.1 units above the slot: 0.1 was added to position, plus this offset
          // of 1.
          nowCountImage.transform.position = position + new Vector3(0, 1, 0);
          break;
        }
      }
      if (nowCountImage == null)
      {
        yield break;
      }
      Color color = nowCountImage.color;
      // The loop ends once the image is within 0.05 of the slot.
      while (position.y - _targets[count].transform.position.y > 0.05f)
      {
        position = nowCountImage.transform.position;
        // Each step covers a deltaTime*_countAniSpeed share of the remaining height, so the image
        // slows as it nears the slot.
        nowCountImage.transform.position = new Vector3(position.x, Mathf.Lerp(position.y, _targets[count].transform.position.y, Time.deltaTime * _countAniSpeed), position.z);
        color = nowCountImage.color;
        // Alpha eases toward 255 by a deltaTime/40 share; starting from 0 with a 0.02 s frame, one
        // step raises it by about 0.13.
        color.a = Mathf.Lerp(color.a, 255, Time.deltaTime / 40f);
        nowCountImage.color = color;
        yield return new WaitForSeconds(0.02f);
      }
      _audio.PlayOneShot(_getSound);
      // The first idle light effect and the first idle particle system play at the arrival point;
      // if all of one kind are busy, that kind is skipped.
      for (int i = 0; i < _lightEffects.Length; i++)
      {
        if (!_lightEffects[i].isPlaying)
        {
          _lightEffects[i].transform.position = position;
          _lightEffects[i].Play();
          break;
        }
      }
      for (int i = 0; i < _particles.Length; i++)
      {
        if (!_particles[i].isPlaying)
        {
          _particles[i].transform.position = position;
          _particles[i].Play();
          break;
        }
      }
      _targets[count].color = new Color(1f, 1f, 1f, 1f);
      nowCountImage.gameObject.SetActive(false);
      // After a 0.8 s pause, completion is checked, and the weapon is re-armed if whales remain.
      yield return new WaitForSeconds(0.8f);
      if (!m_pA01_01_ten.CheckComplete())
      {
        m_pA01_01_ten.CountFXEnd();
      }
    }
  }
}
