using SolreTec;

namespace ZalmeNo.Cfg
{
    public static class GameCfg
    {
        /// <summary>
        /// The game this build is: the hall of mini-games.
        /// </summary>
        public static EGameType GameType { get; set; } = EGameType.MiniApps;
    }
}
