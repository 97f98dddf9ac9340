/*
 * Handler signature that takes a sender and ValidationEventArgs for schema validation callbacks.
 */
using Newtonsoft.Json;

namespace Newtonsoft.Json.Schema
{
	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
