/*
 * Adds two children to the seat prefab. Lobby holds the game carousel and the button hints; UI
 * holds the balance and bet texts, three input tooltips, an error panel and a win panel. Private
 * fields of the carousel item are filled by reflection through Hall.SetField. The error and win
 * panels each get a PanelOutEvent pointing back at them, which watches that panel's Animator every
 * frame and switches the panel off once it has been leaving for ClipTime seconds.
 */
using SolreTec;
using SolreTec.Common.Device;
using SolreTec.LobbyCarousel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Hall;

namespace Example
{
    /// <summary>
    /// Adds the seat's lobby carousel and its common UI (texts, tooltips, error and win panels) to
    /// the seat prefab.
    /// </summary>
    public static class LobbyPrefab
    {
        public static void Build(GameObject seatPrefab, MiniGamesController.GameData[] games)
        {
            var lobby = Child(seatPrefab, "Lobby");
            seatPrefab.GetComponent<MiniGamePlayer>().Lobby = lobby;
            // The cells show games, so a hall without games gets no carousel.
            if (games.Length > 0)
            {
                // count is half the game count, rounded down: 3 games give count 1 and 3 cells, 4
                // games give count 2 and 5 cells, and 1 game gives count 0 and a single cell.
                Carousel(lobby, games.Length / 2);
            }
            Button(lobby, ECustomInputCode.FirstButton);
            Button(lobby, ECustomInputCode.SecondButton);

            var ui = Child(seatPrefab, "UI").AddComponent<PlayerMainUI>();
            // The balance text binds to ViewBalance; the bet text gets a BetDataBind with no field
            // set here.
            ui.ViewBalanceText = Text(ui.gameObject, "Balance").gameObject.AddComponent<CurrencyDataBindAnimatedPro>();
            ui.ViewBalanceText.fieldName = "ViewBalance";
            Text(ui.gameObject, "Bet").gameObject.AddComponent<BetDataBind>();

            var exit = Tooltip(ui.gameObject, "ExitTooltip", "Hold both buttons to leave").AddComponent<ExitingTooltip>();
            // The exit tooltip counts a 3 second hold through its Countdown text and Progress
            // image.
            exit.HoldTime = 3;
            exit.CounterText = Text(exit.gameObject, "Countdown");
            exit.ProgressFill = Child(exit.gameObject, "Progress").AddComponent<Image>();
            // The start, mid-game and exit tooltips, in that order; all three are built hidden.
            ui.InputTooltips = new[]
            {
                Tooltip(ui.gameObject, "StartTooltip", "Left: play, right: bet, both: lobby"),
                Tooltip(ui.gameObject, "MidGameTooltip", "Left: go on, right: take"),
                exit.gameObject,
            };

            ui.ErrorHandler = Child(ui.gameObject, "Error").AddComponent<LobbyErrorGeneric>();
            ui.ErrorHandler.Message = Text(ui.ErrorHandler.gameObject, "Message");
            ui.ErrorHandler.Icon = Child(ui.ErrorHandler.gameObject, "Icon").AddComponent<Image>();
            ui.ErrorHandler.Anima = ui.ErrorHandler.gameObject.AddComponent<Animator>();
            ui.ErrorHandler.BalanceZero = new Sprite();
            ui.ErrorHandler.Mouse = new Sprite();
            // The error panel and the win panel each get their own PanelOutEvent with exactly one
            // of Error or Win set, which decides which test that PanelOutEvent runs.
            ui.ErrorHandler.gameObject.AddComponent<PanelOutEvent>().Error = ui.ErrorHandler;
            ui.ErrorHandler.gameObject.SetActive(false);

            ui.WinPanel = Child(ui.gameObject, "WinPanel").AddComponent<WinPanelAnimations>();
            ui.WinPanel.AmountText = Text(ui.WinPanel.gameObject, "Win");
            ui.WinPanel.Anima = ui.WinPanel.gameObject.AddComponent<Animator>();
            ui.WinPanel.gameObject.AddComponent<PanelOutEvent>().Win = ui.WinPanel;
            ui.WinPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The carousel with 2*count+1 cells over its background; keys S and A move and click it.
        /// </summary>
        private static void Carousel(GameObject lobby, int count)
        {
            var bg = Child(lobby, "Background").AddComponent<CarouselBgGame>();
            bg.bg = bg.gameObject.AddComponent<Image>();
            var carouselObj = Child(lobby, "Carousel");
            carouselObj.AddComponent<TestCarousel>();
            var item = Child(carouselObj, "Item").AddComponent<CarouselItemLobby>();
            // The item is a hidden template handed to the carousel as proto.
            item.gameObject.SetActive(false);
            // These item fields are private, so reflection sets them under their exact names.
            SetField(item, "gameLogo", Child(item.gameObject, "Logo").AddComponent<Image>());
            SetField(item, "border", Child(item.gameObject, "Border").AddComponent<Image>());
            SetField(item, "faider", Child(item.gameObject, "Fader").AddComponent<Image>());
            SetField(item, "faderAlpha", 0.6f);
            SetField(item, "borderAlpha", 0.2f);
            var carousel = carouselObj.AddComponent<CarouselLobby>();
            carousel.BG = bg;
            carousel.proto = item;
            carousel.count = count;
        }

        private static TextMeshProUGUI Text(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// A hidden tooltip with its text and a pressable hint for each button.
        /// </summary>
        private static GameObject Tooltip(GameObject parent, string name, string text)
        {
            var tooltip = Child(parent, name);
            Text(tooltip, "Hint").text = text;
            Child(tooltip, "Left").AddComponent<PlayerInputToolTipButton>().Type = ECustomInputCode.FirstButton;
            Child(tooltip, "Right").AddComponent<PlayerInputToolTipButton>().Type = ECustomInputCode.SecondButton;
            tooltip.SetActive(false);
            return tooltip;
        }

        private static void Button(GameObject parent, ECustomInputCode type)
        {
            // Named after the enum value, for example FirstButtonHint.
            var button = Child(parent, type + "Hint").AddComponent<LobbyButtonAnimation>();
            button.Type = type;
            button.Target = button.gameObject.AddComponent<Image>();
            button.Normal = new Sprite();
            button.Pressed = new Sprite();
        }
    }

    /// <summary>
    /// Stands in for the event at the end of a panel's out animation, which calls its GameObjOff:
    /// the error panel goes out when "Showing" is cleared, the win panel when it plays "Out".
    /// </summary>
    public class PanelOutEvent : MonoBehaviour
    {
        public LobbyErrorGeneric Error;
        public WinPanelAnimations Win;
        public float ClipTime = 0.3f;
        private float _out;

        private void Update()
        {
            // Win takes precedence: with Win set, the panel counts as leaving while its layer 0
            // state is named Out; otherwise it is leaving while the error Animator's Showing bool
            // is false.
            var leaving = Win ? Win.Anima.GetCurrentAnimatorStateInfo(0).IsName("Out") : !Error.Anima.GetBool("Showing");
            // The timer grows only across consecutive leaving frames; one frame that is not
            // leaving resets it to zero.
            _out = leaving ? _out + Time.deltaTime : 0;
            if (_out < ClipTime)
            {
                return;
            }
            // Reset before switching off, so a panel that is still leaving triggers again only
            // after another full ClipTime, every 0.3 seconds by default.
            _out = 0;
            if (Win)
            {
                Win.GameObjOff();
            }
            else
            {
                Error.GameObjOff();
            }
        }
    }
}
