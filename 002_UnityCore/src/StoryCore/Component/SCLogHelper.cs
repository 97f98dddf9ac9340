/*
 * Adds story state to the base error report: whether a story is loaded, then the current chapter
 * and variant indexes, appended after the base content.
 */
using System.Text;
using StoryCore;
using StoryCore.Service;
using UnityCore.Component;

namespace StoryCore.Component {

    /// <summary>
    /// LogHelper component
    /// </summary>
    public class SCLogHelper : LogHelper {

        protected override StringBuilder BuildReport(StringBuilder report, string stackTrace) {
            SCSceneHandler sceneHandler = SCSceneHandler.Get();
            base.BuildReport(report, stackTrace);
            // Appends True or False rather than the story itself.
            report.Append("Current Story:").Append(sceneHandler.CurrentStory != null);
            report.Append("Current Chapter:").Append(sceneHandler.CurrentChapterIndex);
            report.Append("Current Variant:").Append(sceneHandler.CurrentVariantIndex);
            return report;
        }

    }
}
