using System.Collections.Concurrent;
using System.Collections.Generic;
using FxServerAdapter;
using ixroRo;
using Xunit;

namespace GALNOTIA.Tests
{
    public class AdapterCodecTests
    {
        [Fact]
        public void RequestBodyComesBackAsContentPairs()
        {
            var request = new FxServerCustomMsg("secret", 2, 51, MessageProtocolVersion.VERSION_18);
            var account = new ProtocolParameter("accountcode", "accountcode", false, false, ProtocolParameter.DataType.String);
            var name = new ProtocolParameter("contract", "contract", false, false, ProtocolParameter.DataType.String);
            account.SetValue("A1001");
            name.SetValue("ドル/円");
            request.Parameters.Add(account);
            request.Parameters.Add(name);
            var frame = new List<byte>();
            Assert.True(request.ConstructMessage(ref frame));

            var rest = new List<byte>();
            var responses = FxServerProtocolRequest.GetResponse(frame.ToArray(), frame.Count, "secret", ref rest,
                MessageProtocolVersion.VERSION_18, new ConcurrentDictionary<string, Contract>());

            var response = Assert.Single(responses);
            Assert.Equal(2, response.ServiceCode);
            Assert.Equal(51, response.FunctionCode);
            Assert.Equal("A1001", response.ContentPairs["accountcode"]);
            Assert.Equal("ドル/円", response.ContentPairs["contract"]);
            Assert.Empty(rest);
        }
    }
}
