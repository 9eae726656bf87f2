using System;
using Spine.Unity;
using UnityEngine;

namespace A01_01_ten
{
  public class Weapon : MonoBehaviour
  {
    [SerializeField]
    private SkeletonAnimation _animation;
    [SerializeField]
    private GameObject _lockOnObject;

    [SerializeField]
    private Line _line;

    [SerializeField]
    private Bullet _bullet;

    [SerializeField]
    private float _maxAngle = 90f;

    [SerializeField]
    private Transform _whalesParent;
    [SerializeField]
    private Transform _lockOnWhaleParent;

    [SerializeField]
    private AudioSource _audio;
    [SerializeField]
    private AudioClip _sfxShoot;

    [SerializeField]
    private AudioSource _sfxLoad;

    [SerializeField]
    [Range(0f, 0.2f)]
    private float _lineSpeed = 0.1f;
    public System.Action<Vector3> OnHitEnemy;

    /// <summary>
    /// False while a bullet is in flight: Hit sets it, and the bullet's OnEnd restores it.
    /// </summary>
    private bool _usable = true;
    private Transform _transform;
    /// <summary>
    /// The whale currently locked on, kept under _lockOnWhaleParent while the lock lasts.
    /// </summary>
    private GameObject _hitWhale;
    private Vector2 _mousePos = Vector2.zero;
    private float _preRotationValue;
    /// <summary>
    /// Set while a touch is over UI, so that the touch cannot fire on the frame it leaves the UI.
    /// </summary>
    private bool _isTouchUIPreFrame = false;
    /// <summary>
    /// Nothing is drawn or checked until the pointer has been pressed once after the weapon is
    /// enabled.
    /// </summary>
    private bool _firstMouseClick;
    private void Awake()
    {
      _transform = this.GetComponent<Transform>();
      _bullet.OnEnd += EnableWeapon;
      _bullet.OnHit += ExecuteOnEnemyHit;
    }

    private void OnDestroy()
    {
      _bullet.OnEnd -= EnableWeapon;
      _bullet.OnHit -= ExecuteOnEnemyHit;
    }

    void Update()
    {
      // While a bullet flies, the line and the marker stay hidden and aiming is frozen.
      if (!_usable)
      {
        _line.gameObject.SetActive(false);
        _lockOnObject.SetActive(false);
        return;
      }

      Rotate();

      if (!_firstMouseClick)
      {
        return;
      }

      // DrawLine runs before CheckEnemy so that a locked whale can then shorten the line to itself
      // and show the marker.
      Vector3 endPosition = GetEndPosition();
      DrawLine(endPosition);
      CheckEnemy();

      // Loading and firing need a touch. A touch that began over UI sets the flag and cannot fire
      // on the frame it moves off the UI; the third check clears the flag, so firing becomes
      // possible from the next frame.
      if (Input.touchCount != 0)
      {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
          _isTouchUIPreFrame = true;
      }

      if (Input.touchCount != 0)
      {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && !_isTouchUIPreFrame)
        {
          BulletReady();
          Hit(endPosition);
        }
      }

      if (Input.touchCount != 0)
      {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
          _isTouchUIPreFrame = false;
      }
    }

    public void SetWeaponDisabled()
    {
      // Disabling the component stops Update, whose _usable branch would hide the line and the
      // lock-on marker, so they are hidden and the locked whale is returned here.
      enabled = false;
      _line.gameObject.SetActive(false);
      _lockOnObject.SetActive(false);
      if (_hitWhale != null)
      {
        ChangeParent(_hitWhale.transform, _whalesParent);
        _hitWhale = null;
      }
      // Cleared so that after re-enabling nothing is drawn until a new press; idle_black marks the
      // disabled state.
      _firstMouseClick = false;
      _mousePos = Vector2.zero;
      _animation.state.SetAnimation(0, "idle_black", false);
    }

    public void SetWeaponEnabled()
    {
      enabled = true;
      _animation.state.SetAnimation(0, "idle", true);
    }

    /// <summary>
    /// Works only while the button is held. The angle is the acos of the pointer direction from +x
    /// minus 90, clamped to ±_maxAngle; a pointer up-left at 45° gives 135-90 = 45. A pointer below
    /// the weapon snaps to a side limit: to the right it gives -_maxAngle, to the left +_maxAngle.
    /// </summary>
    private void Rotate()
    {
      if (!Input.GetMouseButton(0))
      {
        return;
      }

      _firstMouseClick = true;
      _mousePos = Input.mousePosition;
      Vector3 direction = GetDirectionToMousePos();
      float x = direction.x;
      float y = direction.y;

      float rotationValue = Mathf.Acos(x / Mathf.Sqrt(x * x + y * y)) * Mathf.Rad2Deg - 90f;
      float clampZ = Mathf.Clamp(rotationValue, -_maxAngle, _maxAngle);

      if (y < 0f)
      {
        if (x > 0f)
        {
          clampZ = -_maxAngle;
        }
        else
        {
          clampZ = _maxAngle;
        }
      }

      // The turning sound plays while the angle changes and stops on any frame where the angle
      // equals the previous one.
      if (!_audio.isPlaying)
      {
        _audio.Play();
      }

      if (_preRotationValue == clampZ)
      {
        _audio.Stop();
      }
      _transform.rotation = Quaternion.Euler(0f, 0f, clampZ);
      _preRotationValue = clampZ;
    }

    private Vector3 GetDirectionToMousePos()
    {
      // Only x and y of the result are used; z is set to the weapon's z.
      Vector3 mousePos = Camera.main.ScreenToWorldPoint(_mousePos);
      mousePos.x -= _transform.position.x;
      mousePos.y -= _transform.position.y;
      mousePos.z = _transform.position.z;
      return mousePos;
    }

