// Stand-in for the game's server application "FullServer": plain and in memory, own code written
// from the requests and handlers of 002_NetworkClientEngineGameClient. Speaks the replacement
// peer's wire format (stubs/Photon/Protocol.cs) over TCP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using ExitGames.Client.Photon;
using Network.Common;
using Network.Data.Battle;
using Network.Data.CityBuilder;
using Network.Data.Common;
using Network.Data.Common.Economics;
using Network.Data.Login;
using Network.Data.Social;

namespace ServerStandIn
{
    public class GameServer
    {
        private const byte Social = 1, Login = 2, Builder = 4, Battle = 8, DataKey = 28;

        private class Conn { public TcpClient Tcp; public Stream Stream; }
        private class Relation { public HashSet<ulong> Members = new HashSet<ulong>(); public Dictionary<ulong, string> Invites = new Dictionary<ulong, string>(); public List<KeyValuePair<ulong, string>> Rejects = new List<KeyValuePair<ulong, string>>(); }
        private class Account
        {
            public ulong Id; public string Email, Password, SessionId; public Conn Conn; public Fight Fight;
            public ProfileData Profile = new ProfileData();
            public UserResourcesData Resources = new UserResourcesData { Materials = 1000, Energy = 500, Money = 1000 };
            public List<UserUnitsInfoData> Units = new List<UserUnitsInfoData> { new UserUnitsInfoData { UnitType = 1, Quantity = 10 } };
            public UserStatisticsData Stats = new UserStatisticsData();
            public Relation Friends = new Relation(), Mates = new Relation();
            public HashSet<ulong> Black = new HashSet<ulong>();
            public ulong? ClanId;
            public Dictionary<ulong, string> ClanInvites = new Dictionary<ulong, string>(), Desired = new Dictionary<ulong, string>();
            public string Nick => Profile.NickName ?? Email.Split('@')[0];
        }
        private class Clan { public ulong Id, Leader; public string Name; public byte AvatarNo; public bool Dissolved; public List<ulong> Members = new List<ulong>(); }
        private class Fight { public List<Account> Players; public long Move = 1; public List<BattleCommandData> Commands = new List<BattleCommandData>(); public HashSet<Account> Done = new HashSet<Account>(); }
        private class Req { public Conn Conn; public Account Me; public ClientData Data; public Dictionary<byte, object> P, Reply; }
        private delegate KeyValuePair<short, ClientData> Handler(Req r);

        private readonly object mLock = new object();
        private readonly Dictionary<KeyValuePair<byte, int>, Handler> mHandlers = new Dictionary<KeyValuePair<byte, int>, Handler>();
        private readonly List<Account> mAccounts = new List<Account>();
        private readonly List<Clan> mClans = new List<Clan>();
        private readonly List<Account> mSearching = new List<Account>();
        private readonly List<Conn> mConns = new List<Conn>();
        private readonly List<KeyValuePair<Account, EventData>> mPending = new List<KeyValuePair<Account, EventData>>();
        private readonly PriceListData mPrices = new PriceListData { ClanCreationPrice = 100, ClanRenamePrice = 50 };
        private TcpListener mListener;

        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            var server = new GameServer();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 5056);
            Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + server.Port + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        public GameServer()
        {
            AddLogin(); AddBattle(); AddBuilder(); AddUsers();
            AddRelation(a => a.Friends, new[] { 1003, 1004, 1005, 1015, 1010, 1006, 1032, 1011, 1007, 1008, 1009, 1016, 1017 },
                new[] { ClientReturnCode.FriendInvited, ClientReturnCode.FriendAdded, ClientReturnCode.FriendsReceived, ClientReturnCode.FriendRemoved },
                new[] { ErrorCode.FriendshipAlreadyExists, ErrorCode.FriendshipAlreadyProposed, ErrorCode.FriendshipNotProposed, ErrorCode.FriendshipNotExists });
            AddRelation(a => a.Mates, new[] { 1019, 1020, 1022, 1021, 1023, 1025, 1024, 1026, 1027, 1028, 1030, 1029, 1031 },
                new[] { ClientReturnCode.MateInvited, ClientReturnCode.MateAdded, ClientReturnCode.MatesReceived, ClientReturnCode.MateRemoved },
                new[] { ErrorCode.AlreadyMates, ErrorCode.MateAlreadyInvited, ErrorCode.NoMateInvitation, ErrorCode.NotMates });
            AddBlackList(); AddClans();
        }

