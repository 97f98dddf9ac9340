namespace gs.crm
{
    /// <summary>
    /// Customer relationship management sub-interface of the client; the game uses none of its members.
    /// </summary>
    public interface CustomerRelationshipManager
    {
    }
}
