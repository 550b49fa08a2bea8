/*
 * Defines the byte-for-byte image of the configuration block as one packed, sequential struct. A
 * buffer can be marshalled into it and back in field order, and the same struct also serves as the
 * XML document rooted at ConfigData. Field order, element types and array lengths together fix
 * every byte offset, so reordering a field or changing a SizeConst moves all later data. Byte
 * tables go to XML as hex strings, while ushort tables go as lists of elements.
 */
using System.Xml.Serialization;
using System;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Pack = 1 removes alignment padding, so each offset is the running sum of the field sizes before
/// it. Size sets the minimum marshalled size, so the tail is padded up to the EEPROM size when the
/// fields are shorter.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, Size = ConfigDataConstants_001.EEPROM_SIZE)]
[XmlRootAttribute("ConfigData")]
public struct ConfigurationDataLayout_001
{
    /// <summary>
    /// The leading 6-byte command header (3-byte CRC header, 2-byte packet size, 1 command byte)
    /// puts codeVersion at offset 6, codeTree at 8 and configDataLayoutVersion at 10.
    /// </summary>
    public USARTCommandHeader_001 commandHeader;
    public ushort codeVersion;
    public ushort codeTree;
    public ushort configDataLayoutVersion;
    public byte configDataConfigured;
    /// <summary>
    /// With no padding, bootloader sits at the odd offset 13, right after the one-byte
    /// configDataConfigured at 12. uniqueID follows at 17, and the first table starts at 21.
    /// </summary>
    public UInt32 bootloader;
    public UInt32 uniqueID;

    /// <summary>
    /// Each ByValArray is stored inline in the image, so its array should hold SizeConst elements
    /// to keep the offsets of everything after it unchanged.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.EEPROM_NUM_MAP_SPEED_SITES)]
    public ushort[] fuelMapSpeedSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.EEPROM_NUM_MAP_LOAD_SITES)]
    public ushort[] fuelMapLoadSites;

    /// <summary>
    /// The 225 ushort entries take 450 bytes in the image, twice the size of the 225-cell
    /// ignitionMap below, which stores one byte per cell.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 225)]
    public ushort[] fuelMap;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.EEPROM_NUM_MAP_SPEED_SITES)]
    public ushort[] ignitionMapSpeedSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.EEPROM_NUM_MAP_LOAD_SITES)]
    public ushort[] ignitionMapLoadSites;

    /// <summary>
    /// hexBinary makes XmlSerializer write the whole array as one hex string with two characters
    /// per byte, so these 225 bytes become 450 hex digits.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 225)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] ignitionMap;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] airTemperatureConversionSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] airTemperatureConversionValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] coolantTemperatureConversionSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] coolantTemperatureConversionValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] batteryVoltageConversionSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] batteryVoltageConversionValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] injectorDeadTimeSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] injectorDeadTimeValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] dwellTimeSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] dwellTimeValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] fuelAirTempCompensationSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] fuelAirTempCompensationValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] fuelCoolantTempCompensationSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] fuelCoolantTempCompensationValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] ignitionAirTempCompensationSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] ignitionAirTempCompensationValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] ignitionCoolantTempCompensationSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.COMPENSATION_DATA_2D_MAP_SIZE)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] ignitionCoolantTempCompensationValues;

    /// <summary>
    /// ushort tables have no XmlElement data type, so each value is written as its own child
    /// element. Each 10-entry table takes 20 bytes in the image.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] startupEnrichmentCyclesSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] startupEnrichmentCyclesValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] startupEnrichmentSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] startupEnrichmentValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] overBoostLimitSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] overBoostLimitValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] boostTargetSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] boostTargetValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] transientFuelAccelClampSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] transientFuelAccelClampValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] minPWMDutySites;

    /// <summary>
    /// XML element names come from member names exactly as spelled, so renaming this or any other
    /// field changes the element that a saved file must contain.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] MinPWMDutyValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] crankingIgnitionSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    [XmlElement(DataType = "hexBinary")]
    public byte[] crankingIgnitionValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] EGTSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] EGTValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] crankingEnrichmentSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] crankingEnrichmentValues;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] engineAccelerationIgnitionSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ushort[] engineAccelerationIgnitionValues;

    /// <summary>
    /// The 36 AFR values below match a grid of these 6 speed sites by 6 load sites (6 × 6 = 36).
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public ushort[] targetAFRSpeedSites;

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public ushort[] targetAFRLoadSites;

    /// <summary>
    /// Unlike the other byte tables, this one has no hexBinary setting, so XmlSerializer writes it
    /// as base64 text instead of hex.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
    public byte[] targetAFRValues;

    /// <summary>
    /// The options come last, so their offset depends on the size of every table above them.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = ConfigDataConstants_001.EEPROM_NUM_OPTIONS)]
    public ushort[] ECUOptions;
}
