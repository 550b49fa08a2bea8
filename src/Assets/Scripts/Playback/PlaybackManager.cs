/*
 * Plots up to three live data streams as scrolling line graphs in world space, with on-screen
 * buttons to pick which stream each channel shows. mpDataStreams and mpLineRenderers are parallel
 * arrays indexed by channel slot: CreatePlayback fills a slot, the release methods empty it, and
 * Update rebuilds the line of each filled slot from its newest samples every frame. OnGUI draws
 * the channel buttons and the stream picker, plus value labels placed from the screen corners that
 * SetScreenWorld computes. Start sizes the plot from the camera view and restores the saved
 * channel choices through LoadPrefs, and SavePrefs writes them back to PlayerPrefs.
 */
using System;
using UnityEngine;

public class PlaybackManager : MonoBehaviour
{
    /// <summary>
    /// One line object per slot, created in CreatePlayback; the entry is null for an empty slot.
    /// </summary>
    private GameObject[] mpLineRenderers;
    private VelroTroLiveDataStream_001[] mpDataStreams;

    /// <summary>
    /// World-space plot size; Start replaces these defaults with fractions of the camera view, and
    /// the Q, A, X and Z keys change them in steps of 5.
    /// </summary>
    private float maxHeight = 40f;
    private float maxWidth = 100f;
    /// <summary>
    /// Length of the visible time window, in the units of timeFromStartMs; the arrow keys change
    /// it, and when shrunk it is kept at 1 or more.
    /// </summary>
    private float mfTimeWidth = 6;
    private float xStep;
    /// <summary>
    /// How long the current arrow key has been held; Up and Down share this timer and each resets
    /// it on key down.
    /// </summary>
    private float mfTapTimer = 0f;
    /// <summary>
    /// Screen positions of the plot's corners, used only to place the OnGUI labels.
    /// </summary>
    private Vector3 mScreenMin, mScreenMax;


    /// <summary>
    /// Slot whose button last opened the stream picker.
    /// </summary>
    private int nPlayback;

    private bool bShowing = false;

    private Vector2 scrollViewVector = Vector2.zero;
    private int dropDownGridInt = -1;
    private int lastSelection = -1;
    /// <summary>
    /// LoadPrefs replaces this list with None followed by the live stream names, so picker index k,
    /// for k of 1 or more, refers to dataStreams[k - 1].
    /// </summary>
    protected static string[] dropDownStrings = { "none", "a", "b", "c", "d" };

    /// <summary>
    /// These styles are static, so every instance shares them and each Awake rebuilds them:
    /// right-aligned text for the min and max labels, left-aligned text for the current value, and
    /// a solid colour swatch.
    /// </summary>
    protected static GUIStyle[] mpStyles;
    protected static GUIStyle[] mpStyles2;
    protected static GUIStyle[] mpStyles3;

    /// <summary>
    /// Four colours for three slots; LoadPrefs picks them by i % 4.
    /// </summary>
    protected static Color[] pChannelColors = { Color.red, Color.green, Color.cyan, Color.white };

