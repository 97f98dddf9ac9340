/*
 * Writes the string built by TextUpdater into the TextMesh on the same object whenever the
 * observer is told to update.
 */
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.UI.Text
{
    [RequireComponent(typeof(TextMesh))]
    public class TextMeshUpdater : TextUpdater
    {
        protected TextMesh textMesh;

        // Use this for initialization
        protected virtual void Start()
        {
            textMesh = GetComponent<TextMesh>();
        }

        protected override void UpdateFromTarget(Observable target)
        {
            // Updates that arrive before Start has cached the mesh are skipped.
            if (null != textMesh && null != target)
            {
                textMesh.text = BuildString();
            }
        }
    }
}
