/*
 * A lazily created singleton that loads scenes asynchronously, in Single mode, through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

namespace Com.ValvaNex.Kidmath.Main
{
    public class SceneManager : MonoBehaviour
    {
        private static SceneManager _instance;
        public static SceneManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created on a fresh GameObject the first time it is accessed. It is not
                    // marked DontDestroyOnLoad, so a Single scene load destroys it and the next
                    // access builds a new one.
                    _instance = new GameObject().AddComponent<SceneManager>();
                    _instance.name = typeof(SceneManager).Name + "(singleton)";
                }

                return _instance;
            }
        }

        public void LoadScene(string name)
        {
            StartCoroutine(ILoadScene(name));
        }

        private IEnumerator ILoadScene(string name)
        {
            AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, LoadSceneMode.Single);
            // The loop only waits; nothing runs after the load completes.
            while (!ao.isDone)
                yield return null;
        }
    }
}
