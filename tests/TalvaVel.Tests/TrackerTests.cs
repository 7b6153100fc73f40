/*
 * Points Tracker at a local Listener and reads the form-encoded bodies it posts. The tests check
 * that the first-time events are sent once, stored in Preferences and not repeated on later
 * starts.
 */
using System.Linq;
using System.Threading;
using TalvaVel.Common.Utilities;
using TalvaVel.Vision.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class TrackerTests
    {
        [Fact]
        public void OpeningTwiceSendsTheEventTwiceAndItsFirstTimeOnce()
        {
            // Clearing the flag makes the next open count as the first.
            Preferences.Instance.TrackerProductOpened = false;
            using var listener = new Listener();

            using (Tracker.Initiate("test-key", listener.Address + "track", Preferences.Instance))
            {
                Product.Open();
                Product.Open();
            }

            // Three bodies are awaited because a ProductOpenedFirst body also contains
            // "ProductOpened", so two opens give three matches.
            var opened = listener
                .Wait(bodies => bodies.Count(body => body.Contains("event=ProductOpened")) >= 3)
                .Where(body => body.Contains("event=ProductOpened"))
                .ToList();

            // EndsWith separates the plain event from the first-time one that Contains would also
            // match.
            Assert.Equal(2, opened.Count(body => body.EndsWith("event=ProductOpened")));
            Assert.Equal(1, opened.Count(body => body.EndsWith("event=ProductOpenedFirst")));
            // Every body starts with the key, as in key=test-key&event=ProductOpened.
            Assert.All(opened, body => Assert.StartsWith("key=test-key&", body));
            Assert.True(Preferences.Instance.TrackerProductOpened);
        }

        [Fact]
        public void TheFirstStartAfterAnEarlierOneSendsProductReturnedOnce()
        {
            // A previous start and no ProductReturned yet make this start a return.
            Preferences.Instance.TrackerProductStarted = true;
            Preferences.Instance.TrackerProductReturned = false;
            using var listener = new Listener();

            Tracker.Initiate("test-key", listener.Address + "track", Preferences.Instance).Dispose();
            // The second start must not send ProductReturned again.
            Tracker.Initiate("test-key", listener.Address + "track", Preferences.Instance).Dispose();
            // This is called after both trackers are disposed, and the expected bodies show that
            // nothing is sent for it.
            Tracker.RecordProductOpened();

            listener.Wait(received => received.Count >= 1);
            // The pause gives any extra posts time to arrive before the final snapshot is
            // compared.
            Thread.Sleep(500);
            var bodies = listener.Wait(received => true);

            Assert.Equal(new[] { "key=test-key&event=ProductReturned" }, bodies);
        }
    }
}
