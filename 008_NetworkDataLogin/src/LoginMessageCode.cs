/*
 * Numbers login message kinds from 1000: Register 1000, Login 1001, Logout 1002.
 */
namespace Network.Data.Login
{
	public enum LoginMessageCode
	{
		Register = 1000,
		Login,
		Logout
	}
}
