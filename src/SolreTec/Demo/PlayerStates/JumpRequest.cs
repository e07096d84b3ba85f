/*
 * State that sends a jump, a Pull carrying the current bet and this player's place, when Jump is
 * pressed. Ready changes to this state and then forwards the same Jump press, so that press sends
 * the first request. A flag allows only one request in flight at a time.
 */
using System;
using Google.Protobuf;
using ZalmeNo;
using ZalmeNo.Base;
using ZalmeNo.FSM;
using ZalmeNo.Internal.Proto.QuadaNia;
using ZalmeNo.Model;
using UniRx;

namespace SolreTec.Demo.PlayerStates
{
    [State("JumpRequest")]
    public class JumpRequest : FSMBasePlayerState
    {
        /// <summary>
        /// Created on each entry into the state and sent with every request made until the state is
        /// entered again.
        /// </summary>
        private ByteString trx = null;
        private bool request = false;

        [Enter]
        public void CreateTrx()
        {
            // A new random GUID, as bytes, gives each entry into the state its own transaction id.
            this.trx = ByteString.CopyFrom(Guid.NewGuid().ToByteArray());
            request = false;
        }
        
        public void Request()
        {
            // Presses that arrive while a request is still pending are ignored.
            if (request) return;
            request = true;
         
            Client.Request(new PFrogGameRequest()
                {
                    Pull = new PFrogPull()
                    {
                        Bet = new PFrogBet()
                        {
                            Bet = (ulong) Model.GetLong("Bet", 1),
                            PlaceId = (uint) PlayerIndex
                        }
                    }
                }, trx)
                .Subscribe(res =>
                    {
                        // The flag is cleared on success and on error alike, so the next press can
                        // send again.
                        request = false;
                    }, 
                    err =>
                    {
                        request = false;
                    });
            
        }

        /// <summary>
        /// Each Jump press sends the next jump of the round.
        /// </summary>
        [Bind]
        public void OnBtn(string btn)
        {
            if (btn == "Jump")
            {
                Request();
            }
        }

        public JumpRequest(int playerIndex, IBinderScope scope, IPlayerClientFrog client) : base(playerIndex, scope, client)
        {
        }
    }
}
