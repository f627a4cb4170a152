/*
 * Common base for view models, adding nothing to the toolkit's ObservableObject change
 * notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace VallaTra.ViewModels.Base
{
    public class BaseViewModel : ObservableObject
    {
    }
}
