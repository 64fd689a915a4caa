using Xunit;

namespace obdato.Tests
{
    public class CActionsTests
    {
        [Fact]
        public void URLEncodingIsUtf8PercentEncoding()
        {
            // Every byte outside letters, digits and ~-_. is percent-encoded in upper-case hex,
            // the space too, which never becomes +.
            Assert.Equal("%E4%B8%AD%E6%96%87%20a%26b%3Dc%2F%3F%23%2B%25~-_.", CActions.URLEncoding("中文 a&b=c/?#+%~-_."));
        }

        [Fact]
        public void GetVerURLAddsSchemeAndVersion()
        {
            string ver = "ver=" + GetIMEI.GetIMEINumber();
            Assert.Equal("http://update.example/obdato.cab?" + ver, CActions.GetVerURL("update.example/obdato.cab"));
            Assert.Equal("https://a.example/p?x=1&" + ver, CActions.GetVerURL("https://a.example/p?x=1"));
        }
    }
}
