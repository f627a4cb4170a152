/*
 * Provides two MAUI helpers. EnumToDescriptionConverter shows an enum value as the text of its
 * Description attribute. ScrollViewFix re-measures itself whenever its content changes size.
 */
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace VallaTra.Utils
{

    [AcceptEmptyServiceProvider]
    public class EnumToDescriptionConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        /// <summary>
        /// Looks up the member whose name matches the value's ToString; a value with no such member
        /// makes the [0] index throw, and a member without a Description attribute yields null.
        /// </summary>
        public object Convert(object value)
        {
            Enum myEnum = (Enum)value;
            string description = myEnum.GetType()
                                       .GetMember(myEnum.ToString())[0]
                                       .GetCustomAttributes(typeof(DescriptionAttribute), false)
                                       .Cast<DescriptionAttribute>()
                                       .FirstOrDefault()?.Description;
            return description;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning the instance itself lets XAML use the converter inline as a markup extension,
        /// without declaring it as a resource.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    public class ScrollViewFix : ScrollView
    {
        protected override void OnChildAdded(Microsoft.Maui.Controls.Element child)
        {
            // Casting to VisualElement throws if a child is not a visual element.
            base.OnChildAdded(child);
            ((VisualElement)child).SizeChanged += OnContentSizeChanged;
        }

        protected override void OnChildRemoved(Microsoft.Maui.Controls.Element child, int oldLogicalIndex)
        {
            // Unsubscribing here stops removed children from triggering re-measurement of this
            // view.
            base.OnChildRemoved(child, oldLogicalIndex);
            ((VisualElement)child).SizeChanged -= OnContentSizeChanged;
        }

        private void OnContentSizeChanged(object sender, EventArgs e)
        {
            InvalidateMeasure();
        }
    }
}
