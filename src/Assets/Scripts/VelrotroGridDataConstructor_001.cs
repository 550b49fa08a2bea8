/*
 * Turns one configuration snapshot into the ordered list of editable tuning grids and publishes
 * the table of ECU option descriptors. BuildTuningDataFromConfigData calls one private factory per
 * table. Each factory picks which arrays in the snapshot hold the cell values and the axis sites,
 * then runs them through the four Check helpers. Those helpers rewrite the snapshot's own arrays
 * in place, so building the grids also repairs the configuration data. Each factory then wraps the
 * same array references in a GridData, adds raw-to-display lookup tables, labels, live-data
 * bindings and a colour ramp, and returns it.
 */
using System.Collections.Generic;

/// <summary>
/// Has no state of its own: every call rebuilds all grids from its argument and writes two static
/// fields on VelrotroConfigDataHandler.
/// </summary>
public static class VelrotroGridDataConstructor_001
{
	/// <summary>
	/// Returns a new list on each call. The position of each grid in the list is fixed by the order
	/// of the Add calls below, so any code that picks a grid by index depends on that order.
	/// Because the factories repair out-of-range or badly ordered arrays in place, calling this
	/// also changes configData. The method also overwrites VelrotroConfigDataHandler.pECUvars and
	/// pStats, replacing whatever an earlier call left there.
	/// </summary>
	public static List<GridData> BuildTuningDataFromConfigData(ConfigurationDataLayout_001 configData)
	{
		List<GridData> list = new List<GridData>();
		list.Clear();
		// Two-axis tables come first (fuel, then ignition), followed by the one-axis compensation,
		// sensor-conversion and boost tables. TargetAFR is last.
		list.Add(FuelMapData(configData));
		list.Add(IgnitionMapData(configData));
		list.Add(FuelAirTempCompensation(configData));
		list.Add(FuelCoolantTempCompensation(configData));
		list.Add(CrankingFuelTime(configData));
        list.Add(CrankingIgnitionAdvance(configData));
		list.Add(StartupEnrichment(configData));
		list.Add(StartupEnrichmentCycles(configData));
		list.Add(TransientEnrichment(configData));
        list.Add(IgnitionAirTempCompensation(configData));
        list.Add(IgnitionCoolantTempCompensation(configData));
		list.Add(IgnAccelAdv(configData));
		list.Add(AirTempSensorConversion(configData));
		list.Add(CoolantTempSensorConversion(configData));
		list.Add(ExhaustGasTemperature(configData)); 
		list.Add(BatteryVoltageConversion(configData));
		list.Add(InjectorDeadTime(configData));
		list.Add(DwellTimeConversion(configData));
		list.Add(MinPWMValveDuty(configData));
		list.Add(BoostTarget(configData));
		list.Add(OverBoost(configData));
        list.Add(TargetAFR(configData));
		// UnityEngine.GameObject.Find returns null when no active object is named "Grid".
		// GetComponent is called on that result straight away, so a scene without such an object
		// makes this line throw before any option descriptors are published.
		OptionsMenu optionsMenu = UnityEngine.GameObject.Find("Grid").GetComponent("OptionsMenu") as OptionsMenu;
		// Because the array is created with both a size and an initializer, the compiler requires
		// EEPROM_NUM_OPTIONS to be a constant equal to the number of entries listed. Adding or
		// removing a descriptor therefore means changing that constant as well. Each entry carries
		// a label, a unit string, a flag and two integers, and in every entry the first integer is
		// no larger than the second. The Cranking Idle Valve Duty entry uses 58 and 150, the same
		// limits MinPWMValveDuty applies to its cells.
		VelrotroConfigDataHandler.pECUvars = new ECUVariableInfo[ConfigDataConstants_001.EEPROM_NUM_OPTIONS]
		{
			new ECUVariableInfo("Teeth Per Revolution", "teeth", false, 116, 132),
			new ECUVariableInfo("Stroke tooth on ref pulse", string.Empty, false, 0, 65),
			new ECUVariableInfo("Rotation tooth on ref pulse", string.Empty, false, 0, 132),
			new ECUVariableInfo("Cylinder pairs", string.Empty, false, 2, 3),
			new ECUVariableInfo("Cylinder pair 1 IGN offset", string.Empty, false, 0, 15),
			new ECUVariableInfo("Cylinder pair 2 IGN offset", string.Empty, false, 0, 15),
			new ECUVariableInfo("Cylinder pair 3 IGN offset", string.Empty, false, 0, 15),
			new ECUVariableInfo("Cylinder pair 1 TDC tooth", string.Empty, false, 0, 132),
			new ECUVariableInfo("Cylinder pair 2 TDC tooth", string.Empty, false, 0, 132),
			new ECUVariableInfo("Cylinder pair 3 TDC tooth", string.Empty, false, 0, 132),
			new ECUVariableInfo("MAP sample tooth", string.Empty, false, 0, 65),
			new ECUVariableInfo("Wasted spark enabled", string.Empty, false, 0, 1),
			new ECUVariableInfo("Coasting fuel cut enabled", string.Empty, false, 0, 1),
			new ECUVariableInfo("Coasting fuel cut RPM limit", "RPM", false, 1000, 2000),
			new ECUVariableInfo("EGT ADC channel source", string.Empty, false, 0, 7),
			new ECUVariableInfo("MAP Sensor Min Value", "mBar", false, 0, 2000),
			new ECUVariableInfo("MAP Sensor Max Value", "mBar", false, 0, ConfigDataConstants_001.MAX_PRESSURE),
			new ECUVariableInfo("MAP Sensor Min Offset", "10-bit", false, 0, 1024),
			new ECUVariableInfo("MAP Sensor Max Offset", "10-bit", false, 0, 1024),
			new ECUVariableInfo("MAP Averaging Limit", "mBar", false, 0, 100),
			new ECUVariableInfo("MAP Averaging Samples", "samples", false, 1, 8),
			new ECUVariableInfo("MAP Latest Sample Gain", "error/x", false, 0, 500),
			new ECUVariableInfo("Engine Speed Averaging Limit", "RPM", false, 0, 1000),
			new ECUVariableInfo("Engine Speed Latest Sample Gain", "error/x", false, 0, 500),
			new ECUVariableInfo("Cranking RPM Threshold", "RPM", false, 0, 1000),
			new ECUVariableInfo("Cranking Dwell Teeth", "teeth", false, 5, 100),
			new ECUVariableInfo("Cranking Fuel Cut Rotations", "rotations", false, 10, 30),
			new ECUVariableInfo("Cranking Idle Valve Duty", "raw", false, 58, 150),
			new ECUVariableInfo("Injections/4 Stroke Cycle", string.Empty, false, 1, 2),
			new ECUVariableInfo("Rev Limit", "RPM", false, 0, 8000),
			new ECUVariableInfo("Rev Limit Hysteresis", "RPM", false, 0, 500),
			new ECUVariableInfo("Limp Mode Rev Limit", "RPM", false, 0, 4000),
			new ECUVariableInfo("Idle Target", "RPM", false, 0, 2000),
			new ECUVariableInfo("Idle Ignition Advance", "8-bit", false, 0, 255),
			new ECUVariableInfo("Idle Ignition Advance Mode", "0/1/2", false, 0, 2),
			new ECUVariableInfo("Ignition Damping Enabled", "0/1", false, 0, 1),
			new ECUVariableInfo("Ignition Damping Clamp", "8-bit", false, 0, 100),
			new ECUVariableInfo("PWM Integral Gain", "error/x", false, 0, 500),
			new ECUVariableInfo("PWM Max Int Gain", string.Empty, false, 0, 100),
			new ECUVariableInfo("PWM Integral Frequency", "strokes", false, 0, 100),
			new ECUVariableInfo("Wideband Min", "AFR * 100", false, 0, 4000),
			new ECUVariableInfo("Wideband Max", "AFR * 100", false, 0, 4000),
			new ECUVariableInfo("Wideband Min Offset", "8-bit", false, 0, 64),
			new ECUVariableInfo("Wideband Max Offset", "8-bit", false, 191, 255),
			new ECUVariableInfo("Closed Loop Fueling Enabled", "0/1", false, 0, 1),
			new ECUVariableInfo("Closed Loop Fueling Coarse Adj", string.Empty, false, 0, 5),
			new ECUVariableInfo("Closed Loop Update Freq", "87hz Ticks", false, 1, 50),
			new ECUVariableInfo("Closed Loop Max Correction", "%", false, 10, 50),
			new ECUVariableInfo("Closed Loop MAP ROC Limit", "mBar/s", false, 0, 1000),
			new ECUVariableInfo("Closed Loop Accel Limit", "RPM/s", false, 0, 1000),
			new ECUVariableInfo("TPS Closed ADC", string.Empty, false, 0, 1024),
			new ECUVariableInfo("TPS Fully Open ADC", string.Empty, false, 0, 1024),
			new ECUVariableInfo("Transient Pool Percentage", string.Empty, false, 0, 200),
			new ECUVariableInfo("Transient Recovery Percentage", string.Empty, false, 0, 100),
			new ECUVariableInfo("Transient Fuel Deadband", "INJ Ticks", false, 0, 100),
			new ECUVariableInfo("Boost Solenoid MAP Trigger", string.Empty, false, 0, ConfigDataConstants_001.MAX_PRESSURE),
			new ECUVariableInfo("Boost Solenoid TPS Control Enabled", string.Empty, false, 0, 1),
			new ECUVariableInfo("Boost Solenoid TPS Threshold", string.Empty, false, 0, 1000),
			new ECUVariableInfo("Debug", string.Empty, false, 0, 65535),
			new ECUVariableInfo("Test Value", string.Empty, false, 0, 65535)
		};
		// Reads from VelrotroConfigDataHandler.activeConfigData, not from the configData argument.
		// activeConfigData must therefore be set before this call, or the member access throws. If
		// it points at a different snapshot, the options published here will not match the grids
		// returned.
		VelrotroConfigDataHandler.pStats = VelrotroConfigDataHandler.activeConfigData.ECUOptions;
		// The returned grids hold references to configData's arrays rather than copies made here,
		// so edits made through a grid reach the configuration object directly.
		return list;
	}

