using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Windows.Storage;

namespace SpectraSnap
{
    /// <summary>
    /// A row of the measurements list: one measurement XML under XmlMeasurements, read only when
    /// NotLazyLoadValue is called. Until then MeasurementDataAllAccess is an empty Measurement whose
    /// Mode is null.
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

        public LazyListItem(string aFileName)
        {
            fileName = aFileName;
        }

        public string fileName { get; set; }
        public Measurement MeasurementDataAllAccess => measurement;
        public Measurement MeasurementData => measurement;

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public async Task NotLazyLoadValue()
        {
            if (measurement.Mode != null)
                return;
            StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlMeasurements", CreationCollisionOption.OpenIfExists);
            measurement = await XmlIO.ReadObjectFromXmlFileAsync<Measurement>(fileName, folder);
            lock (LazyList)
                LazyList.Add(this);
            OnPropertyChanged("MeasurementDataAllAccess");
            MeasurementAddedToLazyList?.Invoke(measurement);
        }

        public void DeleteFromList(LazyListItem it)
        {
            bool removed;
            lock (LazyList)
                removed = LazyList.Remove(it);
            if (removed)
                MeasurementRemovedFromLazyList?.Invoke(it.measurement);
        }

        public static void DeleteAllFromList()
        {
            lock (LazyList)
                LazyList.Clear();
        }
    }

    /// <summary>
    /// A row of the calculations list: one calculation XML under XmlCalculations, read only when
    /// NotLazyLoadValue is called. Until then CalculationAccess is an empty Calculation whose Title
    /// is null.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    public sealed partial class LazyCalculation : INotifyPropertyChanged
    {
        public delegate void LazyCalculationHandler(Calculation aCalculation);
        public static event LazyCalculationHandler CalculationAddedToLazyList;

        Calculation calculation = new Calculation { Title = null };

        public LazyCalculation(string aFileName)
        {
            fileName = aFileName;
        }

        public string fileName { get; set; }
        public Calculation CalculationAccess => calculation;

        public event PropertyChangedEventHandler PropertyChanged;

        public async Task NotLazyLoadValue()
        {
            if (calculation.Title != null || fileName == null)
                return;
            StorageFolder folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync("XmlCalculations", CreationCollisionOption.OpenIfExists);
            calculation = await XmlIO.ReadObjectFromXmlFileAsync<Calculation>(fileName, folder);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CalculationAccess"));
            CalculationAddedToLazyList?.Invoke(calculation);
        }
    }
}
