/*
 * Checks text helpers by building each input inline and asserting on the output: both string
 * compressors, the CSV line splitter, the HTML mail table builder, localized strings with their
 * type converter, and a dictionary keyed by two keys. The tests share no state.
 */
using System.ComponentModel;
using System.Xml;
using Pelranix.Components.Extensions.Classes;
using Pelranix.Components.Extensions.Helpers;
using Xunit;

namespace Zalridex.Tests.Extensions
{
	public class TextTests
	{
		[Fact]
		public void Compression_RestoresText()
		{
			// Fifty repeats give input that compresses well, and the degree sign checks that
			// characters outside ASCII survive the round trip.
			string text = string.Concat(Enumerable.Repeat("Grill 180 °C; Kerntemperatur 57 °C. ", 50));

			string zipped = CompressString.ZipAsBase64String(text);
			string compressed = StringCompressor.CompressString(text);

			Assert.True(zipped.Length < text.Length);
			Assert.Equal(text, CompressString.UnzipBase64String(zipped));
			Assert.Equal(text, StringCompressor.DecompressString(compressed));
		}

		[Fact]
		public void Csv_SplitsQuotedAndEmptyValues()
		{
			// Traced: leading blanks go but the trailing blank of "a " stays, the quoted field
			// keeps its separator and loses the blanks around the quotes, ;; yields "", and the
			// space and tab after d are dropped. The 1 is the line number that error messages
			// report.
			Assert.Equal(new[] { "a ", "b;c", "", "d" }, CsvImport.GetCsvValues(" a ; \"b;c\" ;;d \t", 1));
			Assert.Equal(new[] { "x", "y" }, CsvImport.GetCsvValues("x|'y'", 1, '|', '\''));
		}

		[Theory]
		[InlineData("\"open;b")]
		[InlineData("\"ab\"x;c")]
		public void Csv_BadQuotingThrowsWithLineNumber(string line)
		{
			// One input leaves a quote open, the other has text after the closing quote; both must
			// fail, naming the line number passed in.
			var ex = Assert.Throws<FormatException>(() => CsvImport.GetCsvValues(line, 7));
			Assert.Contains("line 7", ex.Message);
		}

		[Fact]
		public void HtmlMail_TableWithBoldHeaderAndLinkCell()
		{
			XmlDocument doc = HtmlEmailGenerator.CreateDefaultEmailHeader();
			XmlElement table = HtmlEmailGenerator.AddTable(HtmlEmailGenerator.AddBody(doc));
			HtmlEmailGenerator.AddTableHeaderRow(table, Tuple.Create("Gerät", 120), Tuple.Create("Ist", 60));
			// This row gets a third cell next; the value <180> must be escaped, not read as
			// markup.
			XmlElement row = HtmlEmailGenerator.AddTableRow(table, "BL652", "<180>");
			HtmlEmailGenerator.AddTableCell(row, "Shop", hyperLink: "https://shop.example/", isLastCellOfRow: true);

			XmlNodeList header = doc.SelectNodes("//tr[1]/td");
			Assert.Equal(2, header.Count);
			Assert.Equal("Gerät", header[0].SelectSingleNode("p/b/span").InnerText);
			Assert.Contains("width:120", ((XmlElement)header[0]).GetAttribute("style"));
			XmlNodeList cells = doc.SelectNodes("//tr[2]/td");
			Assert.Null(cells[0].SelectSingleNode("p/b"));
			Assert.Contains("&lt;180&gt;", cells[1].InnerXml);
			Assert.Equal("_blank", ((XmlElement)cells[2].SelectSingleNode("a")).GetAttribute("target"));
			// Only the cell flagged as last in its row gets the right border.
			Assert.Contains("border-right:solid", ((XmlElement)cells[2]).GetAttribute("style"));
		}

		[Fact]
		public void LocalizationString_ParseFallbacksAndFormat()
		{
			var text = LocalizationString.Parse("de:{0} Grad||en:{0} degrees||||fr:a:b");

			Assert.Equal("{0} Grad", text.GetStringForLanguage("de"));
			// it has no entry and falls back to en; with no en entry the lone de text is used; an
			// empty instance gives "".
			Assert.Equal("{0} degrees", text.GetStringForLanguage("it"));
			Assert.Equal("a:b", text.GetStringForLanguage("fr"));
			Assert.Equal("Hallo", LocalizationString.Parse("de:Hallo").GetStringForLanguage("en"));
			Assert.Equal("", new LocalizationString().GetStringForLanguage("en"));
			Assert.Equal("de:180 Grad||en:180 degrees||fr:a:b", LocalizationString.Format(text, 180).ToString());
			// Addition works per language with fallback: for de, x plus the other operand's
			// fallback y gives xy, and likewise for en.
			Assert.Equal("de:xy||en:xy", (LocalizationString.Parse("de:x") + LocalizationString.Parse("en:y")).ToString());
		}

		[Fact]
		public void LocalizationString_TypeConverter()
		{
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(LocalizationString));

			var text = Assert.IsType<LocalizationString>(converter.ConvertFrom("de:Hallo||en:Hello"));
			Assert.Equal("Hello", text.GetStringForLanguage("en"));
			Assert.Equal("de:Hallo||en:Hello", converter.ConvertToString(text));
			var ex = Assert.Throws<Exception>(() => converter.ConvertFrom("Hallo"));
			Assert.Contains("'Hallo'", ex.Message);
		}

		[Fact]
		public void Dictionary2D_LooksUpByEitherKey()
		{
			var dict = new Dictionary2D<string, int, string>((k1, k2) => HashCode.Combine(k1, k2), true);
			dict["grill", 1] = "a";
			dict.Add("grill", 2, "b");
			dict.SetOrAdd("oven", 1, "c");
			dict.SetOrAdd("oven", 1, "d");

			// The string indexer looks up by first key and the int one by second key, in insertion
			// order; a missing key gives null.
			Assert.Equal(new[] { "a", "b" }, dict["grill"]);
			Assert.Equal(new[] { "a", "d" }, dict[1]);
			Assert.Null(dict["none"]);
			Assert.Null(dict["oven", 2]);
			Assert.Throws<ArgumentException>(() => dict.Add("grill", 1, "x"));

			// Removing the only oven entry removes oven as a first key, while second key 1 still
			// has the grill entry until RemoveAllKeys(1) drops it.
			dict.Remove(dict.CreateKey("oven", 1));
			Assert.False(dict.ContainsKey1("oven"));
			Assert.True(dict.ContainsKey2(1));
			dict.RemoveAllKeys(1);
			Assert.Equal(new[] { "b" }, dict["grill"]);
			Assert.Equal(new[] { 2 }, dict.GetKey2s());
		}
	}
}
