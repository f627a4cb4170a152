using System;
using DevExpress.Maui.Core;
using VallaTra.Models;
using VallaTra.RestAPI;
using VallaTra.Views.ViewModels;

namespace VallaTra.Views;

public partial class TransactionHistory : ContentPage
{
	private FilteringSessionsUIViewModel ViewModel;
	public TransactionHistory()
	{
		InitializeComponent();
        // The page binds to this view model, so the card list's ItemsSource binding resolves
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
    private async void CancelTransactionCommand(object sender, EventArgs e)
    {
        if ((sender as DXButton)?.CommandParameter is Transactions transaction)
        {
            await ClientRest.CancelTransaction(transaction.TransactionRef);
            // A new view model reloads the pending list, which no longer holds the transaction.
            BindingContext = ViewModel = new FilteringSessionsUIViewModel();
        }
    }
}
