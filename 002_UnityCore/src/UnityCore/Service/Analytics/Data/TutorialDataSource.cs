/*
 * Supplies step_num, the step number carried by a GameTutorialStepEvent, to analytics events that
 * list that key.
 */
using UnityCore.Service.Analytics.Data;
using UnityCore.Service.Analytics.Events;
using UnityCore.Event;

namespace UnityCore.Service.Analytics.Data
{
    public class TutorialDataSource : AnalyticsDataSource
    {
        private const string STEP_NUMBER = "step_num";

        [DataProvider(STEP_NUMBER)]
        private object StepNumber (GameTutorialStepEvent gameEvent)
        {
            return gameEvent.stepNumber;
        }
    }
}
