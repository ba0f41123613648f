/*
 * Builds an HTML email as an XmlDocument. CreateDefaultEmailHeader loads the header resource
 * first, and AddBody then appends a body to its root element. Tables, rows, cells and paragraphs
 * go under that body, each helper returning the element it created. AddTableCell builds an inline
 * style string and can wrap the text in a link. The text itself goes into AddParagraph's p, b and
 * span nesting.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Pelranix.Components.Extensions.Extensions;

namespace Pelranix.Components.Extensions.Helpers
{
	public class HtmlEmailGenerator
	{
		public HtmlEmailGenerator()
		{
			InitializeThings();
		}

		private void InitializeThings()
		{
		}

		public static XmlDocument CreateDefaultEmailHeader()
		{
			var doc = new XmlDocument();
			doc.LoadXml
			(
				Properties.Resources.Mailing_MailHeader_Html
			);
			return doc;
		}

		public static XmlElement AddBody(XmlDocument parentDoc)
		{
			// The body goes under the root element that the header resource supplies.
			var body = parentDoc.DocumentElement.AddElement("body");
			body.AddAttribute("lang", "DE");
			body.AddAttribute("link", "blue");
			body.AddAttribute("vlink", "purple");
			return body;
		}


		public static XmlElement AddTable(XmlElement parent)
		{
			var table = parent.AddElement(
				"table",
				new StringStringTuple("class", "MsoTableMediumShading1Accent1"),
				new StringStringTuple("border", "1"),
				new StringStringTuple("cellspacing", "0"),
				new StringStringTuple("cellpadding", "1"),
				new StringStringTuple("style", "border-collapse:collapse;border:none")
				);
			return table;
		}


		/// <summary>
		/// Each tuple gives a header text and its width. Every header cell gets the default
		/// isLastCellOfRow false.
		/// </summary>
		public static XmlElement AddTableHeaderRow(XmlElement table, params Tuple<string, int>[] headerNamesWithColumnWidth)
		{
			var row = table.AddElement("tr");
			foreach (var header in headerNamesWithColumnWidth)
			{
				AddHeaderTableCell(row, header.Item1, header.Item2);
			}
			return row;
		}


		public static XmlElement AddTableRow(XmlElement table, params string[] columns)
		{
			var row = table.AddElement("tr");
			foreach (var col in columns)
			{
				AddTableCell(row, col);
			}
			return row;
		}



		public static void AddHeaderTableCell(XmlElement row, string cellText, int width, bool isLastCellOfRow = false)
		{
			// Header cells use bold white text with fixed background and border colours, and they
			// never carry a link.
			AddTableCell(row, cellText, width, "MsoNormal", "white", true, "#4F81BD", "#7BA0CD", isLastCellOfRow, "", true);
		}

		public static XmlElement AddTableCell(XmlElement row, string cellText, int width = 0, string classOfParagraph = "MsoNormal", string fontColor = "#1f497d", bool fontBold = false, string backgroundColor = "white", string borderColor = "#7BA0CD", bool isLastCellOfRow = false, string hyperLink = "", bool targetBlank = true)
		{
			// {0} is the border colour, {2} the background, {3} the width and {4} the right
			// border. For example, width 120 on a cell that is not the last gives
			// "...border-right:none;background:white;...;width:120".
			var styleFormat = "border:solid {0} 0.5pt;border-right:{4};background:{2};padding:2.0pt 5.4pt 2.0pt 5.4pt";
			if (width > 0) { styleFormat += ";width:{3}"; }
			// Only the last cell of a row gets a solid right border; every other cell gets "none".
			var styleParam = string.Format(styleFormat, borderColor, fontColor, backgroundColor, width, isLastCellOfRow ? "solid " + borderColor + " 0.5pt" : "none");
			var paraAttributeForTd = new List<StringStringTuple>(new[]
				{
					new StringStringTuple("class", classOfParagraph),
					new StringStringTuple("valign", "middle"),
					new StringStringTuple("style", styleParam),
				});
			if (width > 0)
			{
				paraAttributeForTd.Add(new StringStringTuple("width", width.ToString()));
			}
			var cell = row.AddElement("td", paraAttributeForTd.ToArray());

			// Keeps the td, because cell may be reassigned to the anchor below.
			var returnValue = cell;

			// Null or whitespace-only text leaves an empty td with no paragraph or link.
			if (!string.IsNullOrWhiteSpace(cellText))
			{
				if (!string.IsNullOrWhiteSpace(hyperLink))
				{
					if (targetBlank)
					{
						cell = cell.AddElement("a", new StringStringTuple("href", hyperLink), new StringStringTuple("target", "_blank"));
					}
					else
					{
						cell = cell.AddElement("a", new StringStringTuple("href", hyperLink));
					}
				}
				// With a link, the paragraph goes inside the anchor, so the whole text is
				// clickable.
				AddParagraph(cell, cellText, classOfParagraph, fontColor, fontBold, true);
			}
			return returnValue;
		}

		public static void AddLine(XmlElement parent)
		{
			parent.AddElement("br");
		}

		public static XmlElement AddParagraph(XmlElement parent, string text, string classOfParagraph = "MsoNormal", string fontColor = "#1f497d", bool fontBold = false, bool withSpan = true)
		{
			var paragraph = parent.AddElement("p", new StringStringTuple("class",classOfParagraph));
			// Returns the p, even when text lands in a nested b or span.
			var resultNode = paragraph;
			if (fontBold)
			{
				paragraph = paragraph.AddElement("b");                    
			}
			if (withSpan) {
				paragraph = paragraph.AddElement("span", new StringStringTuple("style", string.Format("color:{0}", fontColor)));
			}
			// InnerText stores the text as a text node, so any markup in it is escaped rather than
			// parsed.
			paragraph.InnerText = text;
			return resultNode;
		}
	}
}
