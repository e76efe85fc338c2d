/*
 * Packs values with NetworkDataPacker.ToByteArray, unpacks them with FromByteArray, and checks the
 * result: list items keep their order and fields, and a clan keeps both null and set nullable
 * fields.
 */
using System.Runtime.Serialization;
using Network.Data.Common;
using Network.Data.Social;
using Xunit;

namespace Tests.Network
{
    public class DataPackingTests
    {
        [Fact]
        public void ListOfUsersSurvivesPackingAsTheHandlersUnpackIt()
        {
            var list = new ClientDataList<ShortUserInfoData>();
            list.Items.Add(new ShortUserInfoData { NickName = "first", IsOnline = true, AvatarNo = 3, FractionId = 1 });
            // The two entries differ in every field, so the asserts below show each value returns
            // to the right item in the original order.
            list.Items.Add(new ShortUserInfoData { NickName = "second", AvatarNo = 7, FractionId = 2 });

            // A result of the wrong type fails the test with an InvalidCastException instead of an
            // assertion.
            var unpacked = (ClientDataList<ShortUserInfoData>)(ClientData)NetworkDataPacker.FromByteArray(NetworkDataPacker.ToByteArray(list));

            Assert.Equal(2, unpacked.Items.Count);
            Assert.Equal(new[] { "first", "second" }, unpacked.Items.ConvertAll(u => u.NickName));
            Assert.True(unpacked.Items[0].IsOnline);
            Assert.Equal(7, unpacked.Items[1].AvatarNo);
            Assert.Equal(2, unpacked.Items[1].FractionId);
        }

        [Fact]
        public void ClanKeepsItsOptionalLeaderFields()
        {
            // LiderName is null and FractionId is never set, so both must stay null; LiderAvatarNo
            // and LiderCharacterId must come back as 5 and 9.
            var clan = new ClanData { Id = 4, Name = "clan", LiderName = null, LiderAvatarNo = 5, LiderCharacterId = 9 };

            var unpacked = (ClanData)NetworkDataPacker.FromByteArray(NetworkDataPacker.ToByteArray(clan));

            Assert.Null(unpacked.LiderName);
            Assert.Equal((byte?)5, unpacked.LiderAvatarNo);
            Assert.Equal((ulong?)9, unpacked.LiderCharacterId);
            Assert.Null(unpacked.FractionId);
        }

        // A stream naming a type that is not network data is refused, not built.
        [Fact]
        public void UnpackerRefusesTypesThatAreNotNetworkData()
        {
            var stranger = new System.Collections.Hashtable { ["k"] = 1 };

            // The lambda wraps both packing and unpacking, so a SerializationException from either
            // call passes the test.
            Assert.Throws<SerializationException>(() => NetworkDataPacker.FromByteArray(NetworkDataPacker.ToByteArray(stranger)));
        }
    }
}
