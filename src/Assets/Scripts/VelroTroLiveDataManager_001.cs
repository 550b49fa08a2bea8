/*
 * Keeps a fixed set of named live-data streams in memory and turns each incoming serial live-data
 * packet into one new item per stream. Each packet also becomes one comma-separated row in the
 * buffer logData. SaveLogData later appends that buffer to a CSV file whose name is chosen by
 * date. A separate entry point parses JSON dyno packets and fills only the dyno streams.
 * Initialise must run first, because it builds the stream list and sets logPath, which the packet
 * and save methods read. Everything shared lives in static fields: dataStreams, logData,
 * logStartTicks and the packet counter.
 */
using System.Collections.Generic;
using System;
using SimpleJSON;

/// <summary>
/// Static holder for all live-data state. Callers reach streams by name or by LiveDataTypes id
/// through the lookup helpers at the end of the class.
/// </summary>
public static class VelroTroLiveDataManager_001
{
    //store the log save path here
    static string logPath = null;

    /// <summary>
    /// The order of this list sets the CSV column order, both for the header and for every data
    /// row. Lookups by id or name return the first match in this order.
    /// </summary>
    public static List<VelroTroLiveDataStream_001> dataStreams = new List<VelroTroLiveDataStream_001>();

    //to keep track of how many packets we have recieved
    public static ushort liveDataPacketCount = 0;

    //safety check
    public static bool mIsInitialised = false;

    public static bool liveDataStarted = false; // safetyhatch

    /// <summary>
    /// CSV rows waiting to be written. ProcessNewLiveDataPacket adds them and SaveLogData writes
    /// them out and removes them.
    /// </summary>
    public static List<string> logData = new List<string>();
    /// <summary>
    /// DateTime ticks (100 ns units) taken when the log header is written. The Time column of each
    /// row counts seconds from here.
    /// </summary>
    public static long logStartTicks = 0;
    /// <summary>
    /// The trim step removes one item only when a stream holds more than 5000 items, so a stream
    /// settles at 5001 items: 5001 is trimmed to 5000, then one item is added back.
    /// </summary>
    private static int maxStreamItems = 5000;

