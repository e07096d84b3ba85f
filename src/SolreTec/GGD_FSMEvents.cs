/*
 * Holds one event name, whose string ends in "Event".
 */
namespace SolreTec
{
    public static class GGD_FSMEvents
    {
        public const string ExitToLobby = "ExitToLobbyEvent";
    }
}
