/*
 * Abstracts an XML declaration node: a read-only version plus settable encoding and standalone
 * values.
 */
namespace Newtonsoft.Json.Converters {
    using System;
	interface IXmlDeclaration : IXmlNode {
		String Version { get; }

		String Encoding { get; set; }

		String Standalone { get; set; }
	}
}
