using DevExpress.Maui.Core;
using System;
using VallaTra.Services;
using VallaTra.ViewModels;
using VallaTra.Views;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace VallaTra.Services
{
    public class GlobalExceptionHandler: IGlobalExceptionHandler
    {
        /// <summary>
        /// Awaits the given work and, on any exception, keeps it for the crash report page and
        /// opens that page in the app's navigation.
        /// </summary>
        public async Task HandleExceptionAsync(Func<Task> tryAsync)
        {
            // Run any asynchronous code
            try
            {
                // Awaiting here lets faults from the asynchronous work reach the catch below.
                await tryAsync();
            }
            catch (Exception e)
            {
                // Catch exceptions from the asynchronous code
                CrashReportViewModel.GlobalException = e;
                await Application.Current.MainPage.Navigation.PushAsync(new CrashReportPage(new CrashReportViewModel()));
            }
        }
    }
}
