/*
 * Draws a draggable IMGUI gauge window that tracks one live data stream and can raise a visual
 * alarm. Init places the window and binds a stream through ChangeStream, which loads the range,
 * name and unit and resizes the window. Update pulls the newest stream item each frame, clamps it
 * through SetCurrent and recomputes the marker fraction in scalar. OnGUI keeps the window on
 * screen, shakes it while isInAlarm is set, and draws at most one side panel: either the stream
 * picker or the alarm editor, since opening one closes the other. mX, mY, dragging, mMenuRect and
 * Drag are inherited from DragMenu.
 */
using UnityEngine;

public class Dial : DragMenu
{
    private float mMax = 1;
    private float mCurrent;
    private float mMin;
    private float mAlarmMin;
    private float mAlarmMax = 1;
    /// <summary>
    /// Marker position as a fraction of the range, (mCurrent - mMin) / (mMax - mMin). It is
    /// refreshed only in ChangeStream and in Update when a new item is read, so SetMin, SetMax or
    /// SetCurrent alone leave it stale until then.
    /// </summary>
    private float scalar;
    private float angle;
    private Vector2 scrollPosition;

    private string mName = "Default Dial";
    private string unit = string.Empty;
    /// <summary>
    /// Edit buffers for the alarm text fields. They are parsed only when Set is pressed, so typed
    /// text does not change the alarm until then.
    /// </summary>
    private string minText = string.Empty;
    private string maxText = string.Empty;

    /// <summary>
    /// Index of the bound stream in the manager's dataStreams list, or a negative value when no
    /// stream is bound.
    /// </summary>
    private int mDialID = -1;

    private bool listExpand;
    private bool alarmExpand;
    private bool mAlarmEnabled;

    public bool isInAlarm = false;

    /// <summary>
    /// Width of the stream picker. Init raises it to the widest stream name when that is larger,
    /// then adds 60 for padding.
    /// </summary>
    public float maxTextSize = 100;

    public VelroTroLiveDataStream_001 liveDataStream;

    private static Texture2D greenGauge = Resources.Load("GaugeGreen") as Texture2D;

    /// <summary>
    /// Full window area, 98 pixels high. Unlike mMenuRect, it is drawn at the shaken position while
    /// the alarm is active.
    /// </summary>
    private Rect mBackgroundRect;

    public float GetCurrent() { return mCurrent; }
    public float GetMax() { return mMax; }

    /// <summary>
    /// Clamps into [mMin, mMax], testing the upper bound first. For example, with range 0..100 an
    /// input of 130 stores 100 and -5 stores 0.
    /// </summary>
    public void SetCurrent(float value)
    {
        if (value > mMax)
        {
            value = mMax;
        }
        if (value < mMin)
        {
            value = mMin;
        }
        mCurrent = value;
    }

    public int GetX() { return mX; }
    public int GetY() { return mY; }
    public int GetID() { return mDialID; }

    public float GetAlarmMin() { return mAlarmMin; }
    public float GetAlarmMax() { return mAlarmMax; }

    public bool GetAlarmEnabled() { return mAlarmEnabled; }

    public void SetX(int value) { mX = value; }
    public void SetY(int value) { mY = value; }
    public void SetMin(float value) { mMin = value; }
    public void SetMax(float value) { mMax = value; }
    /// <summary>
    /// Both alarm setters also refresh the matching text buffer, so the editor field shows the new
    /// bound.
    /// </summary>
    public void SetAlarmMin(float min) 
    { 
        mAlarmMin = min;
        minText = mAlarmMin.ToString();
    }
    public void SetAlarmMax(float max) 
    { 
        mAlarmMax = max;
        maxText = mAlarmMax.ToString();
    }
    public void SetAlarmEnabled(bool isEnabled) { mAlarmEnabled = isEnabled; }
    public void SetName(string name) { mName = name; }
    public void SetUnit(string value) { unit = value; }

    /// <summary>
    /// Same formula as scalar but computed fresh on each call. For example, range 20..120 with
    /// current 70 gives 0.5.
    /// </summary>
    public float GetCurrentScalar()
    {
        return(mCurrent - mMin) / (mMax - mMin);
    }

    /// <summary>
    /// Sets a 190 by 20 drag handle and a 190 by 98 window at (x, y); ChangeStream then replaces
    /// both widths. The loop measures every stream name with a default GUIStyle to size the picker.
    /// </summary>
    public void Init(int x, int y, bool isDragging, int streamID)
    {
        mX = x;
        mY = y;
        dragging = isDragging;
        mMenuRect = new Rect(mX, mY, 190, 20);

        mBackgroundRect = new Rect(mX, mY, 190, 98);

        ChangeStream(streamID);

        GUIStyle textStyle = new GUIStyle();

        for (int i = 0; i < VelroTroLiveDataManager_001.dataStreams.Count; i++)
        {
            Vector2 size = textStyle.CalcSize(new GUIContent(VelroTroLiveDataManager_001.dataStreams[i].streamName));
            if (size.x > maxTextSize)
            {
                maxTextSize = size.x;
            }
        }

        maxTextSize += 60;
    }

