using BrataRex.Common;
using BrataRex.Common.LanguageResourceManager;
using Xunit;

namespace BrataRex.Tests.Common
{
    public class LanguageTests
    {
        [Fact]
        public void TextWithoutResourceManagerIsTheTextItself()
        {
            Language.ResourceManager = null;
            Assert.Equal("Helgdag", LM.Text("Helgdag"));
            Language.SetServerCulture("a\nb");
            Assert.Equal("a ; b ; ", Language.ServerCulture);
        }
    }
}
