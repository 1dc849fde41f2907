/*
 * Tests how LM.Text and Language.SetServerCulture read texts through the static
 * Language.ResourceManager in three cases: with none set, with a file-based one, and with one
 * whose resources are missing.
 */
using System.IO;
using System.Resources;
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
            // Each line of the argument is followed by " ; ", so a and b on two lines become "a ;
            // b ; ".
            Assert.Equal("a ; b ; ", Language.ServerCulture);
        }

        [Fact]
        public void TextThroughAResourceManagerThatHoldsATranslation()
        {
            string dir = Path.Combine(Path.GetTempPath(), "brx" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            using (ResourceWriter writer = new ResourceWriter(Path.Combine(dir, "Texts.resources")))
            {
                writer.AddResource("Fläkt", "Fan");
                writer.AddResource("Ej implementerat", "Not implemented");
            }
            try
            {
                Language.ResourceManager = ResourceManager.CreateFileBasedResourceManager("Texts", dir, null);
                Assert.Equal("Fan", LM.Text("Fläkt"));
                // A key with no translation comes back unchanged.
                Assert.Equal("Vardag", LM.Text("Vardag"));
                Language.SetServerCulture("sv-SE");
                // ServerCulture is expected to hold the translation of "Ej implementerat" rather
                // than the culture name.
                Assert.Equal("Not implemented", Language.ServerCulture);

                Language.ResourceManager = new ResourceManager("NoSuchTexts", typeof(LanguageTests).Assembly);
                // Resources that cannot be found give the key back instead of throwing.
                Assert.Equal("Fläkt", LM.Text("Fläkt"));
            }
            finally
            {
                // Releases the open resource file so the folder can be deleted, and resets the
                // static manager for later tests.
                Language.ResourceManager.ReleaseAllResources();
                Language.ResourceManager = null;
                Directory.Delete(dir, true);
            }
        }
    }
}
