/*
 * Provides a lazily created singleton that holds an input-blocking canvas. The first access loads
 * the UIBlock prefab from Resources, clones its canvas under it, and keeps both across scene
 * loads. Show and Hide only switch that canvas on and off.
 */
using UnityEngine;

namespace Com.ValvaNex.Kidmath.UI
{
    public class UIBlock : MonoBehaviour
    {
        private static UIBlock _instance;

        public static UIBlock instance
        {
            get
            {
                // Created on first use. The canvas copy starts inactive, so nothing is blocked
                // until Show is called.
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<UIBlock>("UI/UIBlock"));
                    _instance.name = typeof(UIBlock).Name + " (singleton)";
                    _instance._canvas = Instantiate(_instance._canvasOrigin);
                    _instance._canvas.name = "Canvas";
                    _instance._canvas.transform.SetParent(_instance.transform);
                    _instance._canvas.transform.localPosition = Vector3.zero;
                    _instance._canvas.gameObject.SetActive(false);
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        [SerializeField] private GameObject _canvasOrigin;
        private GameObject _canvas;

        public void Show()
        {
            // Uses the static `_instance` rather than `this`, so it always toggles the singleton's
            // canvas.
            _instance._canvas.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _instance._canvas.gameObject.SetActive(false);
        }
    }
}
