/*
 * Lists game types, with Unknown at 0 as the default value.
 */
namespace SolreTec
{
    public enum EGameType
    {
        Unknown,
        Rocket,
        FruitsSlot,
        MiniApps
    }
}
