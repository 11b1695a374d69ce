// Stand-in for Syncfusion.SfListView.XForms (not served here): SfListView makes one child view per
// ItemsSource item from ItemTemplate (BindingContext = the item), rebuilt when ItemsSource, the templates
// or the collection change; after them comes the LoadMoreTemplate view, whose tap runs LoadMore().
// TapItem raises ItemTapped and selects the item, as a user's tap on a row would.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum LoadMoreOption
    {
        None,
        Manual,
        Auto
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    /// <summary>The items the list holds and, in shown order, the items it shows.</summary>
    public class DataSource
    {
        public IList<object> Items { get; internal set; } = new List<object>();

        public IList<object> DisplayItems { get; internal set; } = new List<object>();
    }

    public class SfListView : StackLayout
    {
        #region Bindable properties

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: OnTemplateChanged);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);

        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView), null);

        public static readonly BindableProperty LoadMoreCommandParameterProperty =
            BindableProperty.Create(nameof(LoadMoreCommandParameter), typeof(object), typeof(SfListView), null);

        #endregion

        private DataTemplate _loadMoreTemplate;
        private INotifyCollectionChanged _observed;

        public SfListView()
        {
            Spacing = 0;
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        #region Properties

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }

        public object LoadMoreCommandParameter
        {
            get => GetValue(LoadMoreCommandParameterProperty);
            set => SetValue(LoadMoreCommandParameterProperty, value);
        }

        public DataTemplate LoadMoreTemplate
        {
            get => _loadMoreTemplate;
            set
            {
                _loadMoreTemplate = value;
                Rebuild();
            }
        }

        public DataSource DataSource { get; } = new DataSource();

        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;

        public LoadMoreOption LoadMoreOption { get; set; }

        /// <summary>
        /// ItemSize, FooterSize and IsScrollBarVisible are only stored in this stub, so each item
        /// view takes its own height. In Syncfusion's list, ItemSize sets the row height.
        /// </summary>
        public double ItemSize { get; set; }

        public double FooterSize { get; set; }

        public bool IsScrollBarVisible { get; set; } = true;

        #endregion

        #region Host actions

        /// <summary>A user's tap on the row of this item: raises ItemTapped, then selects it.</summary>
        public void TapItem(object item)
        {
            if (!IsEnabled || !DataSource.DisplayItems.Contains(item))
            {
                return;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            // Multiple acts like Single in this stub, because each tap replaces SelectedItem.
            // Syncfusion's Multiple mode instead adds tapped items to its SelectedItems
            // collection.
            if (SelectionMode != SelectionMode.None)
            {
                SelectedItem = item;
            }
        }

        /// <summary>A user's tap on the row at this index of DataSource.DisplayItems.</summary>
        public void TapItem(int index)
        {
            if (index >= 0 && index < DataSource.DisplayItems.Count)
            {
                TapItem(DataSource.DisplayItems[index]);
            }
        }

        /// <summary>What reaching the end of the list does: runs LoadMoreCommand with its parameter.</summary>
        public void LoadMore()
        {
            var command = LoadMoreCommand;
            if (IsEnabled && command != null && command.CanExecute(LoadMoreCommandParameter))
            {
                command.Execute(LoadMoreCommandParameter);
            }
        }

        #endregion

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var listView = (SfListView)bindable;
            if (listView._observed != null)
            {
                listView._observed.CollectionChanged -= listView.OnCollectionChanged;
            }
            listView._observed = newValue as INotifyCollectionChanged;
            if (listView._observed != null)
            {
                listView._observed.CollectionChanged += listView.OnCollectionChanged;
            }
            listView.Rebuild();
        }

        private static void OnTemplateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfListView)bindable).Rebuild();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        /// <summary>Children are the item views in DataSource.DisplayItems order, then the load-more view.</summary>
        private void Rebuild()
        {
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            DataSource.Items = items;
            // DisplayItems is a plain copy of Items here, because this stub applies no sorting,
            // filtering or grouping. Syncfusion's DataSource shows those in DisplayItems.
            DataSource.DisplayItems = new List<object>(items);

            Children.Clear();
            if (ItemTemplate != null)
            {
                foreach (var item in items)
                {
                    var view = CreateView(ItemTemplate.SelectDataTemplate(item, this));
                    if (view != null)
                    {
                        view.BindingContext = item;
                        Children.Add(view);
                    }
                }
            }

            // Auto is handled like Manual in this stub: the command runs only when this view is
            // tapped or LoadMore() is called. Syncfusion's Auto option runs it by itself when the
            // list is scrolled to its end.
            if (LoadMoreOption != LoadMoreOption.None && _loadMoreTemplate != null)
            {
                var loadMoreView = CreateView(_loadMoreTemplate);
                if (loadMoreView != null)
                {
                    loadMoreView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(LoadMore) });
                    Children.Add(loadMoreView);
                }
            }
        }

        private static View CreateView(DataTemplate template)
        {
            var content = template?.CreateContent();
            if (content is ViewCell cell)
            {
                var view = cell.View;
                cell.View = null;
                return view;
            }
            return content as View;
        }
    }
}
