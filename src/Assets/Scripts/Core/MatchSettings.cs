/*
 * Holds one match's round length, goals to win, ball type and player slots.
 */
using System.Collections.Generic;

public class MatchSettings
{
    public int RoundLengthInSeconds;

    public int WinConditionNumOfGoals;

    public BallOption BallOption;

    public List<UI_SelectTeamMenu.PlayerSlot> PlayerSlots = new();
}
