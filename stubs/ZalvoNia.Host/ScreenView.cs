// Stand-in for the Android platform head's renderers: the text screen. It prints the top-most thing (the
// fingerprint prompt, a dialog, the top popup, the side menu when presented, else the current page) and walks its
// visual tree, printing the visible texts, fields and tappable things, the last two numbered for the commands.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using InputKitCheckBox = Plugin.InputKit.Shared.Controls.CheckBox;

namespace ZalvoNia.Host
{
    public partial class Screen
    {
        /// <summary>A numbered thing on the screen: tappable (Tap) or a field (Type).</summary>
        private class Item
        {
            public string Name { get; set; }

            public string Label { get; set; }

            public Action Tap { get; set; }

            public Action<string> Type { get; set; }

            public bool Enabled { get; set; } = true;

            /// <summary>on/off of a switch, x or blank of a check box.</summary>
            public string State { get; set; }
        }

        #region Fields

        private List<Item> _items = new List<Item>();
        private StringBuilder _text;
        private SfPullToRefresh _pullable;

        #endregion

        #region Screen

        private string Render()
        {
            _items = new List<Item>();
            _text = new StringBuilder();
            _pullable = null;
            lock (_events)
                _events.ForEach(line => _text.AppendLine(line));
            if (_asleep)
                _text.AppendLine("(the app is in the background: resume)");
            if (_dialogs.Loading != null)
                _text.AppendLine(_dialogs.Loading.Length == 0 ? "loading" : "loading: " + _dialogs.Loading.Trim());

            // Only the top-most layer is printed, so a popup hides the page beneath it here, while
            // on Android under Rg.Plugins.Popup the page stays drawn behind the popup's
            // translucent background.
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            var master = _app.MainPage as MasterDetailPage;
            if (_sensor.Request is Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration request)
            {
                _text.AppendLine($"== {_sensor.Type.ToString().ToLowerInvariant()} ==");
                Line(request.Reason);
                Line("waiting for the sensor: finger ok|fail");
                Add(new Item { Label = request.CancelTitle ?? "Cancel", Tap = () => _sensor.Answer(false) });
            }
            else if (_dialogs.Top is HostDialogs.Dialog dialog)
            {
                _text.AppendLine(string.IsNullOrWhiteSpace(dialog.Title) ? "== dialog ==" : $"== dialog: {dialog.Title.Trim()} ==");
                foreach (var line in (dialog.Message ?? string.Empty).Split('\n'))
                    Line(line);
                for (var i = 0; i < dialog.Buttons.Length; i++)
                {
                    var index = i;
                    Add(new Item { Label = dialog.Buttons[i], Tap = () => _dialogs.Answer(dialog, index) });
                }
            }
            else if (popup != null)
            {
                WalkPage(popup, "popup ");
                Add(new Item { Label = "outside the popup", Tap = popup.SendBackgroundClick });
            }
            else if (master != null && master.IsPresented)
                WalkPage(master.Master, "menu ");
            else
                WalkPage(ShownPages().LastOrDefault(), string.Empty);
            return _text.ToString().TrimEnd();
        }

        private void WalkPage(Page page, string kind)
        {
            if (page == null)
            {
                _text.AppendLine("== (no page) ==");
                return;
            }
            var title = string.IsNullOrWhiteSpace(page.Title) ? string.Empty : $" \"{page.Title.Trim()}\"";
            _text.AppendLine($"== {kind}{page.GetType().Name}{title} ==");
            Walk(page, false);
        }

