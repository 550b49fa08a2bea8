/*
 * Saves the grids and ECU settings to an XML file in the XML folder and deletes such files.
 * Helpers turn int and bool arrays into comma lists and back. SaveXML reads every grid from
 * GridManager.mGridList and reads the settings through the OptionsMenu on the GameObject named
 * "Grid", which must exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

public class XMLData
{
}

public static class XMLHelper
{
	public static bool SaveXML(string filename)
	{
		// Only the part before the first dot is kept, so "map.v2.dat" is written to "XML/map.xml".
		string[] splitFilename = filename.Split('.');

		XmlWriter xmlWriter = XmlWriter.Create("XML/" + splitFilename[0] + ".xml");

		xmlWriter.WriteStartDocument();

		xmlWriter.WriteStartElement("Data");

		xmlWriter.WriteAttributeString("ecu-id", "p944-4n");

		for (int i = 0; i < GridManager.mGridList.Count; i++)
		{
			// vertz and zSteps are written only for grids that have z steps.
			bool hasZaxis = GridManager.mGridList[i].zStepArrayRaw != null;

			xmlWriter.WriteStartElement("Grid");
			xmlWriter.WriteAttributeString("name", GridManager.mGridList[i].gridName);
			xmlWriter.WriteAttributeString("vertx", GridManager.mGridList[i].xStepArrayRaw.Length.ToString());
			if (hasZaxis)
			{
				xmlWriter.WriteAttributeString("vertz", GridManager.mGridList[i].zStepArrayRaw.Length.ToString());
			}

			xmlWriter.WriteElementString("Heights", IntsToString(GridManager.mGridList[i].dataPointsRaw));
			xmlWriter.WriteElementString("xSteps", IntsToString(GridManager.mGridList[i].xStepArrayRaw));
			if (hasZaxis)
			{
				xmlWriter.WriteElementString("zSteps", IntsToString(GridManager.mGridList[i].zStepArrayRaw));
			}

			xmlWriter.WriteEndElement();
		}

		OptionsMenu optionsMenu = GameObject.Find("Grid").GetComponent<OptionsMenu>();
		xmlWriter.WriteStartElement("Options");
		for (int i = 0; i < optionsMenu.GetNumStats(); i++)
		{
			// Setting names become attribute names. EncodeLocalName escapes characters not allowed
			// there, so a space becomes _x0020_.
			xmlWriter.WriteAttributeString(XmlConvert.EncodeLocalName(optionsMenu.GetName(i)), optionsMenu.GetValue(i).ToString());
		}

		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		xmlWriter.Close();

		return true;
	}

	private static void LoadXML(XmlDocument xmlDoc, XMLData data)
	{
	}

	public static bool LoadXMLFromRoot(string filename, XMLData data)
	{
		return true;
	}

	public static bool LoadXMLFromResources(string filename, XMLData data)
	{
		return true;
	}

	public static bool DeleteXML(string filename)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// A null resolver stops external references in the file from being fetched while it loads.
		xmlDoc.XmlResolver = null;
		string[] splitFile = filename.Split('.');
		string path = "XML/" + splitFile[0] + ".xml";
		try
		{
			// Loading first checks that the file exists and parses as XML. Any failure logs and
			// returns false without deleting.
			xmlDoc.Load(path);
		}
		catch (Exception)
		{
			xmlDoc = null;
		}

		if (xmlDoc == null)
		{
			Debug.Log("Resource not found at: " + filename);
			return false;
		}

		File.Delete(path);

		return true;
	}

	public static string BoolsToString(bool[] myBools)
	{
		string result = String.Empty;
		foreach (bool s in myBools)
		{
			result = result + s.ToString() + ",";
		}

		return result;
	}

	public static bool[] StringToBools(string myString)
	{
		List<bool> boolList = new List<bool>();

		string[] boolStrings = myString.Split(',');
		foreach (string s in boolStrings)
		{
			bool tryParseResult;
			// bool.TryParse ignores case, so the "True" and "False" written by BoolsToString read
			// back.
			if (bool.TryParse(s.Trim(), out tryParseResult))
			{
				boolList.Add(tryParseResult);
			}
		}

		return boolList.ToArray();
	}

	public static int[] StringToInts(string myString)
	{
		List<int> intList = new List<int>();

		// Blank and unparsable pieces are skipped, so the trailing comma from IntsToString does no
		// harm: "1,2,3," gives [1,2,3].
		string[] intStrings = myString.Split(',');
		foreach (string s in intStrings)
		{
			int tryParseResult;
			if (int.TryParse(s.Trim(), out tryParseResult))
			{
				intList.Add(tryParseResult);
			}
		}

		return intList.ToArray();
	}

	public static string IntsToString(int[] myInts)
	{
		string result = String.Empty;
		foreach (int i in myInts)
		{
			// Every value gets a trailing comma, so {1,2,3} becomes "1,2,3," and an empty array
			// gives an empty string.
			result = result + i.ToString() + ",";
		}

		return result;
	}
}
