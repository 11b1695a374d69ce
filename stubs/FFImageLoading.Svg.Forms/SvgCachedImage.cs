// Stand-in for FFImageLoading (Xamarin.FFImageLoading.Forms and .Svg.Forms, not served here): CachedImage and
// SvgCachedImage are views that keep their Source, Aspect and Transformations and draw nothing
// (no renderer is rebuilt). ITransformation is the interface that FFImageLoading.Transformations implements.
using System.Collections.Generic;
using Xamarin.Forms;
using FFImageLoading.Work;

namespace FFImageLoading
{
    // Holds the namespace that the app imports (View/Popups/IncidentPopup.xaml.cs); nothing in it is used.
    internal static class NamespaceHolder
    {
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        #region Bindable properties

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null);

        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);

        #endregion

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        /// <summary>Applied in order when the image is (re)loaded.</summary>
        public List<ITransformation> Transformations { get; } = new List<ITransformation>();

        /// <summary>Loads the image again with the current Source and Transformations.</summary>
        public void ReloadImage()
        {
            // Nothing is drawn here: observers learn that the transformations were applied again.
            OnPropertyChanged(nameof(Transformations));
        }
    }
}

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}
