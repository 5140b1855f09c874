/*
 * Keeps Rewired players' isPlaying flags and the ActivePlayers list in step with attached
 * controllers. Start activates each idle player that has a joystick or keyboard. A connection
 * activates the player owning that controller, and any disconnect deactivates every playing player
 * left with neither. The static events report each change, and ActivePlayers is rebuilt from the
 * flags after each pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Turns off/on player controllers when player controllers are deactivated.
/// </summary>
public class PlayerControllerActivityManager : SingletonBehaviour<PlayerControllerActivityManager>
{
    public List<Player> ActivePlayers { get; private set; }
    /// <summary>
    /// These events are static, so handlers stay attached across manager instances and must remove
    /// themselves.
    /// </summary>
    public static event Action<Player> PlayerActivatedEvent;
    public static event Action<Player> PlayerDeactivatedEvent;

    private void Awake()
    {
        base.Awake();
        
        // Subscribed here and removed in OnDestroy, so a destroyed manager gets no Rewired
        // callbacks.
        ReInput.ControllerConnectedEvent += OnControllerConnected;
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
    }

    private void Start()
    {
        foreach (var player in ReInput.players.Players)
        {

            if (!player.isPlaying)
            {

                if (player.controllers.Joysticks.ToList().Count > 0 || player.controllers.hasKeyboard)
                {

                    player.isPlaying = true;
                    PlayerActivatedEvent?.Invoke(player);
                    
                    Debug.Log("Activated Player " + player.name);
                }
            }
        }

        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
    }

    private void OnDestroy()
    {
        ReInput.ControllerConnectedEvent -= OnControllerConnected;
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }

    private void OnControllerConnected(ControllerStatusChangedEventArgs eventArgs)
    {
        // Takes the first player holding the new controller. The event fires even if that player
        // was already playing.
        Player player = ReInput.players.GetPlayers().FirstOrDefault(p => p.controllers.ContainsController(eventArgs.controllerType, eventArgs.controllerId));
        if (player == null) return;
        
        player.isPlaying = true;

        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
        
        PlayerActivatedEvent?.Invoke(player);
        
        Debug.Log("Activated Player " + player.name);
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs eventArgs)
    {
        // Every player is checked, because the event arguments are not used to pick the one that
        // lost a controller.
        foreach (var player in ReInput.players.Players)
        {
            if (player.isPlaying)
            {
                if (!(player.controllers.Joysticks.ToList().Count > 0 || player.controllers.hasKeyboard))
                {
                    player.isPlaying = false;

                    if (ActivePlayers.Contains(player))
                    {
                        ActivePlayers.Remove(player);
                    }
                    
                    PlayerDeactivatedEvent?.Invoke(player);
                    
                    Debug.Log("Deactivated Player " + player.name);
                }
            }
        }

        ActivePlayers = ReInput.players.GetPlayers().Where(p => p.isPlaying).ToList();
    }
}
