/*
 * Checks custom views: the Ruler's bars for a given size and settings, its pan gesture, and the
 * markup that SetFormattedText turns into label spans and underline ranges. Bars reads the ruler's
 * content layout, whose children are the bars, after each change of settings or layout.
 */
using Pelranix.Components.Extensions.Code.Enums;
using Pelranix.Components.Extensions.Views;
using Pelranix.Components.Extensions.Xf.CustomRenderers;
using Pelranix.Components.XamarinExtensions.Extensions;
using Xamarin.Forms;
using Xunit;

namespace Zalridex.Tests.Xf
{
    public class ViewTests
    {
        private static IList<View> Bars(Ruler ruler) => ((AbsoluteLayout)ruler.Content).Children;

        [Fact]
        public void Ruler_DrawsBarsPerUnitOfItsLengthAndSettings()
        {
            var ruler = new Ruler();
            ruler.Layout(new Rectangle(0, 0, 100, 40));

            // Even units only, the tens red; unit 0 is a multiple of 500 and gets the longest bar.
            Assert.Equal(50, Bars(ruler).Count);
            // Of the 50 even units below 100, the ten multiples of ten, 0 to 90, are red.
            Assert.Equal(10, Bars(ruler).Count(b => ((BoxView)b).Color == Color.Red));
            Assert.Equal(new Rectangle(0, 0, 1, 100), AbsoluteLayout.GetLayoutBounds(Bars(ruler)[0]));
            // Bar 25 stands for unit 50, so it sits at x 50.
            Assert.Equal(new Rectangle(50, 0, 1, 25), AbsoluteLayout.GetLayoutBounds(Bars(ruler)[25]));

            ruler.EnableBarAtEveryInt = true;
            Assert.Equal(100, Bars(ruler).Count);
            ruler.EnableBarAtHalfInt = true;
            ruler.BarThickness = 2;
            // Every int and every half int give two bars per unit, 200 for width 100; bar 1 is the
            // half unit at 0.5, drawn 2 thick.
            Assert.Equal(200, Bars(ruler).Count);
            Assert.Equal(new Rectangle(0.5, 0, 2, 0.5), AbsoluteLayout.GetLayoutBounds(Bars(ruler)[1]));

            ruler.Orientation = RulerOrientationEnum.Vertical;
            // Vertically the height of 40 counts: two bars per unit give 80, and bar 20 sits at y
            // 10.
            Assert.Equal(80, Bars(ruler).Count);
            Assert.Equal(new Rectangle(0, 10, 10, 2), AbsoluteLayout.GetLayoutBounds(Bars(ruler)[20]));
        }

        [Theory]
        [InlineData(RulerOrientationEnum.Horizontal)]
        [InlineData(RulerOrientationEnum.Vertical)]
        public void Ruler_PanMovesContentAcrossItsAxisFromWhereItWasLeft(RulerOrientationEnum orientation)
        {
            var ruler = new Ruler { Orientation = orientation };
            var pan = ruler.GestureRecognizers.OfType<PanGestureRecognizer>().Single();
            bool horizontal = orientation == RulerOrientationEnum.Horizontal;

            foreach (var (x, y) in new[] { (30.0, 30.0), (-10.0, -10.0) })
            {
                pan.SendPanStarted(ruler, 1);
                pan.SendPan(ruler, x, y, 1);
                pan.SendPanCompleted(ruler, 1);
            }

            // A horizontal ruler moves vertically and a vertical one horizontally; the second pan
            // starts from where the first left off, so 30 minus 10 gives 20.
            Assert.Equal(horizontal ? (0.0, 20.0) : (20.0, 0.0), (ruler.Content.TranslationX, ruler.Content.TranslationY));
        }

        [Fact]
        public void FormattedText_SpansFollowTheTags()
        {
            var label = new Label();

            // Tags ignore case, the spaced [ b ] is still read as a tag and leaves g plain, and
            // the unknown [x] stays as text.
            label.SetFormattedText("a[b]b[I]c[/b]d[/i][u]e[/u][b]f[ b ]g[x]");

            // Empty spans are left out; underline is not a font attribute, so e shows none.
            var spans = label.FormattedText.Spans.Where(s => s.Text.Length > 0).Select(s => (s.Text, s.FontAttributes));
            Assert.Equal(new[] { ("a", FontAttributes.None), ("b", FontAttributes.Bold), ("c", FontAttributes.Bold | FontAttributes.Italic),
                ("d", FontAttributes.Italic), ("e", FontAttributes.None), ("f", FontAttributes.Bold), ("g", FontAttributes.None),
                ("[x]", FontAttributes.None) }, spans);
        }

        [Fact]
        public void FormattedText_UnderlineRangesPointAtTheirOwnText()
        {
            var label = new LabelEx();
            string Underlined() => string.Join(",", label.ExtendedAttributes.Ranges.Select(r => label.FormattedText.ToString()[r.Start..r.End]));

            // The spacer after [br] counts too.
            label.SetFormattedText("ab[br]cd[u]ef[/u]", new FormattedTextSettings { ParagraphMargin = 5 });
            Assert.Equal("ef", Underlined());

            // A new text brings its own ranges, and a refresh keeps them.
            label.SetFormattedText("[u]x[/u]y[u]z[/u]");
            label.RefreshUi();
            // Only the second text's ranges remain, x and z, and not the earlier ef.
            Assert.Equal("x,z", Underlined());
        }
    }
}
