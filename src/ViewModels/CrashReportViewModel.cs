using CommunityToolkit.Mvvm.ComponentModel;
using Console = System.Console;

namespace VallaTra.ViewModels
{
    /// <summary>
    /// Static holder for the exception shown by the crash report page; one value shared app-wide.
    /// </summary>
    public class CrashReportViewModel: ObservableObject
    {
        // Static property to hold the global exception
        public static Exception GlobalException { get; set; }
    }
}
