/*
 * Per-chapter saved state: completion, story variables, the ordered player inputs, tolls paid and
 * current energy. Each is stored under a string key in the handler's state and read with a default
 * when absent. Input changes go through AddUserInput and TruncateUserInput, which notify listeners
 * directly.
 */
using System.Linq;
using System.Collections.Generic;
using UnityCore.Model;
using UnityCore.State;

namespace StoryCore.State
{
    public class ChapterData : StateHandler
    {
        const string INPUTS = "inputs";
        const string COMPLETE = "complete";
        const string VARIABLES = "variables";
        const string TOLLS_PAID = "tollsPaid";
        const string CURRENT_ENERGY = "currentEnergy";

        public bool complete
        {
            get { return GetValue(COMPLETE, false); }
            set { SetValue<bool>(COMPLETE, value); }
        }

        public Dictionary<string, object> variables
        {
            get { return GetValue(VARIABLES, new Dictionary<string, object>()); }
            set
            {
                if (!state.ContainsKey(VARIABLES))
                {
                    state[VARIABLES] = new Dictionary<string, object>();
                }
                SetValue<Dictionary<string, object>>(VARIABLES, value);
            }
        }

        public List<object> inputs
        {
            get { return GetValue(INPUTS, new List<object>()); }
        }

        public long tollsPaid
        {
            get { return GetValue(TOLLS_PAID, (long)0); }
            set { SetValue<long>(TOLLS_PAID, value); }
        }

        public long currentEnergy
        {
            get { return GetValue(CURRENT_ENERGY, (long)0); }
            set { SetValue<long>(CURRENT_ENERGY, value); }
        }

        public void AddUserInput(object playerInput)
        {
            // The stored list is created on the first input so that the add below lands in state.
            if (!state.ContainsKey(INPUTS))
            {
                state[INPUTS] = new List<object>();
            }
            (state[INPUTS] as List<object>).Add(playerInput);
            NotifyListeners();
        }

        public void TruncateUserInput(int length)
        {
            // Keeps the first length inputs. For example, length 2 on [a, b, c] leaves [a, b]; a
            // length at or above the count keeps everything, and zero or below empties the list.
            state[INPUTS] = (state[INPUTS] as List<object>).Take(length).ToList();
            NotifyListeners();
        }
    }
}
