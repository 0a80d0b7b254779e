/*
 * Exercises the in-memory helpers of the Due libraries, one group per test: versions, command-line
 * arguments, strings, dates, arithmetic, collections, reflection, XML, bitmaps, progress figures,
 * Web Forms helpers, folder compression and the credential check. Each test builds its input in
 * place and asserts the exact output, so the expected literals also serve as worked examples of
 * each helper's format. Only the compression test touches the disk, and it writes under the temp
 * folder; the other tests share no state.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Xml;
using Due.BootStrapper;
using Due.Compression;
using Due.Security;
using Due.Sys;
using Due.Utils;
using Ionic.Zip;
using Xunit;

namespace Program.Tests.Due
{
    /// <summary>The in-memory utilities.</summary>
    public class UtilsTests
    {
        /// <summary>
        /// Only A carries a Description attribute, which gives GetDescription a text to read.
        /// </summary>
        public enum Letter { [Description("Alpha")] A, B }
        /// <summary>
        /// Target for CopyProperties: its int N receives a source property of the same name that
        /// holds a string, so the copy must convert the value's type.
        /// </summary>
        public class IntHolder { public int N { get; set; } }

        [Fact]
        public void VersionedItemIsEditedPartByPart()
        {
            var item = new Due_VersionedItem { VersionString = "1.2" };
            Assert.Equal(new Version(1, 2, 0, 0), item.Version);
            item.VersionMajor = 3;
            Assert.Equal("3.2.0.0", item.Version.ToString());
            Assert.Equal(new Version(0, 0, 0, 0), Due_ReflectionUtils.To4Version("1.2.3.4.5"));
        }

        [Fact]
        public void ArgumentsAreParsedAndFormatted()
        {
            // Both '/' and '-' start a key, quotes around a value are dropped, and only the first
            // '=' splits key from value, so /x=y=z gives y=z. When formatting, a double quote
            // inside a value comes out as a single quote and the whole value is wrapped in double
            // quotes.
            var args = Due_ApplicationArgumentsUtils.Parse(new[] { "/mode=full", "-p=\"a b\"", "/x=y=z" });
            Assert.Equal("full", args["mode"]);
            Assert.Equal("a b", args["p"]);
            Assert.Equal("y=z", args["x"]);
            Assert.Equal("/k=\"v'q\"", Due_ApplicationArgumentsUtils.GetArgumentsString(new Hashtable { { "k", "v\"q" } }).Trim());
        }

        [Fact] // an empty value stops the parse, a bare token is marked invalid but parsing goes on
        public void BadArgumentsAreMarkedInvalid()
        {
            // An empty value sets Invalid and ends parsing, so /c=3 after /b= is never read. A
            // token with no key prefix only sets Invalid, so the later /c=3 still lands, and a
            // bare /? becomes a key whose value is true.
            var empty = Due_ApplicationArgumentsUtils.Parse(new[] { "/a=1", "/b=", "/c=3" });
            Assert.Equal("true", empty["Invalid"]);
            Assert.False(empty.ContainsKey("c"));
            var bare = Due_ApplicationArgumentsUtils.Parse(new[] { "oops", "/c=3", "/?" });
            Assert.Equal("true", bare["Invalid"]);
            Assert.Equal("3", bare["c"]);
            Assert.Equal("true", bare["?"]);
        }

        [Fact]
        public void StringHelpersShapeText()
        {
            // PadCenter has 5 - 2 = 3 places to fill and puts two on the left and one on the
            // right. FromCamelCasingToPhrase breaks before the capital letter and before the
            // digit. The last assertion shows that EncodeTo64 encodes UTF-8 bytes, so a non-ASCII
            // letter survives the round trip.
            Assert.Equal("**ab*", Due_StringUtils.PadCenter("ab", 5, "*"));
            Assert.Equal("my Field 2", Due_StringUtils.FromCamelCasingToPhrase("myField2"));
            Assert.Equal("x", Due_StringUtils.Unwrap("\"x\"", "\""));
            Assert.Equal("a", Due_StringUtils.GetFirstNotEmptyAndNotNullString(null, "", "a"));
            Assert.False(((string)null).HasContent());
            Assert.Equal("caff\u00e8", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(Due_StringUtils.EncodeTo64("caff\u00e8"))));
        }

        [Fact]
        public void DatesGoToAndFromCompactForm()
        {
            var d = new DateTime(2024, 3, 5, 14, 7, 9);
            // The compact form is year, month, day, hour, minute and second as fixed-width digits.
            // A date-only compact string parses back to midnight, and GetDateUpperLimit keeps the
            // day but sets the time to 23:59:59.
            Assert.Equal("20240305140709", Due_DateUtils.GetCompactReverseDateTime(d));
            Assert.Equal(new DateTime(2024, 3, 5), Due_DateUtils.GetDateFromCompactReverseFormat("20240305"));
            Assert.Equal(new DateTime(2024, 3, 5, 23, 59, 59), Due_DateUtils.GetDateUpperLimit(d));
        }

        [Fact]
        public void CascadedDiscountsAndConversions()
        {
            // The discounts apply one after another rather than being summed: 100 × 0.9 × 0.8 ×
            // 0.7 × 0.6 = 30.24. The comparison uses a tolerance because such products, like 0.1 +
            // 0.2, are not exact in binary. Constraint clamps 15 to the upper bound 10, and a
            // non-numeric string gives the null fallback.
            Assert.True(Due_MathUtils.IsSimilar(30.24, Due_MathUtils.GetImponibileScontato(100, 10, 20, 30, 40), 1e-9));
            Assert.Equal(10, Due_MathUtils.Constraint(15, 0, 10));
            Assert.Null(Due_MathUtils.ToInt32Nullable("x", null));
            Assert.True((0.1 + 0.2).IsSimilar(0.3, 1e-9));
        }

        [Fact]
        public void CsvAndHashtableHelpers()
        {
            // Empty fields between and after separators are skipped, so four fields yield two
            // ints. SafeGet converts the stored string "5" to the requested int. ToCsvFieldValue
            // turns the separator into a space and drops the line break, so the field cannot split
            // a row.
            Assert.Equal(new[] { 1, 2 }, Due_CollectionUtils.ToListFromCsv<int>("1;;2;"));
            Assert.Equal(5, new Hashtable { { "a", "5" } }.SafeGet<int>("a", 0));
            Assert.Equal("a bc", Due_CollectionUtils.ToCsvFieldValue("a;b\r\nc"));
        }

        [Fact]
        public void ReflectionHelpersConvertAndCopy()
        {
            Assert.Equal("Alpha", Due_ReflectionUtils.GetDescription(Letter.A));
            var dst = new IntHolder();
            Due_ReflectionUtils.CopyProperties(new { N = "1" }, dst);
            Assert.Equal(1, dst.N);
            // A null input falls back to the given default 7, and the text Vero converts to true.
            Assert.Equal(7, Due_ReflectionUtils.ExecuteConvert<int>(null, 7));
            Assert.True(Due_ReflectionUtils.ExecuteConvert<bool>("Vero", false));
        }

        [Fact]
        public void XmlIsReadAndObjectsSerializedWhole()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<a x=\"1\"/>");
            // A missing attribute gives the supplied default instead of null. The last line checks
            // that ToXml produces a complete document, because LoadXml throws on unclosed
            // elements.
            Assert.Equal("1", Due_XmlUtils.GetAttributeValue(doc.DocumentElement, "x", "d"));
            Assert.Equal("d", Due_XmlUtils.GetAttributeValue(doc.DocumentElement, "y", "d"));
            var xml = new Due_ExecutingAssemblyDescriptor(typeof(Due_XmlUtils).Assembly).ToXml().ToString();
            Assert.Contains("<AssemblyTitle>", xml);
            new XmlDocument().LoadXml(xml); // the whole document, closed
        }

        [Fact]
        public void BitmapsAreFittedAndCropped()
        {
            // ExpandToBound scales by the smaller of 400/200 = 2 and 400/100 = 4, which keeps the
            // 2:1 ratio and gives 400×200.
            Assert.Equal(new Size(400, 200), Due_2DGraphicsUtils.ExpandToBound(new Size(200, 100), new Size(400, 400)));
            using (var bmp = new Bitmap(100, 100))
            {
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 40, 50, 5, 5);
                }
                // Crop takes x, y, width and height, giving 20×30. The only non-white pixels are
                // the 5×5 square at (40,50), so removing the white margin leaves exactly 5×5.
                Assert.Equal(new Size(20, 30), Due_2DGraphicsUtils.Crop(bmp, 10, 10, 20, 30).Size);
                Assert.Equal(new Size(5, 5), Due_2DGraphicsUtils.CropToVisibleContent(bmp, Color.FromArgb(255, 255, 255)).Size);
            }
        }

        [Fact]
        public void SimilarityFailureIsDescribed()
        {
            var c = new Due_SimilarityComparision { Result = false, Target = "Size", OldValue = 1, NewValue = 2, Epsilon = 0.1 };
            // ToString puts the target, both values and the tolerance on lines separated by CRLF,
            // not by Environment.NewLine.
            Assert.Equal("Comparision failed on Size.\r\n - Old value = 1\r\n - New value = 2\r\n - Tolerance = 0.1", c.ToString());
        }

        [Fact]
        public void ProgressIsMeasuredAndStatusListSorted()
        {
            // Here 50 of 100 items are done in about 10 seconds: 50%, about 5 items a second, and
            // about 10 seconds left for the remaining 50. The ranges allow for the time that
            // passes between setting StartTime and reading the figures.
            var stats = new Due_ProgressionStats { Total = 100, Processed = 50, StartTime = DateTime.Now.AddSeconds(-10) };
            Assert.Equal(50, stats.CompletionPerc);
            Assert.InRange(stats.ProcessedBySecond, 4.5, 5.1);
            Assert.InRange(stats.ExpectedRemainingTime.TotalSeconds, 9, 11);
            // Reading a title that is not yet in the list through the indexer creates its entry.
            // ToString lists entries by title, so a comes before b even though it was added
            // second.
            var list = new Due_TwoColumnMessageListSortedByTitle();
            list["b"].Description = "x";
            list["a"].Description = "y";
            Assert.Equal("a - y" + Environment.NewLine + "b - x" + Environment.NewLine, list.ToString());
        }

        [Fact]
        public void WebFormsStyleAndPostedParameters()
        {
            var style = new CssStyleCollectionHost().Style;
            // SetStyle loads a CSS declaration string into the collection, so color reads back as
            // red.
            Due_ControlsUtils.SetStyle(style, "color:red;width:5px");
            Assert.Equal("red", style["color"]);
            Array names, values;
            // Of the posted keys, only the one with a container prefix before Ctrl_ is returned,
            // under the name that follows Ctrl_.
            Due_DocumentsParametersFormatter.GetDocumentParameters(new NameValueCollection { { "ctl00$Ctrl_From", "1" }, { "Ctrl_X", "2" } }, out names, out values);
            Assert.Equal(new[] { "From" }, names.Cast<string>());
            Assert.Equal(new[] { "1" }, values.Cast<string>());
        }

        /// <summary>
        /// WebControl's parameterless constructor is protected, so a subclass is needed to create
        /// an instance and reach its Style collection.
        /// </summary>
        private class CssStyleCollectionHost : System.Web.UI.WebControls.WebControl
        {
        }

        [Fact] // the zip compression manager behind Due_ICompressionManager
        public void FolderIsCompressedWhole()
        {
            // The folder holds a file at its root and one in a subfolder. The archive is written
            // beside the folder, not inside it, so it cannot end up among its own entries.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            File.WriteAllText(Path.Combine(dir.FullName, "a.txt"), "a");
            Directory.CreateDirectory(Path.Combine(dir.FullName, "sub"));
            File.WriteAllText(Path.Combine(dir.FullName, "sub", "b.txt"), "b");
            var zip = new FileInfo(dir.FullName + ".zip");
            Due_ICompressionManager manager = new Due_ZipCompressionManager();
            manager.CompressFolder(dir.FullName, zip, Due_CompressionLevel.High);
            // Entries are named relative to the folder, with '/' separators. Directory entries are
            // filtered out before the names are compared.
            using (var z = ZipFile.Read(zip.FullName))
                Assert.Equal(new[] { "a.txt", "sub/b.txt" }, z.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n));
        }

        [Fact] // the placeholder credential check
        public void CredentialsCheckAcceptsOnlyThePlaceholder()
        {
            // The constructor accepts this user and password pair and exposes the user id; any
            // other password makes it throw ArgumentException.
            Assert.Equal("sa", new Due_CredenzialiUtente("sa", "YOUR_PASSWORD").Uid);
            Assert.Throws<ArgumentException>(() => new Due_CredenzialiUtente("sa", "x"));
        }
    }
}
