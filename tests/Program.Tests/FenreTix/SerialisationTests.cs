/*
 * Round-trips FenreTix data through XML: a price object to a string and to plain, zipped or
 * password-protected files, a string list after reordering, and a property bag flattened from an
 * object. It also checks the serializer's integer reading, XPath creation, CDATA escaping and XSLT
 * transforms. Each test that writes files first gets a new folder under the temp path from
 * TempDir, so tests don't share files.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using FenreTix.Classes.Economy;
using FenreTix.Classes.Xml;
using Xunit;

namespace Program.Tests.FenreTix
{
    public class SerialisationTests
    {
        static string TempDir()
        {
            var d = Path.Combine(Path.GetTempPath(), "ft_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        // object <-> XML string and file (plain, zipped, AES-zipped)
        [Theory]
        [InlineData(MITEBEX_XmlDataFileType.PlainText)]
        [InlineData(MITEBEX_XmlDataFileType.Compressed)]
        [InlineData(MITEBEX_XmlDataFileType.Encrypted)]
        public void Price_RoundTripsThroughXmlStringAndFile(MITEBEX_XmlDataFileType mode)
        {
            var p = new MITEBEX_Price(12.5, "EUR");
            // The currency is written inside CDATA, and reading the string into a fresh instance
            // restores both value and symbol.
            var s = p.ToXmlString(MITEBEX_EncodingXml.UTF8);
            Assert.Contains("<price>", s);
            Assert.Contains("<![CDATA[EUR]]>", s);
            var q = new MITEBEX_Price();
            q.FromXmlString(s, MITEBEX_EncodingXml.UTF8);
            Assert.Equal(12.5, q.Value);
            Assert.Equal("EUR", q.CurrencySymbol);

            // The sub folder doesn't exist yet, so ToXmlFile must create it. The same password is
            // passed for each mode, and the file must read back with it.
            var file = Path.Combine(TempDir(), "sub", "p.xml");
            p.ToXmlFile(file, mode, "pw");
            var r = new MITEBEX_Price();
            r.FromXmlFile(file, mode, "pw");
            Assert.Equal(12.5, r.Value);
            Assert.Equal("EUR", r.CurrencySymbol);
        }

        [Fact]
        public void EncryptedFile_WrongPasswordFails()
        {
            var file = Path.Combine(TempDir(), "p.zip");
            new MITEBEX_Price(1, "EUR").ToXmlFile(file, MITEBEX_XmlDataFileType.Encrypted, "pw");
            // Reading with a password other than the one used for writing must throw.
            Assert.ThrowsAny<Exception>(() => new MITEBEX_Price().FromXmlFile(file, MITEBEX_XmlDataFileType.Encrypted, "bad"));
        }

        // typed list: reorder and XML round trip
        [Fact]
        public void StringList_MoveDownAndRoundTrip()
        {
            var l = new MITEBEX_XmlSerializableStringList(new[] { "a", "b" });
            // MoveDown(0) swaps the first item with the one after it, and the XML node round trip
            // keeps the new order.
            l.MoveDown(0);
            Assert.Equal(new[] { "b", "a" }, l.ToArray());
            var l2 = new MITEBEX_XmlSerializableStringList();
            l2.FromXmlNode(l.ToXmlNode());
            Assert.Equal(new[] { "b", "a" }, l2.ToArray());
        }

        [Fact]
        public void StringList_ReverseAndDataSet()
        {
            var l = new MITEBEX_XmlSerializableStringList(new[] { "a", "b", "c" });
            l.Reverse();
            Assert.Equal(new[] { "c", "b", "a" }, l.ToArray());
            // GetAllDataSet puts one row per item in its first table.
            Assert.Equal(3, l.GetAllDataSet().Tables[0].Rows.Count);
        }

        // property bag: object flattening, native XML, safe mode
        [Fact]
        public void PropertyBag_FlattensObjectAndWritesNativeXml()
        {
            // With safe mode on and the default def, a key that is absent reads as def.
            // AddObjectProperties stores each property of the object under key.Property, so the
            // Uri's Host lands at u.Host. The native DOM writes each entry as a child element
            // named after its key.
            var b = new MITEBEX_XmlSerializablePropertyBag(true, "def");
            b["x"] = "1";
            b.AddObjectProperties("u", new Uri("http://h/"));
            Assert.Equal("h", b["u.Host"]);
            var dom = b.ToNativeXmlDom();
            Assert.Equal("h", dom.DocumentElement.SelectSingleNode("u.Host").InnerText);
            Assert.Equal("1", dom.DocumentElement.SelectSingleNode("x").InnerText);
            Assert.Equal("def", b["missing"]);

            var b2 = new MITEBEX_XmlSerializablePropertyBag();
            b2.FromNativeXmlDom(dom);
            Assert.Equal("1", b2["x"]);
            var b3 = new MITEBEX_XmlSerializablePropertyBag();
            b3.FromXmlString(b.ToXmlString(MITEBEX_EncodingXml.UTF8), MITEBEX_EncodingXml.UTF8);
            Assert.Equal("h", b3["u.Host"]);
        }

        // XML / XSLT utilities
        [Fact]
        public void Serializer_ReadsShortAndUnsignedIntegers()
        {
            var d = new XmlDocument();
            d.LoadXml("<v>3000000000</v>");
            var s = MITEBEX_XmlSerializerDeserializer.Instance;
            // The type of the default argument picks the overload: 0U reads a uint, 0UL a ulong
            // and (short)0 a short. 3000000000 is above Int32.MaxValue, 2147483647, so reading it
            // takes the unsigned types.
            Assert.Equal(3000000000U, s.FromXmlNode(d.DocumentElement, 0U));
            Assert.Equal(3000000000UL, s.FromXmlNode(d.DocumentElement, 0UL));
            d.LoadXml("<v>7</v>");
            Assert.Equal((short)7, s.FromXmlNode(d.DocumentElement, (short)0));
        }

        [Fact]
        public void UtilsXml_CreateXPathAndCdataEscape()
        {
            var d = new XmlDocument();
            d.LoadXml("<configuration/>");
            // CreateXPath adds each missing element along the path. Escaping for CDATA and then
            // unescaping gives back a text that contains the CDATA terminator ]]>.
            MITEBEX_UtilsXml.CreateXPath(d, "/configuration/system.web/authorization");
            Assert.NotNull(d.SelectSingleNode("/configuration/system.web/authorization"));
            Assert.Equal("a]]>b", MITEBEX_UtilsXml.UnescapeStringFromCDATA(MITEBEX_UtilsXml.EscapeStringForCDATA("a]]>b")));
        }

        [Fact]
        public void UtilsXsl_TransformsAndReportsErrors()
        {
            var xsl = Path.Combine(TempDir(), "t.xsl");
            File.WriteAllText(xsl, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='text'/><xsl:template match='a'>Hi <xsl:value-of select='.'/></xsl:template></xsl:stylesheet>");
            // The string result may start with a byte order mark, which is trimmed before
            // comparing. A missing stylesheet throws. Writing through CompiledTransform into a
            // StringWriter gives the text with no mark.
            Assert.Equal("Hi x", MITEBEX_UtilsXSL.GetXslTransformation("<a>x</a>", xsl).TrimStart('\uFEFF'));
            Assert.ThrowsAny<Exception>(() => MITEBEX_UtilsXSL.GetXslTransformation("<a>x</a>", xsl + ".missing"));
            var t = new MITEBEX_CompositeXslCompiledTransform(xsl, null);
            var sw = new StringWriter();
            t.CompiledTransform.Transform(new XmlDocument { InnerXml = "<a>y</a>" }, null, sw);
            Assert.Equal("Hi y", sw.ToString());
        }
    }
}
