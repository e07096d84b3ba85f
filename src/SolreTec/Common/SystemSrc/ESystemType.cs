/*
 * Lists system types spaced by tens, with Undefined at 0 as the default.
 */
namespace SolreTec.Common.SystemSrc
{
    public enum ESystemType
    {
        Undefined = 0,
        
        Win = 10,
        Lin = 20,
        Mac = 30,
        N200 = 40
    }
}
