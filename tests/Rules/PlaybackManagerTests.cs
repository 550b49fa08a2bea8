/*
 * Feeds PlaybackManager a stream of three items and checks the line it draws. The engine's object
 * list, snapshotted first, is used to find that line and then to destroy every object the test
 * made.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaybackManagerTests
{
    [Fact]
    public void AStreamThatFitsTheTimeWindowIsDrawnFromItsFirstToItsLatestItem()
    {
        GameObject[] before = EngineLoop.Objects.ToArray();
        if (Camera.main == null)
        {
            new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        }
        UIManager.LoadPlaybackCamera();
        GameObject grid = new GameObject("Data Logging");
        VelroTroLiveDataStream_001 stream = new VelroTroLiveDataStream_001("Test", "", LiveDataTypes.ManifoldPressure, 0, 100);
        for (int i = 0; i < 3; i++)
        {
            // The items get 10, 50 and 90 as their first argument and 0, 1 and 2 as their last.
            stream.streamItems.Add(new VelroTroLiveDataStreamItem_001(10 + 40 * i, 0, i));
        }
        try
        {
            PlaybackManager playback = grid.AddComponent<PlaybackManager>();
            EngineLoop.RunFrame();
            // CreatePlayback must accept the stream with index 0, and one more frame lets it build
            // the line.
            Assert.True(playback.CreatePlayback(stream, 0, Color.red));
            EngineLoop.RunFrame();

            // Three items 1 s apart in a 6 s window: the line runs from the left edge to the right one, rising with the values.
            Vector3[] line = EngineLoop.Objects.Except(before).Single(o => o.GetComponent<LineRenderer>() != null).GetComponent<LineRenderer>().positions;
            Assert.Equal(3, line.Length);
            // The ends have opposite x to three decimals, so the line is centred on x 0.
            Assert.Equal(-line[0].x, line[2].x, 3);
            Assert.True(line[0].y < line[1].y && line[1].y < line[2].y);
        }
        finally
        {
            foreach (GameObject added in EngineLoop.Objects.Except(before).ToArray())
            {
                Object.DestroyImmediate(added);
            }
        }
    }
}
