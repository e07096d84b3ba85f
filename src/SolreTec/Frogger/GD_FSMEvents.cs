/*
 * Holds one event name, whose string value differs from its constant's name.
 */
namespace SolreTec.Frogger
{
    public static class GD_FSMEvents
    {
        public const string SendJump = "SendJumpEvent";
    }
}
