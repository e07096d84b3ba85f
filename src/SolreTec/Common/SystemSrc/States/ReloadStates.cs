/*
 * Entering any of these four service states loads the scene that CommonUtils names for the state's
 * [State] name, such as "Update"; when no scene name comes back, nothing loads.
 */
using UnityEngine.SceneManagement;
using ZalmeNo.FSM;

namespace SolreTec.Common.SystemSrc.States
{
    /// <summary>
    /// A service state that loads the scene its reload asks for.
    /// </summary>
    public abstract class SReloadState : FSMState
    {
        [Enter]
        private void LoadScene()
        {
            var scene = CommonUtils.GetReloadSceneName(Name);
            if (!string.IsNullOrEmpty(scene))
            {
                SceneManager.LoadScene(scene);
            }
        }
    }

    /// <summary>
    /// The true lets the FSM also find the base class's private [Enter] LoadScene, which reflection
    /// on the subclass alone does not return.
    /// </summary>
    [State("Update", true)]
    public class SUpdate : SReloadState
    {
    }

    [State("UnderConstruction", true)]
    public class SUnderConstruction : SReloadState
    {
    }

    [State("GamesChangedReload", true)]
    public class SGamesChangedReload : SReloadState
    {
    }

    [State("LangUpdateReload", true)]
    public class SLangUpdateReload : SReloadState
    {
    }
}
