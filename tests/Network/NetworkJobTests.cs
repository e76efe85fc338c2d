using System.Linq;
using Network.ClientEngine.GameClient;
using Network.ClientEngine.GameClient.Battle;
using Network.ClientEngine.GameClient.Builder.EconomicsInfo;
using Network.ClientEngine.GameClient.Builder.GameInfo;
using Network.ClientEngine.GameClient.Builder.MilitaryInfo;
using Network.ClientEngine.GameClient.Builder.ProfileInfo;
using Network.ClientEngine.GameClient.Login;
using Network.ClientEngine.GameClient.Social.BlackList;
using Network.ClientEngine.GameClient.Social.Clans;
using Network.ClientEngine.GameClient.Social.FriendshipInfo;
using Network.ClientEngine.GameClient.Social.Mates;
using Network.ClientEngine.GameClient.Social.UsersInfo;
using Network.Data.Battle;
using Network.Data.CityBuilder;
using Network.Data.Common;
using Network.Data.Social;
using Xunit;
using static Tests.Network.NetworkFixture;

namespace Tests.Network
{
    /// <summary>Every job of the network client, through GameNetworkClient, the managers, PhotonClient, the
    /// replacement peer and the server stand-in.</summary>
    [Collection("network")]
    public class NetworkJobTests
    {
        /// <summary>
        /// The collection's shared fixture, injected by xUnit. The tests use its address for raw
        /// users and its connect count.
        /// </summary>
        private readonly NetworkFixture mNet;

        public NetworkJobTests(NetworkFixture net) { mNet = net; }

        [Fact]
        public void ConnectsAndKeepsTheSession()
        {
            // At least one connect, because the fixture connected before any test ran.
            Assert.True(mNet.Connects >= 1);
            Assert.NotNull(Player.Instance);
            ulong id = Login("session");
            Assert.Equal(id.ToString(), Player.Instance.UserId);
            Assert.NotNull(Player.Instance.SessionId);
            // Later requests carry the ids, so the server knows the user.
            var stats = Call(ref UsersInfoManager.Instance.OnGetCurrentUserStatisticsCallback, () => UsersInfoManager.Instance.GetCurrentUserStatistics());
            Assert.Equal(21, stats.Item1);
            Assert.Equal(id, stats.Item2.CharacterId);
        }

        [Fact]
        public void RegistersLogsInAndOut()
        {
            var login = LoginManager.Instance;
            string email = System.Guid.NewGuid().ToString("N") + "@test";
            // Registering the same email a second time, even with a different password, answers -4
            // instead of 1.
            Assert.Equal(1, Call(ref login.OnUserRegisteredCallback, () => login.RegisterUser(email, "secret")));
            Assert.Equal(-4, Call(ref login.OnUserRegisteredCallback, () => login.RegisterUser(email, "other")));
            // completed starts true and time null, so the asserts after a successful login show
            // that the callback really set them.
            short code = 0; bool completed = true; System.DateTime? time = null;
            login.OnUserLoggedInCallback = (c, p, t) => { code = c; completed = p; time = t; };
            login.LoginUser(email, "wrong");
            Pump(() => code != 0);
            Assert.Equal(-5, code);
            // code is zeroed before each login because Pump waits for it to become nonzero.
            // Without this, the -5 already stored would end the wait at once.
            code = 0;
            login.LoginUser(email, "secret");
            Pump(() => code != 0);
            Assert.Equal(2, code);
            Assert.False(completed);
            Assert.NotNull(time);
            Assert.Equal(3, Call(ref login.OnUserLoggedOutCallback, () => login.LogoutUser()));
            // The ids stay in Player, but the server no longer accepts them.
            Assert.Equal(-9, Call(ref EconomicsInfoManager.Instance.OnGetResourcesCallback, () => EconomicsInfoManager.Instance.GetResources()).Item1);
        }

