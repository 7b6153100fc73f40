/*
 * Checks that Publisher still delivers a message to the remaining handlers after one of them
 * throws.
 */
using System;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using Xunit;

namespace TalvaVel.Tests
{
    public class PublisherTests
    {
        [Fact]
        public void AThrowingHandlerDoesNotKeepTheMessageFromTheNext()
        {
            var reached = false;
            void Throw(ProductQuitted message) => throw new InvalidOperationException();
            void Reach(ProductQuitted message) => reached = true;

            // Throw is subscribed before Reach, so reached becomes true only if the exception does
            // not stop delivery.
            Publisher<ProductQuitted>.Subscribe(Throw);
            Publisher<ProductQuitted>.Subscribe(Reach);
            try
            {
                Publisher<ProductQuitted>.Publish(new ProductQuitted());
            }
            finally
            {
                // Both handlers are removed even if Publish throws, because the publisher is
                // static.
                Publisher<ProductQuitted>.Unsubscribe(Throw);
                Publisher<ProductQuitted>.Unsubscribe(Reach);
            }

            Assert.True(reached);
        }
    }
}
