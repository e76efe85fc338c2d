namespace Network.Utils
{
	/// <summary>
	/// Local format check of a login e-mail: one '@' with a non-empty name before it, a domain
	/// after it that has a dot neither first nor last nor doubled, and no spaces anywhere.
	/// </summary>
	public class EmailValidator
	{
		public EmailValidator(string email)
		{
			IsEmailValid = Check(email);
		}

		public bool IsEmailValid { get; private set; }

		private static bool Check(string email)
		{
			if (string.IsNullOrEmpty(email))
				return false;
			int at = email.IndexOf('@');
			if (at <= 0 || at != email.LastIndexOf('@'))
				return false;
			string domain = email.Substring(at + 1);
			foreach (char c in email)
				if (char.IsWhiteSpace(c))
					return false;
			return domain.IndexOf('.') > 0 && !domain.EndsWith(".") && !domain.Contains("..");
		}
	}
}
