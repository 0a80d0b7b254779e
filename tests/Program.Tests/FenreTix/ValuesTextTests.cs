/*
 * Checks value and text utilities: codes built from strings and dates, prices with currencies and
 * five-cent rounding, coordinate formatting and XML round trips, the wiki paragraph parser,
 * substitution rule lists and keyword matching. OrdCode and StringWords are the minimal subclasses
 * the abstract library bases need: one supplies a fixed ORD prefix, the other treats the matched
 * object as its own text.
 */
using System;
using System.Collections;
using System.Linq;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Economy;
using FenreTix.Classes.Geo;
using FenreTix.Classes.Text;
using FenreTix.Classes.Utils;
using Xunit;

namespace Program.Tests.FenreTix
{
    /// <summary>The caller's time code (the library's base is abstract).</summary>
    public class OrdCode : MITEBEX_PrefixedTimeCode
    {
        public OrdCode(DateTime d) : base(d) { }
        public OrdCode(string s) : base(s) { }
        /// <summary>
        /// Values with any other prefix are rejected when parsed, as the theory below shows.
        /// </summary>
        public override string Prefix { get { return "ORD"; } }
    }

    /// <summary>The caller's word matcher over plain strings.</summary>
    public class StringWords : MITEBEX_ContainsWords<string>
    {
        public StringWords(string[] w, MITEBEX_MatchOperator op) : base(w, op) { }
        public override string GetStringContentFromTargetObject(string s) { return s; }
    }

    public class ValuesTextTests
    {
        // string, time and backup codes
        [Fact]
        public void Codes_ParseAndGenerate()
        {
            // The backup token is the part after the last dot and the rest is the item code, so
            // a.b.123 splits into a.b and 123.
            var b = new MITEBEX_BackupCode("a.b.123");
            Assert.Equal("a.b", b.ItemCode.Value);
            Assert.Equal("123", b.BackupToken);
            // Ticks are written zero-padded to 19 digits after the prefix and an underscore, so
            // one tick gives ORD_ followed by eighteen zeros and a 1.
            var o = new OrdCode(new DateTime(1));
            Assert.Equal("ORD_0000000000000000001", o.Value);
            // GetDate reads the ticks after the underscore whatever the prefix, so X_ with ...010
            // gives 10 ticks.
            Assert.Equal(10, MITEBEX_PrefixedTimeCode.GetDate("X_0000000000000000010", null).Value.Ticks);
            Assert.Equal(new DateTime(5), new OrdCode("ORD_0000000000000000005").DateTimeToken);
            // The string converts implicitly to a code, and == compares codes by value.
            MITEBEX_StringCode s = "k1";
            Assert.True(s == new MITEBEX_StringCode("k1"));
        }

        [Theory]
        [InlineData("ORD_5")]
        [InlineData("XYZ_0000000000000000005")]
        public void PrefixedTimeCode_RejectsBadValues(string value)
        {
            Assert.ThrowsAny<Exception>(() => new OrdCode(value));
        }

        // price, currency and rounding
        [Fact]
        public void Price_CurrencyAndRounding()
        {
            // 3.13 lies above 3.125, the halfway point between 3.10 and 3.15, so it rounds up to
            // 3.15.
            Assert.Equal(3.15, MITEBEX_Rounding.GetNewRoundingAt5Cent_HalfwayRoundedUp().Apply(3.13), 6);
            var p = new MITEBEX_Price(2.5, "EUR") * 3.0;
            Assert.Equal(7.5, p.Value);
            // The expected text is formatted with the current culture, the same way the price is.
            Assert.Equal(7.5.ToString("0.00") + " EUR", p.ToString());
            Assert.Equal(3.0, (new MITEBEX_Price(1, "EUR") + new MITEBEX_Price(2, "EUR")).Value);
            Assert.Throws<MITEBEX_InvalidOperationException>(() => new MITEBEX_Price(1, "EUR") + new MITEBEX_Price(1, "USD"));
            // Adding to a null price gives a zero price. Setting that result to 5 and adding again
            // still gives 0, so each addition returns a new object.
            var free = (MITEBEX_Price)null + new MITEBEX_Price(1, "EUR");
            free.Value = 5;
            Assert.Equal(0, ((MITEBEX_Price)null + new MITEBEX_Price(1, "EUR")).Value);

            var m = new MITEBEX_CurrencyManager(new global::FenreTix.Classes.Services.MITEBEX_RootService());
            m.Currencies.Add(new MITEBEX_CurrencyDescriptor { ISOSymbol = "EUR", Symbol = "E", Exchange = 2.0 });
            m.Currencies.Add(new MITEBEX_CurrencyDescriptor { ISOSymbol = "USD", Symbol = "$", Exchange = 3.0 });
            // The amount is multiplied by the target rate over the source rate, 10 × 3.0 / 2.0 =
            // 15. ISO symbols match regardless of case.
            Assert.Equal(15, m.Exchange("eur", "USD", 10), 6);
            Assert.Equal(1.5, m.GetRate("eur", "usd"), 6);
            Assert.ThrowsAny<ArgumentException>(() => m.Exchange("eur", "GBP", 10));
        }

