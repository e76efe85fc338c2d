using Network.Data.Cards.Abilities;

public class Money
{
	public enum Type { External, Internal}
	/// <summary>
	/// Currencies spent or earned inside the game, as opposed to External real-money prices.
	/// </summary>
	public enum InternalType { Credits, Skulls, Energy, LedderAttempt}
}
