/*
 * Checks how Hall's simulated mice and joysticks turn into seats and into input events. Record is
 * an extra FSM state that logs each OnPlayerInputEvent as its code and mode. Listen adds a Record
 * to a seat's FSM and starts it, so later presses on that seat are captured. Devices are plugged
 * and pressed through hall commands, and seats are read back through
 * MiniGamesController.ActivePlayers.
 */
using System.Collections.Generic;
using System.Threading;
using Example;
using SolreTec;
using SolreTec.Common.Device;
using UnityEngine;
using Xunit;
using ZalmeNo.FSM;
using ZalmeNo.Model;

namespace MiniGames.Tests
{
    public class HallTests
    {
        [State("Record")]
        private class Record : FSMState
        {
            public readonly List<string> Inputs = new List<string>();

            [Bind("OnPlayerInputEvent")]
            private void Input(ECustomInputCode code, EButtonMode mode) => Inputs.Add($"{code} {mode}");
        }

        private static Record Listen(MiniGamePlayer seat)
        {
            var record = new Record();
            seat.binderScope.Fsm.Add(record);
            seat.binderScope.Fsm.Start("Record");
            return record;
        }

        [Fact]
        public void TwoMiceMakeTwoSeatsAndAnUnpluggedSeatGoesAfterHidePlayerTime()
        {
            var hall = Hall.Build();
            hall.Command("mouse 1");
            hall.Command("mouse 2");
            hall.Wait(1);
            Assert.Equal(new[] { 1, 2 }, MiniGamesController.ActivePlayers.Keys);

            // Shortened so the unplugged seat is removed within the test.
            hall.Controller.HidePlayerTime = 0.5f;
            hall.Command("unplug 2");
            hall.Wait(0.6f);
            Assert.True(hall.Seat(2).DisconnectMessage.DisconnectVisible);
            // Both real time and hall time are advanced past the 0.5 s HidePlayerTime before the
            // seat is expected to be gone.
            Thread.Sleep(600);
            hall.Wait(0.6f);
            Assert.Equal(new[] { 1 }, MiniGamesController.ActivePlayers.Keys);
        }

        [Fact]
        public void ARepluggedMousePressesOnlyItsNewSeat()
        {
            var hall = Hall.Build();
            hall.Controller.HidePlayerTime = 0.3f;
            hall.Command("mouse 1");
            hall.Wait(1.5f);
            // Listens on the old seat before unplugging, so any press still routed to it would
            // show up in its list.
            var removed = Listen(hall.Seat(1));
            hall.Command("unplug 1");
            Thread.Sleep(400);
            hall.Wait(0.5f);
            Assert.Empty(MiniGamesController.ActivePlayers);

            hall.Command("mouse 1");
            hall.Wait(1.5f);
            var seat = Listen(hall.Seat(1));
            hall.Command("press 1 left");

            Assert.Empty(removed.Inputs);
            Assert.Equal(new[] { "FirstButton Down", "FirstButton Up" }, seat.Inputs);
        }

        [Fact]
        public void PressesReachTheSeatsFsmAndBothButtonsHeldGiveDoubleButton()
        {
            var hall = Hall.Build();
            hall.Command("mouse 1");
            hall.Wait(1.5f);
            var record = Listen(hall.Seat(1));

            hall.Command("press 1 left");
            hall.Command("down 1 both");
            hall.Command("up 1 both");

            // Holding both buttons gives each button's Down followed by DoubleButton Down.
            // Releasing gives only DoubleButton Up, with no separate Up for either button.
            Assert.Equal(new[] { "FirstButton Down", "FirstButton Up", "FirstButton Down", "SecondButton Down", "DoubleButton Down", "DoubleButton Up" }, record.Inputs);
        }

        [Fact]
        public void JoystickButtonListedAsFirstButtonReachesItsSeat()
        {
            var hall = Hall.Build();
            // Removes the hall's existing device manager so that the joystick manager built below
            // handles the input.
            Object.Destroy(hall.Devices.gameObject);
            var holder = new GameObject("Joysticks");
            // The holder stays inactive while the button lists are filled in, so the manager
            // starts only once they are set.
            holder.SetActive(false);
            var manager = holder.AddComponent<RewiredJsDeviceManager>();
            manager.FirstButton = new List<string> { "Button 3" };
            manager.SecondButton = new List<string> { "Button 4" };
            manager.ScrollMoveUp = new List<string>();
            manager.ScrollMoveDown = new List<string>();
            holder.SetActive(true);
            hall.Command("joy 1");
            hall.Wait(1.5f);
            var record = Listen(hall.Seat(1));

            // Button 3 is listed under FirstButton, so pressing it yields FirstButton Down and Up
            // on the joystick's seat.
            hall.Command("joypress 1 Button 3");

            Assert.Equal(new[] { "FirstButton Down", "FirstButton Up" }, record.Inputs);
        }
    }
}
