/*
 * In Awake, destroys its GameObject unless the active scene's name is in the serialized scenes
 * list, compared exactly and case-sensitively.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityCore.Component
{
    public class DestroyIfNotInScenes : UnityCoreBehaviour
    {
        [SerializeField] private List<string> scenes;

        private void Awake()
        {
            if(!scenes.Contains(SceneManager.GetActiveScene().name))
            {
                Destroy(gameObject);
            }
        }
    }
}
