/*
 * Drives the progress window of the update. The constructor sets the starting texts and launches a
 * BackgroundWorker, whose DoWork wires three handlers to a new DbCreatorContext and runs UpdateDb.
 * The initialization event sets the bar maximum and the header. Each script event adds one to
 * Value, and the finish event fills the bar and raises OnClose. An exception in the worker arrives
 * in RunWorkerCompleted as a message box, followed by OnClose.
 */
using System;
using System.ComponentModel;

using DevExpress.Xpf.Mvvm;

using GARVOLIX.InstallScripts.DbCreator;
using GARVOLIX.InstallScripts.DbCreator.EventArgs;

namespace GARVOLIX.InstallScripts.MVVM.ViewModels
{
    class MainViewModel : ViewModelBase
    {
        private double _value;
        private string _title;
        private string _proccessMessage;
        private string proccessing = ".";
        private string _proccessHeader;
        /// <summary>
        /// Until the initialization event replaces it, the bar runs from 0 to 100.
        /// </summary>
        public int _maximum = 100;
        public int Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                RaisePropertyChanged("Maximum");
            }
        }

        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged("Value");
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string ProccessMessage
        {
            get { return _proccessMessage; }
            set
            {
                _proccessMessage = value;
                RaisePropertyChanged("ProccessMessage");
            }
        }

        public string ProccessHeader
        {
            get { return _proccessHeader; }
            set 
            { 
                _proccessHeader = value;
                RaisePropertyChanged("ProccessHeader");
            }
        }
        readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();
        public MainViewModel()
        {
            Title = Resource.Title;
            ProccessHeader = Resource.ProccessHeaderStart;
            ProccessMessage = Resource.ProccessMessage;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            // The worker starts inside the constructor, so OnClose may still have no subscribers
            // when the first events fire; hence the null checks before raising it.
            _backgroundWorker.RunWorkerAsync();
        }

        void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Initialization();
        }

        void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On success this handler does nothing, because closing on success is done by
            // dbCreator_OnFinish.
            if (e.Error == null)
            {
                return;
            }
            System.Windows.MessageBox.Show(e.Error.Message, Title);
            if (OnClose != null)
            {
                OnClose(this, new EventArgs());
            }
        }
        #region Events
        public event EventHandler OnClose;
        #endregion
        #region Event metods

        private void dbCreator_OnInitialization(object sender, DbCreatorInitializationEventArgs e)
        {
            Maximum = e.Maximum;
            // An empty current version is displayed as "1.0.0".
            ProccessHeader = string.Format(Resource.ProccessHeader, 
                                            (!string.IsNullOrEmpty(e.Version)?e.Version:"1.0.0"),
                                            e.VersionUpdate);
        }

        private void dbCreator_OnNextScript(object sender, DbCreatorNextScriptEventArgs e)
        {
            // Doubling the string cycles the dots, going from "." to ".." to "....", and then to 8
            // characters, which exceeds 4 and resets the string to ".".
            proccessing += proccessing;
            if (string.IsNullOrEmpty(proccessing) || proccessing.Length > 4)
            {
                proccessing = ".";
            }
            Value += 1;
            ProccessMessage = string.Format("{0}{1}", Resource.ProccessMessage, proccessing);
        }

        private void dbCreator_OnFinish(object sender, EventArgs e)
        {
            // The bar is forced to full, even when fewer script events than Maximum arrived.
            Value = Maximum;
            ProccessMessage = Resource.ProccessFinish;
            if (OnClose != null)
            {
                OnClose(this, new EventArgs());
            }
        }
        #endregion
        #region Metods

        public void Initialization()
        {
            IDbCreator firebirdDbCreator = new FirebirdDbCreator();
            var dbCreator = new DbCreatorContext(firebirdDbCreator);
            dbCreator.OnInitialization += dbCreator_OnInitialization;
            dbCreator.OnNextScript += dbCreator_OnNextScript;
            dbCreator.OnFinish += dbCreator_OnFinish;
            
            dbCreator.UpdateDb();
      }

          #endregion
    }
}
