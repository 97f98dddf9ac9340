/*
 * Declares a factory that hands out a PopupFactory.
 */
using gs.popup;
using gs.security;
using gs.worker;
using gs.system;

namespace gs.util{
	public interface GSGameObjectFactory {
		PopupFactory GetPopupFactory();
	}
}
