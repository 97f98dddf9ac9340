/*
 * Opens the serialized url, or one passed in, with Application.OpenURL; the parameterless overload
 * uses the field.
 */
using UnityEngine;

namespace UnityCore.Component
{
    public class OpenURL : UnityCoreBehaviour
    {
        [SerializeField]
        private string url;

        public void Open()
        {
            Open(url);
        }

        public void Open(string url)
        {
            Application.OpenURL(url);
        }
    }
}
