// Stand-in for DevExpress.Maui (not served here): the members the app calls, each built on the
// MAUI control that already does its work. Nothing is drawn; there is no platform to draw on.
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DevExpress.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Core")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Controls")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.CollectionView")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Editors")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/maui", "DevExpress.Maui.Mvvm")]

namespace DevExpress.Maui
{
    public static class DevExpressExtensions
    {
        /// <summary>
        /// Returns the builder with nothing registered, unlike the library's UseDevExpress calls,
        /// which register its control handlers.
        /// </summary>
        public static MauiAppBuilder UseDevExpress(this MauiAppBuilder builder, bool useLocalization = true) => builder;
        public static MauiAppBuilder UseDevExpressCollectionView(this MauiAppBuilder builder) => builder;
        public static MauiAppBuilder UseDevExpressControls(this MauiAppBuilder builder) => builder;
        public static MauiAppBuilder UseDevExpressDataGrid(this MauiAppBuilder builder) => builder;
        public static MauiAppBuilder UseDevExpressEditors(this MauiAppBuilder builder) => builder;
    }
}

namespace DevExpress.Maui.Core
{
    public enum Dock { Left, Top, Right, Bottom }

    public enum ThemeColor { Primary, OnPrimary, Surface, OnSurface, Tertiary, OnTertiary, OutlineVariant }

    /// <summary>The light theme's colour for a key, as {ThemeColor Key} in markup.</summary>
    [ContentProperty(nameof(Key))]
    public class ThemeColorExtension : IMarkupExtension<object>
    {
        static readonly Dictionary<ThemeColor, Color> light = new()
        {
            [ThemeColor.Primary] = Color.FromArgb("#00CAF2"),
            [ThemeColor.OnPrimary] = Colors.White,
            [ThemeColor.Surface] = Colors.White,
            [ThemeColor.OnSurface] = Color.FromArgb("#1C1B1F"),
            [ThemeColor.Tertiary] = Color.FromArgb("#E8F7FB"),
            [ThemeColor.OnTertiary] = Color.FromArgb("#1C1B1F"),
            [ThemeColor.OutlineVariant] = Color.FromArgb("#C4C7C5"),
        };

        public ThemeColor Key { get; set; }

        /// <summary>
        /// Always the fixed light palette, unlike the library, whose colours follow the current
        /// theme.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => light[Key];
    }

    public class DXButtonBase : Button
    {
        public object Content { get => Text; set => Text = value?.ToString(); }
        public ImageSource Icon { get => ImageSource; set => ImageSource = value; }
        public Color IconColor { get; set; }
        /// <summary>
        /// Stored only: the button keeps MAUI's own corner radius, unlike DXButton, which rounds
        /// its corners by this value.
        /// </summary>
        public new CornerRadius CornerRadius { get; set; }
    }

    public class DXButton : DXButtonBase { }

    public class DXBorder : Border
    {
        public CornerRadius CornerRadius { get; set; }
    }

    public class DXDockLayout : StackLayout
    {
        public static readonly BindableProperty DockProperty =
            BindableProperty.CreateAttached("Dock", typeof(Dock), typeof(DXDockLayout), Dock.Left);

        /// <summary>
        /// Dock is stored, but the layout just stacks its children, unlike the library's
        /// DXDockLayout, which places each child against its docked edge.
        /// </summary>
        public static Dock GetDock(BindableObject view) => (Dock)view.GetValue(DockProperty);
        public static void SetDock(BindableObject view, Dock value) => view.SetValue(DockProperty, value);

        public double VerticalSpacing { get => Spacing; set => Spacing = value; }
    }

    public class DXStackLayout : StackLayout
    {
        public double ItemSpacing { get => Spacing; set => Spacing = value; }
    }

    public class DXImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(DXImage));

        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
    }
}

namespace DevExpress.Maui.Controls
{
    /// <summary>A popup: its content counts as shown while IsOpen is true.</summary>
    public class DXPopup : ContentView
    {
        /// <summary>
        /// Only a flag here: the content stays in the page whatever its value, unlike the library,
        /// which shows the content only while the popup is open.
        /// </summary>
        public bool IsOpen { get; set; }
    }
}

namespace DevExpress.Maui.CollectionView
{
    /// <summary>A list that makes one child view from ItemTemplate for each item of ItemsSource.</summary>
    public class DXCollectionView : VerticalStackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(DXCollectionView),
            propertyChanged: (view, _, items) => BindableLayout.SetItemsSource(view, (IEnumerable)items));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public DataTemplate ItemTemplate { get => BindableLayout.GetItemTemplate(this); set => BindableLayout.SetItemTemplate(this, value); }

        public SelectionMode SelectionMode { get; set; }
    }
}

namespace DevExpress.Maui.Editors
{
    /// <summary>A number editor: Value is what the user entered, null while it is empty.</summary>
    public class NumericEdit : View
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(decimal?), typeof(NumericEdit),
            propertyChanged: (edit, _, _) => ((NumericEdit)edit).ValueChanged?.Invoke(edit, EventArgs.Empty));

        public decimal? Value { get => (decimal?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public event EventHandler ValueChanged;
    }
}

namespace DevExpress.Maui.Mvvm
{
    public class DXObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, Action changedCallback = null, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            changedCallback?.Invoke();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
