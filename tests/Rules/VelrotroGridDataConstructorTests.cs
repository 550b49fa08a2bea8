/*
 * Builds grids from the test image's layout through the EcuImage helpers and checks how the grid
 * constructor treats axis sites and data points. Axes that fail their table's required order are
 * replaced with even steps, data values are clamped to each table's limits, and one image yields
 * 22 named grids plus the ECU settings shared with the config handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class VelrotroGridDataConstructorTests
{
    [Fact]
    public void StepsThatDoNotRiseOrFallAsTheTableNeedsAreResetToEvenSteps()
    {
        ConfigurationDataLayout_001 layout = EcuImage.Layout();
        // Copies are taken before the build so the test can show that axes left in order keep
        // their original sites.
        int[] loadSites = layout.fuelMapLoadSites.Select(s => (int)s).ToArray();
        int[] coolantSites = layout.coolantTemperatureConversionSites.Select(s => (int)s).ToArray();
        // The duplicate makes the speed axis stop rising between sites 2 and 3.
        layout.fuelMapSpeedSites[3] = layout.fuelMapSpeedSites[2];
        // Reversed so this axis no longer falls as its table needs.
        Array.Reverse(layout.airTemperatureConversionSites);

        List<GridData> grids = EcuImage.BuildGrids(layout);

        // Rising speed sites up to 10000 in 15 steps: 10000 / 15 = 666 apart. Falling sensor sites from 255 in 10: 25 apart.
        Assert.Equal(Enumerable.Range(0, 15).Select(i => i * 666), EcuImage.Grid(grids, "Fuel Map").xStepArrayRaw);
        Assert.Equal(Enumerable.Range(0, 10).Select(i => 255 - i * 25), EcuImage.Grid(grids, "Air Temperature Sensor Conversion").xStepArrayRaw);
        Assert.Equal(loadSites, EcuImage.Grid(grids, "Fuel Map").zStepArrayRaw);
        Assert.Equal(coolantSites, EcuImage.Grid(grids, "Coolant Temperature Sensor Conversion").xStepArrayRaw);
    }

    [Fact]
    public void DataPointsBeyondMinOrMaxAreClamped()
    {
        ConfigurationDataLayout_001 layout = EcuImage.Layout();
        // Saved so the test can show that only the out-of-range point is changed.
        int secondFuelValue = layout.fuelMap[1];
        layout.fuelMap[0] = 7500;
        layout.fuelAirTempCompensationValues[0] = 10;

        List<GridData> grids = EcuImage.BuildGrids(layout);

        // Fuel map values go up to 7000; fuel air temperature compensation goes from 80 %.
        Assert.Equal(7000, EcuImage.Grid(grids, "Fuel Map").dataPointsRaw[0]);
        Assert.Equal(secondFuelValue, EcuImage.Grid(grids, "Fuel Map").dataPointsRaw[1]);
        Assert.Equal(80, EcuImage.Grid(grids, "Fuel Air Temperature Compensation").dataPointsRaw[0]);
    }

    [Fact]
    public void OneImageGivesThe22MapsAndThe60EcuSettings()
    {
        ConfigurationDataLayout_001 layout = EcuImage.Layout();

        List<GridData> grids = EcuImage.BuildGrids(layout);

        Assert.Equal(22, grids.Select(g => g.gridName).Distinct().Count());
        Assert.Equal(layout.fuelMap.Select(v => (int)v), EcuImage.Grid(grids, "Fuel Map").dataPointsRaw);
        Assert.Equal(layout.ignitionMap.Select(v => (int)v), EcuImage.Grid(grids, "Igntion Map").dataPointsRaw);
        Assert.Equal(layout.targetAFRValues.Select(v => (int)v), EcuImage.Grid(grids, "Target AFR").dataPointsRaw);
        Assert.Equal(60, VelrotroConfigDataHandler.pECUvars.Length);
        // Same, not Equal: pStats is the layout's own options array, so a write through either one
        // shows in the other.
        Assert.Same(layout.ECUOptions, VelrotroConfigDataHandler.pStats);
    }
}
