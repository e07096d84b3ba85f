namespace SolreTec.Demo
{
    /// <summary>
    /// Marks the scene's wrapper of the game client.
    /// </summary>
    public interface IClientWrapper
    {
    }
}
