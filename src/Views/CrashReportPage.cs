/*
 * Shows the text of the exception that the global handler stored before opening this page.
 */
using VallaTra.ViewModels;
using ZXing.Aztec.Internal;

namespace VallaTra.Views;

public partial class CrashReportPage : ContentPage
{
    public CrashReportPage(CrashReportViewModel viewModel)
    {
        
        InitializeComponent();
        BindingContext = new CrashReportViewModel();
        // With no stored exception, the null-conditional leaves the label text null, so it shows
        // nothing.
        ExceptionDetailsLabel.Text = CrashReportViewModel.GlobalException?.ToString();
    }
}
