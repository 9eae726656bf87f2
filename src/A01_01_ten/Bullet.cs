/*
 * Moves a single bullet in a straight line from the weapon to an aim point and resolves a hit
 * there if a whale target was set. Fire starts a flight, and Update advances it each frame. On
 * arrival Update hides the sprite and raises OnEnd. Only when there is a target does it also raise
 * OnHit, play a free hit effect and remove the whale after a short delay.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace A01_01_ten
{
  public class Bullet : MonoBehaviour
  {
    [SerializeField]
    private UnityEngine.UI.Image _bulletImage;
    [SerializeField]
    private SkeletonAnimation[] _hitEffects;

    [SerializeField]
    private float _speed = 2f;

    [SerializeField]
    private float _deleteDelay = 0.2f;

    [SerializeField]
    private AudioSource _audio;
    [SerializeField]
    private AudioClip _hitSound;

    public Action OnEnd;
    public Action<Vector3> OnHit;

    private float _nowDistance;
    private float _endDIstance;
    private bool _isFire;
    private Vector3 _firstPosition = Vector3.zero;

    public GameObject target { get; set; }
    void Update()
    {
      if (!_isFire)
      {
        return;
      }
      // Arrival is measured as distance travelled from the start, so overshooting within one frame
      // still ends the flight.
      if (_nowDistance >= _endDIstance)
      {
        _isFire = false;
        Color color = _bulletImage.color;
        _bulletImage.color = new Color(color.r, color.g, color.b, 0);
        // OnEnd fires on every arrival, hit or miss, so the weapon is re-armed either way; OnHit
        // follows only when there is a target.
        OnEnd();
        if (target == null)
        {
          return;
        }
        OnHit(target.transform.position);
        HitEffect(target);
        _audio.PlayOneShot(_hitSound);
        target = null;
      }
      else
      {
        transform.Translate(Vector2.up * _speed * Time.deltaTime);
        _nowDistance = Vector3.Distance(_firstPosition, transform.position);
      }
    }

    public void Fire(Vector3 firstPos, Vector3 lastPos)
    {
      _isFire = true;
      transform.position = firstPos;
      _firstPosition = firstPos;
      _endDIstance = Vector3.Distance(firstPos, lastPos);
      _nowDistance = 0f;
      float dirX = lastPos.x - firstPos.x;
      float dirY = lastPos.y - firstPos.y;
      // The angle from the +x axis comes from acos, and subtracting 90 turns local up toward the
      // aim point: straight up gives 0, straight right gives -90.
      float rotDegree = Mathf.Acos(dirX / Mathf.Sqrt(dirX * dirX + dirY * dirY)) * Mathf.Rad2Deg - 90;
      transform.rotation = Quaternion.Euler(0f, 0f, rotDegree);
      Color color = _bulletImage.color;
      _bulletImage.color = new Color(color.r, color.g, color.b, 1);
    }

    private void HitEffect(GameObject targetObj)
    {
      for (int i = 0; i < _hitEffects.Length; i++)
      {
        // Uses the first effect whose track-0 animation has finished; if none is free, no effect
        // plays but the whale is still removed.
        if (_hitEffects[i].state.Tracks.Items[0].IsComplete)
        {
          _hitEffects[i].transform.position = targetObj.transform.position;
          _hitEffects[i].state.SetAnimation(0, "attack_effect", false);
          break;
        }
      }
      StartCoroutine(DeleteWhale(targetObj));
    }

    private IEnumerator DeleteWhale(GameObject targetObj)
    {
      // The layer changes at once, while the skeleton reset and the deactivation wait _deleteDelay
      // seconds.
      targetObj.layer = LayerMask.NameToLayer("Default");
      yield return new WaitForSeconds(_deleteDelay);
      targetObj.GetComponent<SkeletonAnimation>().Initialize(true);
      targetObj.SetActive(false);
    }
  }
}