    /// <summary>
    /// A negative ID unbinds the dial and shows a placeholder 0..1 range named None. Otherwise the
    /// stream's range, name and unit are copied and the value starts at the stream minimum. The
    /// alarm bounds are reset to the full range, so an enabled alarm stays quiet until they are
    /// edited.
    /// </summary>
    public void ChangeStream(int streamID)
    {
        mDialID = streamID; 
        if(streamID < 0)
        {
            liveDataStream = null;
        }
        else
        {
            liveDataStream = VelroTroLiveDataManager_001.dataStreams[streamID];
        }

        if (liveDataStream == null)
        {
            mCurrent = 0;
            mMax = 1;
            mMin = 0;
            mName = "None";
            unit = string.Empty;
        }
        else
        {
            mCurrent = liveDataStream.min;
            mMax = liveDataStream.max;
            mMin = liveDataStream.min;
            mAlarmMax = mMax;
            mAlarmMin = mMin;
            minText = mMin.ToString();
            maxText = mMax.ToString();
            mName = liveDataStream.streamName;
            unit = liveDataStream.streamUnitString;
        }
        scalar = (mCurrent - mMin) / (mMax - mMin);

        GUIStyle textStyle = new GUIStyle();
        Vector2 size = textStyle.CalcSize(new GUIContent(mName));
        // Both rects share one width. Names narrower than 170 pixels give 210; wider names get 40
        // pixels of padding, so 200 becomes 240.
        mBackgroundRect.width = mMenuRect.width = (size.x < 170 ? 210 : size.x + 40);
    }
    
	// Use this for initialization
	void Start () {
        scrollPosition = new Vector2(0,0);
	}
	
	// Update is called once per frame
	void Update () {
        // The alarm test runs before the new item is read, so it judges the value from the
        // previous frame.
        isInAlarm = false;
        if (mAlarmEnabled)
        {
            if (mCurrent > mAlarmMax || mCurrent < mAlarmMin)
            {
                isInAlarm = true;
                Debug.Log("larm2");
            }
        }

        if (liveDataStream != null)
        {
            // A null item means nothing has arrived yet, and the dial keeps its last value.
            if (VelroTroLiveDataManager_001.GetLatestDataItemFromStream(liveDataStream) != null)
            {
                SetCurrent(VelroTroLiveDataManager_001.GetLatestDataItemFromStream(liveDataStream).liveDataValue);
                scalar = (mCurrent - mMin) / (mMax - mMin);
            }
        }
	}

