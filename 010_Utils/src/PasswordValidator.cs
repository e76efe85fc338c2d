namespace Network.Utils
{
	/// <summary>
	/// Local check of a login password: at least one character and no white space.
	/// </summary>
	public class PasswordValidator
	{
		public PasswordValidator(string password)
		{
			IsPasswordValid = !string.IsNullOrEmpty(password);
			if (IsPasswordValid)
				foreach (char c in password)
					if (char.IsWhiteSpace(c))
						IsPasswordValid = false;
		}

		public bool IsPasswordValid { get; private set; }
	}
}
