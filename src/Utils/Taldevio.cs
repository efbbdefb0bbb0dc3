/*
 * Sends each measurement to a web endpoint as one GET request whose query carries URL-encoded
 * JSON: the device id, the upload time, the measurement's coordinates, fixed key and lot fields,
 * and one Value entry per calculation. Uploading stays true while Upload runs. The result is false
 * as soon as a request fails, or when there are no calculations.
 */
using System;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Headers;
using System.Linq;
using System.Collections.Generic;

using SpectraSnap;

namespace SpectraSnap.Utils
{
    internal sealed class Taldevio
    {
        public static string SerialNumber = "0000-00-0000";
        public static bool Uploading = false;

        public static async System.Threading.Tasks.Task<bool> Upload(List<Measurement> measurements, List<Calculation> calculations)
        {
            Uploading = true;

            DateTime theTime = DateTime.Now;

            // Local time as M/D/YYYY H:M:S without zero padding, so five past three in the
            // afternoon reads 15:5:0; it is computed once and shared by every measurement.
            string DataTime = theTime.Month.ToString() + "/" + theTime.Day.ToString() + "/" + theTime.Year.ToString() + " " + theTime.Hour.ToString() + ":" + theTime.Minute.ToString() + ":" + theTime.Second.ToString();


            foreach (Measurement m in measurements)
            {
                // Checked inside the loop, so an empty measurement list returns true even when
                // there are no calculations.
                if (calculations.Count == 0)
                {
                    Uploading = false;
                    return false;
                }
                // One value per calculation: this measurement's result for it, stored under the
                // calculation's title when the bar graph computed it.
                double[] Value = new double[calculations.Count()];
                string[] Title = new string[calculations.Count()];
                for (int i = 0; i < calculations.Count(); i++)
                {
                    Value[i] = m.CalculationValues[calculations[i].Title];
                    Title[i] = calculations[i].Title;
                }
                // In the coordinates, only spaces are encoded and quotes are stripped; other
                // characters go into the URL as they are.
                string pathAndQuery = "/devices/f710/?json=%7B%20%22DeviceId%22:%22" + SerialNumber.Trim() + "%22,%20%22Date%22:%22" + DataTime.Replace(" ", "%20") +
                                "%22,%20%22Location%22:%22" + m.Coordinates.Replace(" ", "%20").Replace("\"", "") + "%22,%20%22Key%22:%22%7BYOUR-DEVICE-KEY%7D%22,%20%22Lot%22:%22"+"1".Replace("\\", "%5C%5C").Replace(" ", "%20")+"%22,%20%22Data%22:%7B";

                for (int i = 0; i < Title.Length; i++)
                {
                    // Invariant culture keeps '.' as the decimal point in the prediction; the fit,
                    // error and score fields are always 0.
                    pathAndQuery += "%22Value" + i + "%22:%7B%20%22ReferenceValue%22:%22" + Title[i].Replace(" ", "%20") + "%22,%20%22Prediction%22:" + Value[i].ToString(System.Globalization.CultureInfo.InvariantCulture).Trim() + ",%20%22ModelPredictionFit%22:"
                        + "0".Trim() + ",%20%22PCBasedEstimatedError%22:" + "0".Trim() + ",%20%22PCScore%22:0,%20%22PredictionValueScore%22:" + ("0").Trim() + "%7D";

                    // Puts a comma between entries only, so two calculations give Value0,Value1.
                    if (i < (Title.Length - 1))
                        pathAndQuery += ",";
                }
                pathAndQuery += "%7D%7D";

                Uri uri = new Uri("https://orchard-upload.example" + pathAndQuery);
                
                using (HttpClient client = new HttpClient())
                {
                    try
                    {
                        // The response body is ignored. An exception stops the upload, and
                        // measurements already sent stay sent.
                        await client.GetStringAsync(uri);
                    }
                    catch (Exception)
                    {
                        Uploading = false;
                        return false;
                    }
                }
            }

            Uploading = false;
            return true;
        }
    }
}
