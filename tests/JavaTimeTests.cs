using System;
using Xunit;
using zaldeMex.Common.Util;

namespace GALNOTIA.Tests
{
    public class JavaTimeTests
    {
        [Fact]
        public void EpochMillisecondsRoundTrip()
        {
            var t = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc);
            Assert.Equal(t, Java.NewDate(Java.GetTime(t)));
        }
    }
}
