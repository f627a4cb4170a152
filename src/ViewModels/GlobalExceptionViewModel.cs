/*
 * Holds an exception per view-model instance rather than in shared static state.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VallaTra.ViewModels
{
    public class GlobalExceptionViewModel : ObservableObject
    {
        public Exception GlobalException { get; set; }
    }
}
