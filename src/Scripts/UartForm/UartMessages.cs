/*
 * Declares the packed wire structures exchanged over the serial link, built by nesting. A CRC
 * header sits inside a packet header, which sits inside a command header, and that command header
 * begins every command, live-data and RAM-write packet. The file also holds the command codes and
 * the list of live-data channels. Pack = 1 keeps each struct at the exact sum of its field sizes.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using UnityEngine;

#region Uart Structures


/// <summary>
/// Three bytes in total: a lead byte, then a 16-bit CRC at offset 1, left unaligned because of Pack
/// = 1.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTCRCHeader_001
{
    public byte startZeroByte;
    public UInt16 crc16;
}

/// <summary>
/// Backed by byte, so a value fits commandByte after a cast. The failure code 255 stands apart from
/// the sequential commands 0 through 9.
/// </summary>
internal enum USARTCommand : byte
{
    USARTCommand_SaveConfigToEEPROM = 0,
    USARTCommand_SendLiveDataPacket = 1,
    USARTCommand_SendConfigData = 2,
    USARTCommand_UpdateConfigData = 3,
    USARTCommand_SendECUData = 4,
    USARTCommand_StartBootloader = 5,
    USARTCommand_StartMainProgram = 6,
    USARTCommand_ProgramFlashPage = 7,
    USARTCommand_GetBootloaderStatus = 8,
    USARTCommand_PingBootloader = 9,
    USARTCommand_CRCFailure = 255
}

/// <summary>
/// Six bytes in total: the 5-byte packet header followed by the one-byte command code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTCommandHeader_001
{
    public USARTPacketHeader_001 packetHeader;
    public byte commandByte;
}

/// <summary>
/// Twelve bytes in total: the 6-byte command header followed by three 16-bit version fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTECUDataPacket_001
{
    public USARTCommandHeader_001 commandHeader;
    public UInt16 codeVersion;
    public UInt16 codeTree;
    public UInt16 configDataLayout;
}

/// <summary>
/// Its size is 42 bytes plus three per ADC channel. That is 6 header bytes, one byte and one UInt16
/// for each channel, and 36 bytes of fixed fields after the arrays.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTLiveDataPacket_001
{
    public USARTCommandHeader_001 commandHeader;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = VelroTroSerialConstants_001.ADCChannels)]
    public byte[] analogue_values;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = VelroTroSerialConstants_001.ADCChannels)]
    public UInt16[] sensor_values;

    public byte injectorDeadTime;

    public UInt16 fuelMapBaseValue;

    public UInt16 cylinderRequiredFuel;

    public byte fuelCoolantTemperatureCompensation;

    public byte fuelAirTemperatureCompensation;

    public UInt16 startupEnrichment;

    public UInt16 transientEnrichment;

    public byte ignitionMapAdvance;

    public byte ignitionAirTempAdvance;

    public byte ignitionCoolantTempAdvance;

    public byte ignitionCompensatedAdvance;

    public byte dwellTime;

    public byte boostDuty;

    public byte pwmValveDuty;

    public UInt16 positionSensorErrors;

    public UInt16 engineSpeed;

    public Int16 engineAcceleration;

    public UInt16 engineRotations;

    public Int16 mapRateOfChange;

    public UInt16 knockCount;

    public byte closedLoopFuelCorrection;

    /// <summary>
    /// A 4-byte signed field, so when the top flag bit is set the value reads as negative.
    /// </summary>
    public Int32 errorFlags;

    public byte eepromSent;

}

/// <summary>
/// Five bytes in total: the 3-byte CRC header followed by a 16-bit size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTPacketHeader_001
{
    public USARTCRCHeader_001 crcHeader;

    public UInt16 packetSize;
}

/// <summary>
/// Ten bytes in total: the command header followed by a 16-bit start offset and a 16-bit count.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct USARTWriteToRamHeader_001
{
    public USARTCommandHeader_001 commandHeader;

    public UInt16 startByte;
    public UInt16 count;
}

/// <summary>
/// Values are assigned implicitly from 0 in declaration order, so None is 48. Inserting an entry
/// shifts the number of every entry after it.
/// </summary>
public enum LiveDataTypes
{

    ADCBatteryVoltage,
    ADCCoolantSensor,
    ADCAirTempSensor,
    ADCMAPSensor,
    ADCAFR,
    ADCTPS,
    ADCEGT,
    ADCExternal,
    BatteryVoltage,
    AirTemperature,
    ThrottlePosition,
    ManifoldPressure,
    CoolantTemperature,
    AirFuelRatio,
    Lambda,
    ExternalADC,
    ExternalThermocouple,
    EngineSpeed,
    EngineAcceleration,
    InjectorDeadTime,
    FuelCoolantTempCompensation,
    FuelAirTempCompensation,
    BaseIgnitionAdvance,
    CompensatedIgnitionAdvance,
    TransientFuelEnrichment,
    BaseFuelTime,
    CoilDwellTime,
    IgnitionCoolantTempAdvance,
    IgnitionAirTempAdvance,
    PWMValveDuty,
    PositionErrors,
    CompensatedFuelTime,
    StartupEnrichment,
    EngineRotations,
    KnockCount,
    FuelEconomy,
    ErrorFlags,
    ClosedLoopFuelCorrection,
    MapRateOfChange,
    InjectorDuty,
    InjectorPulseLength,
    SerialErrors,
    BoostDuty,
    DynoRollerSpeed,
    DynoRollerDemand,  
    DynoRollerLoad,
    DynoBrakeCurrent,                 /* Dyno only */
    DynoRollerEngineSpeedRatio,            /* Dyno Only */
    None         // This should always be the last one.

}

#endregion
