/*
 * Carries a login reply, holding whether the profile is complete and an optional server time, and
 * writes both through ISerializable under the short keys "pc" and "st".
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;
namespace Network.Data.Login
{
	[Serializable]
	public class LoginResponseData : ClientData, ISerializable
	{
		private bool isProfileCompleted;
		private DateTime? serverDateTime;
		public bool IsProfileCompleted
		{
			get
			{
				return isProfileCompleted;
			}
			set
			{
				isProfileCompleted = value;
			}
		}
		public DateTime? ServerDateTime
		{
			get
			{
				return serverDateTime;
			}
			set
			{
				serverDateTime = value;
			}
		}
		public LoginResponseData()
		{
		}
		protected LoginResponseData(SerializationInfo info, StreamingContext context)
		{
			IsProfileCompleted = info.GetBoolean("pc");
			long ticks = info.GetInt64("st");
			if (ticks > 0L)
			{
				ServerDateTime = new DateTime?(new DateTime(ticks));
			}
		}
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("pc", IsProfileCompleted);
			// A missing time is written as -1 ticks, and the reading constructor treats any tick
			// count not above zero as no time, so null round-trips back to null.
			info.AddValue("st", (!ServerDateTime.HasValue) ? (-1L) : ServerDateTime.Value.Ticks);
		}
	}
}
