/*
 * Holds a single event name, whose string value differs from its constant's name.
 */
namespace SolreTec.Cappadocia
{
    public static class GD_FSMEvents
    {
        public const string SendFlyOut = "SendFlyFail";       
    }
}
