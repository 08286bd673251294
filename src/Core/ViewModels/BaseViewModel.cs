/*
 * Keeps the three services that every derived view model receives through its constructor, and
 * raises PropertyChanged so bound pages refresh. Each bindable property here stores its value in a
 * private field through SetProperty, which raises the event only when the value really changes,
 * using the calling property's name. Derived classes call GetUserParameters to get the user data
 * from the configuration service, and they put that data into each API request they build.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;

namespace DraveTo.Core.ViewModels
{
    /// <summary>
    /// Base of every view model: the services they share and the busy state the pages bind
    /// </summary>
    public abstract class BaseViewModel : IViewModel, INotifyPropertyChanged
    {
        protected readonly INativeService nativeService;
        protected readonly ILogService logService;
        protected readonly IConfigurationService configurationService;

        protected BaseViewModel(INativeService nativeService, ILogService logService, IConfigurationService configurationService)
        {
            this.nativeService = nativeService;
            this.logService = logService;
            this.configurationService = configurationService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isBusy;
        public bool IsBusy { get { return _isBusy; } set { SetProperty(ref _isBusy, value); } }

        private bool _isProcessing;
        public bool IsProcessing { get { return _isProcessing; } set { SetProperty(ref _isProcessing, value); } }

        private bool _isLoading;
        public bool IsLoading { get { return _isLoading; } set { SetProperty(ref _isLoading, value); } }

        private string _loadingMessage;
        public string LoadingMessage { get { return _loadingMessage; } set { SetProperty(ref _loadingMessage, value); } }

        private string _progressMessage;
        public string ProgressMessage { get { return _progressMessage; } set { SetProperty(ref _progressMessage, value); } }

        private string _title;
        public string Title { get { return _title; } set { SetProperty(ref _title, value); } }

        private string _icon;
        public string Icon { get { return _icon; } set { SetProperty(ref _icon, value); } }

        /// <summary>
        /// Passes straight through to the configuration service, and each call gets a fresh result.
        /// Callers change fields on the returned object, such as UserNo or NotificationToken,
        /// before they send it.
        /// </summary>
        protected Task<JUserParams> GetUserParameters()
        {
            return configurationService.GetUserParams();
        }

        /// <summary>
        /// EqualityComparer&lt;T&gt;.Default decides equality, so setting IsBusy to true twice
        /// notifies only once, and setting a string to the same text notifies nothing.
        /// CallerMemberName fills propertyName with the calling setter's name, so setters pass only
        /// the field and the value.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Public so that derived classes can notify computed properties with no backing field,
        /// such as IsValid. When nothing is subscribed, the null-conditional call does nothing.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
