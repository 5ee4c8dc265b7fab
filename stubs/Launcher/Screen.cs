// Stand-in for the phone's touch screen: what the user sees on top (the last popup, else the last
// modal page, else the current page of the shell, tabs or navigation stack) and taps or types
// into. Nothing is drawn: an element is found by its name (x:Name or field), its text, placeholder
// or title, or as a row of a list by the text of one of the item's properties. Every touch runs on
// the main looper, as touches do on Android. The launcher reads these as commands from stdin
// (see Program.cs); tests call them directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Looper = Android.OS.Looper;
using Xamarin.Forms;

namespace Launcher
{
    public static class Screen
    {
        /// <summary>The page on top of the screen.</summary>
        public static Page Top
        {
            get
            {
                var popup = Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null) return popup;
                var root = Application.Current?.MainPage;
                var top = root?.Navigation.ModalStack.LastOrDefault() ?? root;
                return top == null ? null : Leaf(top);
            }
        }

        static Page Leaf(Page page)
        {
            if (page is Shell shell) return shell.CurrentPage == null ? shell : Leaf(shell.CurrentPage);
            if (page is IPageContainer<Page> container && container.CurrentPage != null && container.CurrentPage != page) return Leaf(container.CurrentPage);
            return page;
        }

        /// <summary>Runs on the main looper, as the user's touch does, and gives the result.</summary>
        public static Task<T> OnMain<T>(Func<T> func) => Looper.MainLooper.RunAsync(func);

        /// <summary>The user taps what is named or labelled so: a button, a view with a tap
        /// gesture (or inside one), a check box, a switch, a tab, a toolbar item, a segment, or a
        /// list row.</summary>
        public static Task Tap(string what) => OnMain(() => { TapNow(what); return true; });

        /// <summary>The user types text into the entry, editor or search bar named or labelled so.</summary>
        public static Task Type(string what, string text) => OnMain(() =>
        {
            var input = Find(what, e => e is InputView || e is SearchBar) as VisualElement ?? throw new InvalidOperationException($"No text field \"{what}\" on {Describe()}");
            switch (input)
            {
                case Entry entry: entry.Text = text; entry.SendCompleted(); break;
                case Editor editor: editor.Text = text; editor.SendCompleted(); break;
                case SearchBar bar: bar.Text = text; bar.OnSearchButtonPressed(); break;
                default: input.GetType().GetProperty("Text")?.SetValue(input, text); break;
            }
            return true;
        });

        /// <summary>The user presses Back: the top popup, modal or pushed page goes.</summary>
        public static Task Back() => OnMain(() =>
        {
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            else if (Application.Current?.MainPage?.SendBackButtonPressed() != true)
            {
                var nav = Top?.Navigation;
                if (nav?.ModalStack.Count > 0) nav.PopModalAsync();
                else if (nav?.NavigationStack.Count > 1) nav.PopAsync();
            }
            return true;
        });

