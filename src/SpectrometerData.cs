/*
 * Holds one spectrometer reading with its acquisition settings, and reads and writes objects of
 * any type as XML files in a StorageFolder through XmlSerializer. SpectrometerData only carries
 * data, and XmlIO does all the file work. SaveObjectToXml writes to a "Temp"-prefixed file.
 * TestFileSave then checks that this file deserializes before it moves the current file to a
 * "Bak"-prefixed name and renames the temp file into place. SaveObjectToXmlAsync skips those steps
 * and overwrites the target directly. Both save methods report failure by returning false instead
 * of throwing.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Foundation.Collections;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using System.IO;
using System.Xml;
using Windows.Storage.Streams;
using System.Xml.Serialization;

namespace SpectraSnap
{
    public sealed class SpectrometerData : System.ICloneable
    {
        /// <summary>
        /// XmlSerializer writes the arrays through the public fields wavelengths, values and
        /// secondDerivative, because their matching properties are marked XmlIgnore. AdjustedValues
        /// is written through its property, since its field is private. Every array starts empty,
        /// not null.
        /// </summary>
        public double[] wavelengths = new double[0];
        double[] adjustedValues = new double[0];
        public double[] values = new double[0];
        public double[] secondDerivative = new double[0];

        public SpectrometerData()
        {
        }

        public object Clone()
        {
            // MemberwiseClone is shallow, so the copy shares each array with the original. Writing
            // an element in one shows in the other, but assigning a new array to one field does
            // not.
            return this.MemberwiseClone();
        }

        public double IntegrationTime { get; set; }
        public int Smoothing { get; set; }
        public int ScansToAverage { get; set; }

        /// <summary>
        /// Without XmlIgnore, the array would also be written under this property's name, next to
        /// the public field's element.
        /// </summary>
        [XmlIgnore]
        public double[] Wavelengths
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            get => wavelengths;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            set => wavelengths=value;
        }
        public double[] AdjustedValues { get => adjustedValues; set => adjustedValues=value; }

        [XmlIgnore]
        public double[] Values
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            get => values;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            set => values=value;
        }

        [XmlIgnore]
        public double[] SecondDerivative
        {
            [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            get => secondDerivative;
            [param: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPArray)]
            set => secondDerivative=value;
        }
    }

    sealed class XmlIO
    {
        public static T ReadObjectFromXmlFile<T>(string filename, StorageFolder aFolder)
        {
            bool isThere = File.Exists(aFolder.Path + "\\" + filename);
            T returnValue = default(T);

            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // Blocks on .Result for both the file lookup and the open. A missing file throws here,
            // wrapped in an AggregateException.
            IRandomAccessStream accessStream = aFolder.GetFileAsync(filename).AsTask().Result.OpenAsync(FileAccessMode.Read).AsTask().Result;
            accessStream.Seek(0);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Async stays false because Deserialize reads the stream synchronously.
            settings.Async=false;

            using (accessStream)
            using (var reader = XmlReader.Create(accessStream.AsStreamForRead(), settings))
            {
                returnValue = (T)serializer.Deserialize(reader);
            }
            return returnValue;
        }

        public static async Task<T> ReadObjectFromXmlFileAsync<T>(string filename, StorageFolder aFolder)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Only the name part is kept, so "sub\data.xml" is looked up as "data.xml" directly in
            // aFolder.
            filename = Path.GetFileName(filename);
            StorageFile strFile = await aFolder.GetFileAsync(filename);
            using (IRandomAccessStream iStream = await strFile.OpenAsync(FileAccessMode.Read))
            {
                // Deserialize reads the whole stream before the using block disposes iStream.
                return (T)serializer.Deserialize(iStream.AsStreamForRead());
            }
        }

        /// <summary>
        /// Returns false, without throwing, when the temp file cannot be written, read back or
        /// renamed into place. "data.xml" is first written as "Tempdata.xml".
        /// </summary>
        public async static Task<bool> SaveObjectToXml<T>(T objectToSave, string filename, StorageFolder aFolder)
        {
            string tempFileName = "Temp" + filename;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // ReplaceExisting overwrites any temp file left by an earlier failed save. Both
                // async calls are blocked on with .Result.
                using (System.IO.Stream strm = aFolder.CreateFileAsync(tempFileName, CreationCollisionOption.ReplaceExisting).AsTask().Result.OpenStreamForWriteAsync().Result)
                {
                    serializer.Serialize(strm, objectToSave);
                }
            }
            catch (Exception)
            {
                return false;
            }
            try
            {
                // Exceptions from the read-back check or the renames also become false.
                return await TestFileSave(objectToSave, tempFileName, filename, aFolder);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Order matters. The temp file must deserialize before anything else is touched, so a bad
        /// write leaves the current file in place. Returns false when the temp file does not read
        /// back or cannot replace the current file.
        /// </summary>
        public async static Task<bool> TestFileSave<T>(T objectToSave, string tempFileName, string filename, StorageFolder aFolder)
        {
            try
            {
                T testObject = await ReadObjectFromXmlFileAsync<T>(tempFileName, aFolder);
                try
                {
                    // The current file is read first. If it is missing or does not deserialize,
                    // the empty catch swallows the error, no Bak copy is made, and the next step
                    // replaces the old content.
                    testObject = await ReadObjectFromXmlFileAsync<T>(filename, aFolder);
                    // ReplaceExisting keeps only one backup: for data.xml, any earlier Bakdata.xml
                    // is overwritten.
                    await (await aFolder.GetFileAsync(filename)).RenameAsync("Bak" + filename, NameCollisionOption.ReplaceExisting);
                }
                catch (Exception)
                {
                }
                // Runs whether or not a backup was made. ReplaceExisting lets the temp file take
                // the target name even when the old file is still there.
                await (await aFolder.GetFileAsync(tempFileName)).RenameAsync(filename, NameCollisionOption.ReplaceExisting);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async static Task<bool> SaveObjectToXmlAsync<T>(T objectToSave, string filename, StorageFolder aFolder)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // Writes straight into filename with no temp file or backup, so the earlier
                // content is replaced before the new content has been read back.
                using (System.IO.Stream strm = await (await aFolder.CreateFileAsync(filename, CreationCollisionOption.ReplaceExisting)).OpenStreamForWriteAsync())
                {
                    serializer.Serialize(strm, objectToSave);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
