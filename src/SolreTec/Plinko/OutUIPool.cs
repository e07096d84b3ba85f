/*
 * Pool of OutUIHint objects that OutUIHandler draws from, one pool per side.
 */
namespace SolreTec.Plinko
{
    public class OutUIPool : ObjectPool<OutUIHint>
    {
        
    }
}
