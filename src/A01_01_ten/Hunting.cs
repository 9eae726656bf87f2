/*
 * Thin wrapper over Weapon: it switches the weapon on and off, resets its aim to zero rotation,
 * and re-raises each enemy hit as OnCorrected with the hit position.
 */
using System;
using UnityEngine;

namespace A01_01_ten
{
  public class Hunting : MonoBehaviour
  {
    [SerializeField]
    private Weapon _weapon;
    public System.Action<Vector3> OnCorrected;

    private void Awake()
    {
      _weapon.OnHitEnemy += ExecuteOnCorrected;
    }

    private void OnDestroy()
    {
      _weapon.OnHitEnemy -= ExecuteOnCorrected;
    }

    public void StartHunt()
    {
      _weapon.SetWeaponEnabled();
    }

    public void StopHunt()
    {
      _weapon.SetWeaponDisabled();
    }

    public void InitializeWeapon()
    {
      _weapon.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }

    private void ExecuteOnCorrected(Vector3 position)
    {
      OnCorrected(position);
    }
  }
}