        [Fact]
        public void PlaysABattle()
        {
            var battle = BattleManager.Instance;
            Login("fighter");
            // The client's search answers 11 at once. The callbacks below are set before the enemy
            // searches, so the events pushed after that search are caught.
            Assert.Equal(11, Call(ref battle.OnSearchBattleCallback, () => battle.SearchBattle()));
            StartBattleData start = null;
            NewMoveData move = null;
            battle.OnStartBattleCallback = d => start = d;
            battle.OnStartMoveCallback = d => move = d;
            var enemy = new RawUser(mNet.Address, "enemy");
            // The enemy's raw search (operation 8, sub-code 1004) also answers 11. Pumping then
            // continues until both the start and the first-move callbacks have fired.
            Assert.Equal(11, enemy.Send(8, 1004).ReturnCode);
            Pump(() => start != null && move != null);
            Assert.Single(start.Enemies.Items);
            Assert.NotEqual(start.UserPlayer.Id, start.Enemies.Items[0].Id);
            Assert.Equal(1, move.MoveNumber);
            // The enemy's start event (sub-code 1006) carries UserPlayer.Id 2. Its first-move
            // event (1000) is taken off the queue, so later waits only find newer events.
            Assert.Equal(2, enemy.WaitEvent<StartBattleData>(1006).UserPlayer.Id);
            enemy.WaitEvent<NewMoveData>(1000);

            // In move 1 the client sends 3 bytes and the enemy 1 byte. The enemy reports the move
            // finished first, then the client; move 2 then lists the commands with lengths 3 and 1
            // in that order.
            var command = new BattleCommandData(1) { Data = new byte[] { 1, 2, 3 } };
            Assert.Equal(12, Call(ref battle.OnSendBattleCommandCallback, () => battle.SendBattleCommand(command)));
            Assert.Equal(12, enemy.Send(8, 1001, new BattleCommandData(1) { Data = new byte[] { 9 } }).ReturnCode);
            Assert.Equal(13, enemy.Send(8, 1002, new FinishedMoveData { MoveNumber = 1, HasUnits = true }).ReturnCode);
            // move is cleared so the Pump below waits for a new move event, not the one already
            // stored.
            move = null;
            Assert.Equal(13, Call(ref battle.OnSendMoveFinishedApprovalCallback, () => battle.SendMoveFinishedApproval(new FinishedMoveData { MoveNumber = 1, HasUnits = true })));
            Pump(() => move != null);
            Assert.Equal(2, move.MoveNumber);
            Assert.Equal(new[] { 3, 1 }, move.Commands.Select(c => c.Data.Length));

            // Finishing move 2 with HasUnits false ends the battle: the client's result says it
            // lost, and the enemy's result event (1003) says it won. The statistics then count one
            // battle and one defeat.
            var result = Event(ref battle.OnBattleFinishedCallback, () => battle.SendMoveFinishedApproval(new FinishedMoveData { MoveNumber = 2, HasUnits = false }));
            Assert.False(result.IsWinner);
            Assert.True(enemy.WaitEvent<BattleResultsData>(1003).IsWinner);
            var stats = Call(ref UsersInfoManager.Instance.OnGetCurrentUserStatisticsCallback, () => UsersInfoManager.Instance.GetCurrentUserStatistics()).Item2;
            Assert.Equal(1u, stats.ConductedBattles);
            Assert.Equal(1u, stats.TotalDefeats);
        }

        [Fact]
        public void ReadsEconomics()
        {
            var economics = EconomicsInfoManager.Instance;
            Login("economist");
            // A freshly registered user answers code 16 with Money 1000, and the price list
            // answers 42 with a clan creation price of 100.
            var resources = Call(ref economics.OnGetResourcesCallback, () => economics.GetResources());
            Assert.Equal(16, resources.Item1);
            Assert.Equal(1000ul, resources.Item2.Money);
            var prices = Call(ref economics.OnGetPriceListCallback, () => economics.GetPriceList());
            Assert.Equal(42, prices.Item1);
            Assert.Equal(100u, prices.Item2.ClanCreationPrice);
        }

        [Fact]
        public void ReadsGameInfo()
        {
            var info = GameInfoManager.Instance;
            Login("reader");
            // Each game-info request checks its code and one known entry. Conflicts are checked
            // through GetFractionSuperiority(1), which gives 0.5.
            var fractions = Call(ref info.OnGetFractionsCallback, () => info.GetFracrions());
            Assert.Equal(10, fractions.Item1);
            Assert.Equal("North", fractions.Item2[0].Name);
            var relief = Call(ref info.OnGetReliefElementsCallback, () => info.GetReliefElements());
            Assert.Equal(14, relief.Item1);
            Assert.Equal("Rock", relief.Item2[0].Name);
            var regions = Call(ref info.OnGetWorldRegionsCallback, () => info.GetWorldRegions());
            Assert.Equal(22, regions.Item1);
            Assert.Equal(2, regions.Item2.Length);
            var conflicts = Call(ref info.OnGetConflictsCallback, () => info.GetConflicts());
            Assert.Equal(23, conflicts.Item1);
            Assert.Equal(0.5m, conflicts.Item2[0].GetFractionSuperiority(1));
            var units = Call(ref info.OnGetUnitsTypesCallback, () => info.GetUnitsTypes());
            Assert.Equal(34, units.Item1);
            Assert.Equal("Tank", units.Item2[1].Name);
        }

