using System;

namespace StoryCore.Component.Ink {
    /// <summary>
    /// An attribute to mark a function as an external function for Ink.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class InkExternalFunctionAttribute : Attribute {
        public InkExternalFunctionAttribute(string key) {
            this.Key = key;
        }

        public string Key { get; private set; }
    }
}
