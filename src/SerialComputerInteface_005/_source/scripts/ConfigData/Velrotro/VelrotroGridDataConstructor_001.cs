using System.Collections.Generic;

public static class VelrotroGridDataConstructor_001
{
	public static List<GridData> BuildTuningDataFromConfigData(ConfigurationDataLayout_001 configData)
	{
		List<GridData> list = new List<GridData>();
		list.Clear();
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
		OptionsMenu optionsMenu = UnityEngine.GameObject.Find("Grid").GetComponent("OptionsMenu") as OptionsMenu;
		VelrotroConfigDataHandler.pECUvars = new ECUVariableInfo[60]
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
			new ECUVariableInfo("MAP Sensor Max Value", "mBar", false, 0, 4000),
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
			new ECUVariableInfo("Boost Solenoid MAP Trigger", string.Empty, false, 0, 4000),
			new ECUVariableInfo("Boost Solenoid TPS Control Enabled", string.Empty, false, 0, 1),
			new ECUVariableInfo("Boost Solenoid TPS Threshold", string.Empty, false, 0, 1000),
			new ECUVariableInfo("Debug", string.Empty, false, 0, 65535),
			new ECUVariableInfo("Test Value", string.Empty, false, 0, 65535)
		};
		VelrotroConfigDataHandler.pStats = VelrotroConfigDataHandler.activeConfigData.ECUOptions;
		return list;
	}

	private static bool CheckByteStepsArray(byte[] array, int min, int max, bool ascendingValues, string name)
	{
		if (array == null)
		{
			return false;
		}
		bool flag = false;
		if (ascendingValues)
		{
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] > max)
				{
					flag = true;
				}
				if (array[i] < min)
				{
					flag = true;
				}
			}
			for (int j = 1; j < array.Length; j++)
			{
				if (array[j] <= array[j - 1])
				{
					flag = true;
				}
			}
			if (array[array.Length - 1] < max / 10)
			{
				flag = true;
			}
			if (flag)
			{
				UnityEngine.Debug.Log("Error in byte step array " + name);
			}
			if (flag)
			{
				for (int k = 0; k < array.Length; k++)
				{
					array[k] = (byte)(max / array.Length * k);
				}
			}
			if (array[array.Length - 1] > max)
			{
				array[array.Length - 1] = (byte)max;
			}
			if (array[0] < min)
			{
				array[0] = (byte)min;
			}
		}
		else
		{
			for (int l = 0; l < array.Length; l++)
			{
				if (array[l] > max)
				{
					flag = true;
				}
				if (array[l] < min)
				{
					flag = true;
				}
			}
			for (int m = 1; m < array.Length; m++)
			{
				if (array[m] >= array[m - 1])
				{
					flag = true;
				}
			}
			if (flag)
			{
				UnityEngine.Debug.Log("Error in byte step array " + name);
			}
			if (flag)
			{
				for (int n = 0; n < array.Length; n++)
				{
					array[n] = (byte)(max - max / array.Length * n);
				}
			}
			if (array[array.Length - 1] < min)
			{
				array[array.Length - 1] = (byte)min;
			}
			if (array[0] > max)
			{
				array[0] = (byte)max;
			}
		}
		if (!flag)
		{
			return true;
		}
		return false;
	}

	private static bool CheckUshortStepsArray(ushort[] array, int min, int max, bool ascendingValues, string name)
	{
		if (array == null)
		{
			return false;
		}
		bool result = false;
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
			for (int j = 1; j < array.Length; j++)
			{
				if (array[j] <= array[j - 1])
				{
					result = true;
				}
			}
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

	private static GridData FuelMapData(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.fuelMap;
		byte[] c = null;
		ushort[] d = configData.fuelMapSpeedSites;
		byte[] e = null;
		ushort[] f = configData.fuelMapLoadSites;
		string text = "Fuel Map";
		string ztitle = "Engine Speed (RPM)";
		string xtitle = "Engine Load (mBar)";
		int maxValue = 7000;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 10000;
		int minXvalue = 0;
		int maxXvalue = 4000;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.rawDataPointLiveData = LiveDataTypes.BaseFuelTime;
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
		gridData.dataPointsValueLabel = "ms";
		gridData.dataPointsLabel = "Injector Time";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.zStepArrayHumanReadable = new float[maxXvalue + 1];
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

	private static GridData IgnitionMapData(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.ignitionMap;
		ushort[] b = null;
		byte[] c = null;
		ushort[] d = configData.ignitionMapSpeedSites;
		byte[] e = null;
		ushort[] f = configData.ignitionMapLoadSites;
		string text = "Igntion Map";
		string ztitle = "Engine Speed (RPM)";
		string xtitle = "Engine Load (mBar)";
		int maxValue = 255;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 10000;
		int minXvalue = 0;
		int maxXvalue = 4000;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.rawDataPointLiveData = LiveDataTypes.BaseIgnitionAdvance;
		gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
		gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.zStepArrayHumanReadable = new float[maxXvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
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

	private static GridData AirTempSensorConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.airTemperatureConversionValues;
		ushort[] b = null;
		byte[] c = configData.airTemperatureConversionSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Air Temperature Sensor Conversion";
		string ztitle = "Resistance";
		string xtitle = string.Empty;
		int maxValue = 190;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, false, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, false, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, false, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, false, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.AirTemperatureRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
			gridData.xStepArrayHumanReadable[j] = VelroTroRawValueConverter_001.SensorResistanceRawToHuman(j);
		}
		gridData.xStepLabel = "Ω";
		gridData.dataPointsValueLabel = "°C";
		gridData.dataPointsLabel = "Temperature";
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

	private static GridData CoolantTempSensorConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.coolantTemperatureConversionValues;
		ushort[] b = null;
		byte[] c = configData.coolantTemperatureConversionSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Coolant Temperature Sensor Conversion";
		string ztitle = "Resistance";
		string xtitle = string.Empty;
		int maxValue = 190;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, false, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, false, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, false, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, false, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData BatteryVoltageConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.batteryVoltageConversionValues;
		ushort[] b = null;
		byte[] c = configData.batteryVoltageConversionSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Battery Voltage Scaling";
		string ztitle = "Measured Voltage";
		string xtitle = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.BatteryVoltageRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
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

	private static GridData InjectorDeadTime(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.injectorDeadTimeValues;
		ushort[] b = null;
		byte[] c = configData.injectorDeadTimeSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Injector Dead Time Compensation";
		string ztitle = "Battery Voltage";
		string xtitle = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Injector Dead Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "V";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.xStepLiveData = LiveDataTypes.BatteryVoltage;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.InjectorDeadTimeRawToHuman(i);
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

	private static GridData StartupEnrichmentCycles(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.startupEnrichmentCyclesValues;
		byte[] c = null;
		ushort[] d = configData.startupEnrichmentCyclesSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Startup Fuel Enrichment Duration";
		string ztitle = "Coolant Temperature";
		string xtitle = string.Empty;
		int maxValue = 5000;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Startup Enrichment Duration (Revolutions)";
		gridData.dataPointsValueLabel = " Rev";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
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

	private static GridData CrankingFuelTime(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.crankingEnrichmentValues;
		byte[] c = null;
		ushort[] d = configData.crankingEnrichmentSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Cranking Fuel Time";
		string ztitle = "Coolant Temperature";
		string xtitle = string.Empty;
		int maxValue = 50000;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Cranking Fuel Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData StartupEnrichment(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.startupEnrichmentValues;
		byte[] c = null;
		ushort[] d = configData.startupEnrichmentSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Startup Fuel Enrichment";
		string ztitle = "Coolant Temperature";
		string xtitle = string.Empty;
		int maxValue = 200;
		int minValue = 100;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Startup Enrichment";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "Coolant Temperature (°C)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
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

	private static GridData IgnAccelAdv(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.engineAccelerationIgnitionValues;
		byte[] c = null;
		ushort[] d = configData.engineAccelerationIgnitionSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Ignition Acceleration Advance";
		string ztitle = "Acceleration";
		string xtitle = string.Empty;
		int maxValue = 30;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 3000;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Acceleration Ignition Advance";
		gridData.dataPointsValueLabel = "°";
		gridData.xStepLabel = "Engine Acceleration (RPM/s)";
		gridData.xStepLiveData = LiveDataTypes.EngineAcceleration;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(i);
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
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

	private static GridData BoostTarget(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.boostTargetValues;
		byte[] c = null;
		ushort[] d = configData.boostTargetSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Boost Solenoid Duty";
		string ztitle = "Engine Speed";
		string xtitle = "%";
		int maxValue = 85;
		int minValue = 15;
		int minZvalue = 0;
		int maxZvalue = 10000;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Duty Cycle";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "RPM";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData OverBoost(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.overBoostLimitValues;
		byte[] c = null;
		ushort[] d = configData.overBoostLimitSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Over Boost Limit";
		string ztitle = "Engine Speed";
		string xtitle = string.Empty;
		int maxValue = 4000;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 10000;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Over Boost Limit";
		gridData.dataPointsValueLabel = "mBar";
		gridData.xStepLabel = "RPM";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData TransientEnrichment(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.transientFuelAccelClampValues;
		byte[] c = null;
		ushort[] d = configData.transientFuelAccelClampSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Transient Fuel Clamp";
		string ztitle = "Engine Speed";
		string xtitle = "Percent of base fuel";
		int maxValue = 100;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 10000;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Transient Fuel Clamp (%)";
		gridData.dataPointsValueLabel = "%";
		gridData.xStepLabel = "Engine Speed (RPM)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData ExhaustGasTemperature(ConfigurationDataLayout_001 configData)
	{
		byte[] a = null;
		ushort[] b = configData.EGTValues;
		byte[] c = null;
		ushort[] d = configData.EGTSites;
		byte[] e = null;
		ushort[] f = null;
		string text = "Exhaust Gas Temperature Calibration";
		string ztitle = "Thermocouple Voltage";
		string xtitle = "Temperature";
		int maxValue = 1000;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Exhaust Gas Temperature (°C)";
		gridData.dataPointsValueLabel = "°C";
		gridData.xStepLabel = "Voltage (V)";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		gridData.xStepLiveData = LiveDataTypes.ExternalThermocouple;
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
			gridData.dataPointHumanReadableArray[i] = i;
		}
		for (int j = 0; j < gridData.xStepArrayHumanReadable.Length; j++)
		{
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

	private static GridData DwellTimeConversion(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.dwellTimeValues;
		ushort[] b = null;
		byte[] c = configData.dwellTimeSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Ignition Coil Dwell Compensation";
		string ztitle = "Battery Voltage";
		string xtitle = string.Empty;
		int maxValue = 255;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.dataPointsLabel = "Dwell Time";
		gridData.dataPointsValueLabel = "ms";
		gridData.xStepLabel = "V";
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData FuelAirTempCompensation(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.fuelAirTempCompensationValues;
		ushort[] b = null;
		byte[] c = configData.fuelAirTempCompensationSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Fuel Air Temperature Compensation";
		string ztitle = "Air Temperature";
		string xtitle = null;
		int maxValue = 200;
		int minValue = 80;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.rawDataPointLiveData = LiveDataTypes.FuelAirTempCompensation;
		gridData.xStepLiveData = LiveDataTypes.AirTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData FuelCoolantTempCompensation(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.fuelCoolantTempCompensationValues;
		ushort[] b = null;
		byte[] c = configData.fuelCoolantTempCompensationSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Fuel Coolant Temperature Compensation";
		string ztitle = "Coolant Temperature";
		string xtitle = null;
		int maxValue = 255;
		int minValue = 100;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.rawDataPointLiveData = LiveDataTypes.FuelCoolantTempCompensation;
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

	private static GridData MinPWMValveDuty(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.MinPWMDutyValues;
		ushort[] b = null;
		byte[] c = configData.minPWMDutySites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Minimum PWM valve duty";
		string ztitle = "Coolant Temperature";
		string xtitle = null;
		int maxValue = 150;
		int minValue = 58;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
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

	private static GridData CrankingIgnitionAdvance(ConfigurationDataLayout_001 configData)
	{
		byte[] a = configData.crankingIgnitionValues;
		ushort[] b = null;
		byte[] c = configData.crankingIgnitionSites;
		ushort[] d = null;
		byte[] e = null;
		ushort[] f = null;
		string text = "Cranking Ignition Advance";
		string ztitle = "Coolant Temperature";
		string xtitle = null;
		int maxValue = 255;
		int minValue = 0;
		int minZvalue = 0;
		int maxZvalue = 255;
		int minXvalue = 0;
		int maxXvalue = 0;
		CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
		CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
		CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
		CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
		CheckByteDataPoints(a, minValue, maxValue, text);
		CheckUshortDataPoints(b, minValue, maxValue, text);
		GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
		gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
		gridData.dataPointHumanReadableArray = new float[maxValue + 1];
		gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
		for (int i = 0; i < gridData.dataPointHumanReadableArray.Length; i++)
		{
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

    private static GridData IgnitionAirTempCompensation(ConfigurationDataLayout_001 configData)
    {
        byte[] a = configData.ignitionAirTempCompensationValues;
        ushort[] b = null;
        byte[] c = configData.ignitionAirTempCompensationSites;
        ushort[] d = null;
        byte[] e = null;
        ushort[] f = null;
        string text = "Ignition Air Temperature Compensation";
        string ztitle = "Air Temperature";
        string xtitle = null;
        int maxValue = 192;
        int minValue = 64;
        int minZvalue = 0;
        int maxZvalue = 255;
        int minXvalue = 0;
        int maxXvalue = 0;
        CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
        CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
        CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
        CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
        CheckByteDataPoints(a, minValue, maxValue, text);
        CheckUshortDataPoints(b, minValue, maxValue, text);
        GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
        gridData.rawDataPointLiveData = LiveDataTypes.IgnitionAirTempAdvance;
        gridData.xStepLiveData = LiveDataTypes.AirTemperature;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

    private static GridData IgnitionCoolantTempCompensation(ConfigurationDataLayout_001 configData)
    {
        byte[] a = configData.ignitionCoolantTempCompensationValues;
        ushort[] b = null;
        byte[] c = configData.ignitionCoolantTempCompensationSites;
        ushort[] d = null;
        byte[] e = null;
        ushort[] f = null;
        string text = "Ignition Coolant Temperature Compensation";
        string ztitle = "Coolant Temperature";
        string xtitle = null;
        int maxValue = 192;
        int minValue = 64;
        int minZvalue = 0;
        int maxZvalue = 255;
        int minXvalue = 0;
        int maxXvalue = 0;
        CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
        CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
        CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
        CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
        CheckByteDataPoints(a, minValue, maxValue, text);
        CheckUshortDataPoints(b, minValue, maxValue, text);
        GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
        gridData.rawDataPointLiveData = LiveDataTypes.IgnitionCoolantTempAdvance;
        gridData.xStepLiveData = LiveDataTypes.CoolantTemperature;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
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

    private static GridData TargetAFR(ConfigurationDataLayout_001 configData)
    {
        byte[] a = configData.targetAFRValues;
        ushort[] b = null;
        byte[] c = null;
        ushort[] d = configData.targetAFRSpeedSites;
        byte[] e = null;
        ushort[] f = configData.targetAFRLoadSites;
        string text = "Target AFR";
        string ztitle = "Engine Speed";
        string xtitle = "Engine Load";
        int maxValue = 160;
        int minValue = 120;
        int minZvalue = 0;
        int maxZvalue = 10000;
        int minXvalue = 0;
        int maxXvalue = 4000;
        CheckByteStepsArray(c, minZvalue, maxZvalue, true, text);
        CheckByteStepsArray(e, minXvalue, maxXvalue, true, text);
        CheckUshortStepsArray(d, minZvalue, maxZvalue, true, text);
        CheckUshortStepsArray(f, minXvalue, maxXvalue, true, text);
        CheckByteDataPoints(a, minValue, maxValue, text);
        CheckUshortDataPoints(b, minValue, maxValue, text);
        GridData gridData = new GridData(a, b, c, d, e, f, text, ztitle, xtitle, maxValue, minValue, minZvalue, maxZvalue, minXvalue, maxXvalue);
        gridData.rawDataPointLiveData = LiveDataTypes.AirFuelRatio;
        gridData.xStepLiveData = LiveDataTypes.EngineSpeed;
        gridData.zStepLiveData = LiveDataTypes.ManifoldPressure;
        gridData.dataPointHumanReadableArray = new float[maxValue + 1];
        gridData.xStepArrayHumanReadable = new float[maxZvalue + 1];
        gridData.zStepArrayHumanReadable = new float[maxXvalue + 1];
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
