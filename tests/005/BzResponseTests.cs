using Melvato.BzProduct.Common;
using Melvato.Net;
using Xunit;

namespace BzCommon.Tests
{
    [Collection("BzManagePolicy")]
    public class BzResponseTests
    {
        [Fact]
        public void FailedResponseWithDataStaysAFailure()
        {
            BzResponse response = new BzResponse();
            response.Result = false;
            response.StatusCode = 401;
            response.ResultData = new BdStringData("x");

            NcResponse converted = response.ToNcResponse();

            Assert.False(converted.IsSuccess());
            Assert.Equal(401, converted.GetResultCode());
        }
    }
}
