/*
 * Holds a two-point aim line whose texture scrolls left by moveSpeed on each frame the speed is
 * set.
 */
using UnityEngine;

namespace A01_01_ten
{
  public class Line : MonoBehaviour
  {
    [SerializeField]
    private LineRenderer _line;

    public float moveSpeed { get; set; }

    private float _offSet;

    public void Update()
    {
      MoveLineAnimation();
    }
    public void SetFirstPosition(Vector3 position)
    {
      _line.SetPosition(0, position);
    }

    public void SetLastPosition(Vector3 position)
    {
      _line.SetPosition(1, position);
    }

    private void MoveLineAnimation()
    {
      _offSet = _line.material.mainTextureOffset.x;
      _offSet -= moveSpeed;
      _line.material.mainTextureOffset = new Vector2(_offSet, 0);
      // Reset after every step, so scrolling goes on only while Weapon keeps setting the speed,
      // for example 0.1 per drawn frame.
      moveSpeed = 0f;
    }
  }
}
