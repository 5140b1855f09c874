// Stand-in for Rewired's ReInput (the Rewired asset is not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public static PlayerHelper players { get; } = new PlayerHelper();

        internal static int nextJoystickId;

        static ReInput()
        {
            Host.FrameEnded += () =>
            {
                foreach (var player in players.Players)
                {
                    player.EndFrame();
                }
            };
            Host.Resetting += () =>
            {
                ControllerConnectedEvent = null;
                ControllerDisconnectedEvent = null;
                nextJoystickId = 0;
                foreach (var player in players.Players)
                {
                    player.Clear();
                }
            };
        }

        internal static void RaiseConnected(ControllerType type, int id)
        {
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(type, id));
        }

        internal static void RaiseDisconnected(ControllerType type, int id)
        {
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(type, id));
        }

        public sealed class PlayerHelper
        {
            private readonly List<Player> players = new List<Player>();

            internal PlayerHelper()
            {
                // Always four players, ids 0 to 3 and named Player0 to Player3, while Rewired
                // creates the players set up in its input manager.
                for (int i = 0; i < 4; i++)
                {
                    players.Add(new Player(i));
                }
            }

            public IList<Player> Players
            {
                get { return players.AsReadOnly(); }
            }

            public IList<Player> GetPlayers()
            {
                return players.AsReadOnly();
            }

            public Player GetPlayer(int playerId)
            {
                return playerId >= 0 && playerId < players.Count ? players[playerId] : null;
            }
        }
    }
}
