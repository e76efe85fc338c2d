/*
 * Looks up the ping URL from the PingController singleton each time URL is read.
 */
namespace Utils
{
	public class PingPluginData
	{
		public string URL
		{
			get
			{
				return SingletonMonoBehaviour<PingController>.Instance.URL;
			}
		}
	}
}
