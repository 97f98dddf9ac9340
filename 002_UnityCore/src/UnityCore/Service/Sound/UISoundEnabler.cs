/*
 * At startup, adds a UI click sound to every Button and Toggle under this object, inactive ones
 * included, unless that control also has a UISoundExcluder. Each click, or each toggle value
 * change, dispatches a PlaySoundEvent with SoundType.UI_CLICK.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityCore.Service.Sound
{
    public sealed class UISoundEnabler : UnityCoreBehaviour
    {
        public void Start()
        {
            var buttons = GetComponentsInChildren<Button>(true);
            foreach (Button button in buttons)
            {
                if (button.GetComponent<UISoundExcluder>() == null)
                {
                    button.onClick.AddListener(PlayUISound);
                }
            }

            var toggles = GetComponentsInChildren<Toggle>(true);
            foreach (Toggle toggle in toggles)
            {
                if (toggle.GetComponent<UISoundExcluder>() == null)
                {
                    // The toggle's new bool value is discarded, so turning a toggle on or off
                    // plays the same sound.
                    toggle.onValueChanged.AddListener(b => PlayUISound());
                }
            }
        }

        public void PlayUISound()
        {
            PlaySoundEvent.Dispatch(SoundType.UI_CLICK);
        }
    }
}