        [Fact]
        public void ReadsAndUpdatesMilitaryInfo()
        {
            var military = MilitaryInfoManager.Instance;
            Login("general");
            // A new user starts with exactly one unit entry.
            var units = Call(ref military.OnGetUserUnitsInfoCallback, () => military.GetUserUnitsInfo());
            Assert.Equal(6, units.Item1);
            Assert.Single(units.Item2);
            var update = new[] { new UserUnitsInfoData { UnitType = 1, Quantity = 5 }, new UserUnitsInfoData { UnitType = 2, Quantity = 3 } };
            // Updating with two entries (types 1 and 2, quantities 5 and 3) answers 5. The list
            // then reads back as exactly 5 and 3, in that order.
            Assert.Equal(5, Call(ref military.OnUpdateUserUnitsInfoCallback, () => military.UpdateUserUnitsInfo(update)));
            units = Call(ref military.OnGetUserUnitsInfoCallback, () => military.GetUserUnitsInfo());
            Assert.Equal(new uint[] { 5, 3 }, units.Item2.Select(u => u.Quantity));
        }

        [Fact]
        public void ReadsAndCompletesTheProfile()
        {
            var profile = ProfileManager.Instance;
            Login("profile");
            // A new profile has no nickname until CompleteProfile. The GUID keeps the nickname
            // unique on the shared server.
            var got = Call(ref profile.OnGetProfileCallback, () => profile.GetProfile());
            Assert.Equal(8, got.Item1);
            Assert.Null(got.Item2.NickName);
            string nick = "nick" + System.Guid.NewGuid().ToString("N");
            Assert.Equal(9, Call(ref profile.OnCompleteProfileCallback, () => profile.CompleteProfile(new ProfileData { NickName = nick, AvatarNo = 2, FractionId = 1 })));
            got = Call(ref profile.OnGetProfileCallback, () => profile.GetProfile());
            Assert.Equal(nick, got.Item2.NickName);
            // AvatarNo comes back as the same byte 2 that was sent, so the completed fields are
            // stored and not only acknowledged.
            Assert.Equal((byte?)2, got.Item2.AvatarNo);
        }

        [Fact]
        public void KeepsABlackList()
        {
            var black = BlackListManager.Instance;
            // The raw user is created before Login, so its id already exists when it is
            // blacklisted.
            var other = new RawUser(mNet.Address, "spammer");
            Login("victim");
            var added = Call(ref black.OnAddToBlackListCallback, () => black.AddToBlackList(other.Id));
            Assert.Equal(31, added.Item1);
            Assert.Equal(other.Id, added.Item2.CharacterId);
            Assert.Equal(1ul, Call(ref black.OnGetBlackListSizeCallback, () => black.GetBlackListSize()).Item2.Quantity);
            var list = Call(ref black.OnGetBlackListCallback, () => black.GetBlackList(0, 10));
            Assert.Equal(33, list.Item1);
            Assert.Equal(other.Id, list.Item2.Single().CharacterId);
            Assert.Equal(32, Call(ref black.OnRemoveFromBlackListCallback, () => black.RemoveFromBlackList(other.Id)).Item1);
            // Removing the same user a second time fails with -21 and leaves the size at 0.
            Assert.Equal(-21, Call(ref black.OnRemoveFromBlackListCallback, () => black.RemoveFromBlackList(other.Id)).Item1);
            Assert.Equal(0ul, Call(ref black.OnGetBlackListSizeCallback, () => black.GetBlackListSize()).Item2.Quantity);
        }

