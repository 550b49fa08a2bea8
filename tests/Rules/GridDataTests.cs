/*
 * Builds grids from the configuration image and checks three things in GridData. Raw edits are
 * written back into the layout's arrays, a point array of another length is refused, and a
 * human-readable value maps to a raw index.
 */
using System.Collections.Generic;
using Xunit;

public class GridDataTests
{
    [Fact]
    public void UpdateWritesEditedPointsAndStepsBackIntoTheImageArrays()
    {
        ConfigurationDataLayout_001 layout = EcuImage.Layout();
        List<GridData> grids = EcuImage.BuildGrids(layout);
        GridData fuel = EcuImage.Grid(grids, "Fuel Map");
        GridData ignition = EcuImage.Grid(grids, "Igntion Map");
        // Changes are made in the grids only: the first fuel point, the fifteenth fuel x and z
        // steps, and one ignition point.
        fuel.dataPointsRaw[0] = 1234;
        fuel.xStepArrayRaw[14] = 7600;
        fuel.zStepArrayRaw[14] = 3900;
        ignition.dataPointsRaw[5] = 40;

        Assert.True(fuel.Update());
        Assert.True(ignition.Update());
        Assert.Equal(1234, layout.fuelMap[0]);
        Assert.Equal(7600, layout.fuelMapSpeedSites[14]);
        Assert.Equal(3900, layout.fuelMapLoadSites[14]);
        Assert.Equal(40, layout.ignitionMap[5]);
    }

    [Fact]
    public void UpdateRefusesPointsOfAnotherLength()
    {
        ConfigurationDataLayout_001 layout = EcuImage.Layout();
        GridData fuel = EcuImage.Grid(EcuImage.BuildGrids(layout), "Fuel Map");
        ushort firstValue = layout.fuelMap[0];
        // Swapping in an array of another length must make Update return false and leave the
        // layout as it was read.
        fuel.dataPointsRaw = new int[224];

        Assert.False(fuel.Update());
        Assert.Equal(firstValue, layout.fuelMap[0]);
    }

    [Fact]
    public void HumanReadableValueGivesTheFirstRawValueThatReachesIt()
    {
        GridData grid = new GridData(new byte[4], null, new byte[4], null, null, null, "Test", "x", null, 3, 0, 0, 255, 0, 0);

        // In an ascending table, 15 gives index 2, the first entry reaching it. 99 reaches no
        // entry and gives the last index, 3.
        grid.dataPointHumanReadableArray = new float[] { 0, 10, 20, 30 };
        Assert.Equal(1, grid.GetRawValueFromHumanReadable(10));
        Assert.Equal(2, grid.GetRawValueFromHumanReadable(15));
        Assert.Equal(3, grid.GetRawValueFromHumanReadable(99));

        // In a descending table, reaching means falling to the value, so 15 gives index 2 (value
        // 10).
        grid.dataPointHumanReadableArray = new float[] { 30, 20, 10, 0 };
        Assert.Equal(1, grid.GetRawValueFromHumanReadable(20));
        Assert.Equal(2, grid.GetRawValueFromHumanReadable(15));
        Assert.Equal(3, grid.GetRawValueFromHumanReadable(-5));
    }
}
