/*
 * Button whose clicks are dropped while the global blockade service reports any of the configured
 * blockade types and, when throttling is on, for throttleDelay seconds after each accepted click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityCore.Service.Blockade;
using UnityCore.Utilities;

namespace UnityCore.UI
{
    public class BlockableButton : Button
    {
        [SerializeField] private bool throttleInput = false;
        [SerializeField] private float throttleDelay = 0;
        [SerializeField] private BlockadeType blockades = BlockadeType.Input;
        private bool blocked = false;

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!blocked
                && !GlobalState.Get<IBlockadeService>().IsBlocked(blockades))
            {
                base.OnPointerClick(eventData);
                if (throttleInput)
                {
                    // Set before the delayed reset is scheduled, so clicks in that window are
                    // ignored even when the blockade service is clear.
                    blocked = true;
                    Frame.AfterDelay(throttleDelay, () =>
                    {
                        blocked = false;
                    });
                }
            }
        }
    }
}