        [Fact]
        public void ReadsUsersInfo()
        {
            var users = UsersInfoManager.Instance;
            var other = new RawUser(mNet.Address, "other");
            string nick = "findme" + System.Guid.NewGuid().ToString("N");
            // The other user sets its nickname through a raw profile operation (operation 4,
            // sub-code 1003), answered 9 like CompleteProfile. It stays connected, so the search
            // below lists it as online.
            Assert.Equal(9, other.Send(4, 1003, new ProfileData { NickName = nick }).ReturnCode);
            ulong id = Login("searcher");
            Assert.Equal(id, Call(ref users.OnGetCurrentUserStatisticsCallback, () => users.GetCurrentUserStatistics()).Item2.CharacterId);
            var found = Call(ref users.OnSearchUsersCallback, () => users.SearchUsers(new SearchUsersRequestData { NickName = nick, RecordsLimit = 10 }));
            Assert.Equal(20, found.Item1);
            Assert.Equal(other.Id, found.Item2.Single().CharacterId);
            Assert.True(found.Item2[0].IsOnline);
            var social = Call(ref users.OnGetUserStatisticsCallback, () => users.GetUserStatistics(other.Id));
            Assert.Equal(21, social.Item1);
            Assert.Equal(other.Id, social.Item2.Statistics.CharacterId);
            // The two users have not interacted, so the searched user's friendship status is None.
            Assert.Equal(FriendshipStatus.None, social.Item2.FriendshipStatus);
        }

        [Fact]
        public void MakesFriendsWithEvents()
        {
            var friends = FriendshipInfoManager.Instance;
            var other = new RawUser(mNet.Address, "friend");
            ulong me = Login("me");
            // An invitation from the other user arrives as an event.
            var proposed = Event(ref friends.OnFriendshipProposedCallback, () => Assert.Equal(24, other.Send(1, 1003, new FriendshipPropositionData(me, "hi")).ReturnCode));
            Assert.Equal(other.Id, proposed.CharacterId);
            Assert.Equal("hi", proposed.InvitmentMessage);
            Assert.Equal(1ul, Call(ref friends.OnGetTotalInvitationsCallback, () => friends.GetTotalInvitations()).Item2.Quantity);
            var invitations = Call(ref friends.OnGetInvitationsCallback, () => friends.GetInvitations(0, 10));
            Assert.Equal(25, invitations.Item1);
            Assert.Equal(other.Id, invitations.Item2.Single().CharacterId);
            Assert.Equal(27, Call(ref friends.OnRejectInvitationCallback, () => friends.RejectInvitation(new FriendshipPropositionData(other.Id, "no"))).Item1);
            // The rejection reaches the inviter as event 1008, carrying the reject message.
            Assert.Equal("no", other.WaitEvent<FriendshipInvitementData>(1008).InvitmentMessage);

            // Accepting the second invitation makes friends.
            Event(ref friends.OnFriendshipProposedCallback, () => other.Send(1, 1003, new FriendshipPropositionData(me, "again")));
            // The preceding Event waits for the second invitation to arrive before AddToFriends
            // accepts it with 29.
            Assert.Equal(29, Call(ref friends.OnAddToFriendsCallback, () => friends.AddToFriends(other.Id)).Item1);
            Assert.Equal(1ul, Call(ref friends.OnGetTotalFriendsCallback, () => friends.GetTotalFriends()).Item2.Quantity);
            Assert.Equal(other.Id, Call(ref friends.OnGetFriendsCallback, () => friends.GetFriends(0, 10)).Item2.Single().CharacterId);
            Assert.Equal(30, Call(ref friends.OnRemoveFriendCallback, () => friends.RemoveFriend(other.Id)).Item1);

            // Our invitation rejected by the other user comes back as an event and a reject.
            var invited = Call(ref friends.OnInviteFriendCallback, () => friends.InviteFriend(new FriendshipPropositionData(other.Id, "be my friend")));
            Assert.Equal(24, invited.Item1);
            // The invitee sees the invitation as event 1004, naming this client's id.
            Assert.Equal(me, other.WaitEvent<FriendshipInvitementData>(1004).CharacterId);
            var rejected = Event(ref friends.OnFriendshipRejectedCallback, () => other.Send(1, 1007, new FriendshipPropositionData(me, "sorry")));
            Assert.Equal(other.Id, rejected.CharacterId);
            Assert.Equal(1ul, Call(ref friends.OnGetTotalRejectsCallback, () => friends.GetTotalRejects()).Item2.Quantity);
            Assert.Equal("sorry", Call(ref friends.OnGetRejectsCallback, () => friends.GetRejects(0, 10)).Item2.Single().InvitmentMessage);
            // ClearRejects answers only a code, 36, after which the reject total is 0.
            Assert.Equal(36, Call(ref friends.OnClearRejectsCallback, () => friends.ClearRejects()));
            Assert.Equal(0ul, Call(ref friends.OnGetTotalRejectsCallback, () => friends.GetTotalRejects()).Item2.Quantity);
        }

