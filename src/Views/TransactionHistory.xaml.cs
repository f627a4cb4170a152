using System;
using VallaTra.Views.ViewModels;

namespace VallaTra.Views;

public partial class TransactionHistory : ContentPage
{
	private FilteringSessionsUIViewModel ViewModel;
	public TransactionHistory()
	{
		InitializeComponent();
        // The page binds to this view model, so the card list's FilteredSessions binding resolves
        // against it.
        BindingContext = ViewModel = new FilteringSessionsUIViewModel();
    }

    private void btnViewInfo(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Wired to each card's Cancel button Clicked event; the button is enabled only while Pending
    /// is true.
    /// </summary>
    private void CancelTransactionCommand(object sender, EventArgs e)
    {

    }
}
