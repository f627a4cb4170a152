/*
 * Loads the current user's pending and processed transactions into two bindable collections
 * through ClientRest. Commands wrap the two load methods so the view can trigger them. Both
 * methods read the user ID from Preferences, clear their collection, then fill it from the
 * response.
 */
using VallaTra.Models;
using VallaTra.RestAPI;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls;

namespace VallaTra.ViewModels
{
    public class TransactionViewModel
    {
        public ICommand LoadPendingDataCommand { get; set; }
        public ICommand LoadProcessedDataCommand { get; set; }
        public ObservableCollection<Transactions> Transactions { get; private set; } = new ObservableCollection<Transactions>();
        public ObservableCollection<Transactions> PendingTransactions { get; private set; } = new ObservableCollection<Transactions>();

        public TransactionViewModel()
        {
            // The lambdas start the async void loaders without awaiting them, so the commands
            // return before any data arrives.
            LoadPendingDataCommand = new Command(() => LoadPendingData());
            LoadProcessedDataCommand = new Command(() => LoadProcessedData());
        }

        public async void LoadPendingData()
        {
            // Clearing before the request empties the list right away, and it stays empty if the
            // call returns null.
            PendingTransactions.Clear(); 
            // Reads the user ID saved under the "Id" preference key. When no ID is stored, an
            // empty string is passed to the request.
            string userId = Preferences.Get("Id", "");
            var p_transactions = await ClientRest.PendingTransactions(userId);
            if (p_transactions != null)
            {
                foreach (var transaction in p_transactions)
                {
                    // Items are added one at a time, so each addition raises its own change
                    // notification on the bound collection.
                    PendingTransactions.Add(transaction); 
                }
            }
        }

        public async void LoadProcessedData()
        {
            Transactions.Clear();
            string userId = Preferences.Get("Id", "");
            var p_transactions = await ClientRest.ProcessedTransactions(userId);
            if (p_transactions != null)
            {
                foreach (var transaction in p_transactions)
                {
                    Transactions.Add(transaction);
                }
            }
        }
    }
}
