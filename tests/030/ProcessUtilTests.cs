using System;
using System.ComponentModel;
using System.IO;
using Xunit;

namespace Melvato.Util.Tests
{
    /// <summary>ProcessUtil starting programs: a windowed program that cannot be started throws, as its callers expect.</summary>
    public class ProcessUtilTests
    {
        [Fact]
        public void WindowProgramThatCannotBeStartedThrows()
        {
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".exe");

            Assert.ThrowsAny<Win32Exception>(() => ProcessUtil.RunWindowProgram(missing, null, false));
        }
    }
}
