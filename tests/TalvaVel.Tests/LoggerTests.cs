/*
 * Sends logger output to a local Listener and inspects the raw bodies. The tests check that a
 * LocalException is never sent while other exceptions are, and that a warning keeps its level in
 * the payload.
 */
using System;
using System.Linq;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void AnErrorIsSentAndALocalExceptionNever()
        {
            using var listener = new Listener();
            var dsn = listener.Address.Replace("http://", "http://public@") + "1";

            // The using block ends the logger before the listener is polled.
            using (Logger.Initiate(dsn, 1.0f))
            {
                Logger.Error(new LocalException("kept-on-this-machine"));
                Logger.Error(new InvalidOperationException("sent-to-the-server"));
            }

            // The check for absence below only sees bodies that arrived before the expected one,
            // or before Wait timed out.
            var bodies = listener.Wait(received => received.Any(body => body.Contains("sent-to-the-server")));

            Assert.Contains(bodies, body => body.Contains("InvalidOperationException"));
            Assert.DoesNotContain(bodies, body => body.Contains("kept-on-this-machine"));
        }

        [Fact]
        public void AMessageKeepsItsOwnLevel()
        {
            using var listener = new Listener();
            var dsn = listener.Address.Replace("http://", "http://public@") + "1";

            using (Logger.Initiate(dsn, 1.0f))
            {
                Logger.Warning("a-warning-message");
            }

            var bodies = listener.Wait(received => received.Any(body => body.Contains("a-warning-message")));

            Assert.Contains(bodies, body => body.Contains("a-warning-message") && body.Contains("\"level\":\"warning\""));
        }
    }
}
