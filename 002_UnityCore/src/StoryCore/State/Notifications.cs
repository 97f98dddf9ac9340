/*
 * Persisted notification settings: previous and current IDs stored as longs but exposed as ints,
 * and an enabled flag that defaults to true.
 */
using UnityCore.State;

namespace StoryCore.State
{
    public class Notifications : PersistableStateHandler
    {
        const string PREVIOUS_ID = "previousID";
        const string CURRENT_ID = "currentID";
        const string ENABLED = "enabled";

        public Notifications() : base() { }

        public int previousID
        {
            // The unchecked int cast keeps only the low 32 bits of any stored value outside int
            // range.
            get { return (int)GetValue(PREVIOUS_ID, 0L); }
            set { SetValue<long>(PREVIOUS_ID, (long)value); }
        }

        public int currentID
        {
            get { return (int)GetValue(CURRENT_ID, 0L); }
            set { SetValue<long>(CURRENT_ID, (long)value); }
        }

        public bool enabled
        {
            get { return GetValue(ENABLED, true); }
            set { SetValue<bool>(ENABLED, value); }
        }
    }
}