        [Theory]
        [InlineData(3.125, 3.15)]
        [InlineData(3.12, 3.10)]
        [InlineData(3.10, 3.10)]
        public void Rounding_At5Cent_HalfwayUp(double input, double expected)
        {
            Assert.Equal(expected, MITEBEX_Rounding.GetNewRoundingAt5Cent_HalfwayRoundedUp().Apply(input), 6);
        }

        // coordinates
        [Fact]
        public void Geo_DecimalToDms()
        {
            // 0.7128 × 60 = 42.768, so the minutes are 42. Then 0.768 × 60 = 46.08, so the seconds
            // are 46. A positive latitude gives N.
            Assert.Equal("40°42'46\"N", MITEBEX_GeoUtils.DDtoDMS(40.7128, MITEBEX_CoordinateType.Latitude));
            // 0.006 × 60 = 0.36, so the minutes are 00. Then 0.36 × 60 = 21.6, shown as 22, so
            // seconds are rounded while minutes are truncated. A negative longitude gives W.
            Assert.Equal("74°00'22\"W", MITEBEX_GeoUtils.DDtoDMS(-74.006, MITEBEX_CoordinateType.Longitude));
            Assert.True(new MITEBEX_GeoLocation { Latitude = 90 }.IsNorthPole);
            var g = new MITEBEX_GeoLocation { Latitude = -33.5, Longitude = 151.25 };
            var g2 = new MITEBEX_GeoLocation();
            g2.FromXmlNode(g.ToXmlNode());
            Assert.Equal(-33.5, g2.Latitude);
            Assert.Equal(151.25, g2.Longitude);
        }

        // wiki paragraphs
        [Fact]
        public void WikiParser_ParsesAndWikifies()
        {
            var w = new MITEBEX_WikiParser();
            // Each paragraph opens with == title || and runs to the next ==. Spaces around the
            // title and body are trimmed.
            var ps = w.GetParagraphs("== Info || hello == Two || world");
            var list = ((IEnumerable)ps).Cast<MITEBEX_TextParagraph>().ToList();
            Assert.Equal(2, list.Count);
            Assert.Equal("Info", list[0].Title);
            Assert.Equal("hello", list[0].Body);
            Assert.Equal("world", list[1].Body);
            var nl = Environment.NewLine;
            // Wikify writes the heading without spaces and the body on its own line, each ended by
            // NewLine.
            Assert.Equal("==Info||" + nl + "hello" + nl + "==Two||" + nl + "world" + nl, w.Wikify(ps).ToString());
            // Removal ignores case and returns the number of occurrences removed, here 1, leaving
            // an empty body.
            Assert.Equal(1, list[0].RemoveString("HELLO"));
            Assert.Equal("", list[0].Body);
        }

        [Theory]
        [InlineData("x")]
        [InlineData("== no end")]
        [InlineData("  ")]
        public void WikiParser_RejectsBadText(string src)
        {
            Assert.Throws<MITEBEX_ParserException>(() => new MITEBEX_WikiParser().GetParagraphs(src));
        }

        // substitution rules
        [Fact]
        public void SubstitutionRules_ApplyInOrder()
        {
            var r = new MITEBEX_SubstitutionRulesList();
            // Rules are split on ; and each rule on =. c= maps c to the empty string.
            r.Initialize("a=1;b=2;c=", ";", "=");
            // abcab becomes 1, 2, nothing, 1, 2, giving 1212. In the same way, cab in the bag
            // becomes 12.
            Assert.Equal("1212", r.Apply("abcab"));
            var bag = new global::FenreTix.Classes.Xml.MITEBEX_XmlSerializablePropertyBag();
            bag["k"] = "cab";
            bag.ApplySubstitutionRules(r);
            Assert.Equal("12", bag["k"]);
            // a=b=c has two separators in one rule and is rejected.
            Assert.ThrowsAny<Exception>(() => new MITEBEX_SubstitutionRulesList().Initialize("a=b=c", ";", "="));
        }

        // keyword match predicate
        [Theory]
        [InlineData(MITEBEX_MatchOperator.OR, "Red car", true)]
        [InlineData(MITEBEX_MatchOperator.AND, "Red car", false)]
        [InlineData(MITEBEX_MatchOperator.AND, "red and BLUE", true)]
        [InlineData(MITEBEX_MatchOperator.NOT, "Red car", false)]
        [InlineData(MITEBEX_MatchOperator.NOT, "green", true)]
        public void ContainsWords_Match(MITEBEX_MatchOperator op, string text, bool expected)
        {
            Assert.Equal(expected, new StringWords(new[] { "red", "blue" }, op).Match(text));
        }
    }
}
