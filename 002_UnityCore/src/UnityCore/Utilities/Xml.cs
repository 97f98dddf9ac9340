/*
 * Deserializes XML text, or a TextAsset's text, into a T using XmlSerializer. A new serializer is
 * built on each call, and malformed input throws InvalidOperationException.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace UnityCore.Utilities {
	public static class Xml {
		public static T Deserialize<T>(TextAsset xmlAsset) {
			return Deserialize<T>(xmlAsset.text);
		}

		public static T Deserialize<T>(string xmlText) {
			using (var stringReader = new StringReader(xmlText)) {
				var serializer = new XmlSerializer(typeof(T));
				return (T)serializer.Deserialize(stringReader);
			}
		}
	}
}
