/*
 * Builds display text by reading each named public field or property of Target through reflection
 * and passing the values, in order, to string.Format.
 */
using System.Linq;
using System.Reflection;
using UnityCore.Model;
using UnityEngine;

namespace UnityCore.UI.Text
{
    public abstract class TextUpdater : Observer
    {
        [SerializeField] private string format;
        [SerializeField] private string[] fields;
        private static object[] emptyObjectArray = new object[] {};

        protected virtual string BuildString()
        {
            System.Type type = Target.GetType();
            var values = fields
                .Select(name => GetAsField(type, name) ?? GetAsProperty(type, name))
                .ToArray();
            return string.Format(format, values);
        }

        private object GetAsField(System.Type type, string fieldName)
        {
            FieldInfo field = type.GetField(fieldName);
            return null == field ? null : field.GetValue(Target);
        }

        private object GetAsProperty(System.Type type, string propertyName)
        {
            PropertyInfo property = type.GetProperty(propertyName);
            return null == property ? null :
                property.GetValue(Target, emptyObjectArray);
        }
    }
}
