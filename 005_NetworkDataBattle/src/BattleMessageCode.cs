/*
 * Numeric codes for battle messages, numbered from 1000 to 1006.
 */
namespace Network.Data.Battle
{
	public enum BattleMessageCode
	{
		StartNewMove = 1000,
		BattleCommand = 1001,
		MoveFinished = 1002,
		BattleFinished = 1003,
		SearchBattle = 1004,
		CancelSearchBattle = 1005,
		StartBattle = 1006
	}
}
