namespace gs.popup
{
    /// <summary>
    /// Popup factory given by GSGameObjectFactory; the game uses none of its members.
    /// </summary>
    public interface PopupFactory
    {
    }
}
