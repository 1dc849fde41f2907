/*
 * Tests the file-list, time and number helpers against small temporary folder trees. The trees
 * hold page XML files that name symbols, documents and other pages, plus document files matched by
 * picture number. The tests also check text parsed as minutes or numbers. Each test that uses disk
 * builds its own folder and deletes it at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRex.Common.Functions;
using Xunit;

namespace BrataRex.Tests.Common
{
    public class FunctionsTests
    {
        static string NewFolder()
        {
            // The GUID in format N is 32 hex digits without hyphens, so no two tests share a
            // folder.
            string dir = Path.Combine(Path.GetTempPath(), "brx" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        // Pages link to other pages by group and page number; the folder names are in the case the
        // code writes them.
        [Fact]
        public void PageFilesAndTheirZipSets()
        {
            string root = NewFolder();
            string gfd = Path.Combine(root, "MELNENIA.GFD");
            string doc = Write(Path.Combine(root, "MELNENIA.DOK", "MANUAL.PDF"), "pdf");
            // This page names one symbol frame and the document file, and through TG it links to
            // group 2 page 3.
            string page1 = Write(Path.Combine(gfd, "Atlantis", "Picture 1", "Page 1.xml"),
                "<PAGE><SY FILENAME=\"Symb00010Frame0.bmp\"/><DO FE=\"" + doc + "\"/><TG G=\"2\" P=\"3\" GT=\"1\" PR=\"0\"/></PAGE>");
            string page3 = Write(Path.Combine(gfd, "Atlantis", "Picture 2", "Page 3.xml"), "<PAGE><PO GROUP=\"2\" PAGE=\"4\" PR=\"0\"/></PAGE>");
            string page4 = Write(Path.Combine(gfd, "Atlantis", "Picture 2", "Page 4.xml"), "<PAGE/>");
            Write(Path.Combine(gfd, "Atlantis", "Picture 2", "notes.txt"), "");
            Write(Path.Combine(gfd, "Atlantis", "Picture 2", "LIST.xml"), "");

            // Only the three page files are expected: notes.txt fails the pattern, and LIST.xml is
            // left out as well.
            List<string> pages = Functions.GetFilesFromFolders(gfd, "*.xml");
            pages.Sort(System.StringComparer.Ordinal);
            Assert.Equal(new[] { page1, page3, page4 }, pages);

            Write(Path.Combine(gfd, "SYMBOL", "Symb00010Frame0.bmp"), "");
            Write(Path.Combine(gfd, "SYMBOL", "Symb00010Frame1.bmp"), "");
            // Ends in a backslash because the expected symbol names are this prefix plus the file
            // name.
            string symbols = Path.Combine(gfd, "SYMBOL") + "\\";
            FileNameList files = new FileNameList();
            files.AddRange(LCFileList.GetFilesFromXmlFile(symbols, root, page1));
            files.AddRange(new List<string> { page1 }, TypeOfFile.Picture);
            Assert.Equal(new[] { doc }, files.GetPictureDocumentFileNames());
            Assert.Equal(new[] { page1 }, files.GetPictureFileNames());
            Assert.Contains(symbols + "Symb00010Frame0.bmp", files.GetSymbolFileNames());
            // Frame1 is expected too, although the page names only Frame0.
            Assert.Contains(files.GetSymbolFileNames(), f => f.EndsWith("Symb00010Frame1.bmp"));

            Dictionary<string, List<string>> zips = Functions.SetupAdditionalZipFiles(new List<string> { page1 });
            // The linked pages 3 and 4 lie in the folder Picture 2, and one zip set named after
            // that folder is expected to hold both.
            Assert.Equal(new[] { "Picture 2.zip" }, zips.Keys);
            Assert.Equal(new[] { page3, page4 }, zips["Picture 2.zip"]);

            // Worked value: 8 × 60 + 34 = 514 minutes.
            Assert.Equal(514, Functions.GetMinutesFromTime("08:34"));
            Assert.Equal(1.5, Functions.StringToDouble("1,5"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void FileNamesFromPageXml()
        {
            string root = NewFolder();
            string page = Write(Path.Combine(root, "PAGE 1.XML"),
                "<P><S FILENAME=\"a.bmp\"/><S FILENAME=\"b.bmp\"/><D FE=\"" + Path.Combine(root, "gone.pdf") + "\"/><D FE=\"/elsewhere/x.pdf\"/></P>");
            // Both overloads return the symbol names joined to the S\ prefix; neither D entry is
            // expected in the result.
            Assert.Equal(new[] { "S\\a.bmp", "S\\b.bmp" }, Functions.GetFilesFromXmlFile("S\\", page));
            Assert.Equal(new[] { "S\\a.bmp", "S\\b.bmp" }, Functions.GetFilesFromXmlFile("S\\", root, page));
            string trend = Write(Path.Combine(root, "TrendGroupList.XML"), "<S FILENAME=\"a.bmp\"/>");
            // A file named TrendGroupList.XML yields null from both helpers, even though it holds
            // a symbol entry.
            Assert.Null(Functions.GetFilesFromXmlFile("", trend));
            Assert.Null(LCFileList.GetFilesFromXmlFile("", root, trend));

            FileNameList list = new FileNameList();
            list.Add(new LCFileList("X\\A.BMP", TypeOfFile.Symbol));
            // Differs from the first name only in case, so the list keeps only the first entry and
            // its Symbol type.
            list.Add(new LCFileList("x\\a.bmp", TypeOfFile.Picture));
            Assert.Equal(new[] { "X\\A.BMP" }, list.GetAllFileNames());
            Assert.Empty(list.GetPictureFileNames());
            Directory.Delete(root, true);
        }

        [Fact]
        public void DocumentFilesOfAPicture()
        {
            string dir = NewFolder();
            foreach (string name in new[] { "GRUPP008.TXT", "FUNKB008.DAT", "GRUPP009.TXT", "grupp008.old", "OBJ008.X" })
                File.WriteAllText(Path.Combine(dir, name), "");
            DocumentFiles docs = new DocumentFiles();
            docs.AddFiles(dir, RegexString.Grupp + "|" + RegexString.FunkB);
            // Four of the five files match: OBJ008.X fails both patterns, while the lower-case
            // grupp008.old still matches.
            Assert.Equal(4, docs.Count);
            // The number 8 at the end of the picture folder selects the three files numbered 008.
            List<string> found = docs.GetFilesFromPictureNumber(@"C:\MELNENIA.GFD\ATLANTIS\Picture 8");
            found.Sort(System.StringComparer.Ordinal);
            Assert.Equal(new[] { Path.Combine(dir, "FUNKB008.DAT"), Path.Combine(dir, "GRUPP008.TXT"), Path.Combine(dir, "grupp008.old") }, found);
            Assert.Null(docs.GetFilesFromPictureNumber(@"C:\ATLANTIS\Bild"));
            docs.DeleteFiles(found);
            Assert.Equal(new[] { Path.Combine(dir, "GRUPP009.TXT") }, docs.GetFiles());
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TimesAndNumbersFromText()
        {
            // Text without a colon is rejected with -1, as null is.
            Assert.Equal(-1, Functions.GetMinutesFromTime("0834"));
            Assert.Equal(-1, Functions.GetMinutesFromTime(null));
            // The flag changes the edge cases: a bare hour 7 gives 7 × 60 = 420. With true, 00:00
            // gives 0 and empty text gives -1; with false they give 1440 and 1441.
            Assert.Equal(420, Functions.GetMinutesFromString("7", true));
            Assert.Equal(1440, Functions.GetMinutesFromString("00:00", false));
            Assert.Equal(-1, Functions.GetMinutesFromString("", true));
            Assert.Equal(1441, Functions.GetMinutesFromString("", false));
            Assert.Equal(0, Functions.GetMinutesFromString("00:00", true));

            double d;
            Assert.True(Functions.StringToDouble("2,25", out d));
            Assert.Equal(2.25, d);
            Assert.False(Functions.StringToDouble("x", out d));
            // The overload without out returns double.MinValue on failure; StringToFloat returns
            // the given fallback instead.
            Assert.Equal(double.MinValue, Functions.StringToDouble("x"));
            Assert.Equal(1.5f, Functions.StringToFloat("1,5"));
            Assert.Equal(9f, Functions.StringToFloat("x", 9f));

            Assert.Equal("ab", Functions.RemoveInvalidXMLChars("a\u0001b\uD800"));
            // Everything before the MELNENIA.GFD folder is cut off, and the rest is expected in
            // upper case.
            Assert.Equal(@"\MELNENIA.GFD\A\B.XML", Functions.GetPathWithoutMelneniaExcludedPath(@"C:\x\Melnenia.gfd\a\b.xml"));
        }
    }
}
