/*
 * Base for analytics data sources that find their providers by reflection. The constructor binds
 * every method of the concrete type marked with DataProviderAttribute under the attribute's name,
 * and records the event types named by SupportAnalyticsEventAttribute on the class. The dispatcher
 * asks Provides for a key and then calls GetValue, which invokes the bound method with the game
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityCore.Event;
using UnityCore.Service.Analytics.Events;

namespace UnityCore.Service.Analytics.Data
{
    public abstract class AnalyticsDataSource : IAnalyticsDataSource
    {
        protected delegate object DataProvider (IGameEvent gameEvent);

        private readonly Dictionary<string, DataProvider> providers = new Dictionary<string, DataProvider>();
        private readonly HashSet<Type> supportedEvents = new HashSet<Type>();

        #region Constructor

        public AnalyticsDataSource ()
        {
            this.PopulateProviders();
            this.PopulateSupportedEvents();
        }

        #endregion


        #region IAnalyticsDataSource Methods

        public bool Provides (string name)
        {
            return this.providers.ContainsKey(name);
        }

        public bool AcceptsEvent (Type gameEventType)
        {
            // This is an exact type match, so a subclass of a listed event type is not accepted.
            return this.supportedEvents.Contains(gameEventType);
        }

        public object GetValue (string name, IGameEvent gameEvent)
        {
            // Throws KeyNotFoundException for a name that is not provided, so callers check
            // Provides first.
            return this.providers[name].Invoke(gameEvent);
        }

        #endregion


        #region Data Source Population

        private void PopulateProviders ()
        {
            // Private methods declared on a base class of the concrete type are not returned, so a
            // provider must be declared on the concrete type itself or be non-private.
            var methods = this.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var method in methods)
            {
                var memberAttributes = method.GetCustomAttributes(typeof(DataProviderAttribute), false);
                if (memberAttributes.Length > 0)
                {
                    this.BindMethod(method, memberAttributes[0] as DataProviderAttribute);
                }
            }
        }

        private void BindMethod (MethodInfo method, DataProviderAttribute attribute)
        {
            // A later binding replaces an earlier one under the same name; the event passed in
            // must match the method's parameter type, or MethodInfo.Invoke throws.
            this.providers[attribute.Name] = e => method.Invoke(this, new object[] { e });
        }

        private void PopulateSupportedEvents ()
        {
            var attributes = Attribute.GetCustomAttributes(this.GetType(), typeof(SupportAnalyticsEventAttribute), false);
            foreach (var attribute in attributes)
            {
                var supportedEvent = attribute as SupportAnalyticsEventAttribute;
                this.supportedEvents.Add(supportedEvent.EventType);
            }
        }

        #endregion
    }
}