        /// <summary>The page on top, and what on it has a name or text.</summary>
        public static string Describe()
        {
            var page = Top;
            if (page == null) return "(no page)";
            var seen = Elements(page).Where(Shown).Select(Label).Where(l => l.Length > 0).Distinct();
            var tabs = Application.Current?.MainPage is Shell shell
                ? shell.Items.SelectMany(i => i.Items).Where(t => t.IsVisible).Select(t => "tab: " + string.Join(" | ", TabNames(t).Where(n => !string.IsNullOrEmpty(n))))
                : Enumerable.Empty<string>();
            var rows = Lists(page).SelectMany(l => Items(l).Select(i => "row: " + string.Join(" | ", Texts(i.item).Take(3))));
            return page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : $" \"{page.Title}\"") + Environment.NewLine
                + string.Join(Environment.NewLine, seen.Concat(rows).Concat(tabs).Select(s => "  " + s));
        }

        static void TapNow(string what)
        {
            var page = Top ?? throw new InvalidOperationException("No page on the screen");
            var element = Find(what, e => true);
            if (element != null && Press(element)) return;
            foreach (var list in Lists(page))
                foreach (var (group, index, item) in Items(list))
                    if (Texts(item).Any(t => t == what))
                    {
                        TapRow(list, group, index, item);
                        return;
                    }
            if (TapTab(what)) return;
            throw new InvalidOperationException($"Nothing to tap called \"{what}\" on {Describe()}");
        }

        static bool Press(Element element)
        {
            switch (element)
            {
                case Button button when button.IsEnabled: ((IButtonController)button).SendClicked(); return true;
                case ImageButton image when image.IsEnabled: ((IButtonController)image).SendClicked(); return true;
                case CheckBox box when box.IsEnabled: box.IsChecked = !box.IsChecked; return true;
                case Switch toggle when toggle.IsEnabled: toggle.IsToggled = !toggle.IsToggled; return true;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); return true;
                case RadioButton radio when radio.IsEnabled: radio.IsChecked = true; return true;
                case Telerik.XamarinForms.Primitives.RadCheckBox rad: rad.Tap(); return true;
            }
            for (var e = element; e != null && !(e is Page); e = e.Parent)
                if (e is View view)
                {
                    var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (tap != null) { tap.SendTapped(view); return true; }
                }
            return false;
        }

        static void TapRow(Element list, int group, int index, object item)
        {
            switch (list)
            {
                // A list that takes no taps itself: the touch lands on the row's own tap gesture.
                case ListView listView when listView.SelectionMode == ListViewSelectionMode.None && TapTemplate(listView, listView.ItemTemplate, item): break;
                case ListView listView: listView.NotifyRowTapped(group, index, null); break;
                case SelectableItemsView items when items.SelectionMode == SelectionMode.None && TapTemplate(items, items.ItemTemplate, item): break;
                case Telerik.XamarinForms.DataControls.RadListView rad when NoHandlers(rad, "ItemTapped", "CellTapped", "SelectionChanged") && TapTemplate(rad, rad.ItemTemplate, item): break;
                case SelectableItemsView items when items.SelectionMode == SelectionMode.Multiple: items.SelectedItems.Add(item); break;
                case SelectableItemsView items: items.SelectedItem = item; break;
                case Telerik.XamarinForms.DataControls.RadListView rad: rad.Tap(item); break;
                case Telerik.XamarinForms.Input.RadSegmentedControl segments: segments.Select(index); break;
                case Picker picker: picker.SelectedIndex = index; break;
            }
        }

        /// <summary>Makes the row's view from the list's template and taps it when the whole row has a tap gesture.</summary>
        static bool TapTemplate(Element list, DataTemplate template, object item)
        {
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
            var content = template?.CreateContent();
            var view = (content as ViewCell)?.View ?? content as View;
            if (view == null) return false;
            view.BindingContext = item;
            view.Parent = list;
            if (!(view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)) return false;
            tap.SendTapped(view);
            return true;
        }

        static bool NoHandlers(object o, params string[] events) => events.All(n =>
            o.GetType().GetField(n, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(o) == null);

        static bool TapTab(string title)
        {
            if (Application.Current?.MainPage is Shell shell)
                foreach (var item in shell.Items)
                    foreach (var section in item.Items)
                        if (section.IsVisible && TabNames(section).Contains(title))
                        {
                            shell.CurrentItem = item;
                            item.CurrentItem = section;
                            return true;
                        }
            for (Element e = Top; e != null; e = e.Parent)
                if (e is TabbedPage tabs && tabs.Children.FirstOrDefault(p => p.Title == title) is Page child)
                {
                    tabs.CurrentPage = child;
                    return true;
                }
            return false;
        }

        /// <summary>A shell tab is known by its title, or its icon's file name.</summary>
        static IEnumerable<string> TabNames(ShellSection section)
        {
            yield return section.Title;
            if (section.Icon is FileImageSource icon) yield return System.IO.Path.GetFileNameWithoutExtension(icon.File);
        }

        /// <summary>The first shown element on the top page with this name, text, placeholder or title.</summary>
        static Element Find(string what, Func<Element, bool> kind)
        {
            var page = Top;
            if (page == null) return null;
            var named = page.GetType().GetField(what, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(page) as Element
                ?? page.FindByName(what) as Element;
            if (named != null && kind(named)) return named;
            return Elements(page).Where(Shown).Where(kind).FirstOrDefault(e => e.StyleId == what || e.AutomationId == what || Label(e) == what)
                ?? page.ToolbarItems.FirstOrDefault(t => t.Text == what && kind(t));
        }

        static string Label(Element e) => e switch
        {
            Button b => b.Text ?? "",
            Label l => l.Text ?? l.FormattedText?.ToString() ?? "",
            Entry x => x.Placeholder ?? "",
            Editor x => x.Placeholder ?? "",
            SearchBar x => x.Placeholder ?? "",
            _ => e.GetType().GetProperty("Text")?.GetValue(e) as string ?? e.StyleId ?? "",
        };

        /// <summary>Every element under the root, templated list rows aside.</summary>
        static IEnumerable<Element> Elements(Element root)
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                yield return child;
                if (child is Page) continue;
                foreach (var e in Elements(child)) yield return e;
            }
            if (root is ContentPage cp && cp.Content != null && !((IElementController)root).LogicalChildren.Contains(cp.Content))
                foreach (var e in new[] { cp.Content }.Concat(Elements(cp.Content))) yield return e;
        }

        static bool Shown(Element e)
        {
            for (; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        static IEnumerable<Element> Lists(Page page) => Elements(page).Where(Shown).Where(e =>
            e is ListView || e is ItemsView || e is Picker || e is Telerik.XamarinForms.DataControls.RadListView || e is Telerik.XamarinForms.Input.RadSegmentedControl);

        /// <summary>A list's rows as (group, index in group, item).</summary>
        static IEnumerable<(int group, int index, object item)> Items(Element list)
        {
            var source = list switch
            {
                ListView l => l.ItemsSource,
                ItemsView i => i.ItemsSource,
                Picker p => (IEnumerable)p.ItemsSource ?? p.Items,
                Telerik.XamarinForms.DataControls.RadListView r => r.ItemsSource,
                Telerik.XamarinForms.Input.RadSegmentedControl s => s.ItemsSource,
                _ => null,
            };
            if (source == null) yield break;
            var grouped = list is ListView lv && lv.IsGroupingEnabled || list is ItemsView iv && iv is GroupableItemsView g && g.IsGrouped;
            int gi = 0;
            foreach (var entry in source.Cast<object>().ToList())
            {
                if (grouped && entry is IEnumerable rows && !(entry is string))
                {
                    int i = 0;
                    foreach (var row in rows.Cast<object>().ToList()) yield return (gi, i++, row);
                }
                else yield return (0, gi, entry);
                gi++;
            }
        }

        /// <summary>The texts of an item: itself if a string, else its string and number properties.</summary>
        static IEnumerable<string> Texts(object item)
        {
            if (item is string s) return new[] { s };
            return item.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetIndexParameters().Length == 0 && (p.PropertyType == typeof(string) || p.PropertyType.IsPrimitive))
                .Select(p => { try { return Convert.ToString(p.GetValue(item)); } catch { return null; } })
                .Where(t => !string.IsNullOrEmpty(t));
        }
    }
}
