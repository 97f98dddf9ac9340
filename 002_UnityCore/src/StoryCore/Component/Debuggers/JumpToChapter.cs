/*
 * Fills a dropdown with one option per chapter of the story held by the pre-story popup's config.
 * The list is built only once, on Start.
 */
using System.Collections.Generic;
using StoryCore.Component.UI.Popup;
using StoryCore.Service.Popup.Config;
using StoryCore.State;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;

namespace StoryCore.Component.Debuggers
{
  public class JumpToChapter : UnityCoreBehaviour {
    [SerializeField] PreStoryPopup preStoryPopup;
    [SerializeField] Dropdown dropdown;

    void Start() {
      ConfigureOptions();
    }

    void ConfigureOptions() {
      dropdown.ClearOptions();
      var config = preStoryPopup.PopupConfig as PreStoryPopupConfig;
      var options = new List<Dropdown.OptionData>();
      for (int index = 0; index < config.Story.chapters.Count; index++) {
        // Labels count from 1, so a three-chapter story shows "Chapter 1" through "Chapter 3" for
        // indices 0 to 2.
        options.Add(new Dropdown.OptionData($"Chapter {index+1}"));
      }
      dropdown.AddOptions(options);
    }
  }
}
