using System;
using System.Windows;

using GARVOLIX.InstallScripts.MVVM.ViewModels;

namespace GARVOLIX.InstallScripts
{
    /// <summary>
    /// The progress window of the update: shows MainViewModel and closes when it finishes.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainViewModel();
            // OnClose comes from the update's worker thread.
            viewModel.OnClose += (sender, e) => Dispatcher.BeginInvoke(new Action(Close));
            DataContext = viewModel;
        }
    }
}