        [Fact]
        public void MakesMatesWithEvents()
        {
            var mates = MatesManager.Instance;
            var other = new RawUser(mNet.Address, "mate");
            ulong me = Login("me");
            // Follows the friends flow with the mate sub-codes: a raw invitation (1019) answered
            // 37, then accept, list and remove.
            var invitation = Event(ref mates.OnMateInvitationReceivedCallback, () => Assert.Equal(37, other.Send(1, 1019, new FriendshipPropositionData(me, "mate?")).ReturnCode));
            Assert.Equal(other.Id, invitation.CharacterId);
            Assert.Equal(1ul, Call(ref mates.OnGetTotalInvitationsCallback, () => mates.GetTotalInvitations()).Item2.Quantity);
            Assert.Equal("mate?", Call(ref mates.OnGetInvitationsCallback, () => mates.GetInvitations(0, 10)).Item2.Single().InvitmentMessage);
            Assert.Equal(38, Call(ref mates.OnAddToMatesCallback, () => mates.AddToMates(other.Id)).Item1);
            Assert.Equal(1ul, Call(ref mates.OnGetTotalMatesCallback, () => mates.GetTotalMates()).Item2.Quantity);
            var list = Call(ref mates.OnGetMatesCallback, () => mates.GetMates(0, 10));
            Assert.Equal(39, list.Item1);
            Assert.Equal(other.Id, list.Item2.Single().CharacterId);
            Assert.Equal(40, Call(ref mates.OnRemoveMateCallback, () => mates.RemoveMate(other.Id)).Item1);

            Event(ref mates.OnMateInvitationReceivedCallback, () => other.Send(1, 1019, new FriendshipPropositionData(me, "again")));
            // Rejecting the second mate invitation answers 27, the same code as a friendship
            // reject. The other user sees it as event 1028.
            Assert.Equal(27, Call(ref mates.OnRejectInvitationCallback, () => mates.RejectInvitation(new FriendshipPropositionData(other.Id, "no"))).Item1);
            Assert.Equal(me, other.WaitEvent<FriendshipInvitementData>(1028).CharacterId);

            Assert.Equal(37, Call(ref mates.OnInviteMateCallback, () => mates.InviteMate(new FriendshipPropositionData(other.Id, "mine?"))).Item1);
            // This client's own invitation is rejected by a raw send with sub-code 1027, which
            // arrives here through the rejected callback.
            var rejected = Event(ref mates.OnInvitationRejectedCallback, () => other.Send(1, 1027, new FriendshipPropositionData(me, "never")));
            Assert.Equal(other.Id, rejected.CharacterId);
            Assert.Equal(1ul, Call(ref mates.OnGetTotalRejectsCallback, () => mates.GetTotalRejects()).Item2.Quantity);
            var rejects = Call(ref mates.OnGetRejectsCallback, () => mates.GetRejects(0, 10));
            Assert.Equal(28, rejects.Item1);
            Assert.Equal("never", rejects.Item2.Single().InvitmentMessage);
            Assert.Equal(36, Call(ref mates.OnClearRejectsCallback, () => mates.ClearRejects()));
        }

