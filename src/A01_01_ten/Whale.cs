/*
 * Marks a collider as a whale; Weapon's raycast skips hits whose object lacks this component.
 */
using UnityEngine;

namespace A01_01_ten
{
  public class Whale : MonoBehaviour
  {
  }
}
