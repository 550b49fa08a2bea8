using UnityEngine;

public static class ConfigDataConstants_001
{
	public const int EEPROM_SIZE = 2048;		// Datasize for reading / writing out from the Unit..
	public const int EEPROM_NUM_MAP_SPEED_SITES = 15;
	public const int EEPROM_NUM_MAP_LOAD_SITES = 15;
	public const int COMPENSATION_DATA_3D_MAP_SIZE = 6;	// = RPM x Load
	public const int COMPENSATION_DATA_2D_MAP_SIZE = 10;	// = Load
	
	public const int EEPROM_NUM_OPTIONS = 60;

	/// <summary>
	/// MAX_RPM and MAX_PRESSURE are ushort, so any value must fit the 16-bit unsigned range.
	/// </summary>
	public const ushort MAX_RPM = 10000;
	public const ushort MAX_PRESSURE = 4000;
}
