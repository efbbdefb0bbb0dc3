using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.ApplicationModel.Core;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace SpectraSnap
{
    /// <summary>
    /// A row of the measurements list: one measurement XML under XmlMeasurements, read the first
    /// time MeasurementDataAllAccess is used or NotLazyLoadValue is called. Until it is read,
    /// MeasurementDataAllAccess is an empty Measurement whose Mode is null.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class LazyListItem : INotifyPropertyChanged
    {
        public delegate void LazyListHandler(Measurement aMeasurement);
        public static event LazyListHandler MeasurementAddedToLazyList;
        public static event LazyListHandler MeasurementRemovedFromLazyList;

        // Rows whose measurement has been read.
        static readonly List<LazyListItem> LazyList = new List<LazyListItem>();

        Measurement measurement = new Measurement();
        Task loading;

        public LazyListItem(string aFileName)
        {
            fileName = aFileName;
        }

        public string fileName { get; set; }
        public Measurement MeasurementDataAllAccess
        {
            get
            {
                _ = NotLazyLoadValue();
                return measurement;
            }
        }
        public Measurement MeasurementData => measurement;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public Task NotLazyLoadValue()
        {
            // A read that failed, say of a file still being written, is tried again.
            if (loading == null || loading.IsFaulted)
            {
                loading = Load();
            }
            return loading;
        }

        async Task Load()
        {
            StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists);
            Measurement read = await XmlIO.ReadObjectFromXmlFileAsync<Measurement>(fileName, folder);
            // Every file is saved as shown; it is shown again only if the record of what is shown
            // names it.
            if (App.AppData.SelectedMeasurements.Contains(fileName))
            {
                read.IsSelectedVisiblity = Visibility.Visible;
            }
            else
            {
                read.IsSelectedVisiblity = Visibility.Collapsed;
            }
            measurement = read;
            lock (LazyList)
            {
                LazyList.Add(this);
            }
            // Like Measurement's own notifications, the row and the listeners hear of it on the
            // UI thread, whichever thread read the file.
            await CoreApplication.Views[0].Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                OnPropertyChanged("MeasurementDataAllAccess");
                if (MeasurementAddedToLazyList != null)
                {
                    MeasurementAddedToLazyList(measurement);
                }
            });
        }

        public void DeleteFromList(LazyListItem it)
        {
            bool removed;
            lock (LazyList)
            {
                removed = LazyList.Remove(it);
            }
            if (removed && MeasurementRemovedFromLazyList != null)
            {
                MeasurementRemovedFromLazyList(it.measurement);
            }
        }

        public static void DeleteAllFromList()
        {
            lock (LazyList)
            {
                LazyList.Clear();
            }
        }
    }

    /// <summary>
    /// A row of the calculations list: one calculation XML under XmlCalculations, read the first
    /// time CalculationAccess is used or NotLazyLoadValue is called. Until it is read,
    /// CalculationAccess is an empty Calculation whose Title is null.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class LazyCalculation : INotifyPropertyChanged
    {
        public delegate void LazyCalculationHandler(Calculation aCalculation);
        public static event LazyCalculationHandler CalculationAddedToLazyList;

        Calculation calculation = new Calculation { Title = null };
        Task loading;

        public LazyCalculation(string aFileName)
        {
            fileName = aFileName;
        }

        public string fileName { get; set; }
        public Calculation CalculationAccess
        {
            get
            {
                _ = NotLazyLoadValue();
                return calculation;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task NotLazyLoadValue()
        {
            if (fileName == null)
            {
                return Task.CompletedTask;
            }
            // A read that failed, say of a file still being written, is tried again.
            if (loading == null || loading.IsFaulted)
            {
                loading = Load();
            }
            return loading;
        }

        async Task Load()
        {
            StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists);
            calculation = await XmlIO.ReadObjectFromXmlFileAsync<Calculation>(fileName, folder);
            await CoreApplication.Views[0].Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () =>
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CalculationAccess"));
                }
                if (CalculationAddedToLazyList != null)
                {
                    CalculationAddedToLazyList(calculation);
                }
            });
        }
    }
}
