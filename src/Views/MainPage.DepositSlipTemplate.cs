/*
 * Builds the collection view's item template in code instead of XAML. Each item becomes a rounded
 * card showing a converted type description, a transaction reference, the creation date, an upload
 * button and the amount paid. Theme colors are applied by SetThemeColor, which runs
 * ThemeColorExtension by hand. It does this through the small ValueTarget service provider, which
 * supplies the target object and property that XAML loading would normally provide. FindResource
 * looks up the type converter in the page's resources first and then in the application's.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using DevExpress.Maui.Core;
using VallaTra.Models;
using VallaTra.Utils;
using static VallaTra.Models.Enums;

namespace VallaTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            // The template can only be assigned after InitializeComponent, because that call
            // creates the collectionView element declared in XAML.
            collectionView.ItemTemplate = CreateDepositSlipTemplate();
            // The wallet hint shows until it has been closed once.
            if (Preferences.Get("MainMenuHint", "false") == "false")
            {
                // The popup opens only when the stored string is exactly "false", which is also
                // the value returned when the key has never been written. Any other stored value
                // keeps it closed.
                popupWalletCreated1.IsOpen = true;
            }
        }

        private DataTemplate CreateDepositSlipTemplate()
        {
            // The factory lambda runs each time the collection view needs a new item view, so
            // every card gets its own controls. Its bindings resolve against that item's
            // BindingContext.
            return new DataTemplate(() =>
            {
                var card = new DXBorder { CornerRadius = new CornerRadius(10) };
                SetThemeColor(card, VisualElement.BackgroundColorProperty, ThemeColor.Surface);
                // Only iOS and Android are listed, each with its own opacity and offset. On any
                // other platform the OnPlatform value falls back to its default, which leaves the
                // card without a shadow.
                card.Shadow = new OnPlatform<Shadow>
                {
                    Platforms =
                    {
                        new On
                        {
                            Platform = new List<string> { "iOS" },
                            Value = new Shadow { Brush = Brush.Black, Opacity = 0.22f, Radius = 2f, Offset = new Point(0, 2) }
                        },
                        new On
                        {
                            Platform = new List<string> { "Android" },
                            Value = new Shadow { Brush = Brush.Black, Opacity = 0.15f, Radius = 2f, Offset = new Point(0, 4) }
                        }
                    }
                };

                var dockLayout = new DXDockLayout { VerticalSpacing = 0 };

                var topGrid = new Grid { Padding = new Thickness(0), ColumnSpacing = 0, RowSpacing = 0 };
                topGrid.SetValue(DXDockLayout.DockProperty, Dock.Top);
                dockLayout.Children.Add(topGrid);

                // The star column takes whatever width the amount column leaves. The auto column
                // is only as wide as the amount text needs.
                var contentGrid = new Grid
                {
                    Padding = new Thickness(14, 14, 14, 14),
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)),
                    ColumnSpacing = 8,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var detailsStack = new DXStackLayout
                {
                    ItemSpacing = 8,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var typeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = new OnIdiom<double> { Phone = 20, Tablet = 22 },
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // If neither the page nor the application defines this key, FindResource returns
                // null and the cast yields a null converter. The label then shows the Type value
                // without conversion.
                typeLabel.SetBinding(Label.TextProperty, new Binding("Type", converter: (IValueConverter)FindResource("enumToDesriptionConverter")));
                SetThemeColor(typeLabel, Label.TextColorProperty, ThemeColor.OnSurface);
                detailsStack.Children.Add(typeLabel);

                var referenceLabel = new Label
                {
                    Margin = new Thickness(10, 20, 0, 10),
                    FontSize = new OnIdiom<double> { Phone = 22, Tablet = 18 },
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };
                referenceLabel.SetBinding(Label.TextProperty, new Binding("TransactionRef"));
                SetThemeColor(referenceLabel, Label.TextColorProperty, ThemeColor.OnSurface);
                detailsStack.Children.Add(referenceLabel);

                // Both columns are star-sized but only column 0 is filled, so the date stays
                // within the left half of the card.
                var dateGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star))
                };

                var dateStack = new DXStackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(dateStack, 0);

                var timeIcon = new DXImage
                {
                    Margin = new Thickness(0, 0, 4, 0),
                    HeightRequest = 15,
                    WidthRequest = 15,
                    Source = ImageSource.FromFile("time.png")
                };
                SetThemeColor(timeIcon, DXImage.TintColorProperty, ThemeColor.Primary);
                dateStack.Children.Add(timeIcon);

                var dateLabel = new Label
                {
                    FontSize = new OnIdiom<double> { Phone = 12, Tablet = 14 },
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Start
                };
                dateLabel.SetBinding(Label.TextProperty, new Binding("DateCreated"));
                SetThemeColor(dateLabel, Label.TextColorProperty, ThemeColor.OnSurface);
                dateStack.Children.Add(dateLabel);

                dateGrid.Children.Add(dateStack);
                detailsStack.Children.Add(dateGrid);

                var buttonGrid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star))
                };

                var uploadButton = new DXButton
                {
                    Margin = new Thickness(5, 10, 0, 10),
                    BackgroundColor = Color.FromArgb("#00CAF2"),
                    Content = "Upload Deposit Slip",
                    CornerRadius = new CornerRadius(20),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Icon = ImageSource.FromFile("cancel.png"),
                    IconColor = Colors.White,
                    TextColor = Colors.White,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                Grid.SetColumn(uploadButton, 0);
                // The Clicked handler receives the button as its sender. Binding CommandParameter
                // to "." puts the whole item on the button, so the handler can reach the item that
                // was tapped.
                uploadButton.Clicked += UploadDepositCommand;
                uploadButton.SetBinding(DXButtonBase.CommandParameterProperty, new Binding("."));
                // The button is enabled only while the item's Pending value is true.
                uploadButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("Pending"));
                buttonGrid.Children.Add(uploadButton);
                detailsStack.Children.Add(buttonGrid);

                contentGrid.Children.Add(detailsStack);

                var amountStack = new StackLayout();
                Grid.SetColumn(amountStack, 1);

                var amountLabel = new Label
                {
                    Margin = new Thickness(0, 0, 2, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetColumn(amountLabel, 1);
                // N2 adds group separators and two decimals using the current culture. For
                // example, 1234.5 becomes "R1,234.50" under a culture that groups with commas and
                // uses a point for decimals.
                amountLabel.SetBinding(Label.TextProperty, new Binding("AmountPaid", stringFormat: "R{0:N2}"));
                SetThemeColor(amountLabel, Label.TextColorProperty, ThemeColor.OnSurface);
                amountStack.Children.Add(amountLabel);

                var amountCaption = new Label
                {
                    Margin = new Thickness(0, 0, 2, 0),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    HorizontalTextAlignment = TextAlignment.End,
                    Text = "Amount Deposited",
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    VerticalTextAlignment = TextAlignment.End
                };
                Grid.SetColumn(amountCaption, 1);
                SetThemeColor(amountCaption, Label.TextColorProperty, ThemeColor.OnSurface);
                amountStack.Children.Add(amountCaption);

                contentGrid.Children.Add(amountStack);
                dockLayout.Children.Add(contentGrid);

                card.Content = dockLayout;
                return card;
            });
        }

        /// <summary>
        /// This searches the page's own Resources first, then the application's, and returns null
        /// when neither contains the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // When Application.Current is null, the conditional call gives a null bool?. That
            // value does not equal true, so null is returned instead of throwing.
            return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
        }

        /// <summary>
        /// This reproduces what a ThemeColor markup extension would do in XAML. The extension is
        /// created with the requested key, asked for its value with a target that describes this
        /// element and property, and the result is set directly as the property value.
        /// </summary>
        private static void SetThemeColor(BindableObject target, BindableProperty property, ThemeColor key)
        {
            // Declaring the variable as IMarkupExtension<object> routes the call through the same
            // interface that XAML loading uses to ask the extension for its value.
            IMarkupExtension<object> extension = new ThemeColorExtension { Key = key };
            target.SetValue(property, extension.ProvideValue(new ValueTarget(target, property)));
        }

        /// <summary>
        /// This is a minimal IServiceProvider that answers requests for IProvideValueTarget and
        /// nothing else. It gives the extension the object and property it is being applied to.
        /// </summary>
        private sealed class ValueTarget : IServiceProvider, IProvideValueTarget
        {
            public ValueTarget(object targetObject, object targetProperty)
            {
                TargetObject = targetObject;
                TargetProperty = targetProperty;
            }

            public object TargetObject { get; }

            public object TargetProperty { get; }

            public object GetService(Type serviceType)
            {
                // Any other service type yields null, so an extension that needs additional
                // services will not receive them from this provider.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
