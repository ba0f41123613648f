// Stand-in for the phone's screen and touch: prints what a page shows as text and taps, presses
// and selects its elements, as the platform's renderers would pass a user's touch on.
using System.Collections;
using System.Reflection;
using System.Text;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace FormsHost
{
    public static class Screen
    {
        /// <summary>The current page as lines of text: visible labels, buttons, check boxes and list rows.</summary>
        public static string Show()
        {
            var page = Application.Current?.MainPage;
            if (page == null) return "(no page)";
            var names = Names(page);
            var sb = new StringBuilder();
            sb.AppendLine("== " + page.GetType().Name);
            Print(page, names, sb, 1, 1.0);
            return sb.ToString().TrimEnd();
        }

        /// <summary>Taps the button, image button, check box or tap gesture shown by this text or x:Name.</summary>
        public static string Tap(string target)
        {
            var element = Find(target, e => e is IButtonController || e is CheckBox || e is RadCheckBox || Tapper(e) != null);
            if (element == null) return "not found: " + target;
            switch (element)
            {
                case IButtonController button when element is VisualElement ve && !ve.IsEnabled:
                    return "disabled: " + target;
                case IButtonController button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    break;
                case RadCheckBox rad:
                    rad.IsChecked = !(rad.IsChecked ?? false);
                    break;
                // Only buttons are checked for IsEnabled, so a disabled check box is still toggled
                // here, while on the device a disabled control takes no touch.
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    break;
                default:
                    // The recognizer fires on this one tap whatever its NumberOfTapsRequired,
                    // while on the device a recognizer that needs two taps ignores a single one;
                    // only the first tap recognizer of the view is used.
                    Tapper(element).SendTapped((View)element);
                    break;
            }
            return "tapped " + target;
        }

        /// <summary>Holds (press) or lets go (release) of a button.</summary>
        public static string Press(string target, bool pressed)
        {
            if (!(Find(target, e => e is IButtonController) is IButtonController button)) return "not found: " + target;
            // Release sends no Clicked, while on the device a finger lifted on the button also
            // makes the renderer report the click; use tap for a click.
            if (pressed) button.SendPressed(); else button.SendReleased();
            return (pressed ? "pressed " : "released ") + target;
        }

        /// <summary>Selects row n (from 1) of the first visible list.</summary>
        public static string Select(int row)
        {
            var list = Visible(Application.Current.MainPage).OfType<ListView>().FirstOrDefault();
            if (list == null) return "no list shown";
            var items = Items(list);
            if (row < 1 || row > items.Count) return "no row " + row;
            // Setting SelectedItem raises ItemSelected but not ItemTapped, which a touched row
            // raises on the device; selecting the row that is already selected leaves the property
            // unchanged and raises nothing here.
            list.SelectedItem = items[row - 1];
            return "selected row " + row;
        }

        #region tree

        private static IEnumerable<Element> Children(Element e, bool all)
        {
            switch (e)
            {
                case RadSideDrawer drawer:
                    if (drawer.MainContent != null) yield return drawer.MainContent;
                    if ((all || drawer.IsOpen) && drawer.DrawerContent != null) yield return drawer.DrawerContent;
                    yield break;
                case TabbedPage tabs:
                    foreach (var p in tabs.Children) if (all || p == tabs.CurrentPage) yield return p;
                    yield break;
                case ContentPage page:
                    if (page.Content != null) yield return page.Content;
                    yield break;
                case ContentView view:
                    if (view.Content != null) yield return view.Content;
                    yield break;
                case ScrollView scroll:
                    if (scroll.Content != null) yield return scroll.Content;
                    yield break;
                case Layout<View> layout:
                    foreach (var child in layout.Children) yield return child;
                    yield break;
            }
        }

        private static IEnumerable<Element> Visible(Element e)
        {
            if (e is VisualElement v && !v.IsVisible) yield break;
            yield return e;
            foreach (var child in Children(e, false))
                foreach (var d in Visible(child)) yield return d;
        }

        private static IEnumerable<Element> All(Element e)
        {
            yield return e;
            foreach (var child in Children(e, true))
                foreach (var d in All(child)) yield return d;
        }

        /// <summary>x:Name of each element: the fields the XAML compiler made in the app's pages and views.</summary>
        private static Dictionary<Element, string> Names(Element root)
        {
            var names = new Dictionary<Element, string>();
            foreach (var e in All(root))
            {
                if (e.GetType().Assembly == typeof(Element).Assembly) continue;
                foreach (var f in e.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    if (f.GetValue(e) is Element named && !names.ContainsKey(named))
                        names[named] = f.Name;
            }
            return names;
        }

        /// <summary>
        /// The fallback to All also reaches elements whose IsVisible is false and content in closed
        /// drawers or unselected tabs, without opening them, which a touch on the device cannot.
        /// </summary>
        private static Element Find(string target, Func<Element, bool> usable)
        {
            var page = Application.Current.MainPage;
            var names = Names(page);
            bool Match(Element e) => usable(e) && (
                (names.TryGetValue(e, out var n) && n.Equals(target, StringComparison.OrdinalIgnoreCase))
                || (e is Button b && string.Equals(b.Text, target, StringComparison.OrdinalIgnoreCase))
                || (e is Label l && string.Equals(l.Text, target, StringComparison.OrdinalIgnoreCase)));
            // What is shown first; then what a user reaches by opening the drawer or a tab.
            return Visible(page).FirstOrDefault(Match) ?? All(page).FirstOrDefault(Match);
        }

        private static TapGestureRecognizer Tapper(Element e) =>
            (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        private static List<object> Items(ListView list) =>
            list.ItemsSource == null ? new List<object>() : list.ItemsSource.Cast<object>().ToList();

        #endregion

        #region printing

        private static void Print(Element e, Dictionary<Element, string> names, StringBuilder sb, int depth, double opacity)
        {
            if (e is VisualElement v)
            {
                if (!v.IsVisible) return;
                opacity *= v.Opacity;
                if (opacity <= 0) return;
            }
            string line = Describe(e, names);
            if (line != null)
                sb.Append(' ', depth * 2).Append(line).AppendLine(opacity < 1 ? $"  (opacity {opacity:0.##})" : "");
            if (e is ListView list)
            {
                int row = 1;
                foreach (var item in Items(list))
                    sb.Append(' ', depth * 2 + 2).AppendLine($"{row++}){(item == list.SelectedItem ? "*" : "")} {Row(list, item)}");
            }
            if (e is RadSideDrawer drawer)
                sb.Append(' ', depth * 2).AppendLine(drawer.IsOpen ? "[drawer open]" : "[drawer closed]");
            if (e is TabbedPage tabs)
                sb.Append(' ', depth * 2).AppendLine("tabs: " + string.Join(" | ", tabs.Children.Select(p => p == tabs.CurrentPage ? "*" + p.Title : p.Title)));
            foreach (var child in Children(e, false))
                Print(child, names, sb, depth + 1, opacity);
        }

        private static string Describe(Element e, Dictionary<Element, string> names)
        {
            names.TryGetValue(e, out var name);
            string named = name == null ? "" : name + " ";
            switch (e)
            {
                case Label label:
                    var text = label.Text ?? label.FormattedText?.ToString();
                    return string.IsNullOrWhiteSpace(text) ? null : text.Replace("\n", " / ");
                case Button button:
                    return $"[{button.Text}]";
                case ImageButton image:
                    return $"[{named}{ImageName(image.Source)}]".Replace(" ]", "]") + (image.IsEnabled ? "" : " (disabled)");
                case RadCheckBox rad:
                    return $"[{((rad.IsChecked ?? false) ? "x" : " ")}] {named}".TrimEnd();
                case CheckBox box:
                    return $"[{(box.IsChecked ? "x" : " ")}] {named}".TrimEnd();
                case Page page when !string.IsNullOrEmpty(page.Title):
                    return "page " + page.Title;
            }
            return null;
        }

        private static string Row(ListView list, object item)
        {
            var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
            if (template == null) return item.ToString();
            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view == null) return item.ToString();
            view.Parent = list;
            view.BindingContext = item;
            var texts = Visible(view).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrWhiteSpace(t));
            return string.Join(" | ", texts);
        }

        /// <summary>The file name of an image loaded from the app's resources (the name the loader was given).</summary>
        private static string ImageName(ImageSource source)
        {
            if (source is FileImageSource file) return file.File;
            return (source as StreamImageSource)?.Stream is Delegate d ? ResourceName(d, 3) ?? "image" : "image";
        }

        private static string ResourceName(Delegate d, int depth)
        {
            if (d?.Target == null || depth == 0) return null;
            foreach (var f in d.Target.GetType().GetFields())
            {
                var value = f.GetValue(d.Target);
                if (value is string s && s.Contains(".Images.")) return s.Substring(s.LastIndexOf(".Images.", StringComparison.Ordinal) + ".Images.".Length);
                if (value is Delegate inner && ResourceName(inner, depth - 1) is string found) return found;
            }
            return null;
        }

        #endregion
    }
}
