/*
 * Backs a two-tab screen of transactions: it asks a TransactionViewModel to load pending and
 * processed data, shows its PendingTransactions and Transactions lists, and turns the selected tab
 * index into one bool flag per tab.
 */
using DevExpress.Maui.Mvvm;
using System.Collections;
using System.Runtime.CompilerServices;
using VallaTra.Models;
using VallaTra.ViewModels;

namespace VallaTra.Views.ViewModels
{
    public class FilteringSessionsUIViewModel : DXObservableObject
    {
        TransactionViewModel repository = new();
        int selectedTabIndex;
        bool isHomeTabSelected, isInactiveTabSelected;

        public FilteringSessionsUIViewModel()
        {
            repository.LoadPendingDataCommand.Execute(null);
            repository.LoadProcessedDataCommand.Execute(null);
            Update();
        }

        public int SelectedTabIndex
        {
            get { return selectedTabIndex; }
            // Update is given as the change callback so both flags follow the new index.
            set { SetProperty(ref selectedTabIndex, value, Update); }
        }

        public bool IsHomeTabSelected { get { return isHomeTabSelected; } private set { SetProperty(ref isHomeTabSelected, value); } }
        public bool IsInactiveTabSelected { get { return isInactiveTabSelected; } private set { SetProperty(ref isInactiveTabSelected, value); } }

        public IList<Transactions> ItemsSource { get { return repository.PendingTransactions; } }
        public IList<Transactions> Inactive { get { return repository.Transactions; } }

        /// <summary>
        /// Index 0 sets only IsHomeTabSelected, index 1 sets only IsInactiveTabSelected, and any
        /// other index, for example 2 or -1, leaves both false.
        /// </summary>
        void Update()
        {
            IsHomeTabSelected = SelectedTabIndex == 0;
            IsInactiveTabSelected = SelectedTabIndex == 1;
        }
    }
}
