/*
 * Lazily builds a shared, static catalogue of predefined spectral index calculations and hands it
 * to callers. The first call to getSystemCalculations fills SystemCalculations, but only when
 * App.DeviceType is DeviceTypes.Sensor. It then sets alreadyloaded, so later calls skip the build
 * and return the same collection instance. Each entry is a Calculation whose Equation is text over
 * band tokens such as R550, T931 or A663, with Mask written in .NET custom numeric format syntax.
 * The flag is set even when nothing was added, so on a non-sensor device later calls also return
 * the empty list unless alreadyloaded is reset.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;

namespace SpectraSnap.Utils
{
	/// <summary>
	/// Holds only static members, so the catalogue and its load flag exist once per app domain and
	/// are shared by all callers of getSystemCalculations.
	/// </summary>
	sealed class CalcUtils
	{

		//calculations that are loaded on the first launch of the app
		public static ObservableCollection<Calculation> SystemCalculations = new ObservableCollection<Calculation>();
		/// <summary>
		/// Guards the one-time build. It is public and writable, as is SystemCalculations, so
		/// outside code can read whether the build ran or change either field directly.
		/// </summary>
		public static bool alreadyloaded = false;

	  /// <summary>
	  /// Returns the live SystemCalculations collection rather than a copy. Additions or removals
	  /// made by a caller therefore show up in every later call's result, and, since it is an
	  /// ObservableCollection, they raise change notifications to anything bound to it.
	  /// </summary>
	  public static ObservableCollection<Calculation> getSystemCalculations()
		{
		  // Anything that sets alreadyloaded back to false without clearing SystemCalculations
		  // would add every entry a second time.
		  if (!alreadyloaded)
		  {
			//calculations are only supported for the sensor device.
			//if App.DeviceType is equal 0, then it's device is a sensor 
			if (App.DeviceType == DeviceTypes.Sensor)
			{
						// Placeholder for a user-defined calculation, with a blank Equation and a
						// null Type. Unlike every later entry it sets no Color, so Color keeps the
						// default Calculation gives it. Because it is added first, it sits at
						// index 0.
						SystemCalculations.Add(new Calculation()
						{
							Title = "Custom",
							Description = "",
							Category = "Custom Calculation",
							Notes = "",
							Mask = "0.##",
							Equation = "",
							Type = null,
							TitleColor = Windows.UI.Colors.Black
						});
						// Evaluated as written, R550 = 0.1 and R700 = 0.2 give 1/0.1 - 1/0.2 = 10
						// - 5 = 5. Mask 0.#### keeps up to four decimals and drops trailing zeros.
						SystemCalculations.Add(new Calculation()
				{
				  Title = "ARI1",
				  Description = "Anthocyanin Reflectance Index 1",
				  Category = "Leaf Pigments",
				  Notes = "The value of this index ranges from 0 to more than 0.2. The common range for green vegetation is 0.001 to 0.1. ",
				  Mask = "0.####",
				  Equation = "(1/R550) - (1/R700)",
					Color = Windows.UI.Colors.Purple,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Same band difference as ARI1, scaled by R800. With the ARI1 numbers and R800 =
				// 0.5, the result is 0.5 * 5 = 2.5.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "ARI2",
				  Description = "Anthocyanin Reflectance Index 2",
				  Category = "Leaf Pigments",
				  Notes = "The value of this index ranges from 0 to more than 0.2. The common range for green vegetation is 0.001 to 0.1. ",
				  Mask = "0.####",
				  Equation = "R800 * ((1/R550) - (1/R700))",
					Color = Windows.UI.Colors.BlanchedAlmond,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Its equation string is identical to RENDVI's further down, so both entries
				// produce the same number for one spectrum. They differ only in Title,
				// Description, Category, Notes and Color.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CNDVI",
				  Description = "Chlorophyll Normalized Difference Vegetation Index",
				  Category = "Uncategorized",
				  Notes = "The value of this index ranges from -1 to 1. The common range for green vegetation is 0.2 to 0.8.",
				  Mask = "0.##",
				  Equation = "(R750 - R705) / (R750 + R705)",
					Color = Windows.UI.Colors.MediumSpringGreen,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// R510 = 0.05 and R550 = 0.1 give 20 - 10 = 10. Mask 0.### allows three decimals,
				// one more than most entries here.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CRI1",
				  Description = "Carotenoid Reflectance Index 1",
				  Category = "Leaf Pigments",
				  Notes = "The value of this index ranges from 0 to more than 15. The common range for green vegetation is 1 to 12. ",
				  Mask = "0.###",
				  Equation = "(1/R510) - (1/R550)",
					Color = Windows.UI.Colors.Orange,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Shares the 1/R510 term with CRI1 but subtracts 1/R700 instead of 1/R550.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CRI2",
				  Description = "Carotenoid Reflectance Index 2",
				  Category = "Leaf Pigments",
				  Notes = "The value of this index ranges from 0 to more than 15. The common range for green vegetation is 1 to 11. ",
				  Mask = "0.###",
				  Equation = "(1/R510) - (1/R700)",
					Color = Windows.UI.Colors.DarkOrange,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// A plain two-band ratio. R695 = 0.3 and R420 = 0.1 give 3, displayed as 3 under
				// Mask 0.##.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "Ctr1",
				  Description = "Carter Index 1",
				  Category = "Uncategorized",
				  Notes = "Carter (1994)",
				  Equation = "R695 / R420",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Crimson,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Shares the R695 numerator with Ctr1 but divides by R760. Mask 0.# rounds to one
				// decimal, so 0.46 displays as 0.5.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "Ctr2",
				  Description = "Carter Index 2",
				  Category = "Uncategorized",
				  Notes = "Carter et al. (1996)",
				  Mask = "0.#",
				  Equation = "R695 / R760",
					Color = Windows.UI.Colors.DarkOrchid,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "G",
				  Description = "Greenness Index",
				  Category = "Uncategorized",
				  Notes = "",
				  Equation = "R554 / R677",
				  Mask = "0.#",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// GM1 and GM2 differ only in the denominator band, R550 here versus R700 in GM2.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "GM1",
				  Description = "Gitelson and Merzlyak Index 1",
				  Category = "Uncategorized",
				  Notes = "Gitelson & Merzlyak (1997)",
				  Mask = "0.#",
				  Equation = "R750/ R550",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "GM2",
				  Description = "Gitelson and Merzlyak Index 2",
				  Category = "Uncategorized",
				  Notes = "Gitelson & Merzlyak (1997)",
				  Equation = "R750/ R700",
				  Mask = "0.#",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Same equation text as NDVI below. Its Mask is 0.# instead of 0.##, so the same
				// value shows one decimal fewer.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "Lic1",
				  Description = "Lichtenthaler Index 1",
				  Category = "Uncategorized",
				  Notes = "Lichtenthaler et al. (1996)",
				  Equation = "(R800 - R680) / (R800 + R680)",
				  Mask = "0.#",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "Lic2",
				  Description = "Lichtenthaler Index 2",
				  Category = "Uncategorized",
				  Notes = "Lichtenthaler et al. (1996)",
				  Equation = "R440 / R690",
				  Mask = "0.#",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Coefficients apply from the inside out. R800 = 0.5, R670 = 0.1 and R550 = 0.2
				// give 1.2 * (2.5 * 0.4 - 1.3 * 0.3) = 1.2 * 0.61 = 0.732.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "MCARI1",
				  Description = "Modified Chlorophyll Absorption Ratio Index 1",
				  Category = "Uncategorized",
				  Notes = "Haboudane et al. (2004)",
				  Mask = "0.#",
				  Equation = "1.2 * (2.5 * (R800- R670) - 1.3 * (R800- R550))",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Position follows insertion order, not alphabetical order, which is why MCARI
				// comes after MCARI1.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "MCARI",
				  Description = "Modified Chlorophyll Absorption Ratio Index",
				  Category = "Uncategorized",
				  Notes = "Daughtry et al. (2000)",
				  Mask = "0.#",
				  Equation = "((R700 - R670) - 0.2 * (R700- R550)) * (R700/ R670)",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Both terms subtract R445, so this entry needs three distinct bands: R750, R705 and
				// R445.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "MRESRI",
				  Description = "Modified Red Edge Simple Ratio Index",
				  Category = "Narrowband Greenness",
				  Notes = "The value of this index ranges from 0 to 30. The common range for green vegetation is 2 to 8. ",
				  Mask = "0.#",
				  Equation = "(R750 - R445) / (R705 - R445)",
					Color = Windows.UI.Color.FromArgb(255, 200, 10, 10),
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// R800 = 0.5 and R680 = 0.1 give 0.4 / 0.6 ≈ 0.667, displayed as 0.67 under Mask
				// 0.##.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "NDVI",
				  Description = "Normalized Difference Vegetation Index",
				  Category = "Uncategorized",
				  Notes = "The value of this index ranges from -1 to 1. The common range for green vegetation is 0.2 to 0.8.",
				  Mask = "0.##",
				  Equation = "(R800 - R680) / (R800 + R680)",
					Color = Windows.UI.Colors.PapayaWhip,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// A normalized difference of R680 and R430, so for positive band values the result
				// lies strictly between -1 and 1.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "NPCI",
				  Description = "Normalized Pigment Chlorophyll Index",
				  Category = "Uncategorized",
				  Notes = "Penuelas et al. (1994)",
				  Mask = "0.##",
				  Equation = "(R680 - R430) / (R680 + R430)",
					Color = Windows.UI.Colors.PaleVioletRed,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "NPQI",
				  Description = "Normalized Phaeophytinization Index",
				  Category = "Uncategorized",
				  Notes = "Barnes et al. (1992)",
				  Mask = "0.##",
				  Equation = "(R415 - R435) / (R415 + R435)",
					Color = Windows.UI.Colors.Yellow,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// The Notes string carries both the range text and the citation, as SIPI's does.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "PRI",
				  Description = "Photochemical Reflectance Index",
				  Category = "Light Use Efficiency",
				  Notes = "The value of this index ranges from -1 to 1. The common range for green vegetation is -0.2 to 0.2.  Gamon et al. (1992)",
				  Mask = "0.##",
				  Equation = "(R531 - R570) / (R531 + R570)",
					Color = Windows.UI.Colors.PapayaWhip,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Unlike the normalized differences, the denominator is a third band. R680 = 0.1,
				// R500 = 0.08 and R750 = 0.5 give 0.02 / 0.5 = 0.04.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "PSRI",
				  Description = "Plant Senescence Reflectance Index",
				  Category = "Dry or Senescent Carbon",
				  Notes = "The value of this index ranges from -1 to 1. The common range for green vegetation is -0.1 to 0.2. ",
				  Mask = "0.##",
				  Equation = "(R680 - R500) / R750",
					Color = Windows.UI.Colors.DarkSalmon,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "RENDVI",
				  Description = "Red Edge Normalized Difference Vegetation Index",
				  Category = "Narrowband Greenness",
				  Notes = "The value of this index ranges from -1 to 1. The common range for green vegetation is 0.2 to 0.9.",
				  Mask = "0.##",
				  Equation = "(R750 - R705) / (R750 + R705)",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Numerator and denominator both start from R800, so equal R445 and R680 values
				// yield exactly 1.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "SIPI",
				  Description = "Structure Intensive Pigment Index",
				  Category = "Leaf Pigments",
				  Notes = "The value of this index ranges from 0 to 2. The common range for green vegetation is 0.8 to 1.8.  Penuelas et al. (1995)",
				  Mask = "0.##",
				  Equation = "(R800 - R445) / (R800 - R680)",
					Color = Windows.UI.Colors.IndianRed,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// R430 = 0.05 and R680 = 0.1 give 0.5.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "SRPI",
				  Description = "Simple Ratio Pigment Index",
				  Category = "Uncategorized",
				  Notes = "Penuelas et al. (1995)",
				  Mask = "0.##",
				  Equation = "R430 / R680",
					Color = Windows.UI.Colors.Orange,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// The R700/R670 ratio sits inside the same parentheses as the 0.2 * (R700 - R550)
				// term, so it multiplies only that term, whereas MCARI multiplies its whole
				// bracket by the ratio. R700 = 0.2, R670 = 0.1 and R550 = 0.15 give 3 * (0.1 - 0.2
				// * 0.05 * 2) = 3 * 0.08 = 0.24.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "TCARI",
				  Description = "Transformed CAR Index",
				  Category = "Uncategorized",
				  Notes = "Haboudane et al. (2002)",
				  Mask = "0.##",
				  Equation = "3 * ((R700- R670) - 0.2 * (R700 - R550) * (R700 / R670))",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// The 0.5 factor applies last. R750 = 0.5, R550 = 0.1 and R670 = 0.05 give 0.5 *
				// (120 * 0.4 - 200 * -0.05) = 0.5 * (48 + 10) = 29.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "TVI",
				  Description = "Triangular Vegetation Index",
				  Category = "Uncategorized",
				  Notes = "Broge and Leblanc (2000)",
				  Mask = "0.##",
				  Equation = "0.5 * (120 * (R750- R550) - 200 * (R670- R550))",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// R740 = 0.45 and R720 = 0.3 give 1.5, displayed as 1.5 under Mask 0.#.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "VREI1",
				  Description = "Vogelmann Red Edge Index 1",
				  Category = "Narrowband Greenness",
				  Notes = "The value of this index ranges from 0 to 20. The common range for green vegetation is 4 to 8. ",
				  Mask = "0.#",
				  Equation = "R740 / R720",
					Color = Windows.UI.Colors.Orange,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				SystemCalculations.Add(new Calculation()
				{
				  Title = "VREI2",
				  Description = "Vogelmann Red Edge Index 2",
				  Category = "Narrowband Greenness",
				  Notes = "The value of this index ranges from 0 to 20. The common range for green vegetation is 4 to 8. ",
				  Mask = "0.#",
				  Equation = "(R734 - R747) / (R715 + R726)",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// VREI2 and VREI3 share the numerator R734 - R747 and differ only in the second
				// denominator band, R726 versus R720.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "VREI3",
				  Description = "Vogelmann Red Edge Index 3",
				  Category = "Narrowband Greenness",
				  Notes = "The value of this index ranges from 0 to 20. The common range for green vegetation is 4 to 8. ",
				  Mask = "0.#",
				  Equation = "(R734 - R747) / (R715 + R720)",
					Color = Windows.UI.Colors.MediumVioletRed,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// The outer parentheses leave the result unchanged; it is the plain ratio R900 /
				// R970.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "WBI",
				  Description = "Water Band Index",
				  Category = "Canopy Water Content",
				  Notes = "The common range for green vegetation is 0.8 to 1.2.",
				  Equation = "(R900 / R970)",
				  Mask = "0.##",
					Color = Windows.UI.Colors.LightBlue,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Division binds tighter than subtraction, so each reciprocal is taken before the
				// difference is scaled by R800.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "FRI",
				  Description = "Flavonols Reflectance Index",
				  Category = "Leaf Pigments",
				  Notes = "",
				  Equation = "(1/R410 - 1/R460) * R800",
				  Mask = "0.#",
					Color = Windows.UI.Colors.Yellow,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// R750 = 0.5 and R710 = 0.25 give 2, displayed as 2 under Mask 0.##.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "ZMI",
				  Description = "Zarco-Tejada & Miller Index",
				  Category = "Uncategorized",
				  Notes = "Zarco-Tejada et al. (2001)",
				  Equation = "R750 / R710",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Both differences start from R719. R719 = 0.3, R726 = 0.35 and R743 = 0.5 give
				// -0.05 / -0.2 = 0.25.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "MDATT",
				  Description = "Modified DATT Index",
				  Category = "Uncategorized",
				  Notes = "Comparing vegetation indices for remote chlorophyll measurement of white poplar and Chinese elm leaves with different adaxial and abaxial surfaces. Lu et al. 2015",
				  Equation = "(R719-R726)/(R719-R743)",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Red,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// First entry with Type Transmittance, and its tokens use the T prefix. The same
				// T931 / T653 ratio reappears inside SPAD.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CCI",
				  Description = "Chlorophyll Content Index ",
				  Category = "Uncategorized",
				  Notes = "In situ measurement of leaf chlorophyll concentration: analysis of the optical/absolute relationship. Parry et al. 2014",
				  Equation = "T931 / T653",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Green,
					Type = "Transmittance",
					TitleColor = Windows.UI.Colors.Black
				});
				// The only entry with Type Absorbance. A670 = 0.8 and A720 = 0.1 give 0.7.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "IAD",
				  Description = "Absorbance Difference Index",
				  Category = "Uncategorized",
				  Notes = "A new index based on vis spectroscopy to characterize the progression of ripening in peach fruit. Ziosi et al. 2008. Typically between 0 - 1.2.",
				  Equation = "A670 - A720",
				  Mask = "0.##",
				  Color = Windows.UI.Colors.LawnGreen,
				  Type = "Absorbance",
					TitleColor = Windows.UI.Colors.Black
				});
				// CPHLA, CPHLB and CPHLT are linear combinations of the same two bands, A663 and
				// A645, with different coefficients. A663 = 0.5 and A645 = 0.2 give 6.35 - 0.518 =
				// 5.832 here, displayed as 5.83.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CPHLA",
				  Description = "Chlorophyll A (µg/cm^3)",
				  Category = "Uncategorized",
				  Notes = "In situ measurement of leaf chlorophyll concentration: analysis of the optical/absolute relationship. Parry et al. 2014",
				  Equation = "(12.7 * A663) - (2.59 * A645)",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// With the same A663 = 0.5 and A645 = 0.2, this gives 4.58 - 2.35 = 2.23.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CPHLB",
				  Description = "Chlorophyll B (µg/cm^3)",
				  Category = "Uncategorized",
				  Notes = "In situ measurement of leaf chlorophyll concentration: analysis of the optical/absolute relationship. Parry et al. 2014",
				  Equation = "(22.9 * A645) - (4.7 * A663)",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// With the same inputs, this gives 4.1 + 4.04 = 8.14.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "CPHLT",
				  Description = "Chlorophyll Total (µg/cm^3)",
				  Category = "Uncategorized",
				  Notes = "In situ measurement of leaf chlorophyll concentration: analysis of the optical/absolute relationship. Parry et al. 2014",
				  Equation = "(8.2 * A663) + (20.2 * A645)",
				  Mask = "0.##",
					Color = Windows.UI.Colors.Green,
					Type = "Reflectance",
					TitleColor = Windows.UI.Colors.Black
				});
				// Unlike every other entry, this equation contains a function call, Math.pow,
				// which raises CCI's T931 / T653 ratio to 0.215. A ratio of 2 gives about -42.9 +
				// 42.1 * 1.161 ≈ 5.97.
				SystemCalculations.Add(new Calculation()
				{
				  Title = "SPAD",
				  Description = "Soil-Plant Analysis Development",
				  Category = "Uncategorized",
				  Notes = "In situ measurement of leaf chlorophyll concentration: analysis of the optical/absolute relationship. Parry et al. 2014",
				  Equation = "(-42.9 + (42.1 * Math.pow(T931 / T653, 0.215)))",
				  Mask = "0.##",
				  Color = Windows.UI.Colors.Green,
				  TitleColor = Windows.UI.Colors.Black,
				  Type = "Transmittance"
				});
			  }
				// Set outside the DeviceType check, so the build runs once whatever the device
				// type. The entries therefore depend only on the device type seen on that first
				// call.
				alreadyloaded = true;
		  }
		  // Returned on every call, whether it is populated or empty.
		  return SystemCalculations;
		}
	}
}
