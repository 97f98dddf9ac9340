using gs.log;
using Ink.Runtime;
using StoryCore.Event;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityCore;
using UnityCore.Event;
using UnityCore.Service.Event;
using UnityEngine;

namespace StoryCore.Component.Ink {
    /// <summary>
    /// Loads all external functions in the given IInkbound instance.
    /// </summary>
    public class InkExternalFunctionHandler {
        /// <summary>
        /// Maps each Ink function name to its binder; the first registration of a name wins.
        /// </summary>
        private Story story;
        private Dictionary<string, InkExternalFunctionBinder> binders = new Dictionary<string, InkExternalFunctionBinder>();

        public InkExternalFunctionHandler(Story story) {
            this.story = story;
            // Listeners such as StageManager register their functions while handling this event,
            // before the constructor returns.
            GlobalState.Get<IEventService>().Dispatch(new InkStoryInitializedEvent(story, this));
        }

        public void RegisterExternalFunctions(IInkbound registrant) {
            MethodInfo[] methods = registrant.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);

            foreach (MethodInfo method in methods) {
                // Attributes whose key is already bound are dropped, so later registrants cannot
                // rebind a name.
                List<InkExternalFunctionAttribute> unboundAttributes = method.GetCustomAttributes(true).OfType<InkExternalFunctionAttribute>().Where(attribute => {
                    return !binders.ContainsKey(attribute.Key);
                }).ToList();

                unboundAttributes.ForEach(attribute => {
                    InkExternalFunctionBinder binder = new InkExternalFunctionBinder(attribute.Key, registrant, method);
                    binders.Add(attribute.Key, binder);
                    binder.BindFunction(story);
                });
            }
        }

        private class InkExternalFunctionBinder {
            public InkExternalFunctionBinder(string key, object registrant, MethodInfo method) {
                this.Key = key;
                this.Registrant = registrant;
                this.Method = method;
            }

            private string Key { get; set; }
            private object Registrant { get; set; }
            private MethodInfo Method { get; set; }

            public void BindFunction(Story story) {
                story.BindExternalFunctionGeneral(Key, CallExternalFunction);
            }

            /// <summary>
            /// Ink arguments are converted to the method's parameter types; any failure is logged
            /// and the call returns null to the story.
            /// </summary>
            private object CallExternalFunction(object[] args) {
                object output = null;

                try {
                    ParameterInfo[] parameters = Method.GetParameters();
                    for (int i = 0; i < parameters.Length && i < args.Length; i++) {
                        // The last parameter for extern calls in Ink script is a string array of every remaining
                        // argument passed in the function. We need to check for that when populating these optional
                        // arguments as well.
                        if (parameters[i].ParameterType.IsArray) {
                            // An array parameter takes this argument and all later ones, as strings,
                            // and the args array is cut so its position is the last one.
                            args[i] = args.Skip(i).Select(arg => Convert.ToString(arg, CultureInfo.InvariantCulture)).ToArray();
                            Array.Resize(ref args, (i + 1));
                            break;
                        }

                        // Convert.ChangeType turns Ink values, such as an int passed to a float
                        // parameter, into the declared type.
                        args[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
                    }

                    output = Method.Invoke(Registrant, args);
                } catch (Exception e) {
                    GlobalState.GetLogger(GetType()).Debug("External method /'{0}/' failed: {1}", Key, e);
                }

                return output;
            }
        }
    }
}
