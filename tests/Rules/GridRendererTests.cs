/*
 * Runs GridRenderer2D and GridRenderer3D one engine frame at a time on grids made by Grid, driving
 * them by direct calls or by simulated mouse and keys. Each test goes through With, which fills in
 * the camera, the Grid object with its Data child and the named text meshes, then adds the
 * renderer. Afterwards With releases the renderer's data and destroys it, so tests don't see each
 * other's renderer. Selection point i of row j is index j * nx + i, which the position helpers and
 * the asserts rely on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The map renderers on grids built here: 3D grids whose x and z step counts differ, axes whose minimum is not 0, 2D selections.
public class GridRendererTests
{
    // nx x steps 1000, 2000, ... on an axis from 1000 to (nx + 1) * 1000, nz z steps 100, 200, ... on an axis from 100 to
    // (nz + 1) * 100 (nz 0: a 2D grid), every point 50 of 0..100; each raw value reads as itself.
    private static GridData Grid(int nx, int nz, int points = 0)
    {
        ushort[] x = Enumerable.Range(1, nx).Select(i => (ushort)(i * 1000)).ToArray();
        ushort[] z = nz == 0 ? null : Enumerable.Range(1, nz).Select(i => (ushort)(i * 100)).ToArray();
        // Passing points gives a point count that need not match the steps, which the bad-grid
        // test uses. Otherwise there is one point per x step for each z row.
        ushort[] heights = Enumerable.Repeat((ushort)50, points > 0 ? points : nx * Math.Max(nz, 1)).ToArray();
        GridData grid = new GridData(null, heights, null, x, null, z, "Test Map", "X", "Z", 100, 0, 1000, (nx + 1) * 1000, 100, (nz + 1) * 100);
        grid.dataPointHumanReadableArray = Enumerable.Range(0, 101).Select(i => (float)i).ToArray();
        // Each axis array runs from 0 to the axis maximum, so every step and bound is a valid
        // index that reads as itself.
        grid.xStepArrayHumanReadable = Enumerable.Range(0, (nx + 1) * 1000 + 1).Select(i => (float)i).ToArray();
        grid.zStepArrayHumanReadable = Enumerable.Range(0, (nz + 1) * 100 + 1).Select(i => (float)i).ToArray();
        // The two colours sit at scalars 0 and 1, the ends of the colour scale.
        grid.colors = new[] { Color.green, Color.blue };
        grid.colourScalar = new[] { 0f, 1f };
        return grid;
    }

    // Runs the test with a renderer on its own object, in the scene the player builds (what is missing is made here).
    private static void With<T>(Action<T> test) where T : GridRenderer
    {
        if (Camera.main == null)
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
        }
        // Objects already present are reused, so repeated tests add only what is missing.
        GameObject scene = GameObject.Find("Grid") ?? new GameObject("Grid");
        if (scene.transform.FindChild("Data") == null)
        {
            new GameObject("Data").transform.parent = scene.transform;
        }
        foreach (string label in new[] { "Graph Text", "XLabelText", "ZLabelText", "XLabelText2", "ZLabelText2" })
        {
            if (GameObject.Find(label) == null)
            {
                new GameObject(label).AddComponent<TextMesh>();
            }
        }
        GameObject owner = new GameObject("Renderer");
        T renderer = owner.AddComponent<T>();
        // Runs the renderer's first frame before the test calls it.
        EngineLoop.RunFrame();
        try
        {
            test(renderer);
        }
        finally
        {
            // Because this runs in finally, the renderer is cleared even when an assert failed,
            // and the next frame lets the destruction take effect.
            renderer.ReleaseGridData();
            UnityEngine.Object.DestroyImmediate(owner);
            EngineLoop.RunFrame();
        }
    }

    private static Vector3 At(GridRenderer renderer, int point)
    {
        return renderer.selectionPoints[point].transform.position;
    }

    private static float[] Positions(GameObject[] owners, Func<Vector3, float> axis, int line)
    {
        return owners[line].GetComponent<LineRenderer>().positions.Select(axis).ToArray();
    }

    [Fact]
    public void NonSquareGridsLoadWithEachGridLineOnItsOwnColumnOrRow()
    {
        // Both 4 by 3 and 3 by 4 are tried, so mixing up nx and nz fails one of them.
        foreach (int[] size in new[] { new[] { 4, 3 }, new[] { 3, 4 } })
        {
            With<GridRenderer3D>(renderer =>
            {
                int nx = size[0], nz = size[1];
                renderer.LoadGridData(Grid(nx, nz));
                for (int i = 0; i < nx; i++)
                {
                    // Every vertex of x line i must sit on the x of point i, the first row's point
                    // in column i.
                    Assert.All(Positions(renderer.xTextArray, p => p.x, i), x => Assert.Equal(At(renderer, i).x, x));
                }
                for (int j = 0; j < nz; j++)
                {
                    // Z line j must sit on the z of point j * nx, the first point of row j.
                    Assert.All(Positions(renderer.zTextArray, p => p.z, j), z => Assert.Equal(At(renderer, j * nx).z, z));
                }
            });
        }
    }

    [Fact]
    public void ShiftRightMouseOnANonSquareGridPutsTheMarkerUnderTheMouse()
    {
        With<GridRenderer3D>(renderer =>
        {
            renderer.LoadGridData(Grid(4, 3));
            Camera camera = Camera.main;
            // A perspective camera above and behind the origin looks down at the grid.
            camera.isOrthoGraphic = false;
            camera.transform.position = new Vector3(0, 120, -100);
            camera.transform.LookAt(new Vector3(0, 0, 0));
            // Between the first two columns and the last two rows, away from the points' spheres.
            Vector3 target = (At(renderer, 4) + At(renderer, 9)) * 0.5f;
            Vector3 screen = camera.WorldToScreenPoint(target);
            Input.MoveMouse(screen.x, screen.y);
            // Shift with the right button is held for one frame and then released.
            Input.PressKey(KeyCode.LeftShift);
            Input.PressButton(1);
            EngineLoop.RunFrame();
            Input.ReleaseButton(1);
            Input.ReleaseKey(KeyCode.LeftShift);
            EngineLoop.RunFrame();
            // The marker may land up to 0.5 from the target on x and on z.
            Assert.InRange(renderer.lerpPoint.transform.position.x, target.x - 0.5f, target.x + 0.5f);
            Assert.InRange(renderer.lerpPoint.transform.position.z, target.z - 0.5f, target.z + 0.5f);
        });
    }

    private static float Label(GameObject[] texts, int step)
    {
        return float.Parse(texts[step].GetComponent<TextMesh>().text, System.Globalization.CultureInfo.InvariantCulture);
    }

    // Loads the grid in grid manipulation mode and drags x handle 1 halfway to step 2; returns where it went.
    private static float DragXHandleHalfway(GridRenderer renderer, GridData grid)
    {
        renderer.LoadGridData(grid);
        renderer.SetGridManipMode(true);
        Vector3 handle = renderer.gridHandlesX[1].transform.position;
        // Steps are 1000 apart, so halfway between 2000 and 3000 is 2500. The assert accepts
        // anything from 2498 to 2500.
        handle.x = (At(renderer, 1).x + At(renderer, 2).x) * 0.5f;
        renderer.gridHandlesX[1].transform.position = handle;
        renderer.HandleDragX(1);
        Assert.InRange(Label(renderer.xTextArray, 1), 2498, 2500);
        return handle.x;
    }

    [Fact]
    public void DraggingAnAxisHandleHalfwayToTheNextStepMovesItsColumnOrRowAndStoresTheStepFromTheAxisMinimum()
    {
        With<GridRenderer3D>(renderer =>
        {
            float x = DragXHandleHalfway(renderer, Grid(4, 3));
            // With nx 4, points 1, 5 and 9 form column 1 in the three rows, and all must move to
            // the handle's x.
            Assert.All(new[] { 1, 5, 9 }, i => Assert.Equal(x, At(renderer, i).x));
            Vector3 handle = renderer.gridHandlesZ[1].transform.position;
            // Points 4 and 8 start rows 1 and 2, at z 200 and 300, so halfway gives about 250.
            handle.z = (At(renderer, 4).z + At(renderer, 8).z) * 0.5f;
            renderer.gridHandlesZ[1].transform.position = handle;
            renderer.HandleDragZ(1);
            Assert.InRange(Label(renderer.zTextArray, 1), 249, 250);
        });
        // A 2D grid of five x steps and no z steps repeats the x drag.
        With<GridRenderer2D>(renderer => DragXHandleHalfway(renderer, Grid(5, 0)));
    }

    private static void LoadsAfterABadGrid(GridRenderer renderer, GridData bad, GridData good)
    {
        // Console output is captured so any exception logged while handling the bad grid fails the
        // test.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            renderer.LoadGridData(bad);
            EngineLoop.RunFrame();
            renderer.ReleaseGridData();
            renderer.LoadGridData(good);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("Exception", log.ToString());
        // The good grid must load fully, with one selection point per data point.
        Assert.Equal(good.dataPointsRaw.Length, renderer.selectionPoints.Length);
    }

    [Fact]
    public void AGridWhoseStepAndPointCountsDifferIsNotShownAndTheNextGridLoads()
    {
        // The bad grids have five points against four steps, and five against twelve (4 by 3).
        With<GridRenderer2D>(renderer => LoadsAfterABadGrid(renderer, Grid(4, 0, 5), Grid(4, 0)));
        With<GridRenderer3D>(renderer => LoadsAfterABadGrid(renderer, Grid(4, 3, 5), Grid(4, 3)));
    }

    private static void Drag(GridRenderer renderer, int from, int to)
    {
        // Presses on one point, moves to another in the next frame, then releases, running a frame
        // after each step.
        Vector3 screen = Camera.main.WorldToScreenPoint(At(renderer, from));
        Input.MoveMouse(screen.x, screen.y);
        Input.PressButton(0);
        EngineLoop.RunFrame();
        screen = Camera.main.WorldToScreenPoint(At(renderer, to));
        Input.MoveMouse(screen.x, screen.y);
        EngineLoop.RunFrame();
        Input.ReleaseButton(0);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void ShiftDraggingOverSelected2DPointsRaisesEachPointOncePerStep()
    {
        With<GridRenderer2D>(renderer =>
        {
            GridData grid = Grid(5, 0);
            renderer.LoadGridData(grid);
            Camera camera = Camera.main;
            camera.isOrthoGraphic = true;
            camera.orthographicSize = 30;
            camera.transform.position = new Vector3(0, 0, -10);
            camera.transform.LookAt(new Vector3(0, 0, 0));
            // A plain drag from 1 to 2 is followed by a shift drag from 2 to 3, which crosses
            // point 2 again.
            Drag(renderer, 1, 2);
            Input.PressKey(KeyCode.LeftShift);
            Drag(renderer, 2, 3);
            Input.ReleaseKey(KeyCode.LeftShift);
            // One up-arrow press raises points 1 to 3 from 50 to 51, and point 2 only once
            // although both drags covered it.
            Input.PressKey(KeyCode.UpArrow);
            EngineLoop.RunFrame();
            Input.ReleaseKey(KeyCode.UpArrow);
            EngineLoop.RunFrame();
            Assert.Equal(new[] { 50, 51, 51, 51, 50 }, grid.dataPointsRaw);
        });
    }
}
