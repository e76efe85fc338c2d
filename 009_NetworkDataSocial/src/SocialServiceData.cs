/*
 * Holds serializable data for a game's social features: a user's social state with nested battle
 * statistics, short user and clan info, clan renames and invitations, clan membership and clan
 * statistics, and paged search requests for users, clan members and clans. Each class implements
 * ISerializable by hand. GetObjectData writes every property under a short string key, and a
 * matching constructor taking SerializationInfo and StreamingContext reads the same keys back to
 * rebuild the object. The two subclasses call the base writer first and chain to the base reading
 * constructor, then add their own key. Optional values travel either through ClientData's nullable
 * helpers or through explicit presence flags.
 */
using System;
using System.Runtime.Serialization;
using Network.Data.Common;

namespace Network.Data.Social {

    /// <summary>
    /// реализует сериализуемый класс данных, содержащий информацию о пользователе, полученную из игрового социального сервиса
    /// </summary>
    [Serializable]
    public class UserSocialData : ClientData, ISerializable
    {
        #region Поля

        /// <summary>
        /// Written and read under the key stat as a nested object, so UserStatisticsData's own
        /// GetObjectData and reading constructor handle its fields; a null value is written as null
        /// and read back as null.
        /// </summary>
        private UserStatisticsData _statistics;
        private FriendshipStatus _friendshipStatus;
        private MateStatus _mateStatus;
        private bool _isSpammer;
        private bool _isLocked;

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public UserSocialData()
        {
            // Only the public constructor sets this. The reading constructor takes the status from
            // the fs key instead, so an instance rebuilt from a stream never runs this line.
            this.FriendshipStatus = FriendshipStatus.None;
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        public UserSocialData(SerializationInfo info, StreamingContext context)
        {
            // The keys read here must match those written in GetObjectData exactly. A key renamed
            // on one side only makes reading fail with a SerializationException.
            this.Statistics = (UserStatisticsData)info.GetValue("stat", typeof(UserStatisticsData));
            // Enum values are stored as boxed objects, so they are read with GetValue and the enum
            // type and then unboxed.
            this.FriendshipStatus = (FriendshipStatus)info.GetValue("fs", typeof(FriendshipStatus));
            this.MateStatus = (MateStatus)info.GetValue("ms", typeof(MateStatus));
            // locked and spam are read in a different order from the one the properties are
            // declared in; this is harmless because SerializationInfo looks values up by name, not
            // by position.
            this.IsLocked = info.GetBoolean("locked");
            this.IsSpammer = info.GetBoolean("spam");
        }

        #region Свойства

        /// <summary>
        /// статистика пользователя
        /// </summary>
        public UserStatisticsData Statistics { 
            get { return this._statistics; }
            set { this._statistics = value; }
        }

        /// <summary>
        /// статус отношений (дружеских) с владельцем клиентского приложения
        /// </summary>
        public FriendshipStatus FriendshipStatus { 
            get { return this._friendshipStatus; }
            set { this._friendshipStatus = value; }
        }

        /// <summary>
        /// статус отношений (брачных) с владельцем клиентского приложения
        /// </summary>
        public MateStatus MateStatus { 
            get { return this._mateStatus; }
            set { this._mateStatus = value; }
        }

        /// <summary>
        /// Written under the key spam and read back with GetBoolean; if the key is missing, reading
        /// fails rather than falling back to false.
        /// </summary>
        public bool IsSpammer
        {
            get { return _isSpammer; }
            set { _isSpammer = value; }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        #endregion Свойства

        #region ISerializable

        /// <summary>
        /// Statistics is passed as an object, so its contents are serialized through
        /// UserStatisticsData's own ISerializable implementation rather than flattened into this
        /// object's keys.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("stat", this.Statistics);
            info.AddValue("fs", this.FriendshipStatus);
            info.AddValue("ms", this.MateStatus);
            info.AddValue("locked", this.IsLocked);
            info.AddValue("spam", this.IsSpammer);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащих статистическую сводку по игроку
    /// </summary>
    [Serializable]
    public sealed class UserStatisticsData : ClientData, ISerializable
    {
        #region Поля

        /// <summary>
        /// Every field is written under a key of one to three letters and read back with the getter
        /// of the same type, for example GetUInt32 for the uint battle counters and GetByte for the
        /// byte fields.
        /// </summary>
        private ulong _characterId;     // id
        private ulong _battleScores;    // очки
        private uint _conductedBattles;    // кол-во проведенных боев
        private uint _conductedGroupBattles;   // кол-во проведенных боев в группе
        private uint _totalVictories;       // кол-во побед
        private uint _totalDefeats;        // кол-во поражений
        /// <summary>
        /// Stored in a byte, so the rating is limited to 0 through 255; a larger int can only be
        /// assigned through an explicit cast, which keeps just the low eight bits.
        /// </summary>
        private byte _battleRating;         // тот самый рейтинг
        private ulong _totalUsedUnits;      // сколько отправлено на сервер юнитов
        private ulong _totalLostUnits;      // сколько потеряно юнитов
        private ulong _totalSavedUnits;     // сколько сохранено юнитов
        /// <summary>
        /// Also a byte, with the same 0 to 255 range as the rating.
        /// </summary>
        private byte _battleEfficiency;

        #endregion Поля

        public UserStatisticsData()
            : base()
        { }

        #region Свойства

        public ulong CharacterId
        {
            get { return _characterId; }
            set { _characterId = value; }
        }
        public ulong BattleScores
        {
            get { return _battleScores; }
            set { _battleScores = value; }
        }
        public uint ConductedBattles
        {
            get { return _conductedBattles; }
            set { _conductedBattles = value; }
        }
        public uint ConductedGroupBattles
        {
            get { return _conductedGroupBattles; }
            set { _conductedGroupBattles = value; }
        }
        public uint TotalVictories
        {
            get { return _totalVictories; }
            set { _totalVictories = value; }
        }
        public uint TotalDefeats
        {
            get { return _totalDefeats; }
            set { _totalDefeats = value; }
        }
        public byte BattleRating
        {
            get { return _battleRating; }
            set { _battleRating = value; }
        }
        public ulong TotalUsedUnits
        {
            get { return _totalUsedUnits; }
            set { _totalUsedUnits = value; }
        }
        public ulong TotalLostUnits
        {
            get { return _totalLostUnits; }
            set { _totalLostUnits = value; }
        }
        public ulong TotalSavedUnits
        {
            get { return _totalSavedUnits; }
            set { _totalSavedUnits = value; }
        }
        public byte BattleEfficiency
        {
            get { return _battleEfficiency; }
            set { _battleEfficiency = value; }
        }

        #endregion Свойства

        #region ISerializable

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private UserStatisticsData(SerializationInfo info, StreamingContext context)
        {
            // The constructor is private because the class is sealed and the serialization
            // infrastructure finds it by reflection. Each getter's type must match the value
            // written in GetObjectData; for example, cb is written as a uint and read with
            // GetUInt32.
            CharacterId = info.GetUInt64("cid");
            BattleScores = info.GetUInt64("bs");
            ConductedBattles = info.GetUInt32("cb");
            ConductedGroupBattles = info.GetUInt32("cgb");
            TotalVictories = info.GetUInt32("v");
            TotalDefeats = info.GetUInt32("d");
            BattleRating = info.GetByte("br");
            TotalUsedUnits = info.GetUInt64("tuu");
            TotalLostUnits = info.GetUInt64("lu");
            TotalSavedUnits = info.GetUInt64("su");
            BattleEfficiency = info.GetByte("be");
        }

        /// <summary>
        /// Writes all eleven counters. A new field needs a key here and a matching read in the
        /// private constructor; otherwise its value comes back as zero after a round trip.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", CharacterId);
            info.AddValue("bs", BattleScores);
            info.AddValue("cb", ConductedBattles);
            info.AddValue("cgb", ConductedGroupBattles);
            info.AddValue("v", TotalVictories);
            info.AddValue("d", TotalDefeats);
            info.AddValue("br", BattleRating);
            info.AddValue("tuu", TotalUsedUnits);
            info.AddValue("lu", TotalLostUnits);
            info.AddValue("su", TotalSavedUnits);
            info.AddValue("be", BattleEfficiency);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащих краткую информацию о пользователе
    /// </summary>
    [Serializable]
    public class ShortUserInfoData : ClientData, ISerializable
    {
        #region Поля

        /// <summary>
        /// Required fields are written with plain AddValue under one-letter keys after cid. Only
        /// the three clan fields are optional.
        /// </summary>
        private ulong _characterId;     // id
        private string _nickName;       // никнейм
        private bool _isOnline;         // флаг онлайна
        private uint _level;            // уровень
        private byte _avatarNo;         // индекс аватарки
        private byte _fractionId;       // фракция
        /// <summary>
        /// The three clan fields go through ClientData's nullable helpers rather than plain
        /// AddValue and typed getters, because a getter such as GetUInt64 returns a non-nullable
        /// value and cannot give back null.
        /// </summary>
        private ulong? _clanId;         // id клана, null - если игрок не состоит в клане
        private string _clanName;       // название клана, null - если игрок не состоит в клане
        private byte? _clanAvatarNo;    // индекс аватарки клана, null - если игрок не состоит в клане

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public ShortUserInfoData()
        {
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        protected ShortUserInfoData(SerializationInfo info, StreamingContext context)
        {
            // Protected, not private, so FriendshipInvitementData can chain to it and have the
            // shared fields filled before it reads its own key.
            this.CharacterId = info.GetUInt64("cid");
            this.NickName = info.GetString("n");
            this.IsOnline = info.GetBoolean("o");
            this.Level = info.GetUInt32("l");
            this.AvatarNo = info.GetByte("a");
            this.FractionId = info.GetByte("f");
            // The helper is called with the nullable type and its result is cast back. The keys
            // clid, cln and clava must match those passed to SetNullableObjectData in
            // GetObjectData.
            this.ClanId = (ulong?)ClientData.GetNullableObjectData<ulong?>(info, "clid");
            this.ClanName = (string)ClientData.GetNullableObjectData<string>(info, "cln");
            this.ClanAvatarNo = (byte?)ClientData.GetNullableObjectData<byte?>(info, "clava");
        }

        #region Свойства

        public ulong CharacterId
        {
            get { return _characterId; }
            set { _characterId = value; }
        }
        public string NickName { 
            get { return _nickName; }
            set { _nickName = value; }
        }
        public bool IsOnline { 
            get { return _isOnline; }
            set { _isOnline = value; }
        }
        public uint Level
        { 
            get { return _level; }
            set { _level = value; }
        }
        public byte AvatarNo { 
            get { return _avatarNo; }
            set { _avatarNo = value; }
        }
        public byte FractionId { 
            get { return _fractionId; }
            set { _fractionId = value; }
        }
        public ulong? ClanId { 
            get { return _clanId; }
            set { _clanId = value; }
        }
        public string ClanName { 
            get { return _clanName; }
            set { _clanName = value; }
        }
        public byte? ClanAvatarNo { 
            get { return _clanAvatarNo; }
            set { _clanAvatarNo = value; }
        }

        #endregion Свойства

        #region ISerializable

        /// <summary>
        /// Virtual so that FriendshipInvitementData can append its own key after these. A subclass
        /// must not reuse any key written here, because AddValue throws on a duplicate name within
        /// one SerializationInfo.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", this.CharacterId);
            info.AddValue("n", this.NickName);
            info.AddValue("o", this.IsOnline);
            info.AddValue("l", this.Level);
            info.AddValue("a", this.AvatarNo);
            info.AddValue("f", this.FractionId);
            // Each nullable clan value is handed to the ClientData helper together with its key;
            // these are the three keys the reading constructor asks for.
            ClientData.SetNullableObjectData<ulong>(info, this.ClanId, "clid");
            ClientData.SetNullableObjectData<string>(info, this.ClanName, "cln");
            ClientData.SetNullableObjectData<byte>(info, this.ClanAvatarNo, "clava");
        }

        #endregion ISerializable

    }

    /// <summary>
    /// реализует сериализуемый класс с данными, описывающими смену имени клана игроком
    /// </summary>
    [Serializable]
    public class RenameClanData : ClientData, ISerializable
    {
        #region Поля

        private ulong _clanId;      // id клана
        private string _oldName;    // старое имя
        private string _newName;    // новое имя

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public RenameClanData()
        { }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private RenameClanData(SerializationInfo info, StreamingContext context)
        {
            // Reads the clan id and both names back under the cid, on and nn keys that
            // GetObjectData writes; the names are plain strings with no presence flag.
            this.ClanId = info.GetUInt64("cid");
            this.OldName = info.GetString("on");
            this.NewName = info.GetString("nn");
        }

        #region Свойства

        public ulong ClanId { 
            get { return _clanId; }
            set { _clanId = value; }
        }
        public string OldName { 
            get { return _oldName; }
            set { _oldName = value; }
        }
        public string NewName { 
            get { return _newName; }
            set { _newName = value; }
        }

        #endregion Свойства

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", this.ClanId);
            info.AddValue("on", this.OldName);
            info.AddValue("nn", this.NewName);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащий информацию о входящем (для игрока) запросе дружеских связей
    /// </summary>
    [Serializable]
    public class FriendshipInvitementData : ShortUserInfoData
    {
        #region Поля

        private string _invitmentMessage;

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public FriendshipInvitementData()
        { }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private FriendshipInvitementData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Runs after the base constructor has filled the shared user fields from the same
            // SerializationInfo. msg is the only key this subclass adds.
            this.InvitmentMessage = info.GetString("msg");
        }

        #region Свойства

        public string InvitmentMessage { 
            get { return this._invitmentMessage; }
            set { this._invitmentMessage = value; }
        }

        #endregion Свойства

        #region ISerializable

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base fields are written first, then the message. Both calls are needed, because
            // the reading constructor chains to the base and expects every base key plus msg.
            base.GetObjectData(info, context);
            info.AddValue("msg", this.InvitmentMessage);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащий информацию о запросе списка пользователей
    /// </summary>
    [Serializable]
    public class SearchUsersRequestData : ClientData, ISerializable
    {
        #region Поля

        /// <summary>
        /// The nickname and the three nullable filters are optional. Each is sent together with a
        /// presence flag, so that null survives a round trip.
        /// </summary>
        private string _nickName;   // никнейм (или его часть)
        private bool _onlineOnly;   // флаг начала поиска только по находящимся в онлайне пользователям
        private uint? _minLevel;    // минимальный уровень
        private uint? _maxLevel;    // максимальный уровень
        private byte? _fractionId;  // id фракции
        private uint _recordsOffset;    // смещение в результирующем списке
        private uint _recordsLimit;     // ограничение, на кол-во возвращенных записей

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public SearchUsersRequestData()
            : base()
        {
            // Defaults are no online filter, the first page and ten records, so a request that
            // sets nothing else asks for the first ten matches. These defaults apply only to newly
            // built requests, because the reading constructor takes all three values from the
            // stream.
            this.OnlineOnly = false;
            this.RecordsOffset = 0;
            this.RecordsLimit = 10;
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        protected SearchUsersRequestData(SerializationInfo info, StreamingContext context)
        {
            // Each optional value is read only when its flag is true. GetObjectData leaves the
            // value key out when the property is null, and asking for an absent key throws. When
            // the flag is false, the property keeps its default of null.
            if (info.GetBoolean("hn"))
                this.NickName = info.GetString("n");
            if (info.GetBoolean("hmin"))
                this.MinLevel = info.GetUInt32("min");
            if (info.GetBoolean("hmax"))
                this.MaxLevel = info.GetUInt32("max");
            if (info.GetBoolean("hf"))
                this.FractionId = info.GetByte("f");
            // The three required values are always written, so they are read unconditionally.
            this.OnlineOnly = info.GetBoolean("o");
            this.RecordsOffset = info.GetUInt32("ro");
            this.RecordsLimit = info.GetUInt32("rc");
        }

        #region Свойства

        public string NickName { 
            get { return this._nickName; }
            set { this._nickName = value; }
        }
        public bool OnlineOnly { 
            get { return this._onlineOnly; }
            set { this._onlineOnly = value; }
        }

        public uint? MinLevel { 
            get { return this._minLevel; }
            set { this._minLevel = value; }
        }

        public uint? MaxLevel { 
            get { return this._maxLevel; }
            set { this._maxLevel = value; }
        }
        public byte? FractionId { 
            get { return this._fractionId; }
            set { this._fractionId = value; }
        }

        public uint RecordsOffset 
        { 
            get { return this._recordsOffset; }
            set { this._recordsOffset = value; }
        }
        public uint RecordsLimit 
        { 
            get { return this._recordsLimit; }
            set { this._recordsLimit = value; }
        }

        #endregion Свойства

        #region ISerializable

        /// <summary>
        /// Virtual so SearchClanMembersRequestData can add its clan id after these keys.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Example: with NickName ab, MinLevel 5, MaxLevel null and FractionId null, this
            // writes hn true, n ab, hmin true, min 5, hmax false and hf false, then o, ro and rc.
            // Reading it back restores MinLevel 5 and leaves MaxLevel and FractionId null.
            if (this.NickName == null)
                info.AddValue("hn", false);
            else
            {
                info.AddValue("hn", true);
                info.AddValue("n", this.NickName);
            }

            if (this.MinLevel == null)
                info.AddValue("hmin", false);
            else
            {
                info.AddValue("hmin", true);
                // .Value unwraps the nullable so a plain uint is stored, which the reader fetches
                // with GetUInt32; the same applies to max and, as a byte, to f.
                info.AddValue("min", this.MinLevel.Value);
            }
            if (this.MaxLevel == null)
                info.AddValue("hmax", false);
            else
            {
                info.AddValue("hmax", true);
                info.AddValue("max", this.MaxLevel.Value);
            }
            if (this.FractionId == null)
                info.AddValue("hf", false);
            else
            {
                info.AddValue("hf", true);
                info.AddValue("f", this.FractionId.Value);
            }
            info.AddValue("o", this.OnlineOnly);
            info.AddValue("ro", this.RecordsOffset);
            info.AddValue("rc", this.RecordsLimit);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащий информацию о запросе списка пользователей, принадлежащих определенному клану
    /// </summary>
    [Serializable]
    public class SearchClanMembersRequestData : SearchUsersRequestData
    {
        #region Поля

        /// <summary>
        /// Required, unlike the optional filters of the base, so it is written without a presence
        /// flag.
        /// </summary>
        private ulong _clanId;      // id клана

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public SearchClanMembersRequestData()
            : base()
        {
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        protected SearchClanMembersRequestData(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The base constructor has already read the filters and paging values. cid does not
            // clash with any key the base writes.
            this.ClanId = info.GetUInt64("cid");
        }

        #region Свойства

        public ulong ClanId { 
            get { return this._clanId; }
            set { this._clanId = value; }
        }

        #endregion Свойства

        #region ISerializable

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Added after the base keys. The base writer must not use the key cid, because
            // AddValue throws on a duplicate name.
            info.AddValue("cid", this.ClanId);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащий информацию о запросе списка кланов
    /// </summary>
    [Serializable]
    public class SearchClanRequestData : ClientData, ISerializable
    {
        #region Поля

        private uint _recordsOffset;    // смещение в результирующем списке
        private uint _recordsLimit;     // ограничение, на кол-во возвращенных записей
        private string _name;           // имя клана (или его часть)

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public SearchClanRequestData()
            : base()
        {
            // Same paging defaults as SearchUsersRequestData: offset 0 and a limit of ten.
            this.RecordsOffset = 0;
            this.RecordsLimit = 10;
        }

        public uint RecordsOffset
        { 
            get { return this._recordsOffset; }
            set { this._recordsOffset = value; }
        }
        public uint RecordsLimit 
        { 
            get { return this._recordsLimit; }
            set { this._recordsLimit = value; }
        }

        public string Name { 
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private SearchClanRequestData(SerializationInfo info, StreamingContext context)
        {
            // The paging keys here are ro and rl, while SearchUsersRequestData uses ro and rc. The
            // two classes are read independently, so only agreement within this class matters.
            this.RecordsOffset = info.GetUInt32("ro");
            this.RecordsLimit = info.GetUInt32("rl");
            this.Name = info.GetString("name");
        }


        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ro", this.RecordsOffset);
            info.AddValue("rl", this.RecordsLimit);
            // Name is written directly, with no presence flag, unlike the nickname in
            // SearchUsersRequestData.
            info.AddValue("name", this.Name);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует класс сериализуемых данных, содержащих информацию о приглашении пользователя в клан
    /// </summary>
    [Serializable]
    public class ClanMemberInvitationData : ClientData, ISerializable
    {
        #region Поля

        /// <summary>
        /// None of these is optional, so all three keys are always written and read.
        /// </summary>
        private ulong _clanId;
        private ulong _userCharacterId;
        private string _invitationMessage;

        #endregion Поля

        /// <summary>
        /// конструктор
        /// </summary>
        public ClanMemberInvitationData()
        { }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private ClanMemberInvitationData(SerializationInfo info, StreamingContext context)
        {
            this.ClanId = info.GetUInt64("cid");
            this.UserCharacterId = info.GetUInt64("uci");
            this.InvitationMessage = info.GetString("im");
        }

        #region Свойства

        public ulong ClanId { 
            get { return this._clanId; }
            set { this._clanId = value; }
        }
        public ulong UserCharacterId { 
            get { return this._userCharacterId; }
            set { this._userCharacterId = value; }
        }
        public string InvitationMessage { 
            get { return this._invitationMessage; }
            set { this._invitationMessage = value; }
        }

        #endregion Свойства

        #region ISerializable

        /// <summary>
        /// Writes the clan, the invited character and the message under cid, uci and im, the keys
        /// the private reading constructor expects.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", this.ClanId);
            info.AddValue("uci", this.UserCharacterId);
            info.AddValue("im", this.InvitationMessage);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует сериализуемый класс данных, содержатщий ссылку на сущность "Клан"
    /// </summary>
    [Serializable]
    public sealed class ClanMemberData : ClientData, ISerializable
    {
        #region Поля

        private ulong _clanId;
        private ulong _userCharacterId;

        #endregion Поля

        /// <summary>
        /// The only public way to build an instance. Both ids are fixed here, and the private
        /// setters mean no outside code can change them afterwards.
        /// </summary>
        public ClanMemberData(ulong clanId, ulong userCharacterId)
        {
            this.ClanId = clanId;
            this.UserCharacterId = userCharacterId;
        }

        public ulong ClanId 
        { 
            get { return this._clanId; }
            private set { this._clanId = value; }
        }
        public ulong UserCharacterId 
        { 
            get { return this._userCharacterId; }
            private set { this._userCharacterId = value; }
        }

        /// <summary>
        /// десериализующий конструктор
        /// </summary>
        /// <param name="info">информационный объект</param>
        /// <param name="context">контекст потока сериализации</param>
        private ClanMemberData(SerializationInfo info, StreamingContext context)
        {
            // Uses the private setters as well. The character id key here is uid, whereas
            // ClanMemberInvitationData uses uci for its character id; each class only has to agree
            // with itself.
            this.ClanId = info.GetUInt64("cid");
            this.UserCharacterId = info.GetUInt64("uid");
        }

        #region ISerializable

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", this.ClanId);
            info.AddValue("uid", this.UserCharacterId);
        }

        #endregion ISerializable
    }

    /// <summary>
    /// реализует сериализуемый класс данных, содержащий статистику клана
    /// </summary>
    [Serializable]
    public class ClanStatisticsData : ClientData, ISerializable
    {
        #region Поля

        private ulong _clanId;
        /// <summary>
        /// These statistics are doubles, unlike the integer and byte fields of UserStatisticsData,
        /// and they are read back with GetDouble to match.
        /// </summary>
        private double _battleScores;
        private double _battleRating;
        private double _battleEfficiency;

        #endregion Поля

        public ClanStatisticsData()
            : base()
        { }

        public ulong ClanId
        {
            get { return _clanId; }
            set { _clanId = value; }
        }

        public double BattleScores
        {
            get { return _battleScores; }
            set { _battleScores = value; }
        }

        public double BattleRating
        {
            get { return _battleRating; }
            set { _battleRating = value; }
        }

        public double BattleEfficiency
        {
            get { return _battleEfficiency; }
            set { _battleEfficiency = value; }
        }

        /// <summary>
        /// The serializer reaches this private reading constructor through reflection. Every key
        /// read here is written by GetObjectData below.
        /// </summary>
        private ClanStatisticsData(SerializationInfo info, StreamingContext context)
        {
            ClanId = info.GetUInt64("cid");
            BattleScores = info.GetDouble("bs");
            BattleRating = info.GetDouble("br");
            BattleEfficiency = info.GetDouble("be");
        }

        #region ISerializable

        /// <summary>
        /// Writes the four values under cid, bs, br and be. These key names also appear in
        /// UserStatisticsData, but each object gets its own SerializationInfo, so they never
        /// collide.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("cid", ClanId);
            info.AddValue("bs", BattleScores);
            info.AddValue("br", BattleRating);
            info.AddValue("be", BattleEfficiency);
        }

        #endregion ISerializable
    }
}
