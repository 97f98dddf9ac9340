/*
 * Drives one story choice button. Populate splits the choice text on '~' and shows the part before
 * it. When a second part exists, the choice is treated as premium: that part is parsed as a
 * premium type to look up a gem cost, which the button then shows. Select ignores clicks while
 * input is blockaded and plays a sound. A normal choice then dispatches a ChoiceSelectedEvent
 * directly, while a premium choice goes through the user's purchasables first. Every button
 * listens for ChoiceSelectedEvent and resets and hides itself when any choice is selected, so each
 * group must be populated again for the next choice.
 */
using System;
using System.Linq;
using Ink.Runtime;
using StoryCore.Enums;
using StoryCore.Event;
using StoryCore.Model;
using StoryCore.State;
using UnityCore;
using UnityCore.Service.Blockade;
using UnityCore.Service.Event;
using UnityCore.Service.Sound;
using UnityCore.Utilities.Mutation;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.UI.Choices {
  public class ChoiceButton : UnityCoreBehaviour {
    /// <summary>
    /// Appended to the lower-cased premium type name to form the purchase item ID; a type named X
    /// gives x_choice.
    /// </summary>
    private const string PURCHASE_ITEM_SUFFIX = "_choice";

    [SerializeField]
    protected Text displayText;

    [SerializeField]
    protected Image background;

    [SerializeField]
    protected GameObject premiumContainer;

    [SerializeField]
    protected Text premiumPrice;

    /// <summary>
    /// Set by Populate and sent in the ChoiceSelectedEvent, so listeners can tell which choice
    /// group the selection belongs to.
    /// </summary>
    protected int choiceGroupID;
    protected long cost;
    protected bool premium;
    private PremiumChoiceTypes premiumChoiceType;

    public int Index { get; set; }

    public virtual void Select() {
      if (!GlobalState.Get<IBlockadeService>().IsBlocked(BlockadeType.Input)) {
        if (premium) {
          PlaySoundEvent.Dispatch(StoryCore.Service.Sound.SCSoundType.PREMIUM_CHOICE_SELECTED);
          SelectPremium();
        } else {
          PlaySoundEvent.Dispatch(SoundType.UI_CLICK);
          SelectChoice();
        }
      }
    }

    public virtual void Populate(int choiceGroupID, Choice choice) {
      this.choiceGroupID = choiceGroupID;
      gameObject.SetActive(true);

      // Text after the first '~' names the premium type, and any further '~' segments are ignored.
      // For "Open door~T", the label is "Open door" and T is parsed as the premium type.
      string[] choiceTextAndType = choice.text.Split('~');
      displayText.text = choiceTextAndType[0];
      premium = choiceTextAndType.Length > 1;

      if (premium) {
        PopulatePremium(choiceTextAndType[1]);
      }
    }

    protected void PopulatePremium(string typeAsString) {
      SCGameConfig config = SCGameConfig.Get();

      // Two failures land in the catch and fall back to the default gem cost: an unknown type
      // name, which makes Enum.Parse throw, and a type with zero or several entries in the cost
      // list, which makes Single throw.
      try {
        this.premiumChoiceType = (PremiumChoiceTypes) Enum.Parse(typeof(PremiumChoiceTypes), typeAsString);

        this.cost = config.gems.costs.Single(gemCost => gemCost.type == this.premiumChoiceType).cost;
      } catch (Exception) {
        this.cost = config.gems.defaultCost;

        string debugString = string.Format("Could not find valid gem cost for '{0}'. Falling back to the default", typeAsString);
        GlobalState.GetLogger(GetType()).Error(debugString);
      }
      
      this.SetColors(SCGameConfig.Get().stage.choices.premiumButtonColor);
      premiumContainer.SetActive(true);
      premiumPrice.text = this.cost.ToString();
    }

    protected void SelectPremium() {
      string itemID = this.premiumChoiceType.ToString().ToLower() + PURCHASE_ITEM_SUFFIX;
      // SelectChoice runs only inside the callback passed here, so the selection event depends on
      // that callback being invoked.
      SCUser.Get().purchasables.SpendOrShowStore(0, this.cost, itemID, () => { this.SelectChoice(); });
    }

    /// <summary>
    /// Returns the button to its empty, non-premium, hidden state. premiumChoiceType is not
    /// cleared, but it is only read after PopulatePremium sets it again.
    /// </summary>
    protected virtual void ResetButton() {
      premium = false;
      cost = 0;
      SetColors(SCGameConfig.Get().stage.choices.defaultButtonColor);
      displayText.text = string.Empty;
      premiumContainer.SetActive(false);
      premiumPrice.text = string.Empty;
      this.gameObject.SetActive(false);
    }

    protected virtual void SetColors(Color buttonColor) {
      background.color = buttonColor;
    }

    protected void OnChoiceSelected(ChoiceSelectedEvent gameEvent) {
      ResetButton();
    }

    /// <summary>
    /// Resetting at start hides the button until a ChoiceReachedEvent leads the updater to populate
    /// it.
    /// </summary>
    private void Start() {
      GlobalState.Get<IEventService>().AddEventHandler<ChoiceSelectedEvent>(OnChoiceSelected);
      ResetButton();
    }

    protected void SelectChoice() {
      GlobalState.Get<IEventService>().Dispatch(new ChoiceSelectedEvent(Index, choiceGroupID, this.premium));
    }
  }
}
