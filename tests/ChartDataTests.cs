using System;
using System.Collections.Generic;
using System.Text;
using FeedParsing;
using Xunit;
using zaldeMex.Chart;
using zaldeMex.Net;

namespace GALNOTIA.Tests
{
    public class ChartDataTests
    {
        private static BufferPackage Package(string text, int size)
        {
            var bp = new BufferPackage { buffer = new byte[size] };
            bp.BytesCount = Encoding.ASCII.GetBytes(text, 0, text.Length, bp.buffer, 0);
            return bp;
        }

        [Fact]
        public void FrameSplitAcrossReadsIsExtractedOnceComplete()
        {
            var parser = new ResponseParser();
            var bp = Package("*LOGIN|O", 64);
            Assert.Null(parser.ExtractFramedPayload(bp));

            bp.BytesCount += Encoding.ASCII.GetBytes("K**INSTS", 0, 8, bp.buffer, bp.BytesCount);
            Assert.Equal("*LOGIN|OK*", parser.ExtractFramedPayload(bp));
            Assert.Null(parser.ExtractFramedPayload(Package("x*LOGIN|OK*", 64)));
        }

        [Fact]
        public void BarsAreDecodedFromBase62Rows()
        {
            var bars = new ResponseParser().ParseBars(new List<BufferPackage>
            {
                Package("M101-EURUSD|0|5|1", 32),
                Package("B/EURUSD>1>U68qYGu|ScC+o-18+U|C|U;1|ScM+0-5+5|1|0;", 64)
            });

            Assert.Equal(2, bars.Count);
            Assert.Equal(TimeScale.TS_1_MIN, bars[0].Scale);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), bars[0].LocalTime);
            Assert.Equal(new[] { 1.1, 1.1005, 1.0998, 1.1001 }, new[] { bars[0].Open, bars[0].High, bars[0].Low, bars[0].Last }, new Tolerance());
            Assert.Equal(12, bars[0].Volume);
            Assert.Equal(new DateTime(2024, 3, 5, 10, 31, 0), bars[1].LocalTime);
            Assert.Equal(new[] { 1.1001, 1.1001, 1.10005, 1.1001 }, new[] { bars[1].Open, bars[1].High, bars[1].Low, bars[1].Last }, new Tolerance());
        }

        private class Tolerance : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-9; }
            public int GetHashCode(double obj) { return 0; }
        }
    }
}
