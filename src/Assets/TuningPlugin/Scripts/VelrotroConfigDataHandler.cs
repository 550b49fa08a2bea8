/*
 * Loads ECU configuration data from the serial link, an XML file or a raw binary file into the
 * shared activeConfigData, then turns it into tuning grids, and writes activeConfigData back to
 * disk as binary or XML. Each loader clears and refills one shared list. Grids are built only for
 * layout version 0; any other version leaves that list empty and still returns it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;

public static class VelrotroConfigDataHandler {


	public static VelroTroECUInterface_001 serialHandler;
	public static ConfigurationDataLayout_001 activeConfigData;

    public static ushort[] pStats;
    public static string[] pInputStats;

    public static ECUVariableInfo[] pECUvars;
	
	/// <summary>
	/// Every loader returns this same instance, so a later load also changes a list that an earlier
	/// call returned.
	/// </summary>
	private static List<GridData> activeDataGridList = new List<GridData>();

	public static List<GridData> GetDataGridsFromSerialConfigData() {

        // This returns before the list is cleared, so on a missing EEPROM or a port error the
        // previous grids stay in the list.
        if (serialHandler.EEPROMReceived == false || serialHandler.SerialPortError == true) {

            return null;
        }

        activeDataGridList.Clear();
		activeConfigData = serialHandler.ConfigData;

        switch (activeConfigData.configDataLayoutVersion) {
            case (0):
            foreach (var item in VelrotroGridDataConstructor_001.BuildTuningDataFromConfigData(activeConfigData)) {
                activeDataGridList.Add(item);
            }
            break;
        }

		return activeDataGridList;
	}

	public static List<GridData> GetDataGridsFromDiskConfigDataXML(string filename) {
		activeDataGridList.Clear();

		try {
			XmlSerializer serializer = new XmlSerializer (typeof(ConfigurationDataLayout_001));
			using (FileStream fs = new FileStream (filename, FileMode.Open)) {
				XmlReaderSettings settings = new XmlReaderSettings ();
				// Documents that carry a DTD are rejected rather than processed, and with a null
				// resolver no external resources are fetched.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				XmlReader reader = XmlReader.Create (fs, settings);
				activeConfigData = (ConfigurationDataLayout_001)serializer.Deserialize (reader);
			}

		} catch (Exception e) {
			// activeConfigData is assigned only after a successful Deserialize, so on failure it
			// keeps its earlier value while the list is already empty.
			Debug.Log ("Failed to load XML: " + e.Message);
            return null;
		}

		switch (activeConfigData.configDataLayoutVersion) {
		case 0:
			foreach (var item in VelrotroGridDataConstructor_001.BuildTuningDataFromConfigData(activeConfigData)) {
				activeDataGridList.Add (item);
			}
			break;
		}

		return activeDataGridList;
	}

	public static List<GridData> GetDataGridsFromDiskConfigData(string filename) {
        activeDataGridList.Clear();

        Debug.Log("Config Data Size: " + Marshal.SizeOf(typeof(ConfigurationDataLayout_001)));

        byte[] fileBytes;
        try {
			fileBytes = File.ReadAllBytes(filename);
		} catch {
			return null;
		}

		// Files shorter than the marshalled struct size are refused, so BytesToStruct gets at
		// least a full struct's worth of bytes.
		if (fileBytes.Length < Marshal.SizeOf(typeof(ConfigurationDataLayout_001))) {
			return null;
		}

		activeConfigData = (ConfigurationDataLayout_001) VelroTroInteropServices.BytesToStruct (fileBytes, typeof(ConfigurationDataLayout_001));

		switch (activeConfigData.configDataLayoutVersion) {
        case 0:
			foreach (var item in VelrotroGridDataConstructor_001.BuildTuningDataFromConfigData(activeConfigData)) {
				activeDataGridList.Add (item);
			}
			break;
		}

		return activeDataGridList;
	}

	public static bool SaveActiveConfigData(string path) {
        // A null ECUOptions is treated as having no configuration to save.
        if(activeConfigData.ECUOptions == null || path == null) {
            return false;
        }
        
		// This call sits outside any try block, so write errors reach the caller as exceptions
		// rather than as false.
		File.WriteAllBytes(path, VelroTroInteropServices.StructToBytes(activeConfigData));
        
		return true;
    }

    public static bool SaveActiveConfigDataXML(string path) {
        if (activeConfigData.ECUOptions == null || path == null) {
            Debug.Log("Failed xml");
            return false;
        }

        try {
            XmlSerializer serializer = new XmlSerializer(typeof (ConfigurationDataLayout_001));
            using (FileStream stream = new FileStream(path, FileMode.Create)) {
                serializer.Serialize(stream, activeConfigData);
            }

            Debug.Log("Save XML complete");


        }
        catch (Exception) {
            Debug.Log("Save XML failed");
            return false;
        }
        return true;

    }
}