    void Awake()
    {
        // The length of this array fixes the number of channels at three, and the line array, the
        // style arrays and the GUI rows all follow it.
        mpDataStreams = new VelroTroLiveDataStream_001[3];
        mpLineRenderers = new GameObject[mpDataStreams.Length];

        mpStyles = new GUIStyle[mpDataStreams.Length];
        mpStyles2 = new GUIStyle[mpDataStreams.Length];
        mpStyles3 = new GUIStyle[mpDataStreams.Length];

        for (int i = 0; i < mpStyles.Length; i++)
        {
            mpStyles[i] = new GUIStyle();
            mpStyles[i].normal.textColor = pChannelColors[i];
            mpStyles[i].fontSize = 20;
            mpStyles[i].alignment = TextAnchor.MiddleRight;

            mpStyles2[i] = new GUIStyle();
            mpStyles2[i].normal.textColor = pChannelColors[i];
            mpStyles2[i].fontSize = 20;
            mpStyles2[i].alignment = TextAnchor.MiddleLeft;

            // A 1 by 1 texture filled with the channel colour serves as the background of the
            // swatch box.
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, pChannelColors[i]);
            texture.Apply();

            mpStyles3[i] = new GUIStyle();
            mpStyles3[i].normal.background = texture;
            mpStyles3[i].alignment = TextAnchor.MiddleLeft;
        }
    }

    void Start()
    {
        Vector3 v1 = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 v2 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // Example: a view 20 world units wide and 10 high gives a plot 17 wide and 5 high.
        maxWidth = (v2.x - v1.x) * 0.85f;
        maxHeight = (v2.y - v1.y) * 0.5f;

        // Runs once the size is known and again after every key that changes it, so the labels
        // follow the plot.
        SetScreenWorld();

        LoadPrefs();
    }

    void SetScreenWorld()
    {
        // Converts the right edge at the bottom of the plot, and the left edge at world height 20,
        // to screen coordinates.
        mScreenMax = Camera.main.WorldToScreenPoint(new Vector3(maxWidth * 0.5f, -maxHeight * 0.5f, 0));
        mScreenMin = Camera.main.WorldToScreenPoint(new Vector3(-maxWidth * 0.5f, 20, 0));
    }
    // Update is called once per frame
    void Update()
    {
        {
            // A release within 0.3 seconds of key down counts as a tap and narrows the window by
            // 5; for example 4 becomes -1 and is clamped to 1.
            if (Input.GetKeyUp(KeyCode.UpArrow))
            {
                if (mfTapTimer < 0.3f)
                {
                    mfTimeWidth -= 5;
                }
                if (mfTimeWidth < 1)
                {
                    mfTimeWidth = 1;
                }
            }
            else
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                mfTapTimer = 0f;
            }
            else
            if (Input.GetKey(KeyCode.UpArrow))
            {
                // Holding past 0.3 seconds narrows the window at 2 units per second; past 1.3
                // seconds the rate grows with hold time as (timer - 0.5) * 2, so at 2 seconds it
                // is 3 per second.
                mfTapTimer += Time.deltaTime;
                if (mfTapTimer > 1.3f)
                {
                    mfTimeWidth -= (mfTapTimer - 0.5f) * 2 * Time.deltaTime;
                }
                else
                if (mfTapTimer > 0.3f)
                {
                    mfTimeWidth -= 2 * Time.deltaTime;
                }

                if (mfTimeWidth < 1)
                {
                    mfTimeWidth = 1;
                }
            }

            // Down mirrors Up but widens the window, with no upper limit.
            if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                if (mfTapTimer < 0.3f)
                {
                    mfTimeWidth += 5;
                }
            }
            else
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                mfTapTimer = 0f;
            }
            else
            if (Input.GetKey(KeyCode.DownArrow))
            {
                mfTapTimer += Time.deltaTime;
                if (mfTapTimer > 1.3f)
                {
                    mfTimeWidth += (mfTapTimer - 0.5f) * 2 * Time.deltaTime;
                }
                else
                if (mfTapTimer > 0.3f)
                {
                    mfTimeWidth += 2 * Time.deltaTime;
                }
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                maxWidth += 5;
                SetScreenWorld();
            }

            if (Input.GetKeyDown(KeyCode.Z))
            {
                maxWidth -= 5;
                if (maxWidth < 1)
                    maxWidth = 1;
                SetScreenWorld();
            }

            if (Input.GetKeyDown(KeyCode.Q))
            {
                maxHeight += 5;
                SetScreenWorld();
            }

            if (Input.GetKeyDown(KeyCode.A))
            {
                maxHeight -= 5;
                if (maxHeight < 1)
                    maxHeight = 1;

                SetScreenWorld();
            }

            // Slots without a stream are skipped here, and their GUI row shows a dash button
            // instead.
            for (int index = 0; index < mpDataStreams.Length; index++)
            {

                if (mpDataStreams[index] == null)
                    continue;

                LineRenderer line = mpLineRenderers[index].GetComponent<LineRenderer>();
                VelroTroLiveDataStream_001 stream = mpDataStreams[index];
                int streamCount = stream.streamItems.Count;

                if (stream.streamItems.Count > 1)
                {
                    float dxPos;
                    // The span of the whole buffer, capped at the window width, is mapped onto
                    // maxWidth. Example: a span of 100 with a window of 6 on a 17-unit plot gives
                    // an xScale of about 2.83 units per time unit.
                    float visibleTimeSpan = stream.streamItems[streamCount - 1].timeFromStartMs - stream.streamItems[0].timeFromStartMs;

                    if (visibleTimeSpan > mfTimeWidth)
                    {
                        visibleTimeSpan = mfTimeWidth;
                    }

                    float xScale = maxWidth / visibleTimeSpan;
                    int nLineSegs = 0;
               
                    int iCurrPos = streamCount - 1;

                    float lineLength = 0;

                    // Counts samples backward from the newest until one lies more than maxWidth
                    // from it; that sample is counted too, so the line reaches the left edge. If
                    // no sample lies that far, every sample is used.
                    for (; iCurrPos > -1; iCurrPos--)
                    {
                        lineLength = (stream.streamItems[streamCount - 1].timeFromStartMs - stream.streamItems[iCurrPos].timeFromStartMs) * xScale;
                        nLineSegs++;
                        if (lineLength > maxWidth)
                            break;

                    }
                    // Index of the oldest sample that is kept.
                    iCurrPos = streamCount - nLineSegs;

                    line.SetVertexCount(nLineSegs);
                    for (int i = 0; i < nLineSegs; i++)
                    {
                        // The oldest kept sample sits at the plot's left edge, and each later one
                        // is placed by its time offset from that sample.
                        dxPos = -maxWidth / 2f;
                        if (i != 0)
                        {
                            dxPos += (stream.streamItems[iCurrPos + i].timeFromStartMs - stream.streamItems[iCurrPos].timeFromStartMs) * xScale;
                        }
                        // The value is normalised over the stream's min to max range, scaled to
                        // maxHeight and shifted down 20; for example min 0, max 100, value 50 and
                        // maxHeight 5 give 2.5 - 20 = -17.5.
                        float dyPos = (stream.streamItems[iCurrPos + i].liveDataValue - stream.min) / (stream.max - stream.min) * maxHeight - 20;
                        line.SetPosition(i, new Vector3(dxPos, dyPos, 0));
                    }
                }

            }
        }

    }

    void OnGUI()
    {
        // A high depth draws this GUI behind GUI from scripts with a lower depth.
        GUI.depth = 1000;
        {
            for (int i = 0; i < mpDataStreams.Length; i++)
            {
                if (mpDataStreams[i] == null)
                {
                    // Each slot's button toggles the stream picker for that slot and clears the
                    // picker's selection, so whatever entry is chosen next counts as a change.
                    if (GUI.Button(new Rect(100, 80 + i * 40, 200, 20), "-"))
                    {
                        bShowing = !bShowing;
                        nPlayback = i;
                        dropDownGridInt = -1;
                    }

                    // The colour swatch is drawn over the left end of the button.
                    GUI.Box(new Rect(102, 80 + i * 40 + 2, 16, 16), string.Empty, mpStyles3[i]);
                }
                else
                {
                    // Labels appear only once the stream has a latest item: the current value to
                    // the right of the plot, and min and max to its left.
                    if (VelroTroLiveDataManager_001.GetLatestDataItemFromStream(mpDataStreams[i]) != null)
                    {
                        GUI.Label(new Rect(mScreenMax.x + 10, i * 25 + (mScreenMax.y + mScreenMin.y) * 0.5f, 100f, 20f), VelroTroLiveDataManager_001.GetLatestDataItemFromStream(mpDataStreams[i]).liveDataValue.ToString() + " " + mpDataStreams[i].streamUnitString, mpStyles2[i]);
                        GUI.Label(new Rect(mScreenMin.x - 110, i * 25 + mScreenMin.y - (mpDataStreams.Length - 1) * 25, 100f, 20f), mpDataStreams[i].min.ToString() + " " + mpDataStreams[i].streamUnitString, mpStyles[i]);
                        GUI.Label(new Rect(mScreenMin.x - 110, i * 25 + mScreenMax.y, 100f, 20f), mpDataStreams[i].max.ToString() + " " + mpDataStreams[i].streamUnitString, mpStyles[i]);
                    }

                    if (GUI.Button(new Rect(100, 80 + i * 40, 200, 20), mpDataStreams[i].streamName))
                    {
                        bShowing = !bShowing;
                        nPlayback = i;
                        dropDownGridInt = -1;
                    }

                    GUI.Box(new Rect(102, 80 + i * 40 + 2, 16, 16), string.Empty, mpStyles3[i]);
                }
            }

            if (bShowing)
            {
                scrollViewVector = GUI.BeginScrollView(new Rect(300, 100, 200, 200), scrollViewVector, new Rect(0, 0, 180, 30 * dropDownStrings.Length + 10), false, true);
                lastSelection = dropDownGridInt;
                // Comparing with the previous selection detects a click on the picker in this
                // frame.
                dropDownGridInt = GUI.SelectionGrid(new Rect(0, 0, 170, 30 * dropDownStrings.Length), dropDownGridInt, dropDownStrings, 1);

                if (dropDownGridInt != lastSelection)
                {
                    // Entry 0 empties the slot, and any other entry maps to the stream one index
                    // lower in dataStreams. The picker stays open if CreatePlayback refuses the
                    // stream.
                    if (dropDownGridInt == 0)
                    {
                        ReleasePlaybackChannelData(nPlayback);
                        bShowing = false;
                    }
                    else
                    if (CreatePlayback(VelroTroLiveDataManager_001.dataStreams[dropDownGridInt - 1], nPlayback, pChannelColors[nPlayback]))
                    {
                        bShowing = false;
                    }

                }

                GUI.EndScrollView();
            }
        }
    }

    //create playback line renderer
    public bool CreatePlayback(VelroTroLiveDataStream_001 liveDataStream, int pos, Color color )
    {
        // Assigns a stream to slot pos with its own line object, replacing any line already in
        // that slot. It returns false if the stream already occupies any slot, pos included, or if
        // the material cannot be built.
        foreach (VelroTroLiveDataStream_001 stream in mpDataStreams)
        {
            if (liveDataStream == stream)
            {
                // this stream has already been added
                return false;
            }
        }

        GameObject go = new GameObject();
        LineRenderer line = go.AddComponent<LineRenderer>();
        mpDataStreams[pos] = liveDataStream;

        if (mpLineRenderers[pos] != null)
        {
            // DestroyImmediate removes the old line object at once rather than at the end of the
            // frame.
            DestroyImmediate(mpLineRenderers[pos]);
        }

        mpLineRenderers[pos] = go;

        int streamCount = liveDataStream.streamItems.Count;
        line.SetColors(color , color );
        line.SetWidth(0.2f, 0.2f);

        try
        {
            // The Particles/Additive shader is looked up by name; an exception here sets a
            // GridFlags message and returns false.
            line.material = new Material(Shader.Find("Particles/Additive"));
        }
        catch (Exception e)
        {
            GridFlags.message = true;
            GridFlags.messageText = "Failed to find shader";
            return false;
        }

        // These starting vertices are replaced on the next Update, which recomputes the line of
        // every filled slot that has more than one sample.
        if (liveDataStream.streamItems.Count > 1)
        {
            float visibleTimeSpan = liveDataStream.streamItems[streamCount - 1].timeFromStartMs - liveDataStream.streamItems[0].timeFromStartMs;
            // The span is floored at 10 so a short buffer does not produce a huge xScale.
            if (visibleTimeSpan < 10)
                visibleTimeSpan = 10;

            float xScale = maxWidth / visibleTimeSpan;
            int nLineSegs = 0;
            int iCurrPos = streamCount - 1;

            float lineLength = 0;

            for (; iCurrPos > -1; iCurrPos--)
            {
                lineLength = (liveDataStream.streamItems[streamCount - 1].timeFromStartMs - liveDataStream.streamItems[iCurrPos].timeFromStartMs) * xScale;
                if (lineLength < maxWidth)
                    break;

                nLineSegs++;
            }

            line.SetVertexCount(nLineSegs);
            for (int i = 0; i < nLineSegs; i++)
            {
                float dxPos = maxWidth/ 2f;


                if (i != 0)
                {
                    dxPos += (liveDataStream.streamItems[iCurrPos + i].timeFromStartMs - liveDataStream.streamItems[iCurrPos].timeFromStartMs) * xScale;
                }

                float dyPos = (liveDataStream.streamItems[i].liveDataValue - liveDataStream.min) / (liveDataStream.max - liveDataStream.min) * 20 - 10;
                line.SetPosition(i, new Vector3(dxPos, dyPos, 0));
            }
        }

        return true;
    }

    /// <summary>
    /// Empties one slot: its line object is destroyed and the slot becomes null, so Update skips it
    /// and OnGUI shows its dash button.
    /// </summary>
    public void ReleasePlaybackChannelData(int id )
    {
        Destroy(mpLineRenderers[id]);
        mpLineRenderers[id] = null;
        mpDataStreams[id] = null;
    }
    /// <summary>
    /// Saves the slot choices first, while the streams are still assigned, then destroys every line
    /// object; the stream references stay in the array.
    /// </summary>
    public void ReleasePlaybackData()
    {
        SavePrefs();
        for (int i = 0; i < mpLineRenderers.Length; i++)
        {
            Destroy( mpLineRenderers[ i ]);
            mpLineRenderers[ i ] = null;
        }
    }

    public void LoadPrefs()
    {
        // Entry 0 is None and entry k holds dataStreams[k - 1], which matches the index mapping
        // OnGUI uses.
        dropDownStrings = new string[VelroTroLiveDataManager_001.dataStreams.Count + 1];
        dropDownStrings[0] = "None";
        int temp = 0;
        for ( temp = 0; temp < VelroTroLiveDataManager_001.dataStreams.Count; temp++)
        {
            dropDownStrings[temp + 1] = VelroTroLiveDataManager_001.dataStreams[temp].streamName;
        }

        // A missing count reads as 0 and is raised to 1, so at least slot 0 is tried.
        int num = PlayerPrefs.GetInt("playbackNum");
        Debug.Log("Loading " + num + " streams");
        if (num < 1)
            num = 1;
        temp = 0;
        // Each saved name goes back into the same slot index with colour i % 4; a failure while
        // reading a name or creating a line posts a GridFlags message and stops loading the rest.
        for (int i = 0; i < num; i++)
        {
            VelroTroLiveDataStream_001 stream;
            string streamName;

            try
            {
                streamName = PlayerPrefs.GetString("playbackname" + i);
                stream = VelroTroLiveDataManager_001.GetStreamFromName(streamName);
            }
            catch (Exception e)
            {
                GridFlags.message = true;
                GridFlags.messageText = "Error fecthicn playbackname";
                break;
            }
            if (stream != null)
            {
                Debug.Log("Create stream " + i + "  " + streamName);
                try
                {
                    CreatePlayback(stream, i, pChannelColors[i % 4]);
                }catch( Exception e)
                {
                    GridFlags.message = true;
                    GridFlags.messageText = "Error creating playback";
                    break;
                }
                temp++;
            }
            else
            {
                // A name with no matching stream leaves that slot empty, and loading continues
                // with the next one.
                Debug.Log("Cannot find stream " + i + "  " + streamName);
            }
        }
    }

    /// <summary>
    /// Clears the name and colour keys for the previously saved count, then stores the slot count
    /// and a name for each filled slot. Empty slots get no name key.
    /// </summary>
    public void SavePrefs()
    {
        Debug.Log("*************************************");
        int num = PlayerPrefs.GetInt("playbackNum");

        for ( int i = 0; i < num; i++)
        {
            PlayerPrefs.DeleteKey("playbackname" + i);
            PlayerPrefs.DeleteKey("playbackred" + i);
            PlayerPrefs.DeleteKey("playbackgreen" + i);
            PlayerPrefs.DeleteKey("playbackblue" + i);
        }

        PlayerPrefs.SetInt("playbackNum", mpDataStreams.Length);
        Debug.Log("Saving " + mpDataStreams.Length + " streams");
        for ( int i = 0; i < mpDataStreams.Length; i++)
        {
            if (mpDataStreams[i] != null)
            {
                Debug.Log("Saving stream " + i + "  " + mpDataStreams[i].streamName);
                PlayerPrefs.SetString("playbackname" + i, mpDataStreams[i].streamName);
            }
        }
    }
}