	/// <summary>
	/// Checks a byte array of axis sites against [min, max] and against strict ordering. If either
	/// check fails, it logs the name and replaces the whole array with evenly spaced values. It
	/// then pins the first and last sites to the limits. It returns true only when the array was
	/// non-null and passed every check. Every caller in this file ignores the result and relies on
	/// the in-place repair. A non-null array must hold at least one element, because the last
	/// element is read without a length check.
	/// </summary>
	private static bool CheckByteStepsArray(byte[] array, int min, int max, bool ascendingValues, string name)
	{
		// Every factory calls this for both its byte and its ushort variants, and for the z axis
		// even when the table has none. Most of those arguments are null, so they fall through
		// here with no effect.
		if (array == null)
		{
			return false;
		}
		bool foundError = false;
		// Ascending mode applies to speed, load, temperature and voltage axes. Descending mode is
		// used only by the two temperature-sensor conversion tables, whose resistance sites fall
		// as the index grows.
		if (ascendingValues)
		{
			// Any element outside [min, max] marks the array bad. The loop keeps going after the
			// first failure, but later failures change nothing.
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] > max)
				{
					foundError = true;
				}
				if (array[i] < min)
				{
					foundError = true;
				}
			}
			// Sites must rise strictly. Two equal neighbours, such as 40, 40, count as an error
			// just as a drop does, because lookups need a distinct interval between each pair of
			// sites.
			for (int j = 1; j < array.Length; j++)
			{
				if (array[j] <= array[j - 1])
				{
					foundError = true;
				}
			}
			// The last site must reach at least a tenth of max, in integer division. For max 255
			// the threshold is 25, so an array ending at 20 is rejected even if it is in range and
			// increasing. This catches an array that is sorted but squeezed into the bottom of the
			// range.
			if (array[array.Length - 1] < max / 10)
			{
				foundError = true;
			}
			if (foundError)
			{
				UnityEngine.Debug.Log("Error in byte step array " + name);
			}
			if (foundError)
			{
				// Rebuilds the sites in even steps of max / Length, using integer division. For
				// max 255 and 8 sites the step is 31, giving 0, 31, 62, 93, 124, 155, 186, 217.
				// The last site ends below max because the division rounds down. Whatever values
				// the array held before are lost.
				for (int k = 0; k < array.Length; k++)
				{
					array[k] = (byte)(max / array.Length * k);
				}
			}
			// Runs whether or not the array was rebuilt. A rebuilt array never ends above max, so
			// in practice this can only fire for an array that passed the checks, and such an
			// array is already within max.
			if (array[array.Length - 1] > max)
			{
				array[array.Length - 1] = (byte)max;
			}
			// A rebuilt ascending array always starts at 0. This raises its first site to min when
			// min is above 0, for example to 10 when min is 10. Every byte caller in this file
			// passes min 0.
			if (array[0] < min)
			{
				array[0] = (byte)min;
			}
		}
		else
		{
			// Mirror of the ascending branch, except that there is no check on the last element's
			// size.
			for (int l = 0; l < array.Length; l++)
			{
				if (array[l] > max)
				{
					foundError = true;
				}
				if (array[l] < min)
				{
					foundError = true;
				}
			}
			// Sites must fall strictly. Equal neighbours are treated as an error here too.
			for (int m = 1; m < array.Length; m++)
			{
				if (array[m] >= array[m - 1])
				{
					foundError = true;
				}
			}
			if (foundError)
			{
				UnityEngine.Debug.Log("Error in byte step array " + name);
			}
			if (foundError)
			{
				// Rebuilds the sites counting down from max in steps of max / Length. For max 255
				// and 8 sites this gives 255, 224, 193, 162, 131, 100, 69, 38. The first site
				// therefore always equals max, and the last stays above 0.
				for (int n = 0; n < array.Length; n++)
				{
					array[n] = (byte)(max - max / array.Length * n);
				}
			}
			// Pins the last, smallest site up to min. With min 0, as both descending callers pass,
			// this never triggers.
			if (array[array.Length - 1] < min)
			{
				array[array.Length - 1] = (byte)min;
			}
			if (array[0] > max)
			{
				array[0] = (byte)max;
			}
		}
		// foundError stays true after a repair, so a repaired array still returns false. A null
		// array also returns false, so callers cannot tell a repaired array from a missing one by
		// the result alone.
		if (!foundError)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Performs the same checks and repair as the byte version, but on ushort sites. The result
	/// here is the error flag itself: true means the array was bad, logged and rewritten, while
	/// false covers both a passing array and a null one. Callers in this file discard the value. A
	/// non-null array needs at least one element for the reads of the last element to succeed.
	/// </summary>
	private static bool CheckUshortStepsArray(ushort[] array, int min, int max, bool ascendingValues, string name)
	{
		if (array == null)
		{
			return false;
		}
		bool result = false;
		// Every ushort site array in this file is checked in ascending mode. The descending branch
		// below is reached only if a caller passes false with a non-null array.
		if (ascendingValues)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] > max)
				{
					result = true;
				}
				if (array[i] < min)
				{
					result = true;
				}
			}
			// Strictly increasing, as in the byte version: a repeated speed or load site counts as
			// an error.
			for (int j = 1; j < array.Length; j++)
			{
				if (array[j] <= array[j - 1])
				{
					result = true;
				}
			}
			// For IgnAccelAdv, with max 3000, the last site must be at least 300. For the MAX_RPM
			// and MAX_PRESSURE axes the threshold is a tenth of those constants.
			if (array[array.Length - 1] < max / 10)
			{
				result = true;
			}
			if (result)
			{
				UnityEngine.Debug.Log("Error in increasing ushort step array " + name);
			}
			if (result)
			{
				for (int k = 0; k < array.Length; k++)
				{
					// Even spacing by integer division. With max 3000 and 16 sites the step is
					// 187, giving 0, 187, ..., 2805. The product never exceeds max, so the cast to
					// ushort keeps the value as long as max fits in a ushort.
					array[k] = (ushort)(max / array.Length * k);
				}
			}
			if (array[array.Length - 1] > max)
			{
				array[array.Length - 1] = (ushort)max;
			}
			if (array[0] < min)
			{
				array[0] = (ushort)min;
			}
		}
		else
		{
			for (int l = 0; l < array.Length; l++)
			{
				if (array[l] > max)
				{
					result = true;
				}
				if (array[l] < min)
				{
					result = true;
				}
			}
			for (int m = 1; m < array.Length; m++)
			{
				if (array[m] >= array[m - 1])
				{
					result = true;
				}
			}
			if (result)
			{
				UnityEngine.Debug.Log("Error in decreasing ushort step array " + name);
			}
			if (result)
			{
				for (int n = 0; n < array.Length; n++)
				{
					// Counts down from max in the same integer steps; with max 3000 and 16 sites
					// this gives 3000, 2813, ..., 195.
					array[n] = (ushort)(max - max / array.Length * n);
				}
			}
			if (array[array.Length - 1] < min)
			{
				array[array.Length - 1] = (ushort)min;
			}
			if (array[0] > max)
			{
				array[0] = (ushort)max;
			}
		}
		return result;
	}

	/// <summary>
	/// Clamps every cell value into [min, max] in place. Unlike the step checks, this leaves values
	/// that are already in range untouched and does not look at their order. It returns true when
	/// at least one value was clamped, and false for a null array or one that was already in range.
	/// </summary>
	private static bool CheckByteDataPoints(byte[] dataPoints, int min, int max, string name)
	{
		if (dataPoints == null)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < dataPoints.Length; i++)
		{
			if (dataPoints[i] > max)
			{
				result = true;
				dataPoints[i] = (byte)max;
			}
			// Compares the value as it stands after the upper clamp. With min not above max, a
			// value that was lowered to max can never then fall below min, so at most one of the
			// two assignments takes effect.
			if (dataPoints[i] < min)
			{
				result = true;
				dataPoints[i] = (byte)min;
			}
		}
		if (result)
		{
			UnityEngine.Debug.Log("Error in data points byte array for " + name);
		}
		return result;
	}

	/// <summary>
	/// Same in-place clamp as CheckByteDataPoints, for ushort cells. FuelMapData, for example, uses
	/// it to cap every injector time at 7000. With min 0, only the upper bound can fire.
	/// </summary>
	private static bool CheckUshortDataPoints(ushort[] dataPoints, int min, int max, string name)
	{
		if (dataPoints == null)
		{
			return false;
		}
		bool result = false;
		for (int i = 0; i < dataPoints.Length; i++)
		{
			if (dataPoints[i] > max)
			{
				result = true;
				dataPoints[i] = (ushort)max;
			}
			if (dataPoints[i] < min)
			{
				result = true;
				dataPoints[i] = (ushort)min;
			}
		}
		if (result)
		{
			UnityEngine.Debug.Log("Error in data points ushort array for " + name);
		}
		return result;
	}

	/// <summary>
	/// Builds the two-axis base fuel table. Its cells and both axes are ushort arrays, and the byte
	/// slots stay null.
	/// </summary>
	private static GridData FuelMapData(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.fuelMap;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.fuelMapSpeedSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = configData.fuelMapLoadSites;
		string gridName = "Fuel Map";
		string xStepLabel = "Engine Speed (RPM)";
		string zStepLabel = "Engine Load (mBar)";
		// Cell values above 7000 are clamped to 7000 by CheckUshortDataPoints. This limit also
		// sets the length of the injector-time lookup table below.
		int maxValue = 7000;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = ConfigDataConstants_001.MAX_RPM;
		int minZStep = 0;
		int maxZStep = ConfigDataConstants_001.MAX_PRESSURE;
		// Both byte step arrays are null here, so these two calls return at once. They are kept so
		// that every factory runs the same sequence of checks.
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		// Repairs fuelMapSpeedSites and fuelMapLoadSites in configData itself. The sites must rise
		// strictly and end at no less than a tenth of MAX_RPM or MAX_PRESSURE respectively, or
		// they are replaced by evenly spaced values.
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		// Runs after every check, so the GridData wraps arrays that are already clamped and
		// ordered. Every factory in this file builds its GridData the same way.
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		// Binds the cell value, the horizontal axis and the vertical axis to three live readings,
		// one for each of the three live-data fields.
		gridData.rawDataPointLiveData = LiveDataTypes.BaseFuelTime;
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
		gridData.dataPointsValueLabel = "ms";
		gridData.dataPointsLabel = "Injector Time";
		// Each lookup table is indexed by raw value and has one slot per raw value from 0 up to
		// its maximum. This table has 7001 entries, so entry i is the display form of raw injector
		// time i. The axis tables are sized from MAX_RPM + 1 and MAX_PRESSURE + 1 in the same way.
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.zStepArrayHumanReadable = new float[maxZStep + 1];
		// Fills the table ahead of time by calling the converter once for each possible raw value,
		// so that displaying a cell becomes an array lookup.
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.FuelTimeRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
		}
		for (int k = 0; k < gridData.zStepArrayHumanReadable.Length; k++)
		{
			gridData.zStepArrayHumanReadable[k] = VelroTroRawValueConverter_001.ManifoldPressureRawToHuman(k);
		}
		// The only grid with a green, white and blue ramp; every other grid uses green, yellow and
		// red. The three colours sit at stops 0, 0.5 and 1 in colourScalar.
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.white,
			UnityEngine.Color.blue
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds the two-axis ignition table. Its cells are bytes, while its speed and load sites are
	/// ushort arrays checked against the same MAX_RPM and MAX_PRESSURE limits as the fuel map.
	/// </summary>
	private static GridData IgnitionMapData(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.ignitionMap;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.ignitionMapSpeedSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = configData.ignitionMapLoadSites;
		string gridName = "Igntion Map";
		string xStepLabel = "Engine Speed (RPM)";
		string zStepLabel = "Engine Load (mBar)";
		// The range 0 to 255 covers every byte value, so CheckByteDataPoints never clamps anything
		// in ignitionMap. The lookup table below therefore has 256 entries, one for each possible
		// cell value.
		int maxValue = 255;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = ConfigDataConstants_001.MAX_RPM;
		int minZStep = 0;
		int maxZStep = ConfigDataConstants_001.MAX_PRESSURE;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.rawDataPointLiveData = LiveDataTypes.BaseIgnitionAdvance;
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.zStepArrayHumanReadable = new float[maxZStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Converts every raw advance value with the same converter that IgnAccelAdv and
			// CrankingIgnitionAdvance use.
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
		}
		for (int k = 0; k < gridData.zStepArrayHumanReadable.Length; k++)
		{
			gridData.zStepArrayHumanReadable[k] = VelroTroRawValueConverter_001.ManifoldPressureRawToHuman(k);
		}
		gridData.dataPointsValueLabel = "°";
		gridData.dataPointsLabel = "Ignition Advance";
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis table mapping sensor resistance sites to air temperature. Both arrays are
	/// bytes, and it has no z axis.
	/// </summary>
	private static GridData AirTempSensorConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.airTemperatureConversionValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.airTemperatureConversionSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Air Temperature Sensor Conversion";
		string xStepLabel = "Resistance";
		string zStepLabel = string.Empty;
		// Cell values above 190 are clamped down, so the temperature lookup has 191 entries, for
		// raw values 0 through 190.
		int maxValue = 190;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		// Descending mode: the resistance sites must fall strictly from index 0. A bad array is
		// rebuilt from 255 downward, for example to 255, 224, ..., 38 when there are 8 sites.
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, false, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, false, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, false, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, false, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.AirTemperatureRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			// The axis lookup covers every byte value, so any site value, before or after repair,
			// has a display entry.
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.SensorResistanceRawToHuman(j);
		}
		// Set after construction, so it replaces whatever the constructor stored from the
		// descriptive "Resistance" label with the unit symbol.
		gridData.xStepLabel = "Ω";
		gridData.dataPointsValueLabel = "°C";
		gridData.dataPointsLabel = "Temperature";
		// Only the axis is bound to a live reading here; no live cell value is assigned.
		gridData.xStepLiveData = LiveDataTypes.ADCAirTempSensor;
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds the same kind of table as AirTempSensorConversion, for the coolant sensor: descending
	/// byte resistance sites, cells capped at 190, and the coolant converter for display.
	/// </summary>
	private static GridData CoolantTempSensorConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.coolantTemperatureConversionValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.coolantTemperatureConversionSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Coolant Temperature Sensor Conversion";
		string xStepLabel = "Resistance";
		string zStepLabel = string.Empty;
		int maxValue = 190;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		// Like the air table, this uses descending mode, so a rebuilt array of sites counts down
		// from 255.
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, false, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, false, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, false, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, false, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.SensorResistanceRawToHuman(j);
		}
		gridData.dataPointsLabel = "Temperature";
		gridData.dataPointsValueLabel = "°C";
		// Replaces the descriptive axis label passed to the constructor with the unit symbol.
		gridData.xStepLabel = "Ω";
		gridData.xStepLiveData = LiveDataTypes.ADCCoolantSensor;
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table that maps measured ADC voltage sites to battery voltage. Both
	/// ranges span the full 0 to 255 byte range, so only the site order and the tenth-of-max rule
	/// can trigger a repair.
	/// </summary>
	private static GridData BatteryVoltageConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.batteryVoltageConversionValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.batteryVoltageConversionSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Battery Voltage Scaling";
		string xStepLabel = "Measured Voltage";
		string zStepLabel = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		// The last site must be at least 25 (255 / 10), or the sites are rebuilt to 0, 31, 62, ...
		// for eight sites.
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.BatteryVoltageRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			// The axis is shown through the ADC voltage converter, while the cells use the battery
			// voltage converter, so the axis and the cells are displayed in different scales.
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.ADCVoltageRawToHuman(j);
		}
		gridData.xStepLabel = "V";
		gridData.dataPointsValueLabel = "V";
		gridData.dataPointsLabel = "Battery Voltage";
		gridData.xStepLiveData = LiveDataTypes.ADCBatteryVoltage;
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of injector dead time against battery-voltage sites. Both
	/// ranges are the full byte range.
	/// </summary>
	private static GridData InjectorDeadTime(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.injectorDeadTimeValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.injectorDeadTimeSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Injector Dead Time Compensation";
		string xStepLabel = "Battery Voltage";
		string zStepLabel = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Injector Dead Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "V";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		// Binds the axis to the converted battery voltage rather than to the raw ADC reading that
		// BatteryVoltageConversion uses.
		gridData.xStepLiveData = LiveDataTypes.BatteryVoltage;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.InjectorDeadTimeRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			// The axis sites are displayed through the same battery voltage converter that
			// BatteryVoltageConversion applies to its cells.
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.BatteryVoltageRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table giving the number of revolutions of startup enrichment for
	/// each coolant temperature site.
	/// </summary>
	private static GridData StartupEnrichmentCycles(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.startupEnrichmentCyclesValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.startupEnrichmentCyclesSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Startup Fuel Enrichment Duration";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = string.Empty;
		// Cells above 5000 are clamped down, so the identity lookup below has 5001 entries.
		int maxValue = 5000;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		// The coolant sites are ushort values but are limited to 0 through 255, and they must end
		// at or above 25.
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Startup Enrichment Duration (Revolutions)";
		gridData.dataPointsValueLabel = " Rev";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Identity mapping: raw value 37 displays as 37 revolutions, with no converter
			// involved.
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table of cranking fuel time for each coolant temperature site.
	/// </summary>
	private static GridData CrankingFuelTime(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.crankingEnrichmentValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.crankingEnrichmentSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Cranking Fuel Time";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = string.Empty;
		// The cap of 50000 means the fuel-time lookup below has 50001 entries, the largest table
		// built in this file. Every entry is computed once when the grid is built.
		int maxValue = 50000;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		// Only values above 50000 are affected; with min 0, the lower clamp never fires for ushort
		// cells.
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Cranking Fuel Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.FuelTimeRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table of startup enrichment percentage for each coolant temperature
	/// site.
	/// </summary>
	private static GridData StartupEnrichment(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.startupEnrichmentValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.startupEnrichmentSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Startup Fuel Enrichment";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = string.Empty;
		int maxValue = 200;
		// The lower limit of 100 means any stored value below 100, including 0, is raised to 100
		// by CheckUshortDataPoints, so a cell can never hold less than 100.
		int minValue = 100;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Startup Enrichment";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		// The lookup spans 0 through 200, even though the clamp keeps cells between 100 and 200,
		// so entries 0 to 99 are never reached by a checked cell.
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Identity mapping: raw 150 displays as 150%.
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table of extra ignition advance against engine acceleration sites.
	/// </summary>
	private static GridData IgnAccelAdv(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.engineAccelerationIgnitionValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.engineAccelerationIgnitionSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Ignition Acceleration Advance";
		string xStepLabel = "Acceleration";
		string zStepLabel = string.Empty;
		int maxValue = 30;
		int minValue = 0;
		int minXStep = 0;
		// The acceleration axis runs from 0 to 3000, so the sites must end at or above 300 and the
		// identity axis lookup has 3001 entries.
		int maxXStep = 3000;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		// Cells above 30 are clamped to 30, so the advance lookup has only 31 entries.
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Acceleration Ignition Advance";
		gridData.dataPointsValueLabel = "°";
		gridData.xStepLabel = "Engine Acceleration (RPM/s)";
		gridData.xStepLiveData = LiveDataTypes.EngineAcceleration;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			// Identity mapping for the axis: a site of 1200 displays as 1200 with no scaling.
			gridData.xStepArrayHumanReadable[j] = j;
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table of boost solenoid duty against engine speed sites.
	/// </summary>
	private static GridData BoostTarget(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.boostTargetValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.boostTargetSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Boost Solenoid Duty";
		string xStepLabel = "Engine Speed";
		string zStepLabel = "%";
		int maxValue = 85;
		// Duty is held between 15 and 85. A stored 0 becomes 15 and a stored 100 becomes 85 when
		// the cells are checked.
		int minValue = 15;
		int minXStep = 0;
		int maxXStep = ConfigDataConstants_001.MAX_RPM;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Duty Cycle";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "RPM";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		// The duty lookup has 86 entries and is the identity, so raw 40 is shown as 40%; entries 0
		// to 14 are never reached by a checked cell.
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table of the manifold pressure limit for each engine speed site.
	/// </summary>
	private static GridData OverBoost(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.overBoostLimitValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.overBoostLimitSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Over Boost Limit";
		string xStepLabel = "Engine Speed";
		string zStepLabel = string.Empty;
		// The cell limit is MAX_PRESSURE, the same ceiling the load axes use elsewhere. The
		// identity lookup below therefore has MAX_PRESSURE + 1 entries.
		int maxValue = ConfigDataConstants_001.MAX_PRESSURE;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = ConfigDataConstants_001.MAX_RPM;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Over Boost Limit";
		gridData.dataPointsValueLabel = "mBar";
		gridData.xStepLabel = "RPM";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Raw pressure values are shown unconverted in mBar here, while the fuel and ignition
			// map load axes go through the manifold pressure converter.
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table that limits transient fuel to a percentage at each engine
	/// speed site.
	/// </summary>
	private static GridData TransientEnrichment(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.transientFuelAccelClampValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.transientFuelAccelClampSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Transient Fuel Clamp";
		string xStepLabel = "Engine Speed";
		string zStepLabel = "Percent of base fuel";
		// Cells are clamped to at most 100, so the identity lookup has 101 entries and raw 60
		// reads as 60%.
		int maxValue = 100;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = ConfigDataConstants_001.MAX_RPM;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Transient Fuel Clamp (%)";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "Engine Speed (RPM)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis ushort table that maps thermocouple voltage sites to exhaust gas
	/// temperature.
	/// </summary>
	private static GridData ExhaustGasTemperature(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = null;
		ushort[] dataPointsUshort = configData.EGTValues;
		byte[] xStepsByte = null;
		ushort[] xStepsUshort = configData.EGTSites;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Exhaust Gas Temperature Calibration";
		string xStepLabel = "Thermocouple Voltage";
		string zStepLabel = "Temperature";
		// Cells above 1000 are clamped; the identity lookup has 1001 entries, so raw 650 reads as
		// 650 °C.
		int maxValue = 1000;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		// The voltage sites are ushort values limited to 0 through 255 and must end at 25 or more.
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Exhaust Gas Temperature (°C)";
		gridData.dataPointsValueLabel = "°C";
		gridData.xStepLabel = "Voltage (V)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		gridData.xStepLiveData = LiveDataTypes.ExternalThermocouple;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			// Both lookups are identities. The axis shows the raw site number under the "Voltage
			// (V)" label, with no conversion applied.
			gridData.xStepArrayHumanReadable[j] = j;
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of coil dwell time against battery-voltage sites. It mirrors
	/// InjectorDeadTime in layout, with the dwell converter used for the cells.
	/// </summary>
	private static GridData DwellTimeConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.dwellTimeValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.dwellTimeSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Ignition Coil Dwell Compensation";
		string xStepLabel = "Battery Voltage";
		string zStepLabel = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.dataPointsLabel = "Dwell Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "V";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		// Binds the axis to the same live battery voltage reading as InjectorDeadTime, and
		// displays its sites through the same battery voltage converter.
		gridData.xStepLiveData = LiveDataTypes.BatteryVoltage;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.DwellTimeRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.BatteryVoltageRawToHuman(j);
		}
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of fuel correction against air temperature sites.
	/// </summary>
	private static GridData FuelAirTempCompensation(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.fuelAirTempCompensationValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.fuelAirTempCompensationSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Fuel Air Temperature Compensation";
		string xStepLabel = "Air Temperature";
		string zStepLabel = null;
		int maxValue = 200;
		// Cells are held between 80 and 200. A stored 50 becomes 80 and a stored 230 becomes 200,
		// and the lookup covers 0 through 200.
		int minValue = 80;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		// Binds the cell value to a live compensation reading as well as binding the axis to live
		// air temperature.
		gridData.rawDataPointLiveData = LiveDataTypes.FuelAirTempCompensation;
		gridData.xStepLiveData = LiveDataTypes.AirTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.FuelAirTemperatureCompensationRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.AirTemperatureRawToHuman(j);
		}
		gridData.dataPointsValueLabel = "%";
		gridData.dataPointsLabel = "Percent Fuel Enrichment";
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of fuel correction against coolant temperature sites.
	/// </summary>
	private static GridData FuelCoolantTempCompensation(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.fuelCoolantTempCompensationValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.fuelCoolantTempCompensationSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Fuel Coolant Temperature Compensation";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = null;
		int maxValue = 255;
		// The lower limit of 100 raises any stored value below 100; the upper limit of 255 never
		// clamps a byte.
		int minValue = 100;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.rawDataPointLiveData = LiveDataTypes.FuelCoolantTempCompensation;
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.FuelCoolantTemperatureCompensationRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.dataPointsValueLabel = "%";
		gridData.dataPointsLabel = "Percent Fuel Enrichment";
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of minimum valve duty against coolant temperature sites. It has
	/// no live binding for the cell value.
	/// </summary>
	private static GridData MinPWMValveDuty(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.MinPWMDutyValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.minPWMDutySites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Minimum PWM valve duty";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = null;
		int maxValue = 150;
		// Cells are held between 58 and 150, the same pair of limits given to the Cranking Idle
		// Valve Duty option descriptor.
		int minValue = 58;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Scales raw duty by 100/180 rather than calling a converter. Raw 58 reads as about
			// 32.2%, raw 90 as 50% and raw 150 as about 83.3%. Floating-point division keeps the
			// fraction.
			gridData.dataPointHumanReadableArray[i] = (float)i / 180f * 100f;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.dataPointsValueLabel = "%";
		gridData.dataPointsLabel = "Duty";
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

	/// <summary>
	/// Builds a one-axis byte table of ignition advance while cranking, against coolant temperature
	/// sites. The cell range is the full byte range, so the cells are never clamped.
	/// </summary>
	private static GridData CrankingIgnitionAdvance(ConfigurationDataLayout_001 configData)
	{
		byte[] dataPointsByte = configData.crankingIgnitionValues;
		ushort[] dataPointsUshort = null;
		byte[] xStepsByte = configData.crankingIgnitionSites;
		ushort[] xStepsUshort = null;
		byte[] zStepsByte = null;
		ushort[] zStepsUshort = null;
		string gridName = "Cranking Ignition Advance";
		string xStepLabel = "Coolant Temperature";
		string zStepLabel = null;
		int maxValue = 255;
		int minValue = 0;
		int minXStep = 0;
		int maxXStep = 255;
		int minZStep = 0;
		int maxZStep = 0;
		CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
		CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
		CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
		CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
		CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
		CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
		GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			// Converts each raw advance value with the same converter that the main ignition map
			// uses.
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
		}
		gridData.dataPointsValueLabel = "°%";
		gridData.dataPointsLabel = "Cranking Ignition Advance";
		gridData.colors = new UnityEngine.Color[3]
		{
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
		};
		gridData.colourScalar = new float[3]
		{
			0f,
			0.5f,
			1f
		};
		return gridData;
	}

    /// <summary>
    /// Builds a one-axis byte table of ignition correction against air temperature sites, displayed
    /// through the ignition compensation converter.
    /// </summary>
    private static GridData IgnitionAirTempCompensation(ConfigurationDataLayout_001 configData)
    {
        byte[] dataPointsByte = configData.ignitionAirTempCompensationValues;
        ushort[] dataPointsUshort = null;
        byte[] xStepsByte = configData.ignitionAirTempCompensationSites;
        ushort[] xStepsUshort = null;
        byte[] zStepsByte = null;
        ushort[] zStepsUshort = null;
        string gridName = "Ignition Air Temperature Compensation";
        string xStepLabel = "Air Temperature";
        string zStepLabel = null;
        // Cells are held between 64 and 192, so the lookup has 193 entries and raw values below 64
        // are raised to 64.
        int maxValue = 192;
        int minValue = 64;
        int minXStep = 0;
        int maxXStep = 255;
        int minZStep = 0;
        int maxZStep = 0;
        CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
        CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
        CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
        CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
        CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
        CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
        GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
        // Binds the cell value to a live ignition reading and the axis to live air temperature.
        gridData.rawDataPointLiveData = LiveDataTypes.IgnitionAirTempAdvance;
        gridData.xStepLiveData = LiveDataTypes.AirTemperature;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
        for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
        {
            gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnCompRawToHuman(i);
        }
        for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
        {
            gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.AirTemperatureRawToHuman(j);
        }
        gridData.dataPointsValueLabel = "°";
        gridData.dataPointsLabel = "Ignition Retard";
        gridData.colors = new UnityEngine.Color[3]
        {
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
        };
        gridData.colourScalar = new float[3]
        {
			0f,
			0.5f,
			1f
        };
        return gridData;
    }

    /// <summary>
    /// Builds the coolant counterpart of IgnitionAirTempCompensation, with the same 64 to 192 cell
    /// limits and the same converter. Only the source arrays, the axis converter and the live
    /// bindings differ.
    /// </summary>
    private static GridData IgnitionCoolantTempCompensation(ConfigurationDataLayout_001 configData)
    {
        byte[] dataPointsByte = configData.ignitionCoolantTempCompensationValues;
        ushort[] dataPointsUshort = null;
        byte[] xStepsByte = configData.ignitionCoolantTempCompensationSites;
        ushort[] xStepsUshort = null;
        byte[] zStepsByte = null;
        ushort[] zStepsUshort = null;
        string gridName = "Ignition Coolant Temperature Compensation";
        string xStepLabel = "Coolant Temperature";
        string zStepLabel = null;
        int maxValue = 192;
        int minValue = 64;
        int minXStep = 0;
        int maxXStep = 255;
        int minZStep = 0;
        int maxZStep = 0;
        CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
        CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
        CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
        CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
        CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
        CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
        GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
        gridData.rawDataPointLiveData = LiveDataTypes.IgnitionCoolantTempAdvance;
        gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
        for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
        {
            gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnCompRawToHuman(i);
        }
        for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
        {
            gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(j);
        }
        gridData.dataPointsValueLabel = "°";
        gridData.dataPointsLabel = "Ignition Retard";
        gridData.colors = new UnityEngine.Color[3]
        {
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
        };
        gridData.colourScalar = new float[3]
        {
			0f,
			0.5f,
			1f
        };
        return gridData;
    }

    /// <summary>
    /// Builds a two-axis table of target air-fuel ratio. Like the ignition map, it has byte cells
    /// with ushort speed and load sites.
    /// </summary>
    private static GridData TargetAFR(ConfigurationDataLayout_001 configData)
    {
        byte[] dataPointsByte = configData.targetAFRValues;
        ushort[] dataPointsUshort = null;
        byte[] xStepsByte = null;
        ushort[] xStepsUshort = configData.targetAFRSpeedSites;
        byte[] zStepsByte = null;
        ushort[] zStepsUshort = configData.targetAFRLoadSites;
        string gridName = "Target AFR";
        string xStepLabel = "Engine Speed";
        string zStepLabel = "Engine Load";
        // Cells are held between 120 and 160, so a stored 0 becomes 120. The AFR lookup has 161
        // entries, and entries 0 to 119 are never reached by a checked cell.
        int maxValue = 160;
        int minValue = 120;
        int minXStep = 0;
        int maxXStep = ConfigDataConstants_001.MAX_RPM;
        int minZStep = 0;
        int maxZStep = ConfigDataConstants_001.MAX_PRESSURE;
        CheckByteStepsArray(xStepsByte, minXStep, maxXStep, true, gridName);
        CheckByteStepsArray(zStepsByte, minZStep, maxZStep, true, gridName);
        // Uses the same ascending rules and MAX_RPM and MAX_PRESSURE limits as the fuel and
        // ignition maps. These sites are separate arrays, however, and are repaired independently
        // of the other maps.
        CheckUshortStepsArray(xStepsUshort, minXStep, maxXStep, true, gridName);
        CheckUshortStepsArray(zStepsUshort, minZStep, maxZStep, true, gridName);
        CheckByteDataPoints(dataPointsByte, minValue, maxValue, gridName);
        CheckUshortDataPoints(dataPointsUshort, minValue, maxValue, gridName);
        GridData gridData = new GridData(dataPointsByte, dataPointsUshort, xStepsByte, xStepsUshort, zStepsByte, zStepsUshort, gridName, xStepLabel, zStepLabel, maxValue, minValue, minXStep, maxXStep, minZStep, maxZStep);
        gridData.rawDataPointLiveData = LiveDataTypes.AirFuelRatio;
        gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
        gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxXStep + 1];
        // As in FuelMapData, the load axis lookup has MAX_PRESSURE + 1 entries, indexed by the raw
        // load site value.
        gridData.zStepArrayHumanReadable = new float[maxZStep + 1];
        for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
        {
            gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.TargetAFRRawToHuman(i);
        }
        for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
        {
            gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(j);
        }
        for (int k = 0; k < gridData.zStepArrayHumanReadable.Length; k++)
        {
            gridData.zStepArrayHumanReadable[k] = VelroTroRawValueConverter_001.ManifoldPressureRawToHuman(k);
        }
        gridData.dataPointsValueLabel = ":1";
        gridData.dataPointsLabel = "Target AFR";
        gridData.colors = new UnityEngine.Color[3]
        {
			UnityEngine.Color.green,
			UnityEngine.Color.yellow,
			UnityEngine.Color.red
        };
        gridData.colourScalar = new float[3]
        {
			0f,
			0.5f,
			1f
        };
        return gridData;
    }
}
