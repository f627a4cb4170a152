/*
 * Contract for a service that awaits caller-supplied asynchronous work and deals with any
 * exception it throws.
 */
using DevExpress.Maui.Core;
using System;
using VallaTra.Services;
using VallaTra.ViewModels;
using VallaTra.Views;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace VallaTra.Services
{
    public interface IGlobalExceptionHandler
    {
        public Task HandleExceptionAsync(Func<Task> tryAsync);
    }
}