    /// <summary>
    /// Builds the stream list and picks a free log file name. The early return makes repeat calls
    /// no-ops, so streams are never added twice.
    /// </summary>
    public static void Initialise()
    {
        if (mIsInitialised == true)
            return;

        //setup the data source streams -------------

        //volts

        dataStreams.Add(new VelroTroLiveDataStream_001("Battery Voltage", "V", LiveDataTypes.BatteryVoltage, 0.0f, 20.0f));

        // Constructor arguments are display name, unit text, LiveDataTypes id, then the display
        // min and max. These ranges are separate from the observed dataMin/dataMax.
        dataStreams.Add(new VelroTroLiveDataStream_001("Air Temperature", "°C", LiveDataTypes.AirTemperature, -40.0f, 120.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Throttle Position", "°", LiveDataTypes.ThrottlePosition, 0.0f, 100.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Manifold Pressure", "mBar", LiveDataTypes.ManifoldPressure, 0.0f, 3000.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("MAP Rate of Change", "mBar/s", LiveDataTypes.MapRateOfChange, -10000.0f, 10000.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Coolant Temperature", "°C", LiveDataTypes.CoolantTemperature, -40.0f, 120.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Air Fuel Ratio", ":1", LiveDataTypes.AirFuelRatio, 0.0f, 26.0f));
        // Lambda and Air Fuel Ratio are both filled from sensor_values[5] further down, each
        // through its own converter.
        dataStreams.Add(new VelroTroLiveDataStream_001("Lambda", "", LiveDataTypes.Lambda, 0.0f, 2.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("External Thermocouple", "°C", LiveDataTypes.ExternalThermocouple, 0.0f, 1000.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("External ADC", "", LiveDataTypes.ExternalADC, 0.0f, 65535.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Knock Count", "", LiveDataTypes.KnockCount, 0.0f, 65535.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Engine Speed", "RPM", LiveDataTypes.EngineSpeed, 0.0f, 10000.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Engine Acceleration", "RPM/s", LiveDataTypes.EngineAcceleration, -10000.0f, 10000.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Injector Dead Time", "ms", LiveDataTypes.InjectorDeadTime, 0.0f, 5.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Fuel Coolant Temperature Compensation", "%", LiveDataTypes.FuelCoolantTempCompensation, 100.0f, 255.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Fuel Air Temperature Compensation", "%", LiveDataTypes.FuelAirTempCompensation, 80.0f, 200.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Fuel Transient Enrichment", "ms", LiveDataTypes.TransientFuelEnrichment, 0.0f, 16.0f));

        //the stuff we calculated from the XY map table.
        dataStreams.Add(new VelroTroLiveDataStream_001("Base Fuel Time", "ms", LiveDataTypes.BaseFuelTime, 0.0f, 40.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Compensated Fuel Time", "ms", LiveDataTypes.CompensatedFuelTime, 0.0f, 200.0f));

        //copied the min/max row from the injector tab
        dataStreams.Add(new VelroTroLiveDataStream_001("Fuel Closed Loop Adj", "%", LiveDataTypes.ClosedLoopFuelCorrection, 50.0f, 150.0f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Injector Duty", "%", LiveDataTypes.InjectorDuty, 0.0f, 100.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Injector Pulse Length", "ms", LiveDataTypes.InjectorPulseLength, 0.0f, 200.0f));

        //copied min/max row from ign map
        dataStreams.Add(new VelroTroLiveDataStream_001("Coil Dwell Time", "ms", LiveDataTypes.CoilDwellTime, 0.0f, 10.0f));

        //copied the min/max row from the ign compensation coolant
        dataStreams.Add(new VelroTroLiveDataStream_001("Ign Coolant Temperature Advance", "°", LiveDataTypes.IgnitionCoolantTempAdvance, -15.0f, 15.0f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Ign Air Temperature Advance", "°", LiveDataTypes.IgnitionAirTempAdvance, -15.0f, 15.0f));

        //copied min/max row from the ign map
        dataStreams.Add(new VelroTroLiveDataStream_001("Base Ign Advance", "°", LiveDataTypes.BaseIgnitionAdvance, -6.0f, 45.0f));

        //copied min/max row from  bottom left cell of ign map
        dataStreams.Add(new VelroTroLiveDataStream_001("Compensated Ign Advance", "°", LiveDataTypes.CompensatedIgnitionAdvance, -6.0f, 45.0f));


        //copied the min/max row from the A300 tab
        dataStreams.Add(new VelroTroLiveDataStream_001("Boost Solenoid Duty", "%", LiveDataTypes.BoostDuty, 0, 100.0f));

        // This name has no space, and it appears as written in the CSV header.
        dataStreams.Add(new VelroTroLiveDataStream_001("PositionErrors", "", LiveDataTypes.PositionErrors, 0f, 65535f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Startup Enrichment", "%", LiveDataTypes.StartupEnrichment, 100f, 3000f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Engine Rotations", "", LiveDataTypes.EngineRotations, 0f, 65535f));

        dataStreams.Add(new VelroTroLiveDataStream_001("PWM Valve Duty", "%", LiveDataTypes.PWMValveDuty, 0f, 100f));


        //raw adc
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw Air Temp Sensor", "Ω", LiveDataTypes.ADCAirTempSensor, 0, 100000f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw Coolant Temp Sensor", "Ω", LiveDataTypes.ADCCoolantSensor, 0, 100000f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw Battery Voltage", "V", LiveDataTypes.ADCBatteryVoltage, 0, 5f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw MAP Sensor", "V", LiveDataTypes.ADCMAPSensor, 0, 5f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw AFR Input", "", LiveDataTypes.ADCAFR, 0, 5f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw EGT Sensor", "", LiveDataTypes.ADCEGT, 0, 5f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw External ADC", "", LiveDataTypes.ADCExternal, 0, 5f));
        dataStreams.Add(new VelroTroLiveDataStream_001("Raw TPS", "", LiveDataTypes.ADCTPS, 0, 5f));

        dataStreams.Add(new VelroTroLiveDataStream_001("Fuel Usage", "ms/s", LiveDataTypes.FuelEconomy, 0, 6000.0f));

        // float.MaxValue as the display max leaves the range open at the top for flag and counter
        // values.
        dataStreams.Add(new VelroTroLiveDataStream_001("Error Flags", "", LiveDataTypes.ErrorFlags, 0.0f, float.MaxValue));
        dataStreams.Add(new VelroTroLiveDataStream_001("Serial Errors", "", LiveDataTypes.SerialErrors, 0, float.MaxValue));

        // add dyno stuff here if enabled

        if (GridFlags.dynoInterfaceEnabled)
        {
            // Dyno streams exist only if the flag is set when Initialise runs. They are added
            // last, so their CSV columns come after all packet-driven columns.
            dataStreams.Add(new VelroTroLiveDataStream_001("Dyno roller speed", "RPM", LiveDataTypes.DynoRollerSpeed, 0.0f, 5000.0f));
            dataStreams.Add(new VelroTroLiveDataStream_001("Dyno roller load", "NM", LiveDataTypes.DynoRollerLoad, 0.0f, 1000.0f));
            dataStreams.Add(new VelroTroLiveDataStream_001("Dyno roller demand", "RPM", LiveDataTypes.DynoRollerDemand, 0.0f, 5000.0f));
            dataStreams.Add(new VelroTroLiveDataStream_001("Dyno brake current", "Amps", LiveDataTypes.DynoBrakeCurrent, 0.0f, 50.0f));
            dataStreams.Add(new VelroTroLiveDataStream_001("Dyno Roller/Engine speed ratio", "", LiveDataTypes.DynoRollerEngineSpeedRatio, 0.0f, 50.0f));
        }

        string extension = ".csv";
        // Date parts are not zero-padded, so day 5 of month 3 gives "./log/5.3." followed by the
        // year. The path is relative to the working directory, and the log folder is not created
        // here.
        logPath = "./log/" + DateTime.Now.Day.ToString() + "." + DateTime.Now.Month.ToString() + "." + DateTime.Now.Year.ToString();
        UnityEngine.Debug.Log(logPath);
        UnityEngine.Debug.Log("Streams: " + dataStreams.Count);

        int index = 0;
        string filePath = logPath + extension;
        // Picks the first unused name: if base.csv exists it tries base(0).csv, then base(1).csv,
        // and so on. The file itself is only created when the first packet arrives.
        while (System.IO.File.Exists(filePath))
        {
            filePath = logPath + "(" + index.ToString() + ")" + extension;
            index++;
        }
        logPath = filePath;

        mIsInitialised = true;
    }
    /// <summary>
    /// Handles one decoded serial packet. It makes sure the log file has a header, trims old items,
    /// adds one converted item per stream it knows, updates each stream's observed extremes, and
    /// buffers one CSV row.
    /// </summary>
    public static void ProcessNewLiveDataPacket(USARTLiveDataPacket_001 liveDataPacket)
    {
        // The header is written only while the file is missing. If writing fails, the file still
        // does not exist, so the next packet tries again.
        if (!System.IO.File.Exists(logPath))
        {
            // Header cells are separated by ", " while data cells use "," alone. Both rows end
            // with a trailing separator.
            string titles = "Time, ";

            foreach (VelroTroLiveDataStream_001 stream in dataStreams)
            {
                titles += (stream.streamName + ", ");
            }

            try
            {
                System.IO.File.WriteAllText(logPath, titles + "\n");
                // Restarting the clock here means the Time column starts near zero at the header.
                logStartTicks = DateTime.Now.Ticks;
            }
            catch (System.Exception e) { UnityEngine.Debug.Log("Error creating log file: " + e.Message); }
        }

        //we recieved a packet, save it!
        liveDataPacketCount++;

        // Ticks are 100 ns each, so 25,000,000 elapsed ticks becomes TotalSeconds 2.5 in the first
        // CSV cell.
        long elapsedStreamTicks = DateTime.Now.Ticks - logStartTicks;
        TimeSpan elapsedSpan = new TimeSpan(elapsedStreamTicks);
        string logStr = elapsedSpan.TotalSeconds + ",";

        // Unity's Time.time, in seconds since the player started, is stamped on every item this
        // packet adds.
        float timeNow = UnityEngine.Time.time;

        // convert values
        float injectorDeadTimeMs = VelroTroRawValueConverter_001.InjectorDeadTimeRawToHuman(liveDataPacket.injectorDeadTime);
        float cylinderRequiredFuel = VelroTroRawValueConverter_001.FuelTimeRawToHuman(liveDataPacket.cylinderRequiredFuel);
        // Feeds the unit cycle below: 2000 / (rpm / 60) is the length of two revolutions in ms, so
        // 3000 RPM gives 40 ms. At 0 RPM the float division yields infinity, and the clamp never
        // triggers.
        float motorSpeed = VelroTroRawValueConverter_001.EngineSpeedRawToHuman(liveDataPacket.engineSpeed);

        // calculate injector pulse length
        float mUnitCycle = 2000.0f / (motorSpeed / 60.0f);

        // Injections per cycle is read from the active config's ECUOptions[28]. It scales dead
        // time here and splits the pulse length further down.
        float injectionsPerCycle = VelrotroConfigDataHandler.activeConfigData.ECUOptions[28];
        // Total injector open time per cycle: required fuel plus one dead time per injection. For
        // example, 10 ms + 1 ms × 2 gives 12 ms.
        float injectorPulse = cylinderRequiredFuel + injectorDeadTimeMs * injectionsPerCycle;

        // Capping at the unit cycle keeps the InjectorDuty stream at 100% or less.
        if (injectorPulse > mUnitCycle)
        {
            injectorPulse = mUnitCycle;
        }


        // Trimming runs before anything is added, and only one item per stream is removed per
        // packet.
        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            //shift elements if over limit
            if (stream.streamItems.Count > maxStreamItems)
            {
                stream.streamItems.RemoveAt(0);
            }
        }

        //check each datastream and add stream items
        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            // Each case appends one item holding the converted value, the raw int and the packet
            // time. Types without a case fall to default and get no new item.
            switch (stream.id)
            {
                case LiveDataTypes.PositionErrors:
                    // Position errors are stored unconverted, so the value and raw fields are
                    // equal.
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.positionSensorErrors, liveDataPacket.positionSensorErrors, timeNow));
                    break;
                case LiveDataTypes.BatteryVoltage:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.BatteryVoltageRawToHuman(liveDataPacket.sensor_values[0]), liveDataPacket.sensor_values[0], timeNow));
                    break;

                case LiveDataTypes.AirTemperature:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.AirTemperatureRawToHuman(liveDataPacket.sensor_values[1]), liveDataPacket.sensor_values[1], timeNow));
                    break;

                case LiveDataTypes.ThrottlePosition:
                    // The value is sensor_values[2] divided by 10 (455 becomes 45.5), while the
                    // raw field comes from analogue_values[2].
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.sensor_values[2] / 10.0f, liveDataPacket.analogue_values[2], timeNow));
                    break;

                case LiveDataTypes.ManifoldPressure:
                    // Manifold pressure goes in with no conversion.
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.sensor_values[3], liveDataPacket.sensor_values[3], timeNow));
                    break;