    void OnGUI()
    {
        // The base Drag call runs first, so the clamping below applies to this frame's position.
        this.Drag();

        if (dragging)
        {
            // A lower GUI.depth draws on top, so a dial being dragged stays above the others.
            GUI.depth = 30;
        }
        else
        {
            GUI.depth = 90;
        }

        // Keeps the whole window on screen using the background size, not the 20 pixel handle.
        if (mX > Screen.width - mBackgroundRect.width)
        {
            mX = (int)(Screen.width - mBackgroundRect.width);
        }
        if (mX < 0)
        {
            mX = 0;
        }

        if (mY > (Screen.height - mBackgroundRect.height))
        {
            mY = (int)(Screen.height - mBackgroundRect.height);
        }
        if (mY < 0)
        {
            mY = 0;
        }

        int drawX = mX;
        int drawY = mY;
        if (isInAlarm)
        {
            // Random.value lies in [0, 1], so each offset is an integer from -3 to 3. Only the
            // drawn window shakes; mX, mY and the drag handle stay put.
            drawX += (int)(UnityEngine.Random.value * 6) - 3;
            drawY += (int)(UnityEngine.Random.value * 6) - 3;
        }

        mMenuRect.x = mX;
        mMenuRect.y = mY;
        mBackgroundRect.x = drawX;
        mBackgroundRect.y = drawY;

        GUILayout.BeginArea(mBackgroundRect, mName, GUI.skin.window);
        {
            GUILayout.BeginVertical();
            {
                GUILayout.BeginHorizontal();
                {
                    // Pushes the 30 pixel marker right in proportion to scalar. For example, width
                    // 210 and scalar 0.5 give 80 pixels of space.
                    GUILayout.Space((mBackgroundRect.width - 50) * scalar);
                    GUILayout.Box(string.Empty, GUILayout.Width(30));
                }
                GUILayout.EndHorizontal();
                GUILayout.Label(mCurrent.ToString() + " " + unit);
            }
            GUILayout.EndVertical();
            GUILayout.BeginHorizontal();
            {
                // Closing clears the alarm before removal, and the rest of this OnGUI pass still
                // runs.
                if (GUILayout.Button("X", GUILayout.Width(30)))
                {
                    isInAlarm = false;
                    DialManager.RemoveDial(this);
                }

                if (GUILayout.Button("Set Dial"))
                {
                    listExpand = !listExpand;
                    alarmExpand = false;
                }

                // Tints the Set Alarm label green while the alarm is enabled, then restores white
                // so later controls are not tinted.
                if (mAlarmEnabled)
                {
                    GUI.contentColor = Color.green;
                }
                if (GUILayout.Button("Set Alarm"))
                {
                    alarmExpand = !alarmExpand;
                    listExpand = false;
                }

                if (mAlarmEnabled)
                {
                    GUI.contentColor = Color.white;
                }
            }
            GUILayout.EndHorizontal();
        }
        GUILayout.EndArea();

        if (listExpand)
        {
            // The picker opens on the right, overlapping the window by 2 pixels. If it would pass
            // the screen edge, it opens on the left instead.
            float drawLeft = ((drawX + mBackgroundRect.width + maxTextSize + 18) > Screen.width)
                ? (drawX) - maxTextSize - 18
                : drawX + mBackgroundRect.width - 2;

            // Shifts the 300 pixel panel up so its bottom fits on screen. For example, screen
            // height 600 and drawY 450 give a top of 300.
            float drawTop = ((drawY + 300) <= Screen.height) ? drawY : Screen.height - 300;

            GUILayout.BeginArea(new Rect(drawLeft, drawTop, maxTextSize + 20, 300), "Dials", GUI.skin.window);
                scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(maxTextSize), GUILayout.Height(275));
                GUILayout.BeginVertical();
                    for (int i = 0; i < VelroTroLiveDataManager_001.dataStreams.Count; i++)
                    {
                        if (GUILayout.Button(VelroTroLiveDataManager_001.dataStreams[i].streamName))
                        {
                            // Choosing a stream resets the range and alarm bounds through
                            // ChangeStream and closes the list.
                            ChangeStream(i);
                            listExpand = false;
                        }
                    }
                GUILayout.EndVertical();
                GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
        else if (alarmExpand)
        {
            // The 200 pixel alarm panel matches the window height. It opens on the right unless
            // that would leave the screen.
            if ((drawX + mBackgroundRect.width + 198) > Screen.width)
            {
                GUILayout.BeginArea(new Rect(drawX - 198, drawY, 200, mBackgroundRect.height), "Dial Alarm", GUI.skin.window);
            }
            else
            {
                GUILayout.BeginArea(new Rect(drawX + mBackgroundRect.width - 2, drawY, 200, mBackgroundRect.height), "Dial Alarm", GUI.skin.window);
            }
            GUILayout.BeginVertical();
            {
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label("Max:", GUILayout.Width(40));
                    maxText = GUILayout.TextField(maxText);
                    // The label beside each field shows the applied bound, which can differ from
                    // the unapplied text.
                    GUILayout.Label(mAlarmMax.ToString());
                }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                {
                    GUILayout.Label("Min:", GUILayout.Width(40));
                    minText = GUILayout.TextField(minText);
                    GUILayout.Label(mAlarmMin.ToString());
                }
                GUILayout.EndHorizontal();
                GUILayout.BeginHorizontal();
                {
                    if (GUILayout.Button("Set"))
                    {
                        // Min is applied first, clamped to [mMin, mAlarmMax]; max is then clamped
                        // to [new mAlarmMin, mMax]. With range 0..100, bounds 10..50 and inputs 60
                        // and 80, min becomes 50 and max becomes 80. Text that does not parse
                        // leaves that bound unchanged.
                        float tempVal;

                        if (float.TryParse(minText, out tempVal))
                        {
                            if (tempVal > mAlarmMax)
                            {
                                tempVal = mAlarmMax;
                            }
                            if (tempVal < mMin)
                            {
                                tempVal = mMin;
                            }
                            mAlarmMin = tempVal;
                        }
                        if (float.TryParse(maxText, out tempVal))
                        {
                            if (tempVal < mAlarmMin)
                            {
                                tempVal = mAlarmMin;
                            }
                            if (tempVal > mMax)
                            {
                                tempVal = mMax;
                            }
                            mAlarmMax = tempVal;
                        }
                    }
                    if (mAlarmEnabled)
                    {
                        GUI.contentColor = Color.green;
                    }
                    if (GUILayout.Button(mAlarmEnabled ? "Enabled" : "Disabled"))
                    {
                        mAlarmEnabled = !mAlarmEnabled;
                        // Disabling clears any active alarm at once instead of waiting for the
                        // next Update.
                        if (!mAlarmEnabled)
                        {
                            isInAlarm = false;
                            GUI.contentColor = Color.white;
                        }
                    }
                    if (mAlarmEnabled)
                    {
                        GUI.contentColor = Color.white;
                    }
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
