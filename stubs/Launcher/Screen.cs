// Stand-in for the phone's touch screen: what the user sees on top (the last popup, else the last
// modal page, else the current page of the shell, tabs or navigation stack) and taps or types
// into. Nothing is drawn: an element is found by its name (x:Name or field), its text, placeholder,
// title or image file, by its kind when it is the only one of its kind, or as a row of a list by the
// text of one of the item's properties. Every touch runs on the main looper, as touches do on Android. The launcher reads these as commands from stdin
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

        /// <summary>The user types text into the entry, editor or search bar named or labelled so
        /// (empty text clears it), or sets a picker: a date or time picker to the date or time, a
        /// list picker to the item with that text, a calendar to that day (or only that month,
        /// "yyyy-MM"), a segmented control without texts to the segment of that number.</summary>
        public static Task Type(string what, string text) => OnMain(() =>
        {
            var input = Find(what, e => e is InputView || e is SearchBar || e is DatePicker || e is TimePicker || e is Picker
                || e is Telerik.XamarinForms.Input.RadTimePicker || e is Telerik.XamarinForms.Input.RadListPicker || e is Telerik.XamarinForms.Input.RadCalendar
                || e is Telerik.XamarinForms.Input.RadAutoCompleteView || e is SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)
                ?? throw new InvalidOperationException($"No text field \"{what}\" on {Describe()}");
            switch (input)
            {
                case Entry entry: entry.Text = text; entry.SendCompleted(); break;
                case Editor editor: editor.Text = text; editor.SendCompleted(); break;
                case SearchBar bar: bar.Text = text; bar.OnSearchButtonPressed(); break;
                case DatePicker date: date.Date = DateTime.Parse(text).Date; break;
                case TimePicker time: time.Time = DateTime.Parse(text).TimeOfDay; break;
                case Telerik.XamarinForms.Input.RadTimePicker time: time.Time = text == "" ? null : DateTime.Parse(text).TimeOfDay; break;
                case Telerik.XamarinForms.Input.RadCalendar calendar:
                    var day = DateTime.Parse(text);
                    if (calendar.DisplayDate.Year != day.Year || calendar.DisplayDate.Month != day.Month) calendar.DisplayDate = day.Date;
                    if (!System.Text.RegularExpressions.Regex.IsMatch(text.Trim(), @"^\d{4}-\d{1,2}$")) calendar.Select(day.Date);
                    break;
                case SegmentedControl.FormsPlugin.Abstractions.SegmentedControl segments: segments.TapSegment(int.Parse(text)); break;
                case Picker:
                case Telerik.XamarinForms.Input.RadListPicker:
                    var (group, index, item) = Items(input).FirstOrDefault(r => Texts(r.item).Contains(text));
                    if (item == null) throw new InvalidOperationException($"No \"{text}\" to pick in \"{what}\"");
                    TapRow(input, group, index, item);
                    break;
                default: input.GetType().GetProperty("Text")?.SetValue(input, text); break;
            }
            return true;
        });

        /// <summary>The user swipes the list row with this text aside and taps the button (text,
        /// name or image) its swipe content shows.</summary>
        public static Task Swipe(string row, string button) => OnMain(() =>
        {
            var (list, _, _, item) = Row(row);
            var panel = (list as Telerik.XamarinForms.DataControls.RadListView)?.Swipe(item) ?? throw new InvalidOperationException($"The row \"{row}\" does not swipe");
            if (!new[] { panel }.Concat(Elements(panel)).Where(Shown).Any(e => Named(e, button) && Press(e)))
                throw new InvalidOperationException($"No \"{button}\" under the row \"{row}\"; it shows {string.Join(", ", Elements(panel).Where(Shown).Select(Label).Where(l => l.Length > 0))}");
            return true;
        });

        /// <summary>The user taps the element (text, name, image or kind, e.g. CheckBox) on the list
        /// row with this text, as the row's own view shows it.</summary>
        public static Task TapInRow(string row, string what) => OnMain(() =>
        {
            var (list, _, _, item) = Row(row);
            var view = RowView(list, item) ?? throw new InvalidOperationException($"The row \"{row}\" has no view");
            var inside = Elements(view).Where(Shown).ToList();
            if (!((inside.FirstOrDefault(e => Named(e, what)) ?? Only(inside, what)) is Element e && Press(e)))
                throw new InvalidOperationException($"Nothing to tap called \"{what}\" on the row \"{row}\"");
            return true;
        });

        /// <summary>The user holds a finger on the list row with this text (a long press).</summary>
        public static Task Hold(string row) => OnMain(() =>
        {
            var (list, _, _, item) = Row(row);
            (list as Telerik.XamarinForms.DataControls.RadListView ?? throw new InvalidOperationException($"The row \"{row}\" takes no long press")).Hold(item);
            return true;
        });

        /// <summary>The user pulls the list (named so, else the first that refreshes) down to refresh it.</summary>
        public static Task Refresh(string list = null) => OnMain(() =>
        {
            switch (Lists(Top).Concat(Elements(Top).OfType<RefreshView>()).FirstOrDefault(l => list == null ? Refreshes(l) : Named(l, list)))
            {
                case Telerik.XamarinForms.DataControls.RadListView rad: rad.RequestRefresh(); break;
                case ListView listView: ((IListViewController)listView).SendRefreshing(); break;
                case RefreshView view: view.IsRefreshing = true; break;
                default: throw new InvalidOperationException($"No list to refresh on {Describe()}");
            }
            return true;
        });

        /// <summary>The user scrolls to the end of the list (named so, else the first that loads more),
        /// and it loads more rows.</summary>
        public static async Task LoadMore(string list = null)
        {
            var more = await OnMain(() =>
            {
                switch (Lists(Top).FirstOrDefault(l => list == null ? l is Telerik.XamarinForms.DataControls.RadListView r && r.IsLoadOnDemandEnabled || l is ListView || l is ItemsView : Named(l, list)))
                {
                    case Telerik.XamarinForms.DataControls.RadListView rad: return rad.LoadMore();
                    case ListView listView when Items(listView).LastOrDefault() is var (group, index, item) && item != null:
                        listView.SendCellAppearing(new TextCell { BindingContext = item }); return Task.CompletedTask;
                    case ItemsView items: items.SendRemainingItemsThresholdReached(); return Task.CompletedTask;
                    default: throw new InvalidOperationException($"No list to load more into on {Describe()}");
                }
            });
            await more;
        }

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

        /// <summary>The page on top, and what on it has a name or text; every list's rows with all
        /// their texts, and the suggestions of an auto-complete box typed into.</summary>
        public static string Describe()
        {
            var page = Top;
            if (page == null) return "(no page)";
            var seen = Elements(page).Where(Shown).Select(e => Label(e) + Holds(e)).Where(l => l.Length > 0).Distinct();
            var tabs = Application.Current?.MainPage is Shell shell
                ? shell.Items.SelectMany(i => i.Items).Where(t => t.IsVisible).Select(t => "tab: " + string.Join(" | ", TabNames(t).Where(n => !string.IsNullOrEmpty(n))))
                : Enumerable.Empty<string>();
            var rows = Lists(page).SelectMany(l => Items(l).Select(i => (l is Telerik.XamarinForms.Input.RadAutoCompleteView ? "suggestion: " : "row: ") + string.Join(" | ", Texts(i.item).Distinct())));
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
            // A hidden element (or one inside a hidden parent) cannot be touched.
            if ((ByName(page, what) ?? Elements(page).FirstOrDefault(e => Named(e, what))) is Element hidden && !Shown(hidden))
                throw new InvalidOperationException($"\"{what}\" is not shown on {Describe()}");
            throw new InvalidOperationException($"Nothing to tap called \"{what}\" on {Describe()}");
        }

        /// <summary>The first row of a list on the top page with this text.</summary>
        static (Element list, int group, int index, object item) Row(string text) =>
            Lists(Top ?? throw new InvalidOperationException("No page on the screen")).SelectMany(l => Items(l).Select(i => (l, i.group, i.index, i.item)))
                .FirstOrDefault(r => Texts(r.item).Contains(text)) is var row && row.l != null ? row : throw new InvalidOperationException($"No row \"{text}\" on {Describe()}");

        static bool Refreshes(Element list) => list switch
        {
            Telerik.XamarinForms.DataControls.RadListView r => r.IsPullToRefreshEnabled,
            ListView l => l.IsPullToRefreshEnabled,
            RefreshView v => v.IsEnabled,
            _ => false,
        };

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
                // A tap on a text field gives it the focus (a picker field opens its list).
                case InputView or SearchBar or Telerik.XamarinForms.Input.RadAutoCompleteView when element is VisualElement field && field.IsEnabled && !field.IsFocused:
                    var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                    ((IVisualElementController)field).SetValueFromRenderer(focused, true);
                    return true;
                case Telerik.XamarinForms.Primitives.TabViewHeaderItem header:
                    var tabs = Elements(Top).OfType<Telerik.XamarinForms.Primitives.RadTabView>().First(t => t.Items.Any(i => i.Header == header));
                    foreach (var tab in tabs.Items) tab.IsSelected = tab.Header == header;
                    return true;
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
                case Telerik.XamarinForms.Input.RadListPicker picker: picker.SelectedItem = item; break;
                case Telerik.XamarinForms.Input.RadAutoCompleteView box: box.SelectSuggestion(item); break;
            }
        }

        /// <summary>Makes the row's view from the list's template and taps it when the whole row has a tap gesture.</summary>
        static bool TapTemplate(Element list, DataTemplate template, object item)
        {
            var view = RowView(list, item, template);
            if (!(view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)) return false;
            tap.SendTapped(view);
            return true;
        }

        /// <summary>The row's view, made from the list's item template and bound to the item.</summary>
        static View RowView(Element list, object item, DataTemplate template = null)
        {
            template ??= list switch
            {
                ListView l => l.ItemTemplate,
                ItemsView i => i.ItemTemplate,
                Telerik.XamarinForms.DataControls.RadListView r => r.ItemTemplate,
                _ => null,
            };
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
            var content = template?.CreateContent();
            var view = (content as ViewCell)?.View ?? content as View ?? content?.GetType().GetProperty("View")?.GetValue(content) as View;
            if (view == null) return null;
            view.BindingContext = item;
            view.Parent = list;
            return view;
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
            var named = ByName(page, what);
            if (named != null && kind(named) && Shown(named)) return named;
            var shown = Elements(page).Where(Shown).Where(kind).ToList();
            return shown.FirstOrDefault(e => Named(e, what)) ?? page.ToolbarItems.FirstOrDefault(t => t.Text == what && kind(t)) ?? Only(shown, what);
        }

        static Element ByName(Page page, string what) =>
            page.GetType().GetField(what, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(page) as Element ?? page.FindByName(what) as Element;

        static bool Named(Element e, string what) => e.StyleId == what || e.AutomationId == what || Label(e) == what;

        /// <summary>The element of this kind (its type's name, e.g. SearchBar, or Telerik's of that name, RadCheckBox) when it is the only one.</summary>
        static Element Only(IEnumerable<Element> elements, string kind) =>
            elements.Where(e => e.GetType().Name == kind || e.GetType().Name == "Rad" + kind).Take(2).ToList() is var found && found.Count == 1 ? found[0] : null;

        /// <summary>What a text field holds, typed or loaded, and the items picked in an auto-complete box.</summary>
        static string Holds(Element e) => e switch
        {
            Entry x when x.IsPassword && !string.IsNullOrEmpty(x.Text) => " = " + new string('•', x.Text.Length),
            InputView x when !string.IsNullOrEmpty(x.Text) => " = " + x.Text,
            Telerik.XamarinForms.Input.RadAutoCompleteView box when box.Tokens.Count > 0 => " chosen: " + string.Join(", ", box.Tokens.Select(t => string.Join(" | ", Texts(t).Distinct()))),
            _ => "",
        };

        static string Label(Element e) => e switch
        {
            Button b => b.Text ?? "",
            Label l => l.Text ?? l.FormattedText?.ToString() ?? "",
            // A field shows its placeholder, else its name.
            Entry x => string.IsNullOrEmpty(x.Placeholder) ? x.StyleId ?? "" : x.Placeholder,
            Editor x => string.IsNullOrEmpty(x.Placeholder) ? x.StyleId ?? "" : x.Placeholder,
            SearchBar x => string.IsNullOrEmpty(x.Placeholder) ? x.StyleId ?? "" : x.Placeholder,
            DatePicker x => $"{x.StyleId} = {x.Date:d}",
            TimePicker x => $"{x.StyleId} = {x.Time}",
            Telerik.XamarinForms.Input.RadTimePicker x => $"{x.StyleId} = {x.Time}",
            _ => new[] { e.GetType().GetProperty("Text")?.GetValue(e) as string, (e.GetType().GetProperty("Source")?.GetValue(e) switch
            {
                FileImageSource f => f.File,
                UrlWebViewSource u => u.Url,
                _ => null,
            }), e.StyleId }.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "",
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
            if (root is Page page && Shell.GetTitleView(page) is View title)
                foreach (var e in new[] { title }.Concat(Elements(title))) yield return e;
            // A tab view shows its headers and the selected tab's content (the first tab's when none is).
            if (root is Telerik.XamarinForms.Primitives.RadTabView tabs)
                foreach (var tab in tabs.Items)
                {
                    if (tab.Header != null) yield return tab.Header;
                    if ((tab.IsSelected || tab == tabs.Items[0] && !tabs.Items.Any(t => t.IsSelected)) && tab.Content != null)
                        foreach (var e in new[] { tab.Content }.Concat(Elements(tab.Content))) yield return e;
                }
        }

        static bool Shown(Element e)
        {
            for (; e != null && !(e is Page); e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return false;
            return true;
        }

        static IEnumerable<Element> Lists(Page page) => Elements(page).Where(Shown).Where(e =>
            e is ListView || e is ItemsView || e is Picker || e is Telerik.XamarinForms.DataControls.RadListView || e is Telerik.XamarinForms.Input.RadSegmentedControl
            || e is Telerik.XamarinForms.Input.RadListPicker || e is Telerik.XamarinForms.Input.RadAutoCompleteView box && !string.IsNullOrEmpty(box.Text));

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
                Telerik.XamarinForms.Input.RadListPicker p => p.ItemsSource,
                // An auto-complete box suggests the items with a text that holds what was typed.
                Telerik.XamarinForms.Input.RadAutoCompleteView a => a.ItemsSource?.Cast<object>().Where(i => Texts(i).Any(t => t.IndexOf(a.Text, StringComparison.CurrentCultureIgnoreCase) >= 0)).ToList(),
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
