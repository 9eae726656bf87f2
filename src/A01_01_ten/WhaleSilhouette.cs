/*
 * Drives a whale silhouette that swims across the screen and reveals a Spine whale at a target.
 * SetRotationAndTarget starts the swim, and Update moves the silhouette along its own right axis.
 * The first wall trigger turns it to face the target. Once the distance to the target stops
 * shrinking, it hides itself, shows the target's appear animation, plays a sound and later calls
 * OnEnd.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;

namespace A01_01_ten {
    public class WhaleSilhouette : MonoBehaviour {
        [SerializeField] private float     _speed = 1.0f;
        [SerializeField] private AudioClip _whaleSpawnSound;

        public Action     OnEnd;
        private  bool     _isMove;
        private  MeshRenderer _mesh;
        private  bool     _turn;

        private SkeletonAnimation _target;
        /// <summary>
        /// Distance to the target at the end of the previous frame, kept so that Update can tell
        /// whether the silhouette is still closing in.
        /// </summary>
        private float             _distance;

        private AudioSource _audio;
        
        private void Awake() {
            _audio       = GetComponent<AudioSource>();
            _mesh        = GetComponentInChildren<MeshRenderer>();
            // Hidden until SetRotationAndTarget starts a swim.
            _mesh.enabled = false;
        }

        private void Update() {
            // Update does nothing before SetRotationAndTarget, so _target is set by the time it is
            // read below.
            if (!_isMove)
                return;

            transform.Translate(Vector2.right * _speed * Time.deltaTime);

            if (_turn) {
                var dist = Vector3.Distance(transform.position, _target.transform.position);

                // A distance no smaller than last frame's means the silhouette has reached or
                // passed the target, so the swim ends here.
                if (dist >= _distance) {
                    _isMove        = false;
                    _turn          = false;
                    _mesh.enabled = false;

                    _target.gameObject.SetActive(true);
                    _target.AnimationState.SetAnimation(0, "whale_appear", false);
                    _target.AnimationState.AddAnimation(0, "whale_idle", true, 0);

                    StartCoroutine(PlaySpawnSound());
                    // GetCurrent(0) is the appear entry just set, because idle is only queued
                    // behind it, so OnEnd fires after the appear animation's length.
                    StartCoroutine(RunOnEnd(_target.AnimationState.GetCurrent(0).Animation.duration));
                }
            }

            _distance = Vector3.Distance(transform.position, _target.transform.position);
        }

        private void OnTriggerEnter2D(Collider2D other) {
            // Only the first wall contact turns the silhouette; later ones are ignored until the
            // swim ends.
            if (_turn)
                return;

            if (other.tag == "Wall") {
                _turn = true;

                float  a, b, angle;
                Vector3 pos = _target.transform.position;

                a = pos.x - transform.position.x;
                b = pos.y - transform.position.y;

                // Acos alone gives only 0 to 180 degrees, so a target below (b < 0) is mirrored:
                // for example a = 0 and b = -1 give 90, then 270, which points straight down.
                angle = Mathf.Acos(a / Mathf.Sqrt(a * a + b * b)) * Mathf.Rad2Deg;

                if (b < 0) {
                    angle = 360.0f - angle;
                }

                transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);

                // Seeds the comparison in Update with the distance measured right after turning.
                _distance = Vector3.Distance(transform.position, _target.transform.position);
            }
        }

        public void SetRotationAndTarget(float rotationValue, SkeletonAnimation target) {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotationValue);
            _target           = target;
            _isMove            = true;
            _mesh.enabled     = true;
        }

        private IEnumerator PlaySpawnSound() {
            yield return new WaitForSeconds(0.8f);
            _audio.PlayOneShot(_whaleSpawnSound);
        }

        private IEnumerator RunOnEnd(float delay) {
            yield return new WaitForSeconds(delay);
            OnEnd();
        }
    }
}
