using Network.ClientEngine.GameClient.Builder.MilitaryInfo;
using Network.Data.Social;
using Network.Data.Common;
namespace Network.ClientEngine.GameClient.Social.Clans.Handlers
{
	/// <summary>
	/// 13.28. EnterClanResponseHandler: Обработчик ответа - устройство текущего пользователя в клан.
	/// </summary>
	class EnterClanResponseHandler : ClansResponseHandler
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public EnterClanResponseHandler() : base((int)SocialMessageCode.EnterClan, (int)SocialErrorCode.EnterClan)
		{ }

		/// <summary>
		/// Дата по умолчанию.
		/// </summary>
		protected override ClientData DefaultData
		{
			// A clan id of 0 is the fallback when the response has no payload, so the callback
			// still receives a ClanIdData.
			get { return new ClanIdData(0); }
		}
	}
}
