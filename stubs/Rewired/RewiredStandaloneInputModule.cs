// Stand-in for the Rewired input package (its UI input module); not the package's code.
//
// Put it on the EventSystem's object. Each frame the EventSystem has it Process(): it reads the
// chosen Rewired players' actions named by horizontalAxis/verticalAxis/submitButton/cancelButton
// (by default the game's "Horizontal", "Vertical", "ActionMenu" and "BackMenu", for player 0 and
// the system player) and the StandaloneInputModule it builds on sends move (with its repeat
// delay and rate), submit and cancel to the selected object. No pointer is read: the mouse flags
// are held only.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : StandaloneInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "ActionMenu";
        public string cancelButton = "BackMenu";
        public int[] rewiredPlayerIds = new int[] { 0 };
        public bool useRewiredSystemPlayer = true;
        public bool allowMouseInput = true;
        public bool allowMouseInputIfTouchSupported = true;

        private List<Player> ReadPlayers()
        {
            List<Player> result = new List<Player>();
            if (!ReInput.isReady) return result;
            if (rewiredPlayerIds != null)
            {
                foreach (int id in rewiredPlayerIds)
                {
                    Player p = ReInput.players.GetPlayer(id);
                    if (p != null && !result.Contains(p)) result.Add(p);
                }
            }
            Player system = ReInput.players.GetSystemPlayer();
            if (useRewiredSystemPlayer && system != null && !result.Contains(system))
            {
                result.Add(system);
            }
            return result;
        }

        /// <summary>The strongest push among the players, on each axis.</summary>
        protected override Vector2 ReadMoveInput()
        {
            Vector2 move = Vector2.zero;
            foreach (Player p in ReadPlayers())
            {
                float x = p.GetAxisRaw(horizontalAxis);
                float y = p.GetAxisRaw(verticalAxis);
                if (Mathf.Abs(x) > Mathf.Abs(move.x)) move.x = x;
                if (Mathf.Abs(y) > Mathf.Abs(move.y)) move.y = y;
            }
            return move;
        }

        protected override bool ReadSubmitDown()
        {
            foreach (Player p in ReadPlayers())
            {
                if (p.GetButtonDown(submitButton)) return true;
            }
            return false;
        }

        protected override bool ReadCancelDown()
        {
            foreach (Player p in ReadPlayers())
            {
                if (p.GetButtonDown(cancelButton)) return true;
            }
            return false;
        }
    }
}