    /// <summary>
    /// Returns the point 15 units along the barrel; adding 90 to eulerAngles.z turns the rotation
    /// into an angle from +x. A z of 0 gives (0,15) above the weapon, and a turn of -90 reads as
    /// 270, giving (15,0).
    /// </summary>
    private Vector3 GetEndPosition()
    {
      Vector3 position = Vector3.zero;
      position.x = 15f * Mathf.Cos((_transform.eulerAngles.z + 90f) * Mathf.Deg2Rad);
      position.y = 15f * Mathf.Sin((_transform.eulerAngles.z + 90f) * Mathf.Deg2Rad);
      position += _transform.position;

      return position;
    }

    private void DrawLine(Vector3 endPosition)
    {
      if (!_line.gameObject.activeSelf)
      {
        _line.gameObject.SetActive(true);
      }
      // The speed is set every frame because Line zeroes it after each scroll step. The marker is
      // hidden here and shown again only if CheckEnemy finds a whale.
      _line.moveSpeed = _lineSpeed;
      _line.SetFirstPosition(_line.transform.position);
      _line.SetLastPosition(endPosition);
      _lockOnObject.SetActive(false);
    }

    private void CheckEnemy()
    {
      // Along the barrel, whose turn Rotate keeps within the aim range.
      Vector3 direction = GetEndPosition() - _transform.position;
      // A default RaycastHit2D has a null collider, which stands for the no-whale case.
      RaycastHit2D hit = GetHitEnemy(direction.normalized);
      if (hit.collider != null)
      {
        DrawHitLine(hit);
        // Switching to another whale returns the previous one to _whalesParent before the new one
        // moves under _lockOnWhaleParent.
        if (_hitWhale != null && _hitWhale != hit.collider.gameObject)
        {
          ChangeParent(_hitWhale.transform, _whalesParent);
        }
        _hitWhale = hit.collider.gameObject;
        ChangeParent(_hitWhale.transform, _lockOnWhaleParent);
      }
      else
      {
        if (_hitWhale != null)
        {
          ChangeParent(_hitWhale.transform, _whalesParent);
          _hitWhale = null;
        }
      }
    }

    private RaycastHit2D GetHitEnemy(Vector3 direction)
    {
      Ray2D ray = new Ray2D(_transform.position, direction);
      // Returns the first hit in the array whose object has a Whale component, skipping any other
      // colliders.
      RaycastHit2D[] rayHits = Physics2D.RaycastAll(ray.origin, ray.direction);

      for (int i = 0; i < rayHits.Length; i++)
      {
        Whale whale = rayHits[i].transform.GetComponent<Whale>();
        if (whale != null)
        {
          return rayHits[i];
        }
      }
      return new RaycastHit2D();
    }

    private void DrawHitLine(RaycastHit2D hit)
    {
      Transform target = hit.transform;
      // The line ends at the whale's world position but keeps the line's z, while the marker and
      // the re-aim work from the whale's localPosition.
      Vector3 endPosition = new Vector3(target.position.x, target.position.y, _line.transform.position.z);
      _line.SetLastPosition(endPosition);
      SetLockOnPosition(target.localPosition);
      SetWeaponRotation(target.localPosition);
    }

    private void SetLockOnPosition(Vector3 position)
    {
      _lockOnObject.SetActive(true);
      _lockOnObject.transform.localPosition = new Vector3(position.x, position.y,  _lockOnObject.transform.localPosition.z);
    }

    /// <summary>
    /// Atan2 minus 90 points local up at the whale. This angle is not clamped, and it replaces
    /// Rotate's value for the frame.
    /// </summary>
    private void SetWeaponRotation(Vector3 position)
    {
      Vector3 direction = position - _transform.localPosition;
      float rotationValue = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
      _transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, rotationValue));
      _audio.Stop();
    }

    /// <summary>
    /// SetParent keeps the world position by default, and the local z is then zeroed inside the new
    /// parent.
    /// </summary>
    private void ChangeParent(Transform target, Transform parent)
    {
      target.SetParent(parent);
      target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, 0);
    }

    private void BulletReady()
    {
      if (!Input.GetMouseButton(0))
      {
        return;
      }

      // The load animation and sound start once and are not restarted while load is the current
      // animation.
      if (_animation.state.GetCurrent(0).Animation.Name != "load")
      {
        _animation.state.SetAnimation(0, "load", false);
        _sfxLoad.Play();
      }
    }

    /// <summary>
    /// Fires on release. With a locked whale, the bullet aims at the whale's position at the
    /// weapon's z, carries the whale as its target, and the whale returns to _whalesParent.
    /// Otherwise the bullet flies to the end of the aim line and only OnEnd follows. The weapon
    /// stays unusable until that OnEnd.
    /// </summary>
    private void Hit(Vector3 position)
    {
      if (!Input.GetMouseButtonUp(0))
      {
        return;
      }
      _audio.Stop();
      _animation.state.SetAnimation(0, "launch", false);
      if (_hitWhale != null)
      {
        _bullet.target = _hitWhale;
        position = _hitWhale.transform.position;
        position.z = _transform.position.z;
        ChangeParent(_hitWhale.transform, _whalesParent);
      }
      _bullet.Fire(_transform.position, position);
      _audio.PlayOneShot(_sfxShoot);
      _usable = false;
    }

    /// <summary>
    /// Runs from Bullet.OnEnd, before OnHit. After a hit, Hunting then stops the weapon, so
    /// idle_black replaces this idle.
    /// </summary>
    private void EnableWeapon()
    {
      _usable = true;
      _hitWhale = null;
      _animation.state.SetAnimation(0, "idle", true);
    }

    private void ExecuteOnEnemyHit(Vector3 targetPosition)
    {
      OnHitEnemy(targetPosition);
    }
  }

}