                case LiveDataTypes.CoolantTemperature:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.CoolantTemperatureRawToHuman(liveDataPacket.sensor_values[4]), liveDataPacket.sensor_values[4], timeNow));
                    break;

                case LiveDataTypes.AirFuelRatio:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.AirFuelRatioRawToHuman(liveDataPacket.sensor_values[5]), liveDataPacket.sensor_values[5], timeNow));
                    break;

                case LiveDataTypes.Lambda:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.LambdaRawToHuman(liveDataPacket.sensor_values[5]), liveDataPacket.sensor_values[5], timeNow));
                    break;

                case LiveDataTypes.ExternalADC:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.analogue_values[6], liveDataPacket.analogue_values[6], timeNow));
                    break;

                case LiveDataTypes.ExternalThermocouple:
                    // The value is converted from sensor_values[7], but the raw field stores
                    // analogue_values[7].
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.ExternalThermocoupleRawToHuman(liveDataPacket.sensor_values[7]), liveDataPacket.analogue_values[7], timeNow));
                    break;

                case LiveDataTypes.EngineSpeed:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.EngineSpeedRawToHuman(liveDataPacket.engineSpeed), liveDataPacket.engineSpeed, timeNow));
                    break;

                case LiveDataTypes.EngineAcceleration:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.engineAcceleration, liveDataPacket.engineAcceleration, timeNow));
                    break;

                case LiveDataTypes.InjectorDeadTime:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.InjectorDeadTimeRawToHuman(liveDataPacket.injectorDeadTime), liveDataPacket.injectorDeadTime, timeNow));
                    break;

                case LiveDataTypes.FuelCoolantTempCompensation:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelCoolantTemperatureCompensationRawToHuman(liveDataPacket.fuelCoolantTemperatureCompensation), liveDataPacket.fuelCoolantTemperatureCompensation, timeNow));
                    break;

                case LiveDataTypes.StartupEnrichment:
                    // Startup enrichment goes through the same converter as the coolant
                    // compensation stream.
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelCoolantTemperatureCompensationRawToHuman(liveDataPacket.startupEnrichment), liveDataPacket.startupEnrichment, timeNow));
                    break;

                case LiveDataTypes.FuelAirTempCompensation:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelAirTemperatureCompensationRawToHuman(liveDataPacket.fuelAirTemperatureCompensation), liveDataPacket.fuelAirTemperatureCompensation, timeNow));
                    break;

                case LiveDataTypes.BaseIgnitionAdvance:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(liveDataPacket.ignitionMapAdvance), liveDataPacket.ignitionMapAdvance, timeNow));
                    break;
                case LiveDataTypes.CompensatedIgnitionAdvance:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.IgnitionAdvanceRawToHuman(liveDataPacket.ignitionCompensatedAdvance), liveDataPacket.ignitionCompensatedAdvance, timeNow));
                    break;

                case LiveDataTypes.BoostDuty:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.boostDuty, liveDataPacket.boostDuty, timeNow));
                    break;
                case LiveDataTypes.BaseFuelTime:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelTimeRawToHuman(liveDataPacket.fuelMapBaseValue), liveDataPacket.fuelMapBaseValue, timeNow));
                    break;
                case LiveDataTypes.CompensatedFuelTime:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelTimeRawToHuman(liveDataPacket.cylinderRequiredFuel), liveDataPacket.cylinderRequiredFuel, timeNow));
                    break;
                case LiveDataTypes.CoilDwellTime:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.DwellTimeRawToHuman(liveDataPacket.dwellTime), liveDataPacket.dwellTime, timeNow));
                    break;


                case LiveDataTypes.IgnitionCoolantTempAdvance:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.IgnCompRawToHuman(liveDataPacket.ignitionCoolantTempAdvance), liveDataPacket.ignitionCoolantTempAdvance, timeNow));
                    break;
                case LiveDataTypes.IgnitionAirTempAdvance:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.IgnCompRawToHuman(liveDataPacket.ignitionAirTempAdvance), liveDataPacket.ignitionAirTempAdvance, timeNow));
                    break;



                case LiveDataTypes.ADCAirTempSensor:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.SensorResistanceRawToHuman(liveDataPacket.analogue_values[1]), liveDataPacket.analogue_values[1], timeNow));
                    break;
                case LiveDataTypes.ADCCoolantSensor:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.SensorResistanceRawToHuman(liveDataPacket.analogue_values[4]), liveDataPacket.analogue_values[4], timeNow));
                    break;
                case LiveDataTypes.ADCBatteryVoltage:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.ADCVoltageRawToHuman(liveDataPacket.analogue_values[0]), liveDataPacket.analogue_values[0], timeNow));
                    break;
                case LiveDataTypes.ADCMAPSensor:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.ADCVoltageRawToHuman(liveDataPacket.analogue_values[3]), liveDataPacket.analogue_values[3], timeNow));
                    break;
                case LiveDataTypes.ADCEGT:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.analogue_values[7], liveDataPacket.analogue_values[7], timeNow));
                    break;
                case LiveDataTypes.ADCAFR:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.ADCVoltageRawToHuman(liveDataPacket.analogue_values[5]), liveDataPacket.analogue_values[5], timeNow));
                    break;
                case LiveDataTypes.ADCExternal:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.analogue_values[6], liveDataPacket.analogue_values[6], timeNow));
                    break;
                case LiveDataTypes.ADCTPS:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.analogue_values[2], liveDataPacket.analogue_values[2], timeNow));
                    break;

                case LiveDataTypes.EngineRotations:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.engineRotations, liveDataPacket.engineRotations, timeNow));
                    break;
                case LiveDataTypes.KnockCount:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.knockCount, liveDataPacket.knockCount, timeNow));
                    break;
          

			    case LiveDataTypes.FuelEconomy:
				    // Fuel time times two times revolutions per second. For example, 5 ms × ((3000
				    // / 60) × 2) gives 500 ms/s. Results are capped at 6000 to match the stream's
				    // display max.
				    float milliseconds = VelroTroRawValueConverter_001.FuelTimeRawToHuman(liveDataPacket.cylinderRequiredFuel) * ((motorSpeed / 60.0f) * 2);
				    if (milliseconds > 6000.0f)
				    {
					    milliseconds = 6000.0f;
				    }
				    // The raw field is the truncated integer of the capped value.
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(milliseconds, (int)milliseconds, timeNow));
				    break;
			    case LiveDataTypes.PWMValveDuty:
				    // The raw duty is scaled against 180, so 90 becomes 50%.
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(((liveDataPacket.pwmValveDuty / 180.0f) * 100.0f), liveDataPacket.pwmValveDuty, timeNow));
				    break;
			    case LiveDataTypes.TransientFuelEnrichment:
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(VelroTroRawValueConverter_001.FuelTimeRawToHuman(liveDataPacket.transientEnrichment), liveDataPacket.transientEnrichment, timeNow));
				    break;
			    case LiveDataTypes.ErrorFlags:
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.errorFlags, liveDataPacket.errorFlags, timeNow));
				    break;
                case LiveDataTypes.ClosedLoopFuelCorrection:
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.closedLoopFuelCorrection, liveDataPacket.closedLoopFuelCorrection, timeNow));
				    break;
			    case LiveDataTypes.MapRateOfChange:
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(liveDataPacket.mapRateOfChange, liveDataPacket.mapRateOfChange, timeNow));
				    break;
			    case LiveDataTypes.InjectorDuty:
				    // Uses the clamped pulse from above: 12 ms over a 40 ms cycle gives 30%. At 0
				    // RPM the infinite cycle makes this 0.
				    float duty = (injectorPulse / mUnitCycle) * 100;
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(duty, (int)duty, timeNow));
				    break;
			    case LiveDataTypes.InjectorPulseLength:
				    // Pulse length per injection: (10 + 1 × 2) / 2 gives 6 ms. It is capped at the
				    // unit cycle shared across injections, for example 40 / 2 = 20 ms.
				    float length = (cylinderRequiredFuel + injectorDeadTimeMs * injectionsPerCycle) / injectionsPerCycle;
				    if (length > mUnitCycle / injectionsPerCycle)
				    {
					    length = (mUnitCycle / injectionsPerCycle);   //clamp the pulse length to the unit cycle and the injections per cycle     
				    }
				    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(length, (int)length, timeNow));
				    break;
                case LiveDataTypes.SerialErrors:
                    // This value comes from GridFlags.serialErrors, not from the packet.
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(GridFlags.serialErrors, GridFlags.serialErrors, timeNow));
                    break;

                // Dyno types land here, so their column repeats the newest item from the last dyno
                // packet.
                default:

                    break;
            }


            // Writes this stream's newest value into the row and widens its observed min/max. A
            // stream with no items makes GetLatestDataItemFromStream return null, and the
            // dereference throws. The catch writes "0.0" so the columns stay aligned.
            try
            {
                logStr += GetLatestDataItemFromStream(stream).liveDataValue + ",";

                if (GetLatestDataItemFromStream(stream).liveDataValue > stream.dataMax)
                    stream.dataMax = GetLatestDataItemFromStream(stream).liveDataValue;

                if (GetLatestDataItemFromStream(stream).liveDataValue < stream.dataMin)
                    stream.dataMin = GetLatestDataItemFromStream(stream).liveDataValue;
            }
            catch { logStr += "0.0,"; }


        }
        // Rows are buffered only once the log file exists, so packets that arrive while the header
        // cannot be written are not logged.
        if (System.IO.File.Exists(logPath))
            logData.Add(logStr);
    }

    /// <summary>
    /// Parses one JSON dyno message and adds an item to each dyno stream. Unlike the serial path,
    /// it does not trim streams or buffer a CSV row.
    /// </summary>
    public static void ProcessDynoDataPacket(string json)
    {
        // convert the dyno data from json to a struct we can use
        var N = JSON.Parse(json);
        float timeNow = UnityEngine.Time.time;


        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            switch (stream.id)
            {
                case LiveDataTypes.DynoRollerSpeed:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(N["E_Speed"].AsFloat, N["E_Speed"].AsInt, timeNow));
                    break;
                case LiveDataTypes.DynoRollerLoad:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(N["E_Load"].AsFloat, N["E_Load"].AsInt, timeNow));
                    break;
                case LiveDataTypes.DynoRollerDemand:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(N["E_Demand"].AsFloat, N["E_Demand"].AsInt, timeNow));
                    break;
                case LiveDataTypes.DynoBrakeCurrent:
                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(N["E_Current"].AsFloat, N["E_Current"].AsInt, timeNow));
                    break;

                // Engine speed is the newest item from the last serial packet. Roller speed is
                // already this packet's, because its stream comes earlier in the list. 3000 / 1500
                // gives a ratio of 2.
                case LiveDataTypes.DynoRollerEngineSpeedRatio:
                    float ratioOut = 0.0f;
                    float engineSpeed = 0.0f;
                    float dynoRollerSpeed = 0.0f;
                    // A missing stream or an empty stream makes the lookup return null. The catch
                    // leaves both speeds at 0, and the ratio stays 0.
                    try
                    {
                        engineSpeed = VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(LiveDataTypes.EngineSpeed).liveDataValue;
                        dynoRollerSpeed = VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(LiveDataTypes.DynoRollerSpeed).liveDataValue;
                    }
                    catch (Exception) { }

                    if (engineSpeed != 0 && dynoRollerSpeed != 0)
                    {
                        ratioOut = engineSpeed / dynoRollerSpeed;
                    }

                    stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(ratioOut, (int)ratioOut, timeNow));
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Writes the buffer only when more than 10 rows are waiting. Each row opens the file in append
    /// mode separately. A row is removed even if its write failed, so that row is dropped.
    /// </summary>
    public static void SaveLogData()
    {
        if (System.IO.File.Exists(logPath) && logData.Count > 10)
        {
            while (logData.Count > 0)
            {
                try
                {
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(logPath, true))
                    {
                        sw.WriteLine(logData[0]);
                    }
                }
                catch
                { UnityEngine.Debug.Log("Error writing to log file"); }
                logData.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Returns the first stream whose name matches exactly, or null when none match.
    /// </summary>
    public static VelroTroLiveDataStream_001 GetStreamFromName(string name)
    {
        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            if (stream.streamName.Equals(name))
            {
                return stream;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null for a null stream or a stream with no items. Callers that read .liveDataValue
    /// directly must expect that.
    /// </summary>
    public static VelroTroLiveDataStreamItem_001 GetLatestDataItemFromStream(VelroTroLiveDataStream_001 stream)
    {
        if (stream == null || stream.streamItems.Count == 0)
        {
            return null;
        }
        return stream.streamItems[stream.streamItems.Count - 1];
    }

    /// <summary>
    /// Returns the first stream with this id, or null when the id was not registered, for example
    /// dyno types with the flag off.
    /// </summary>
    public static VelroTroLiveDataStream_001 GetDataStreamFromLiveDataType(LiveDataTypes liveDataType)
    {
        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            if (stream.id == liveDataType)
            {
                return stream;
            }
        }

        return null;
    }
    /// <summary>
    /// Same id search, but it returns that stream's newest item. The result is null when the id is
    /// absent or the stream is still empty.
    /// </summary>
    public static VelroTroLiveDataStreamItem_001 GetDataItemFromLiveDataType(LiveDataTypes liveDataType)
    {
        foreach (VelroTroLiveDataStream_001 stream in dataStreams)
        {
            if (stream.id == liveDataType)
            {
                return GetLatestDataItemFromStream(stream);
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the newest value, or 0.0 when the id is absent or its stream is empty. In the empty
    /// case, the null dereference is caught.
    /// </summary>
    public static float GetLatestDataItemFromLiveDataType(LiveDataTypes liveDataType)
    {
		try
		{
			foreach (VelroTroLiveDataStream_001 stream in dataStreams)
			{
				if (stream.id == liveDataType)
				{
					return GetLatestDataItemFromStream(stream).liveDataValue;
				}
			}
		}
		catch (Exception)
        {

        }

        return 0.0f;
    }

}








/// <summary>
/// One named series of samples. min/max is the fixed display range given at construction.
/// dataMin/dataMax is the range actually seen, updated by the packet handler.
/// </summary>
public class VelroTroLiveDataStream_001
{
    public string streamName;
    public string streamUnitString;
    public LiveDataTypes id;
    public float min;
    public float max;

    /// <summary>
    /// These starting extremes mean the first sample within ±1,000,000 replaces both. A first value
    /// of 14.2 sets both dataMin and dataMax to 14.2.
    /// </summary>
    public float dataMin = 1000000;
    public float dataMax = -1000000;

    /// <summary>
    /// Alarm limits are set only through EnableAlarm. Nothing here compares samples against them.
    /// </summary>
    public float alarmMin;
    public float alarmMax;

    public bool mAlarmEnabled;
    public bool mAlarmSilenced;

    public List<VelroTroLiveDataStreamItem_001> streamItems = new List<VelroTroLiveDataStreamItem_001>();


    public VelroTroLiveDataStream_001(string _streamName, string _streamUnitString, LiveDataTypes _id, float _min, float _max)
    {
        streamName = _streamName;
        streamUnitString = _streamUnitString;
        id = _id;
        min = _min;
        max = _max;
    }

    public void EnableAlarm(float _alarmMin, float _alarmMax)
    {
        alarmMin = _alarmMin;
        alarmMax = _alarmMax;
        mAlarmEnabled = true;
    }

    public void DisableAlarm()
    {
        mAlarmEnabled = false;
    }

    public void SilenceAlarm()
    {
        mAlarmSilenced = true;
    }
    public void UnSilenceAlarm()
    {
        mAlarmSilenced = false;
    }

}
/// <summary>
/// One sample: the converted value, the raw integer it came from, and the time value supplied by
/// the caller.
/// </summary>
public class VelroTroLiveDataStreamItem_001
{
    public float liveDataValue;
    public int rawValue;
    public float timeFromStartMs;

    public VelroTroLiveDataStreamItem_001(float _liveDataValue, int _rawValue, float _timeFromStartMs)
    {
        liveDataValue = _liveDataValue;
        rawValue = _rawValue;
        timeFromStartMs = _timeFromStartMs;
    }
}
