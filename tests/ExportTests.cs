using System.Collections.Generic;
using System.Threading.Tasks;
using SpectraSnap;
using SpectraSnap.Utils;
using Xunit;

namespace SpectraSnap.Tests
{
    public class ExportTests
    {
        // The CSV export (ExportData's constructor opens LocalFolder) and the upload's request
        // (Windows.Web.Http) need WinRT; only the upload's refusal without calculations runs here.
        [Fact]
        public async Task TaldevioUploadWithoutCalculationsSendsNothingAndReportsFailure()
        {
            var measurements = new List<Measurement> { new Measurement { Coordinates = "" } };

            bool sent = await Taldevio.Upload(measurements, new List<Calculation>());

            Assert.False(sent);
            Assert.False(Taldevio.Uploading);
        }
    }
}
