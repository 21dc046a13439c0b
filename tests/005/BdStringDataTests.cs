using System.IO;
using Melvato.BzProduct.Common;
using Melvato.Net;
using Xunit;

namespace BzCommon.Tests
{
    [Collection("BzManagePolicy")]
    public class BdStringDataTests
    {
        [Fact]
        public void NullStringGoesOverTheWireAsAnEmptyOne()
        {
            // The agent answers GetBootHddSerial with the serial WMI gave, null where it gave none.
            MemoryStream ms = new MemoryStream();
            new BdStringData(null).Serialization(ms, new BinaryWriter(ms));
            ms.Position = 0;

            BdStringData back = (BdStringData)NcBaseData.DeserializationOfBaseData(ms, new BinaryReader(ms));

            Assert.Equal(string.Empty, back.StringValue);
        }

        [Fact]
        public void StringItemsConvertToStrings()
        {
            BdGenericList<BdStringData> list = new BdGenericList<BdStringData>(new BdStringData("a"), new BdStringData("b"));

            Assert.Equal(new[] { "a", "b" }, list.ConvertAll<string>());
        }
    }
}
