/*
 * Checks that a Service started with an addon path that does not exist refuses to switch, has no
 * id and reports itself disabled.
 */
using System;
using System.IO;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void WithoutItsAddonTheServiceCanNotBeSwitchedAndHasNoId()
        {
            // A file under a "missing" folder of the temp directory stands for an addon that is
            // not installed.
            var path = Path.Combine(Path.GetTempPath(), "missing", "talvavel.dll");

            using (Service.Initiate(path, "key", Preferences.Instance))
            {
                Assert.Throws<InvalidOperationException>(() => Service.Enable());
                Assert.Throws<InvalidOperationException>(() => Service.Disable());
                Assert.Null(Service.Identify());
                Assert.False(Service.Enabled);
            }
        }
    }
}
