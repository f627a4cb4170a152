/*
 * A content view with no logic of its own beyond building its declared layout when constructed.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.ComponentModel;
using System.Net.Http.Headers;
using System.Text.Json;
using VallaTra.Services;
using VallaTra.ViewModels;

namespace VallaTra.Views;

public partial class CameraSnappingView : ContentView, INotifyPropertyChanged
{
    public CameraSnappingView()
    {
        InitializeComponent();
    }
}
