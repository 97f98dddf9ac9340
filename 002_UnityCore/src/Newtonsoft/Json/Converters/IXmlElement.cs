/*
 * Abstracts an XML element that accepts attribute nodes and resolves the prefix for a namespace
 * URI.
 */
namespace Newtonsoft.Json.Converters {
    using System;
	interface IXmlElement : IXmlNode {
		void SetAttributeNode(IXmlNode attribute);

		String GetPrefixOfNamespace(String namespaceURI);
	}
}
