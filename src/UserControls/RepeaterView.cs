using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using Xamarin.Forms;

namespace ZalvoNia.UserControls
{
    using View = Xamarin.Forms.View;

    public class RepeaterView : StackLayout
    {
        #region Bindable Properties

        /// <summary>
        /// Hold the data list
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemSource", typeof(IEnumerable), typeof(RepeaterView), new List<object>(), BindingMode.TwoWay, propertyChanged: ItemsChanged);

        /// <summary>
        /// Holds the data types and the template
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(RepeaterView), null, BindingMode.TwoWay);

        #endregion

        #region Bindable properties get and set
        /// <summary>
        /// Hold the list of data
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Holds different Data templates for different data type
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }
        #endregion

        /// <summary>
        /// Create the full view after the data source has been assigned
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var repeater = (RepeaterView)bindable;

                if (oldValue is INotifyCollectionChanged oldObservable)
                {
                    oldObservable.CollectionChanged -= repeater.OnItemsSourceCollectionChanged;
                }

                if (newValue is INotifyCollectionChanged newObservable)
                {
                    newObservable.CollectionChanged += repeater.OnItemsSourceCollectionChanged;
                }
                repeater.Children.Clear();
                if (newValue != null)
                {
                    foreach (var item in (IEnumerable)newValue)
                    {
                        View child = null;
                        if (repeater.ItemTemplate is DataTemplateSelector selector)
                        {
                            var dataTemplate = selector.SelectTemplate(item, null);

                            if (dataTemplate == null)
                            {
                                throw new ArgumentNullException("template");
                            }
                            child = dataTemplate.CreateContent() as View;
                            if (child != null)
                            {
                                child.BindingContext = item;
                            }
                        }
                        else
                        {
                            child = repeater.CreateChildViewFor(item);
                        }
                        repeater.Children.Add(child);
                        repeater.OnItemCreated(child);
                    }
                }
                repeater.UpdateChildrenLayout();
                repeater.InvalidateLayout();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception ItemsChanged : {0} - {1}", ex.Message, ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Event handler for ItemCreated
        /// </summary>
        public event RepeaterViewItemAddedEventHandler ItemCreated;

        /// <summary>
        /// On the Item created event
        /// </summary>
        /// <param name="view"></param>
        protected virtual void OnItemCreated(View view)
        {
            ItemCreated?.Invoke(this, new RepeaterViewItemAddedEventArgs(view, view.BindingContext));
        }

        /// <summary>
        /// Detect if the data changes to update the UI view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var itemsChanged = false;
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    Children.Clear();
                    itemsChanged = true;
                }

                if (e.OldItems != null)
                {
                    try
                    {
                        Children.RemoveAt(e.OldStartingIndex);
                        itemsChanged = true;
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine("Exception e.Old : {0}", ex.StackTrace);
                    }

                }

                if (e.NewItems != null)
                {
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        View child = null;
                        var newItem = e.NewItems[i];

                        if (ItemTemplate is DataTemplateSelector selector)
                        {
                            var dataTemplate = selector.SelectTemplate(newItem, null);

                            if (dataTemplate == null)
                            {
                                throw new ArgumentNullException("template");
                            }
                            child = dataTemplate.CreateContent() as View;
                            if (child != null)
                            {
                                child.BindingContext = newItem;
                            }
                        }
                        else
                        {
                            child = CreateChildViewFor(newItem);
                        }

                        Children.Insert(i + e.NewStartingIndex, child);
                        OnItemCreated(child);
                    }

                    itemsChanged = true;
                }
                if (itemsChanged)
                {
                    UpdateChildrenLayout();
                    InvalidateLayout();
                }
            });
        }

        /// <summary>
        /// Create view for the first time using the item type and the template
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private View CreateChildViewFor(object item)
        {
            ItemTemplate.SetValue(BindingContextProperty, item);
            return (View)ItemTemplate.CreateContent();
        }
    }

    /// <summary>
    /// Delegate event handler for ItemCreated event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void RepeaterViewItemAddedEventHandler(object sender, RepeaterViewItemAddedEventArgs e);

    /// <summary>
    /// Data model for ItemCreated event
    /// </summary>
    public class RepeaterViewItemAddedEventArgs : EventArgs
    {
        readonly View view;
        readonly object model;

        /// <summary>
        /// Create the event data for a created item view
        /// </summary>
        /// <param name="view">Aim to hold the view</param>
        /// <param name="model">Aim to hold the view model</param>
        public RepeaterViewItemAddedEventArgs(View view, object model)
        {
            this.view = view;
            this.model = model;
        }

        /// <summary>
        /// Hold the view object
        /// </summary>
        public View View => this.view;

        /// <summary>
        /// Hold the view model object
        /// </summary>
        public object Model => this.model;
    }
}
