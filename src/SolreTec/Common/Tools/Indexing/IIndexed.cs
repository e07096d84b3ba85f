/*
 * Declares a single integer Index that can be read and set.
 */
namespace SolreTec.Common.Tools.Indexing
{
    public interface IIndexed
    {
        int Index { get; set; }
    }
}
