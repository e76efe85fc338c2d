/// <summary>
/// Battle phase numbers, compared with Player.Phase (an int running from 1 to Player.MaxPhase,
/// 3). Phase 1 is the player's defend phase, phase 2 the opponent's; ordered, so later phases
/// compare greater.
/// </summary>
public static class BattlePhase
{
	public const int MyDefendPhase = 1;
	public const int CpuDefendPhase = 2;
}
