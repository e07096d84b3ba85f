/*
 * Pool of PlinkoBall objects that GameLogic takes a ball from for each drop.
 */
namespace SolreTec.Plinko
{
    public class BallsPool : ObjectPool<PlinkoBall>
    {
    }
}
