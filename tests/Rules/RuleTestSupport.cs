/*
 * Gives rule tests a temporary current directory holding the ECU image. It also loads that image
 * into a configuration layout, from which the grids are built.
 */
using System;
using System.Collections.Generic;
using System.IO;

// A fresh working folder with the stand-in ECU's image as ecu/COM3.augee and an empty log/; Dispose goes back.
public sealed class TempWorkingFolder : IDisposable
{
    /// <summary>
    /// This is captured before the constructor changes directory, so Dispose can restore it.
    /// </summary>
    private readonly string previous = Directory.GetCurrentDirectory();

    public TempWorkingFolder()
    {
        Folder = Directory.CreateTempSubdirectory("3dtune-rules-").FullName;
        Directory.CreateDirectory(Path.Combine(Folder, "ecu"));
        Directory.CreateDirectory(Path.Combine(Folder, "log"));
        File.Copy(PlayerRun.Image, Path.Combine(Folder, "ecu", "COM3.augee"));
        // From here, relative paths such as ecu/COM3.augee resolve inside the folder.
        Directory.SetCurrentDirectory(Folder);
    }

    public string Folder { get; }

    public void Dispose()
    {
        // The directory is restored before the delete, so the folder is no longer current. An
        // IOException on delete leaves the folder in place.
        Directory.SetCurrentDirectory(previous);
        try
        {
            Directory.Delete(Folder, true);
        }
        catch (IOException)
        {
        }
    }
}

public static class EcuImage
{
    public static ConfigurationDataLayout_001 Layout(string path = null)
    {
        byte[] bytes = File.ReadAllBytes(path ?? PlayerRun.Image);
        return (ConfigurationDataLayout_001)VelroTroInteropServices.BytesToStruct(bytes, typeof(ConfigurationDataLayout_001));
    }

    // The constructor looks up the "Grid" object and reads the active configuration.
    public static List<GridData> BuildGrids(ConfigurationDataLayout_001 layout)
    {
        if (UnityEngine.GameObject.Find("Grid") == null)
        {
            new UnityEngine.GameObject("Grid");
        }
        VelrotroConfigDataHandler.activeConfigData = layout;
        return VelrotroGridDataConstructor_001.BuildTuningDataFromConfigData(layout);
    }

    public static GridData Grid(List<GridData> grids, string name)
    {
        // Returns null when no grid has that exact name.
        return grids.Find(g => g.gridName == name);
    }
}
