/*
 * Declares setting and reading string values keyed by an identifier name.
 */
namespace gs.services {

	public interface Information {

		void SetIdentifier(string identifier, string value);

		string GetIdentifier(string identifier);

	}

}
