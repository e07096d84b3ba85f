/*
 * Pool of background scroll objects; all its behaviour comes from ObjectPool.
 */
namespace SolreTec.Cappadocia
{
    public class BGScrollObjectPool : ObjectPool<BGScrollObject>
    {
        
    }
}
