/// <summary>
/// Holds the payment channel enum and the internal currency kinds.
/// </summary>
public class Money
{
	public enum Type { None = -1, External, Internal}
	public enum InternalType { Credits, Skulls, Energy, LedderAttempt}
}
