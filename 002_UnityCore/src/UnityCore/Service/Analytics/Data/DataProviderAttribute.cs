/*
 * Marks a data source method as the provider for one key; Name must equal the key as listed in an
 * AnalyticsEvent's data.
 */
using System;

namespace UnityCore.Service.Analytics.Data
{
    [AttributeUsage(AttributeTargets.Method)]
    public class DataProviderAttribute : Attribute
    {
        public DataProviderAttribute (string name)
        {
            this.Name = name;
        }
        
        public string Name { get; private set; }
    }
}
