using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

namespace Com.ValvaNex.Kidmath.UI {
	/// <summary>
	/// Reward effect that flies along a quadratic Bezier curve to a target while scaling in and
	/// out, then raises OnEnd.
	/// </summary>
	public class UIGettingPointEffect : MonoBehaviour {
		/// <summary>
		/// The on end.
		/// </summary>
		public Action OnEnd;

		/// <summary>
		/// The in.
		/// </summary>
		[SerializeField]
		private Ease inEase;

		/// <summary>
		/// The out.
		/// </summary>
		[SerializeField]
		private Ease outEase;

		/// <summary>
		/// The particle.
		/// </summary>
		[Header("UI")]
		[SerializeField]
		private ParticleSystem particle;

		/// <summary>
		/// The duration.
		/// </summary>
		[SerializeField]
		private float duration = 1f;

		/// <summary>
		/// Show the specified position.
		/// </summary>
		/// <param name="position">Position.</param>
		public void Show(Vector2 position) {
			StartCoroutine(IShow(position));
		}

		private IEnumerator IShow(Vector2 position) {
			particle.Play();

			// Start point: y comes from 100 pixels below the bottom of the screen, x is fixed at
			// 10 and z is flattened to 0.
			var startPos = Camera.main.ScreenToWorldPoint(new Vector3(0, -100, 0));
			startPos.x = 10;
			startPos.z = 0;
			float t = 0f;
			transform.localScale = Vector2.zero;
			// Grows over the first 60% of duration and shrinks over the last 40%, e.g. 0.6 s and
			// 0.4 s when duration is 1.
			DOTween.Sequence()
			.Append(
				transform.DOScale(1, duration * 0.6f)
			.SetEase(inEase)
			)
			.Append(
				transform.DOScale(0, duration * 0.4f)
			.SetEase(outEase)
			);
			// The control point (-10, 0) bends the path. t advances by frame time / duration, so
			// the flight lasts about duration seconds.
			while (t <= 1f) {
				var pos = BezierCurve(t, startPos, new Vector2(-10, 0), position);
				transform.position = pos;
				t += Time.deltaTime / duration;

				yield return null;
			}

			particle.Stop();

			if (OnEnd != null) {
				OnEnd();
			}
		}

		/// <summary>
		/// Beziers the curve.
		/// </summary>
		/// <returns>The curve.</returns>
		/// <param name="t">T.</param>
		/// <param name="p0">P0.</param>
		/// <param name="p1">P1.</param>
		private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1) {
			// Linear interpolation: t = 0 gives p0 and t = 1 gives p1.
			return (1f - t) * p0 + t * p1;
		}

		/// <summary>
		/// Beziers the curve.
		/// </summary>
		/// <returns>The curve.</returns>
		/// <param name="t">T.</param>
		/// <param name="p0">P0.</param>
		/// <param name="p1">P1.</param>
		/// <param name="p2">P2.</param>
		private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1, Vector3 p2) {
			// Interpolating between two linear segments yields the quadratic curve.
			var p01 = BezierCurve(t, p0, p1);
			var p12 = BezierCurve(t, p1, p2);

			return BezierCurve(t, p01, p12);
		}
	}
}
