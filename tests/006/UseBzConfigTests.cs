using Xunit;

namespace Melvato.BzProduct.Process.Agent.BzConfig.UseBzConfigTests
{
    public class UseBzConfigTests
    {
        [Fact]
        public void CallsBeforeTheDllIsLoadedFailWithoutTouchingIt()
        {
            UseBzConfig config = new UseBzConfig();
            byte[] data;
            Assert.Equal(-92, config.SC_GetNFWData(0, out data, 8));
            Assert.Null(data);
            Assert.Equal(-92, config.SC_SetClientEnv_Direct(new BzClientData()));
        }
    }
}
