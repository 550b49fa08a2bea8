/// <summary>
/// Turns raw integer readings from the ECU into display units, using fixed scales, offsets and
/// rounding to one or two decimal places. Ignition values also depend on the first ECUOptions entry
/// of the active configuration.
/// </summary>
public static class VelroTroRawValueConverter_001
{
	public static float BatteryVoltageRawToHuman(int rawValue)
	{
		// Tenths, rounded to one place: raw 123 gives 12.3.
		return (float) System.Math.Round((double)(((float) rawValue) / 10.0f), 1);
	}

	public static float TargetAFRRawToHuman(int rawValue)
	{
		return (float)(((float) rawValue) / 10.0);
	}

	public static float AirTemperatureRawToHuman(int rawValue)
	{
		// Offset by 40: raw 60 gives 20.
		return ((float) rawValue) - 40;
	}

	public static float CoolantTemperatureRawToHuman(int rawValue)
	{
		return ((float) rawValue) - 40;
	}

	public static float ThrottlePositionRawToHuman(int rawValue)
	{
		return (float) (rawValue);
	}

	public static float ManifoldPressureRawToHuman(int rawValue)
	{
		return (float) (rawValue);
	}

	public static float AirFuelRatioRawToHuman(int rawValue)
	{
		// Hundredths: raw 1470 gives 14.7.
		return (float) System.Math.Round((double)(((float) rawValue) / 100.0f),2);
	}

	public static float LambdaRawToHuman(int rawValue)
	{
		// The same hundredths value divided by 14.7: raw 1470 gives 1.00.
		float AFR = ((float) rawValue)/100.0f;
		float lambda = (float) System.Math.Round((double)(AFR / 14.7f),2);
		return lambda;
	}

	public static float ExternalADCRawToHuman(int rawValue)
	{
		return (float) System.Math.Round((double)(((float)rawValue) * 0.019607844f),2);
	}

	public static float  ExternalThermocoupleRawToHuman(int rawValue)
	{
		return (float) (rawValue);
	}
	
	public static float EngineSpeedRawToHuman(int rawValue)
	{
		return (float) (rawValue);
	}

	public static float InjectorDeadTimeRawToHuman(int rawValue)
	{
		// Raw 100 gives 1.6.
		return rawValue * 0.016f;	
	}
	
	public static float FuelCoolantTemperatureCompensationRawToHuman(int rawValue)
	{
		return (float) rawValue;	
	}

	public static float FuelAirTemperatureCompensationRawToHuman(int rawValue)
	{
		return (float) rawValue;	
	}
	

	/// <summary>
	/// Multiplies by 360 divided by ECUOptions[0], then divides by 16 and rounds to two places.
	/// With ECUOptions[0] at 36, raw 32 gives 32 × 10 / 16 = 20. With no options loaded, the raw
	/// value is returned unchanged.
	/// </summary>
	public static float IgnitionAdvanceRawToHuman(int rawValue)
	{
		if(VelrotroConfigDataHandler.activeConfigData.ECUOptions == null)
		{
			return rawValue;
		}

		float teethFactor = 0;

		teethFactor = (float) VelrotroConfigDataHandler.activeConfigData.ECUOptions[0];

		return (float) System.Math.Round((double) ((float) rawValue * ((360.0f / teethFactor) / 16.0f) ),2);
	}

	public static float FuelTimeRawToHuman(int rawValue)
	{
		return (float) System.Math.Round((double) ((float) rawValue * 0.004f ), 2);
	}

	public static float DwellTimeRawToHuman(int rawValue)
	{
		// Raw 25 gives 1.0.
		return (float) rawValue * 40.0f / 1000.0f;
	}

	public static float SensorResistanceRawToHuman(int adc)
	{
		float voltageSense = 0.019607844f * (float) adc;
		// Subtracts 1/6190 from the computed conductance. A negative result, meaning the
		// uncorrected resistance was above 6190, is replaced by 500000.
		float sensorResistance = 1000 * voltageSense / (5.0f - voltageSense);
        float sensorConductance = (1.0f / sensorResistance) - (1.0f/6190);
        float correctedResistance = 1.0f / sensorConductance;
		if(correctedResistance < 0)
		{
			correctedResistance = 500000f;
		}

		return (float) System.Math.Round(correctedResistance);
	}

	public static float ADCVoltageRawToHuman(int rawValue)
	{
		return (float) System.Math.Round((double) ((float) rawValue * 0.019607844f), 2);
	}

	public static float IgnCompRawToHuman(int rawValue)
	{
		// Raw 128 is zero. Lower values are negative, so raw 120 gives the negated advance for 8,
		// and raw 136 gives the advance for 8.
		if(rawValue < 128)
		{
			return - IgnitionAdvanceRawToHuman(128 - rawValue);
		}
		else if(rawValue > 128)
		{
			return IgnitionAdvanceRawToHuman(rawValue - 128);
		}
		else
		{
			return IgnitionAdvanceRawToHuman(0);
		}
	}
}
