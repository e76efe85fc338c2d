/*
 * Plain data shapes passed between the social network manager and the SDK wrapper: network kinds,
 * a payload tagged with its network, one leaderboard row, and basic user info.
 */
using UnityEngine;

 
public class SocialNetwork {
	public enum Type {
		FACEBOOK = 0,
		GAMECENTER,
		GOOGLE_PLAY_GAMES,
		FAKE,
		VK,
		YOURCRAFT
	};

	public struct DataDescriptor {
		public SocialNetwork.Type netType;
		public string data;

		public DataDescriptor(SocialNetwork.Type netType, string data) {
			this.netType = netType;
			this.data = data;
		}
	};

    public struct ScoresEntry {
        public SocialNetwork.Type netType;
        public int position;
        public string name;
        public string score;
        public bool scoreOfUser;
    }

	public struct SocialNetworkUserInfo {
		public string name;
		public string id;
		public string avatarUrl;
        public string scores;
	}
};