        [Fact]
        public void RunsClans()
        {
            var clans = ClansManager.Instance;
            var leader = new RawUser(mNet.Address, "leader");
            ulong me = Login("member");
            // The leader creates a clan with a raw operation (sub-code 1033), and its ClanData is
            // unpacked from the response. The name includes this user's id so it stays unique.
            var theirs = leader.Data<ClanData>(leader.Send(1, 1033, new ClanData { Name = "Theirs" + me, AvatarNo = 1 }).Parameters);

            // Invited into another clan: reject, then accept, then leave, then ask to enter.
            Assert.Equal(46, leader.Send(1, 1038, new ClanMemberInvitationData { ClanId = theirs.Id, UserCharacterId = me, InvitationMessage = "join" }).ReturnCode);
            Assert.Equal(1ul, Call(ref clans.OnGetTotalInvitationsCallback, () => clans.GetTotalInvitations()).Item2.Quantity);
            var invitations = Call(ref clans.OnGetClanInvitationsCallback, () => clans.GetClansInvitations(0, 10));
            Assert.Equal(47, invitations.Item1);
            Assert.Equal("join", invitations.Item2.Single().Message);
            var rejected = Call(ref clans.OnRejectClanInvitationCallback, () => clans.RejectClanInvitation(theirs.Id, "no"));
            Assert.Equal(27, rejected.Item1);
            Assert.Equal(theirs.Id, rejected.Item2.Id);
            // The answer to this second invitation is not checked, but the accept below needs it
            // to have arrived.
            leader.Send(1, 1038, new ClanMemberInvitationData { ClanId = theirs.Id, UserCharacterId = me, InvitationMessage = "please" });
            Assert.Equal(48, Call(ref clans.OnAcceptClanInvitationCallback, () => clans.AcceptClanInvitation(theirs.Id)).Item1);
            Assert.Equal(theirs.Id, Call(ref clans.OnGetUserClanCallback, () => clans.GetUserClan()).Item2.Id);
            Assert.Equal(50, Call(ref clans.OnLeaveClanCallback, () => clans.LeaveClan(theirs.Id)));
            Assert.Equal(51, Call(ref clans.OnEnterClanCallback, () => clans.EnterClan(theirs.Id, "let me in")));
            Assert.Equal(1ul, Call(ref clans.OnGetTotalDesiredClansCallback, () => clans.GetTotalDesiredClans()).Item2.Quantity);
            Assert.Equal("let me in", Call(ref clans.OnGetDesiredClansCallback, () => clans.GetDesiredClans(0, 10)).Item2.Single().Message);
            Assert.Equal(54, Call(ref clans.OnRevokeDesiredClanCallback, () => clans.RevokeDesiredClan(theirs.Id)));

            // Our own clan.
            var created = Call(ref clans.OnCreateClanCallback, () => clans.CreateClan("Ours" + me, 3));
            Assert.Equal(41, created.Item1);
            ulong clanId = created.Item2.Id;
            Assert.Equal(me, created.Item2.LiderCharacterId);
            Assert.Equal(clanId, Call(ref clans.OnGetUserPrivateClanCallback, () => clans.GetUserPrivateClan()).Item2.Id);
            var renamed = Call(ref clans.OnRenameClanCallback, () => clans.RenameClan(clanId, "Ours" + me, "Renamed" + me));
            Assert.Equal(43, renamed.Item1);
            Assert.Equal("Renamed" + me, renamed.Item2.Name);
            // At least 2, not exactly 2, because the shared server also holds the clans made by
            // earlier tests.
            Assert.True(Call(ref clans.OnGetTotalClansCallback, () => clans.GetTotalClans()).Item2.Quantity >= 2);
            Assert.Equal(clanId, Call(ref clans.OnGetClansListCallback, () => clans.GetClansList("Renamed" + me, 0, 10)).Item2.Single().Id);
            // Inviting the leader first fails with -29. After the leader's raw sub-code 1049 for
            // its own clan, which answers 52 like DissolveClan below, the same invitation answers
            // 46.
            Assert.Equal(-29, Call(ref clans.OnInviteNewMemberCallback, () => clans.InviteNewMember(clanId, leader.Id, "come")).Item1);
            Assert.Equal(52, leader.Send(1, 1049, new ClanIdData(theirs.Id)).ReturnCode);
            Assert.Equal(46, Call(ref clans.OnInviteNewMemberCallback, () => clans.InviteNewMember(clanId, leader.Id, "come")).Item1);
            // The leader accepts with sub-code 1041 (answer 48), so the member list has two
            // entries.
            Assert.Equal(48, leader.Send(1, 1041, new ClanIdData(clanId)).ReturnCode);
            var members = Call(ref clans.OnGetMembersCallback, () => clans.GetMembers(clanId, 0, 10));
            Assert.Equal(49, members.Item1);
            Assert.Equal(2, members.Item2.Length);
            var stats = Call(ref clans.OnGetStatisticsCallback, () => clans.GetStatistics(clanId));
            Assert.Equal(21, stats.Item1);
            Assert.Equal(clanId, stats.Item2.ClanId);
            Assert.Equal(leader.Id, Call(ref clans.OnRemoveMemberCallback, () => clans.RemoveMember(clanId, leader.Id)).Item2.CharacterId);
            Assert.Equal(52, Call(ref clans.OnDissolveClanCallback, () => clans.DissolveClan(clanId)));
            // Dissolving the same clan a second time fails with -39.
            Assert.Equal(-39, Call(ref clans.OnDissolveClanCallback, () => clans.DissolveClan(clanId)));
        }
    }
}