        private static Item Find(string target, List<Item> items)
        {
            if (string.IsNullOrWhiteSpace(target))
                return null;
            if (int.TryParse(target, out var number))
                return number >= 1 && number <= items.Count ? items[number - 1] : null;
            return items.FirstOrDefault(item => string.Equals(item.Name, target, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(item => item.Name.StartsWith(target, StringComparison.OrdinalIgnoreCase))
                ?? items.FirstOrDefault(item => item.Name.Contains(target, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Walk

        /// <summary>Prints the element and what it holds; quiet: its texts are already in an enclosing item's label.</summary>
        private void Walk(Element element, bool quiet)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            switch (element)
            {
                case SfListView list:
                    WalkList(list);
                    return;
                case SfSegmentedControl segments:
                    for (var i = 0; i < segments.Children.Count; i++)
                        AddTappable(segments.Children[i], i == segments.SelectedIndex ? " (selected)" : string.Empty, null);
                    return;
                case SfTextInputLayout layout:
                    // The hint label names the field instead.
                    foreach (var child in layout.Children.Where(child => !(child is Label hint && hint.Text == layout.Hint?.Trim())))
                        Walk(child, quiet);
                    return;
                case ListView cells:
                    foreach (var cell in ((ITemplatedItemsView<Cell>)cells).TemplatedItems.ToList())
                    {
                        if (cell is ViewCell viewCell)
                            Walk(viewCell.View, quiet);
                        else if (cell is TextCell textCell && !quiet)
                            Line(textCell.Text);
                    }
                    return;
                case SfPullToRefresh pullable:
                    _pullable ??= pullable;
                    break;
            }

            if (element is Xamarin.Forms.View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                AddTappable(view, string.Empty, null);
                return;
            }

            switch (element)
            {
                case Label label:
                    if (!quiet)
                        Line(LabelText(label));
                    return;
                case Button button:
                    var name = Blank(button.Text) ?? ImageName(button.ImageSource) ?? Blank(button.AutomationId);
                    if (name != null || button.Command != null)
                        Add(new Item { Label = name ?? "button", Tap = ((IButtonController)button).SendClicked, Enabled = button.IsEnabled });
                    return;
                case ImageButton imageButton:
                    Add(new Item { Label = ImageName(imageButton.Source) ?? "image button", Tap = ((IButtonController)imageButton).SendClicked, Enabled = imageButton.IsEnabled });
                    return;
                case InputView input:
                    AddField(input);
                    return;
                case Switch toggle:
                    Add(new Item { Label = $"switch {Blank(toggle.AutomationId)}".Trim(), Tap = () => toggle.IsToggled = !toggle.IsToggled, Enabled = toggle.IsEnabled, State = toggle.IsToggled ? "on" : "off" });
                    return;
                case Xamarin.Forms.CheckBox box:
                    Add(new Item { Label = $"check box {Blank(box.AutomationId)}".Trim(), Tap = () => box.IsChecked = !box.IsChecked, Enabled = box.IsEnabled, State = box.IsChecked ? "x" : " " });
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, quiet);
        }

        /// <summary>Each item view is a row whose tap is the list's item tap; the load-more view comes after them.</summary>
        private void WalkList(SfListView list)
        {
            var items = list.DataSource.DisplayItems;
            var views = list.Children.ToList();
            for (var i = 0; i < views.Count; i++)
            {
                if (i >= items.Count)
                    Walk(views[i], false);
                else if (views[i].IsVisible)
                {
                    var item = items[i];
                    AddTappable(views[i], Equals(item, list.SelectedItem) ? " (selected)" : string.Empty, () => list.TapItem(item));
                }
            }
        }

        /// <summary>One numbered line labelled by the texts inside (else its image), then what is tappable inside it.</summary>
        private void AddTappable(Xamarin.Forms.View view, string suffix, Action tap)
        {
            var texts = new List<string>();
            CollectTexts(view, texts, view);
            // An image counts only through the file-name stem that ImageName cuts from its source,
            // where Android draws the picture itself, so an icon-only view is labelled by that
            // stem.
            var label = texts.Count > 0 ? string.Join(" | ", texts) : FirstImageName(view) ?? Blank(view.AutomationId) ?? Blank(view.StyleId);
            tap ??= () =>
            {
                foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    recognizer.SendTapped(view);
            };
            var checkBox = view as InputKitCheckBox;
            if (checkBox != null)
                label ??= "check box";
            // Nothing shows on it (an empty area): no one can aim at it on this screen.
            if (label != null)
                Add(new Item { Name = label, Label = label + suffix, Tap = tap, Enabled = view.IsEnabled, State = checkBox == null ? null : checkBox.IsChecked ? "x" : " " });

            foreach (var child in ((IElementController)view).LogicalChildren.ToList())
                Walk(child, true);
        }

        private void AddField(InputView input)
        {
            var hint = Blank(Ancestor<SfTextInputLayout>(input)?.Hint)
                       ?? Blank((input as Entry)?.Placeholder)
                       ?? Blank((input as Editor)?.Placeholder)
                       ?? Blank(input.AutomationId)
                       ?? "text";
            var value = input.Text ?? string.Empty;
            if (input is Entry entry && entry.IsPassword)
                value = new string('•', value.Length);
            Add(new Item { Name = hint, Label = $"{hint} = \"{value}\"", Type = text => input.Text = text, Enabled = input.IsEnabled && !input.IsReadOnly });
        }

        private void Add(Item item)
        {
            item.Name ??= item.Label;
            _items.Add(item);
            var state = item.State == null ? string.Empty : item.State.Length == 1 ? $"[{item.State}] " : $"({item.State}) ";
            _text.AppendLine($"[{_items.Count}] {state}{item.Label}{(item.Enabled ? string.Empty : " (disabled)")}");
        }

        private void Line(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                _text.AppendLine("    " + Flat(text));
        }

        #endregion

        #region Texts

        /// <summary>The visible texts inside, not counting those of the tappable things and fields nested in it.</summary>
        private static void CollectTexts(Element element, List<string> texts, Xamarin.Forms.View root)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            if (element != root && IsInteractive(element))
                return;
            if (element is Label label && Blank(LabelText(label)) is string text)
                texts.Add(Flat(text));
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                CollectTexts(child, texts, root);
        }

        private static bool IsInteractive(Element element)
            => element is Button || element is ImageButton || element is InputView || element is Switch || element is Xamarin.Forms.CheckBox
               || element is SfListView || element is SfSegmentedControl
               || element is Xamarin.Forms.View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static string LabelText(Label label)
            => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(span => span.Text)) : label.Text;

        private static string FirstImageName(Element element)
        {
            var name = element switch
            {
                Image image => ImageName(image.Source),
                CachedImage cached => ImageName(cached.Source),
                _ => null
            };
            return name ?? ((IElementController)element).LogicalChildren
                .Where(child => !(child is VisualElement visual) || visual.IsVisible)
                .Select(FirstImageName)
                .FirstOrDefault(found => found != null);
        }

        private static string ImageName(ImageSource source)
        {
            // "$ASSEMBLYNAME.ZalvoNia.Resources.Icon.menu.svg.png" -> "menu"
            var name = (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.AbsolutePath;
            while (name != null && (name.EndsWith(".png") || name.EndsWith(".svg")))
                name = name.Substring(0, name.Length - 4);
            return Blank(name?.Substring(name.LastIndexOfAny(new[] { '.', '/' }) + 1));
        }

        private static T Ancestor<T>(Element element) where T : Element
        {
            for (var parent = element.Parent; parent != null; parent = parent.Parent)
                if (parent is T found)
                    return found;
            return null;
        }

        private static string Blank(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Trim();

        private static string Flat(string text)
            => string.Join(" / ", text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0));

        #endregion
    }
}