        /// <summary>Listens on 127.0.0.1:port; port 0 takes a free port (see Port).</summary>
        public void Start(int port)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mListener.Start();
            Port = ((IPEndPoint)mListener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            mListener?.Stop();
            DropClients();
        }

        /// <summary>Closes every client connection, as a lost connection would.</summary>
        public void DropClients()
        {
            lock (mLock) foreach (var c in mConns.ToArray()) c.Tcp.Dispose();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var c = new Conn { Tcp = mListener.AcceptTcpClient() };
                    c.Tcp.NoDelay = true;
                    c.Stream = c.Tcp.GetStream();
                    lock (mLock) mConns.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        private void Serve(Conn c)
        {
            try
            {
                object message;
                while ((message = Protocol.Read(c.Stream)) != null)
                {
                    if (message == Protocol.Handshake) lock (c) Protocol.Write(c.Stream, Protocol.Handshake);
                    else if (message is OperationRequest request) Handle(c, request);
                }
            }
            catch (Exception) { }
            lock (mLock)
            {
                c.Tcp.Dispose();
                mConns.Remove(c);
                foreach (var a in mAccounts.Where(a => a.Conn == c)) { a.Conn = null; mSearching.Remove(a); }
            }
        }

        private void Handle(Conn c, OperationRequest request)
        {
            var p = request.Parameters;
            var reply = new OperationResponse { OperationCode = request.OperationCode, Parameters = new Dictionary<byte, object>() };
            int sub = p.TryGetValue(0, out object s) && s is int i ? i : -1;
            reply.Parameters[0] = sub;
            lock (mLock)
            {
                var r = new Req { Conn = c, P = p, Reply = reply.Parameters };
                r.Me = mAccounts.FirstOrDefault(a => a.SessionId != null && p.TryGetValue(5, out object u) && u as string == a.Id.ToString() && p.TryGetValue(6, out object v) && v as string == a.SessionId);
                if (r.Me != null) r.Me.Conn = c;
                if (!mHandlers.TryGetValue(new KeyValuePair<byte, int>(request.OperationCode, sub), out Handler h)) reply.ReturnCode = (short)ErrorCode.OperationInvalid;
                else if (r.Me == null && !(request.OperationCode == Login && sub != 1002)) reply.ReturnCode = (short)ErrorCode.UserIsNotLoggedId;
                else
                {
                    KeyValuePair<short, ClientData> result;
                    try
                    {
                        if (p.TryGetValue(DataKey, out object d) || p.TryGetValue(15, out d)) r.Data = NetworkDataPacker.FromByteArray((byte[])d) as ClientData;
                        result = h(r);
                    }
                    catch (Exception) { result = Fail(ErrorCode.OperationInvalid); }
                    reply.ReturnCode = result.Key;
                    if (result.Value != null) reply.Parameters[DataKey] = NetworkDataPacker.ToByteArray(result.Value);
                }
                Write(c, reply);
                foreach (var e in mPending) if (e.Key.Conn != null) Write(e.Key.Conn, e.Value);
                mPending.Clear();
            }
        }

        private static void Write(Conn c, object message)
        {
            try { lock (c) Protocol.Write(c.Stream, message); }
            catch (Exception) { c.Tcp.Dispose(); }
        }

        private void Notify(Account to, byte code, int sub, ClientData data)
        {
            mPending.Add(new KeyValuePair<Account, EventData>(to, new EventData { Code = code, Parameters = new Dictionary<byte, object> { [0] = sub, [DataKey] = NetworkDataPacker.ToByteArray(data) } }));
        }

        private void On(byte op, int sub, Handler h) { mHandlers[new KeyValuePair<byte, int>(op, sub)] = h; }
        private static KeyValuePair<short, ClientData> Ok(ClientReturnCode code, ClientData data = null) { return new KeyValuePair<short, ClientData>((short)code, data); }
        private static KeyValuePair<short, ClientData> Fail(ErrorCode code) { return new KeyValuePair<short, ClientData>((short)code, null); }
        private static QuantityData Count(int n) { return new QuantityData((ulong)n); }
        private Account User(ulong id) { return mAccounts.FirstOrDefault(a => a.Id == id); }
        private Clan ClanOf(ulong id) { return mClans.FirstOrDefault(c => c.Id == id && !c.Dissolved); }

        private static ClientDataList<T> Page<T>(IEnumerable<T> items, uint offset, uint limit) where T : ISerializable
        {
            var list = new ClientDataList<T>();
            list.Items.AddRange(items.Skip((int)offset).Take(limit == 0 ? int.MaxValue : (int)limit));
            return list;
        }

        private static ClientDataList<T> Page<T>(IEnumerable<T> items, ClientData paging) where T : ISerializable
        {
            var u = paging as SearchUsersRequestData;
            var c = paging as SearchClanRequestData;
            return Page(items, u?.RecordsOffset ?? c?.RecordsOffset ?? 0, u?.RecordsLimit ?? c?.RecordsLimit ?? 0);
        }

        private T Info<T>(Account a) where T : ShortUserInfoData, new()
        {
            var clan = a.ClanId.HasValue ? ClanOf(a.ClanId.Value) : null;
            return new T { CharacterId = a.Id, NickName = a.Nick, IsOnline = a.Conn != null, Level = 1, AvatarNo = a.Profile.AvatarNo ?? 0, FractionId = a.Profile.FractionId ?? 0, ClanId = clan?.Id, ClanName = clan?.Name, ClanAvatarNo = clan?.AvatarNo };
        }

        private FriendshipInvitementData Invitement(ulong from, string message)
        {
            var data = Info<FriendshipInvitementData>(User(from));
            data.InvitmentMessage = message;
            return data;
        }

        private void AddLogin()
        {
            On(Login, 1000, r =>
            {
                string email = r.P.TryGetValue(4, out object e) ? e as string : null, password = r.P.TryGetValue(3, out object p) ? p as string : null;
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Fail(ErrorCode.OperationInvalid);
                if (mAccounts.Any(a => a.Email == email)) return Fail(ErrorCode.UserNameInUse);
                var account = new Account { Id = (ulong)mAccounts.Count + 1, Email = email, Password = password };
                account.Stats.CharacterId = account.Id;
                mAccounts.Add(account);
                return Ok(ClientReturnCode.UserCreated);
            });
            On(Login, 1001, r =>
            {
                var a = mAccounts.FirstOrDefault(x => r.P.TryGetValue(4, out object e) && x.Email == e as string);
                if (a == null || !(r.P.TryGetValue(3, out object p) && a.Password == p as string)) return Fail(ErrorCode.IncorrectUserNameOrPassword);
                a.SessionId = Guid.NewGuid().ToString("N");
                foreach (var other in mAccounts.Where(x => x.Conn == r.Conn)) other.Conn = null;
                a.Conn = r.Conn;
                r.Reply[5] = a.Id.ToString();
                r.Reply[6] = a.SessionId;
                return Ok(ClientReturnCode.UserLoggedIn, new LoginResponseData { IsProfileCompleted = a.Profile.NickName != null, ServerDateTime = DateTime.UtcNow });
            });
            On(Login, 1002, r => { r.Me.SessionId = null; r.Me.Conn = null; mSearching.Remove(r.Me); return Ok(ClientReturnCode.UserLogout); });
        }

        private void AddBattle()
        {
            On(Battle, 1004, r =>
            {
                if (r.Me.Fight != null || mSearching.Contains(r.Me)) return Ok(ClientReturnCode.SearchBattleRequestAdded);
                var enemy = mSearching.FirstOrDefault(a => a.Conn != null);
                if (enemy == null) { mSearching.Add(r.Me); return Ok(ClientReturnCode.SearchBattleRequestAdded); }
                mSearching.Remove(enemy);
                var fight = new Fight { Players = new List<Account> { enemy, r.Me } };
                for (int i = 0; i < fight.Players.Count; i++)
                {
                    fight.Players[i].Fight = fight;
                    var start = new StartBattleData { UserPlayer = new BattleParticipantData((byte)(i + 1), i) };
                    for (int j = 0; j < fight.Players.Count; j++) if (j != i) start.Enemies.Items.Add(new BattleParticipantData((byte)(j + 1), j));
                    Notify(fight.Players[i], Battle, 1006, start);
                }
                NewMove(fight);
                return Ok(ClientReturnCode.SearchBattleRequestAdded);
            });
            On(Battle, 1001, r =>
            {
                if (r.Me.Fight == null) return Fail(ErrorCode.PlayerNotBattleParticipant);
                r.Me.Fight.Commands.Add((BattleCommandData)r.Data);
                return Ok(ClientReturnCode.CommandReceived);
            });
            On(Battle, 1002, r =>
            {
                var fight = r.Me.Fight;
                var move = (FinishedMoveData)r.Data;
                if (fight == null) return Fail(ErrorCode.PlayerNotBattleParticipant);
                if (move.MoveNumber != fight.Move) return Fail(ErrorCode.Mistiming);
                if (!move.HasUnits)
                {
                    foreach (var a in fight.Players)
                    {
                        a.Fight = null;
                        a.Stats.ConductedBattles++;
                        if (a == r.Me) a.Stats.TotalDefeats++; else a.Stats.TotalVictories++;
                        Notify(a, Battle, 1003, new BattleResultsData { IsWinner = a != r.Me });
                    }
                }
                else if (fight.Done.Add(r.Me) && fight.Done.Count == fight.Players.Count) { fight.Move++; NewMove(fight); }
                return Ok(ClientReturnCode.MoveFinishedApproved);
            });
        }

        private void NewMove(Fight fight)
        {
            var move = new NewMoveData { MoveNumber = fight.Move, TotalMoveUpdates = 10, TotalLatencyUpdates = 2 };
            move.Commands.AddRange(fight.Commands);
            fight.Commands.Clear();
            fight.Done.Clear();
            foreach (var a in fight.Players) Notify(a, Battle, 1000, move);
        }

        private void AddBuilder()
        {
            On(Builder, 1004, r => Ok(ClientReturnCode.FractionsInfoReceived, Page(new[] { new FractionData { Id = 1, Name = "North", Description = "Northern fraction" }, new FractionData { Id = 2, Name = "South", Description = "Southern fraction" } }, 0, 0)));
            On(Builder, 1005, r => Ok(ClientReturnCode.ReliefElementsReceived, Page(new[] { new ReliefElementData { Id = 1, Name = "Rock", Width = 2, Height = 2, IsDestructible = true, MaterialsToDestroy = 10, EnergyToDestroy = 5, TimeToDestroy = 60 } }, 0, 0)));
            On(Builder, 1012, r => Ok(ClientReturnCode.RegionsReceived, Page(new[] { new WorldRegionData { Id = 1, Name = "Valley", OwnedFractionId = 1 }, new WorldRegionData { Id = 2, Name = "Hills" } }, 0, 0)));
            On(Builder, 1013, r =>
            {
                var conflict = new ConflictData { ConflictId = 1, RegionId = 2, StartAt = DateTime.UtcNow.Date, FinishAt = DateTime.UtcNow.Date.AddDays(1), TotalBattles = 3 };
                conflict.SetFractionSuperiority(1, 0.5m);
                conflict.SetFractionSuperiority(2, 0.5m);
                return Ok(ClientReturnCode.ConflictsReceived, Page(new[] { conflict }, 0, 0));
            });
            On(Builder, 1014, r => Ok(ClientReturnCode.UnitsTypesInfoReceived, Page(new[] { new UnitTypeData { Id = 1, Name = "Infantry" }, new UnitTypeData { Id = 2, Name = "Tank" } }, 0, 0)));
            On(Builder, 1007, r => Ok(ClientReturnCode.ResourcesReceived, r.Me.Resources));
            On(Builder, 1015, r => Ok(ClientReturnCode.PricesReceived, mPrices));
            On(Builder, 1001, r => Ok(ClientReturnCode.UnitsInfoReceived, Page(r.Me.Units, 0, 0)));
            On(Builder, 1000, r => { r.Me.Units = ((ClientDataList<UserUnitsInfoData>)r.Data).Items; return Ok(ClientReturnCode.UnitsInfoUpdated); });
            On(Builder, 1002, r => Ok(ClientReturnCode.ProfileIReceived, r.Me.Profile));
            On(Builder, 1003, r =>
            {
                var profile = (ProfileData)r.Data;
                if (string.IsNullOrEmpty(profile.NickName)) return Fail(ErrorCode.OperationInvalid);
                if (mAccounts.Any(a => a != r.Me && a.Nick == profile.NickName)) return Fail(ErrorCode.NickNameInUse);
                r.Me.Profile = profile;
                return Ok(ClientReturnCode.ProfileUpdated);
            });
        }

        private void AddUsers()
        {
            On(Social, 1001, r => Ok(ClientReturnCode.StatisticsReceived, r.Me.Stats));
            On(Social, 1002, r =>
            {
                var other = User(((CharacterData)r.Data).CharacterId);
                if (other == null) return Fail(ErrorCode.OperationInvalid);
                return Ok(ClientReturnCode.StatisticsReceived, new UserSocialData
                {
                    Statistics = other.Stats, IsLocked = r.Me.Black.Contains(other.Id),
                    FriendshipStatus = r.Me.Friends.Members.Contains(other.Id) ? FriendshipStatus.Friend : other.Friends.Invites.ContainsKey(r.Me.Id) ? FriendshipStatus.Invited : r.Me.Friends.Invites.ContainsKey(other.Id) ? FriendshipStatus.Inviter : FriendshipStatus.None,
                    MateStatus = r.Me.Mates.Members.Contains(other.Id) ? MateStatus.Mate : other.Mates.Invites.ContainsKey(r.Me.Id) ? MateStatus.Invited : r.Me.Mates.Invites.ContainsKey(other.Id) ? MateStatus.Inviter : MateStatus.None
                });
            });
            On(Social, 1000, r =>
            {
                var q = (SearchUsersRequestData)r.Data;
                var found = mAccounts.Where(a => a != r.Me && (string.IsNullOrEmpty(q.NickName) || a.Nick.Contains(q.NickName)) && (!q.OnlineOnly || a.Conn != null) && (q.FractionId == null || a.Profile.FractionId == q.FractionId));
                return Ok(ClientReturnCode.UsersListReceived, Page(found.Select(Info<ShortUserInfoData>), q));
            });
        }

        /// <summary>Friends and mates: codes are invite, invite event, invitations, total invitations, accept, list,
        /// total, remove, reject, reject event, rejects, total rejects, clear rejects.</summary>
        private void AddRelation(Func<Account, Relation> of, int[] sub, ClientReturnCode[] ok, ErrorCode[] err)
        {
            On(Social, sub[0], r =>
            {
                var p = (FriendshipPropositionData)r.Data;
                var other = User(p.CharacterId);
                if (other == null || other == r.Me) return Fail(ErrorCode.OperationInvalid);
                if (other.Black.Contains(r.Me.Id)) return Fail(ErrorCode.UserIsInBlackList);
                if (of(r.Me).Members.Contains(other.Id)) return Fail(err[0]);
                if (of(other).Invites.ContainsKey(r.Me.Id)) return Fail(err[1]);
                of(other).Invites[r.Me.Id] = p.Message;
                Notify(other, Social, sub[1], Invitement(r.Me.Id, p.Message));
                return Ok(ok[0], new CharacterData(other.Id));
            });
            On(Social, sub[2], r => Ok(ClientReturnCode.InvitationsReceived, Page(of(r.Me).Invites.Select(i => Invitement(i.Key, i.Value)), r.Data)));
            On(Social, sub[3], r => Ok(ClientReturnCode.QuantityReceived, Count(of(r.Me).Invites.Count)));
            On(Social, sub[4], r =>
            {
                ulong id = ((CharacterData)r.Data).CharacterId;
                if (!of(r.Me).Invites.Remove(id)) return Fail(err[2]);
                of(r.Me).Members.Add(id);
                of(User(id)).Members.Add(r.Me.Id);
                return Ok(ok[1], new CharacterData(id));
            });
            On(Social, sub[5], r => Ok(ok[2], Page(of(r.Me).Members.Select(id => Info<ShortUserInfoData>(User(id))), r.Data)));
            On(Social, sub[6], r => Ok(ClientReturnCode.QuantityReceived, Count(of(r.Me).Members.Count)));
            On(Social, sub[7], r =>
            {
                ulong id = ((CharacterData)r.Data).CharacterId;
                if (!of(r.Me).Members.Remove(id)) return Fail(err[3]);
                of(User(id)).Members.Remove(r.Me.Id);
                return Ok(ok[3], new CharacterData(id));
            });
            On(Social, sub[8], r =>
            {
                var p = (FriendshipPropositionData)r.Data;
                if (!of(r.Me).Invites.Remove(p.CharacterId)) return Fail(err[2]);
                var other = User(p.CharacterId);
                of(other).Rejects.Add(new KeyValuePair<ulong, string>(r.Me.Id, p.Message));
                Notify(other, Social, sub[9], Invitement(r.Me.Id, p.Message));
                return Ok(ClientReturnCode.InvitationRejected, new CharacterData(other.Id));
            });
            On(Social, sub[10], r => Ok(ClientReturnCode.RejectsReceived, Page(of(r.Me).Rejects.Select(i => Invitement(i.Key, i.Value)), r.Data)));
            On(Social, sub[11], r => Ok(ClientReturnCode.QuantityReceived, Count(of(r.Me).Rejects.Count)));
            On(Social, sub[12], r => { of(r.Me).Rejects.Clear(); return Ok(ClientReturnCode.RejectsCleared); });
        }

        private void AddBlackList()
        {
            On(Social, 1012, r =>
            {
                ulong id = ((CharacterData)r.Data).CharacterId;
                if (User(id) == null || id == r.Me.Id) return Fail(ErrorCode.OperationInvalid);
                return r.Me.Black.Add(id) ? Ok(ClientReturnCode.BlackUserAdded, new CharacterData(id)) : Fail(ErrorCode.UserIsInBlackList);
            });
            On(Social, 1013, r =>
            {
                ulong id = ((CharacterData)r.Data).CharacterId;
                return r.Me.Black.Remove(id) ? Ok(ClientReturnCode.BlackUserRemoved, new CharacterData(id)) : Fail(ErrorCode.NotInBlackList);
            });
            On(Social, 1014, r => Ok(ClientReturnCode.BlackListReceived, Page(r.Me.Black.Select(id => Info<ShortUserInfoData>(User(id))), r.Data)));
            On(Social, 1018, r => Ok(ClientReturnCode.QuantityReceived, Count(r.Me.Black.Count)));
        }

        private ClanData ClanInfo<T>(Clan c) where T : ClanData, new()
        {
            var leader = User(c.Leader);
            return new T { Id = c.Id, Name = c.Name, AvatarNo = c.AvatarNo, LiderName = leader.Nick, LiderAvatarNo = leader.Profile.AvatarNo, FractionId = leader.Profile.FractionId, LiderCharacterId = leader.Id, TotalMembers = (uint)c.Members.Count, Dissolved = c.Dissolved };
        }

        private IEnumerable<ClanInvitationData> ClanInvitations(Dictionary<ulong, string> invitations)
        {
            foreach (var i in invitations.Where(i => ClanOf(i.Key) != null))
            {
                var data = (ClanInvitationData)ClanInfo<ClanInvitationData>(ClanOf(i.Key));
                data.Message = i.Value;
                yield return data;
            }
        }

        private Clan LedClan(Req r, ulong clanId)
        {
            var clan = ClanOf(clanId);
            return clan != null && clan.Leader == r.Me.Id ? clan : null;
        }

        private void Join(Account a, Clan c)
        {
            c.Members.Add(a.Id);
            a.ClanId = c.Id;
            a.ClanInvites.Clear();
            a.Desired.Clear();
        }

        private void AddClans()
        {
            On(Social, 1033, r =>
            {
                var d = (ClanData)r.Data;
                if (r.Me.ClanId.HasValue) return Fail(ErrorCode.UserHasClan);
                if (string.IsNullOrEmpty(d.Name)) return Fail(ErrorCode.WrongClanName);
                if (mClans.Any(c => c.Name == d.Name && !c.Dissolved)) return Fail(ErrorCode.ClanNameInUse);
                if (r.Me.Resources.Money < mPrices.ClanCreationPrice) return Fail(ErrorCode.NoMoney);
                r.Me.Resources.Money -= mPrices.ClanCreationPrice;
                var clan = new Clan { Id = (ulong)mClans.Count + 1, Name = d.Name, AvatarNo = d.AvatarNo, Leader = r.Me.Id };
                mClans.Add(clan);
                Join(r.Me, clan);
                return Ok(ClientReturnCode.ClanCreated, ClanInfo<ClanData>(clan));
            });
            On(Social, 1034, r =>
            {
                var d = (RenameClanData)r.Data;
                var clan = LedClan(r, d.ClanId);
                if (clan == null) return Fail(ErrorCode.UserNotClanLider);
                if (string.IsNullOrEmpty(d.NewName)) return Fail(ErrorCode.WrongClanName);
                if (mClans.Any(c => c.Name == d.NewName && !c.Dissolved)) return Fail(ErrorCode.ClanNameInUse);
                if (r.Me.Resources.Money < mPrices.ClanRenamePrice) return Fail(ErrorCode.NoMoney);
                r.Me.Resources.Money -= mPrices.ClanRenamePrice;
                clan.Name = d.NewName;
                return Ok(ClientReturnCode.ClanRenamed, ClanInfo<ClanData>(clan));
            });
            On(Social, 1035, r => { var c = mClans.FirstOrDefault(x => x.Leader == r.Me.Id && !x.Dissolved); return Ok(ClientReturnCode.ClanDataReceived, c == null ? null : ClanInfo<ClanData>(c)); });
            On(Social, 1046, r => Ok(ClientReturnCode.ClanDataReceived, r.Me.ClanId.HasValue ? ClanInfo<ClanData>(ClanOf(r.Me.ClanId.Value)) : null));
            On(Social, 1036, r => Ok(ClientReturnCode.QuantityReceived, Count(mClans.Count(c => !c.Dissolved))));
            On(Social, 1037, r =>
            {
                var q = (SearchClanRequestData)r.Data;
                return Ok(ClientReturnCode.ClansListReceived, Page(mClans.Where(c => !c.Dissolved && (string.IsNullOrEmpty(q.Name) || c.Name.Contains(q.Name))).Select(ClanInfo<ClanData>), q));
            });
            On(Social, 1038, r =>
            {
                var d = (ClanMemberInvitationData)r.Data;
                var clan = LedClan(r, d.ClanId);
                var user = User(d.UserCharacterId);
                if (clan == null) return Fail(ErrorCode.UserNotClanLider);
                if (user == null) return Fail(ErrorCode.OperationInvalid);
                if (user.ClanId.HasValue) return Fail(clan.Members.Contains(user.Id) ? ErrorCode.UserAlreadyClanMember : ErrorCode.UserHasClan);
                if (user.ClanInvites.ContainsKey(clan.Id)) return Fail(ErrorCode.MemberAlreadyInvited);
                user.ClanInvites[clan.Id] = d.InvitationMessage;
                return Ok(ClientReturnCode.ClanMemberInvited, new CharacterData(user.Id));
            });
            On(Social, 1039, r => Ok(ClientReturnCode.QuantityReceived, Count(ClanInvitations(r.Me.ClanInvites).Count())));
            On(Social, 1040, r => Ok(ClientReturnCode.ClansInvitationsReceived, Page(ClanInvitations(r.Me.ClanInvites), r.Data)));
            On(Social, 1041, r =>
            {
                ulong id = ((ClanIdData)r.Data).Id;
                if (!r.Me.ClanInvites.ContainsKey(id) || ClanOf(id) == null) return Fail(ErrorCode.UserNotInvited);
                if (r.Me.ClanId.HasValue) return Fail(ErrorCode.UserHasClan);
                Join(r.Me, ClanOf(id));
                return Ok(ClientReturnCode.InvitationAccepted, new ClanIdData(id));
            });
            On(Social, 1042, r =>
            {
                ulong id = ((ClanIdData)r.Data).Id;
                return r.Me.ClanInvites.Remove(id) ? Ok(ClientReturnCode.InvitationRejected, new ClanIdData(id)) : Fail(ErrorCode.UserNotInvited);
            });
            On(Social, 1043, r =>
            {
                var q = (SearchClanMembersRequestData)r.Data;
                var clan = ClanOf(q.ClanId);
                return clan == null ? Fail(ErrorCode.NotClanName) : Ok(ClientReturnCode.MembersReceived, Page(clan.Members.Select(id => Info<ShortUserInfoData>(User(id))), q));
            });
            On(Social, 1044, r =>
            {
                var clan = ClanOf(((ClanIdData)r.Data).Id);
                if (clan == null) return Fail(ErrorCode.NotClanName);
                var stats = clan.Members.Select(id => User(id).Stats).ToList();
                return Ok(ClientReturnCode.StatisticsReceived, new ClanStatisticsData { ClanId = clan.Id, BattleScores = stats.Sum(s => (double)s.BattleScores), BattleRating = stats.Average(s => (double)s.BattleRating), BattleEfficiency = stats.Average(s => (double)s.BattleEfficiency) });
            });
            On(Social, 1045, r =>
            {
                var d = (ClanMemberData)r.Data;
                var clan = LedClan(r, d.ClanId);
                if (clan == null) return Fail(ErrorCode.UserNotClanLider);
                if (d.UserCharacterId == clan.Leader) return Fail(ErrorCode.TryToRemoveClanLider);
                if (!clan.Members.Remove(d.UserCharacterId)) return Fail(ErrorCode.UserNotClanMember);
                User(d.UserCharacterId).ClanId = null;
                return Ok(ClientReturnCode.MemberRemoved, new CharacterData(d.UserCharacterId));
            });
            On(Social, 1047, r =>
            {
                var clan = ClanOf(((ClanIdData)r.Data).Id);
                if (clan == null || !clan.Members.Contains(r.Me.Id)) return Fail(ErrorCode.UserNotClanMember);
                if (clan.Leader == r.Me.Id) return Fail(ErrorCode.TryToRemoveClanLider);
                clan.Members.Remove(r.Me.Id);
                r.Me.ClanId = null;
                return Ok(ClientReturnCode.MemberRemoved);
            });
            On(Social, 1048, r =>
            {
                var d = (ClanMemberInvitationData)r.Data;
                var clan = ClanOf(d.ClanId);
                if (clan == null) return Fail(ErrorCode.NotClanName);
                if (r.Me.ClanId.HasValue) return Fail(clan.Members.Contains(r.Me.Id) ? ErrorCode.UserAlreadyClanMember : ErrorCode.UserHasClan);
                if (r.Me.Desired.ContainsKey(clan.Id)) return Fail(ErrorCode.UserAlreadyWantsBeClanMamber);
                r.Me.Desired[clan.Id] = d.InvitationMessage;
                return Ok(ClientReturnCode.EntryRequestAdded);
            });
            On(Social, 1049, r =>
            {
                var id = ((ClanIdData)r.Data).Id;
                var clan = mClans.FirstOrDefault(c => c.Id == id);
                if (clan == null || clan.Leader != r.Me.Id) return Fail(ErrorCode.UserNotClanLider);
                if (clan.Dissolved) return Fail(ErrorCode.ClanIsAlreadyDissolved);
                clan.Dissolved = true;
                foreach (var m in clan.Members) User(m).ClanId = null;
                return Ok(ClientReturnCode.ClanDissolved);
            });
            On(Social, 1050, r => Ok(ClientReturnCode.DesiredClansReceived, Page(ClanInvitations(r.Me.Desired), r.Data)));
            On(Social, 1051, r => Ok(ClientReturnCode.QuantityReceived, Count(ClanInvitations(r.Me.Desired).Count())));
            On(Social, 1052, r => r.Me.Desired.Remove(((ClanIdData)r.Data).Id) ? Ok(ClientReturnCode.DesiredClanRevoked) : Fail(ErrorCode.NotClanName));
        }
    }
}
