/*
 * Checks that a Calculation written by XmlSerializer and read back keeps its texts, number mask,
 * formula, both colours and shown state.
 */
using System.IO;
using System.Xml.Serialization;
using SpectraSnap;
using Windows.UI;
using Windows.UI.Xaml;
using Xunit;

namespace SpectraSnap.Tests
{
    public class CalculationTests
    {
        // SaveCalculation and ShowHideCalculation write a Calculation with XmlIO.SaveObjectToXmlAsync
        // (XmlSerializer over the file stream); LazyCalculation reads it back with
        // XmlIO.ReadObjectFromXmlFileAsync, and only a calculation read back as Visible feeds the bar graph.
        [Fact]
        public void CalculationFileKeepsTheEquationColoursAndShownState()
        {
            // Each member gets a distinct value, so every assert below tests that member's own
            // element.
            var calc = new Calculation
            {
                Title = "NDVI",
                Description = "Normalized Difference Vegetation Index",
                Notes = "note",
                Mask = "0.##",
                Equation = "(R800 - R670) / (R800 + R670)",
                Color = Color.FromArgb(255, 95, 158, 160),
                TitleColor = Color.FromArgb(255, 0, 0, 0),
                IsSelectedVisiblity = Visibility.Visible
            };
            var serializer = new XmlSerializer(typeof(Calculation));
            var stream = new MemoryStream();
            serializer.Serialize(stream, calc);
            // Serialize leaves the stream at its end, and Deserialize reads from the current
            // position, so without rewinding it would find no XML.
            stream.Position = 0;

            var read = (Calculation)serializer.Deserialize(stream);

            Assert.Equal("NDVI", read.Title);
            Assert.Equal(calc.Description, read.Description);
            Assert.Equal("note", read.Notes);
            Assert.Equal("0.##", read.Mask);
            Assert.Equal(calc.Equation, read.Equation);
            // Color is a struct, so Equal compares all four channels, alpha included.
            Assert.Equal(calc.Color, read.Color);
            Assert.Equal(calc.TitleColor, read.TitleColor);
            Assert.Equal(Visibility.Visible, read.IsSelectedVisiblity);
        }
    }
}
