/*
 * Runs the team selection screen, where each active Rewired player moves from an unassigned middle
 * column to red on the left or blue on the right. The list of player slots holds every choice:
 * OnEnable rebuilds it from the activity manager, activation events add or remove slots, and
 * Update changes teams from left and right input. After each change, UpdateControllerGrids redraws
 * three icon grids from the list and re-checks readiness. Once ready, a confirm press stores the
 * slots in the match settings and moves on to level selection.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class UI_SelectTeamMenu : UI_MenuParent
{
    public enum PlayerTeam
    {
        Unknown,
        TeamRed,
        TeamBlue
    }

    /// <summary>
    /// One entry per joined player; RewiredPlayerId also picks which grid child shows that player's
    /// icon.
    /// </summary>
    public class PlayerSlot
    {
        public bool Initialized;
        public PlayerTeam PlayerTeam;
        public int RewiredPlayerId;
    }

    /// <summary>
    /// A match can start with one player per side, and no side accepts more than two.
    /// </summary>
    private const int minimumTeamSize = 1;
    private const int maximumTeamSize = 2;
    private bool allPlayersReady;
    public UI_ChangeMenuButton BackButton;

    [Header("Team Colors")]
    public Color ControllerColorDetached;

    [Header("Controller Grids")]
    public GridLayoutGroup ControllerGridLeft;
    public GridLayoutGroup ControllerGridMiddle;
    public GridLayoutGroup ControllerGridRight;

    [Header("Controller Images")]
    public Sprite GamePadSprite;

    [Header("Buttons")]
    public UI_ChangeMenuButton HiddenToSelectLevelMenu;
    /// <summary>
    /// Caps the slots built in OnEnable and the seats shown in the detached colour.
    /// </summary>
    private readonly int numOfMaxPlayers = 4;
    private readonly List<PlayerSlot> playerSlots = new List<PlayerSlot>();
    public Sprite KeyboardSprite;

    [Header("Ready Message")]
    public GameObject ReadyMessage;

    public Color TeamColorBlue;
    public Color TeamColorRed;
    public Color TeamColorUnknown;

    private void OnEnable()
    {
        // Subscribed only while the menu is enabled and removed in OnDisable, so joins while the
        // menu is hidden do not touch the list.
        PlayerControllerActivityManager.PlayerActivatedEvent += OnPlayerActivated;
        PlayerControllerActivityManager.PlayerDeactivatedEvent += OnPlayerDeactivated;

        // Each time the menu opens, every player starts unassigned again.
        playerSlots.Clear();

        for (var i = 0; i < SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers.Count; i++)
        {
            if (i >= numOfMaxPlayers)
            {
                break;
            }

            var rewiredPlayer = SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers[i];
            var playerSlot = new PlayerSlot
            {
                PlayerTeam = PlayerTeam.Unknown,
                RewiredPlayerId = rewiredPlayer.id
            };
            playerSlots.Add(playerSlot);
        }

        UpdateControllerGrids();
    }

    private void OnDisable()
    {
        PlayerControllerActivityManager.PlayerActivatedEvent -= OnPlayerActivated;
        PlayerControllerActivityManager.PlayerDeactivatedEvent -= OnPlayerDeactivated;
    }

    /// <summary>
    /// Redraws from scratch: the first four icons of each grid are hidden, then each slot lights
    /// its icon in one grid in its team colour, and a readiness check runs last.
    /// </summary>
    private void UpdateControllerGrids()
    {
        // disable everything first
        for (var i = 0; i < 4; i++)
        {
            ActivateController(ControllerGridMiddle, i, false, TeamColorUnknown);
            ActivateController(ControllerGridLeft, i, false, TeamColorUnknown);
            ActivateController(ControllerGridRight, i, false, TeamColorUnknown);
        }

        // Icons are found by player id, not list position, so ids must be below each grid's child
        // count.
        for (var i = 0; i < playerSlots.Count; i++)
        {
            var playerSlot = playerSlots[i];
            var isKeyboard = IsKeyboard(playerSlot);

            switch (playerSlot.PlayerTeam)
            {
                case PlayerTeam.Unknown:
                    ActivateController(ControllerGridMiddle, playerSlot.RewiredPlayerId, true, TeamColorUnknown,
                        isKeyboard);
                    ActivateController(ControllerGridLeft, playerSlot.RewiredPlayerId, false, TeamColorUnknown, isKeyboard);
                    ActivateController(ControllerGridRight, playerSlot.RewiredPlayerId, false, TeamColorUnknown, isKeyboard);
                    break;

                case PlayerTeam.TeamRed:
                    ActivateController(ControllerGridMiddle, playerSlot.RewiredPlayerId, false, TeamColorRed, isKeyboard);
                    ActivateController(ControllerGridLeft, playerSlot.RewiredPlayerId, true, TeamColorRed, isKeyboard);
                    ActivateController(ControllerGridRight, playerSlot.RewiredPlayerId, false, TeamColorRed, isKeyboard);
                    break;

                case PlayerTeam.TeamBlue:
                    ActivateController(ControllerGridMiddle, playerSlot.RewiredPlayerId, false, TeamColorBlue, isKeyboard);
                    ActivateController(ControllerGridLeft, playerSlot.RewiredPlayerId, false, TeamColorBlue, isKeyboard);
                    ActivateController(ControllerGridRight, playerSlot.RewiredPlayerId, true, TeamColorBlue, isKeyboard);
                    break;
            }
        }

        // Ids 0 to 3 without a slot show a middle icon in the detached colour; with players 0 and
        // 2 joined, ids 1 and 3 get it.
        if (playerSlots.Count < numOfMaxPlayers)
        {
            for (var i = 0; i < numOfMaxPlayers; i++)
            {
                if (playerSlots.Exists(s => s.RewiredPlayerId == i))
                {
                    continue;
                }

                ActivateController(ControllerGridMiddle, i, true, ControllerColorDetached);
            }
        }

        ValidateTeams();
    }

    private bool IsKeyboard(PlayerSlot slot)
    {
        var rewiredPlayer = ReInput.players.GetPlayer(slot.RewiredPlayerId);
        // A player with both a joystick and a keyboard shows the gamepad sprite.
        return rewiredPlayer.controllers.Joysticks.Count <= 0 && rewiredPlayer.controllers.hasKeyboard;
    }

    private void ValidateTeams()
    {
        allPlayersReady = false;

        var teamRedPlayers = playerSlots.FindAll(s => s.PlayerTeam == PlayerTeam.TeamRed);
        var teamBluePlayers = playerSlots.FindAll(s => s.PlayerTeam == PlayerTeam.TeamBlue);

        // One red and one blue player are enough; unassigned players do not block readiness.
        if (teamRedPlayers.Count >= minimumTeamSize && teamBluePlayers.Count >= minimumTeamSize)
        {
            allPlayersReady = true;
        }

        SetAllPlayersReady(allPlayersReady);
    }

    private void ActivateController(GridLayoutGroup gridLayoutGroup, int controllerNum, bool activate, Color teamColor,
        bool isKeyboard = false)
    {
        // Sprite and colour are written even when the icon is being hidden.
        var image = gridLayoutGroup.transform.GetChild(controllerNum).GetComponentInChildren<Image>();
        if (isKeyboard)
        {
            image.sprite = KeyboardSprite;
        }
        else
        {
            image.sprite = GamePadSprite;
        }
        image.enabled = activate;
        image.color = teamColor;
    }


    private void OnPlayerActivated(Player player)
    {
        var newPlayerSlot = new PlayerSlot
        {
            PlayerTeam = PlayerTeam.Unknown,
            RewiredPlayerId = player.id
        };
        playerSlots.Add(newPlayerSlot);

        UpdateControllerGrids();
    }

    private void OnPlayerDeactivated(Player player)
    {
        // Ignores players that never got a slot, such as those past the four-player cap in
        // OnEnable.
        var playerSlot = playerSlots.Find(s => s.RewiredPlayerId == player.id);
        if (playerSlot == null)
        {
            return;
        }

        playerSlots.Remove(playerSlot);

        UpdateControllerGrids();
    }

    private void Update()
    {
        // While ready, team input is not read; any active player can confirm to continue, or press
        // Back to drop readiness and edit teams again.
        if (allPlayersReady)
        {
            foreach (var playerConnection in SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers)
            {
                if (playerConnection.GetButtonDown((int) PlayerIO.Action.Confirm))
                {
                    // we have at least one player in red team and at least 1 player in blue
                    SingletonBehaviour<MatchSettingsCache>.Instance.MatchSettings.PlayerSlots = playerSlots;
                    SetAllPlayersReady(false);
                    HiddenToSelectLevelMenu.OnClickButton();
                    HiddenToSelectLevelMenu.OnPlayClickSound();
                }
                else if (playerConnection.GetButtonDown((int) PlayerIO.Action.Back))
                {
                    SetAllPlayersReady(false);
                }
            }

            return;
        }

        var changingTeams = false;

        foreach (var player in SingletonBehaviour<PlayerControllerActivityManager>.Instance.ActivePlayers)
        {
            var playerSlot = playerSlots.Find(s => s.RewiredPlayerId == player.id);
            if (playerSlot == null)
            {
                continue;
            }

            // Left steps toward red: unassigned goes to red and blue goes back to unassigned,
            // while red stays put but still plays the highlight sound and forces a redraw.
            if (player.GetNegativeButtonDown((int) PlayerIO.Action.Left))
            {
                if (playerSlot.PlayerTeam == PlayerTeam.Unknown)
                {
                    // With two players already on red, a third press fails, plays the fail
                    // animation on the middle icon and skips the sound and redraw flag.
                    if (CheckIfTeamIsFull(PlayerTeam.TeamRed))
                    {
                        ControllerAnimatorTrigger(playerSlot, "FailSelection");
                        SingletonBehaviour<AudioManager>.Instance.PlaySFX(
                            SingletonBehaviour<AudioManager>.Instance.ButtonFail);
                        continue;
                    }

                    playerSlot.PlayerTeam = PlayerTeam.TeamRed;
                }
                else if (playerSlot.PlayerTeam == PlayerTeam.TeamBlue)
                {
                    playerSlot.PlayerTeam = PlayerTeam.Unknown;
                }

                SingletonBehaviour<AudioManager>.Instance.PlaySFX(
                    SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
                changingTeams = true;
            }
            else if (player.GetButtonDown((int) PlayerIO.Action.Right))
            {
                // Right mirrors Left and steps toward blue, but it reads the positive button
                // press.
                if (playerSlot.PlayerTeam == PlayerTeam.Unknown)
                {
                    if (CheckIfTeamIsFull(PlayerTeam.TeamBlue))
                    {
                        ControllerAnimatorTrigger(playerSlot, "FailSelection");
                        SingletonBehaviour<AudioManager>.Instance.PlaySFX(
                            SingletonBehaviour<AudioManager>.Instance.ButtonFail);
                        continue;
                    }

                    playerSlot.PlayerTeam = PlayerTeam.TeamBlue;
                }
                else if (playerSlot.PlayerTeam == PlayerTeam.TeamRed)
                {
                    playerSlot.PlayerTeam = PlayerTeam.Unknown;
                }

                SingletonBehaviour<AudioManager>.Instance.PlaySFX(
                    SingletonBehaviour<AudioManager>.Instance.ButtonHighlight);
                changingTeams = true;
            }
        }

        // Redraws once after all input, which re-runs ValidateTeams and can switch the menu into
        // the ready state.
        if (changingTeams)
        {
            UpdateControllerGrids();
        }
    }

    private void ControllerAnimatorTrigger(PlayerSlot slot, string trigger)
    {
        // Fail animations play on the middle grid because only unassigned players can be refused.
        ControllerGridMiddle.transform.GetChild(slot.RewiredPlayerId).GetComponent<Animator>().SetTrigger(trigger);
    }

    private bool CheckIfTeamIsFull(PlayerTeam team)
    {
        var playerSlotsInTeam = playerSlots.FindAll(s => s.PlayerTeam == team);
        return playerSlotsInTeam.Count >= maximumTeamSize;
    }

    /// <summary>
    /// While ready, the ready message shows and the back button hides.
    /// </summary>
    public void SetAllPlayersReady(bool allPlayersReady)
    {
        this.allPlayersReady = allPlayersReady;
        ReadyMessage.SetActive(allPlayersReady);
        BackButton.gameObject.SetActive(!allPlayersReady);
    }
}
