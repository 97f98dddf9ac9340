/*
 * Writes the string built by TextUpdater into the UI Text on the same object, once at Start and on
 * each update.
 */
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.UI.Text
{
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class UITextUpdater : TextUpdater
    {
        protected UnityEngine.UI.Text text;

        // Use this for initialization
        protected virtual void Start()
        {
            text = GetComponent<UnityEngine.UI.Text>();
            // Needed because updates that arrive before text is cached are skipped.
            UpdateFromTarget(Target);
        }

        protected override void UpdateFromTarget(Observable target)
        {
            if (null != text && null != target)
            {
                text.text = BuildString();
            }
        }
    }
}
