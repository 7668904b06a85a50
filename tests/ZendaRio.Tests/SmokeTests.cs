using Xunit;

namespace ZendaRio.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void RemainderKeepsItsText()
        {
            Assert.Equal("12", new remainderD("12", System.DateTime.Now).getRemainder());
        }
    }
}
