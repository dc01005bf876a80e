using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
    public class HostTests {
        [Fact]
        public void TheStartRunsFramesAndQuits() {
            Program.Start(0);
            StringWriter output = new StringWriter();
            new Commands(output).Run(new StringReader("run 5\nbogus\nquit\nrun 5\n"));
            Assert.Equal(5, Time.frameCount);
            Assert.Contains("unknown command: bogus", output.ToString());
            Assert.True(Application.quitRequested);
            Program.Start(0);
        }
    }
}
