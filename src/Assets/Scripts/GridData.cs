/*
 * Holds a two-axis grid of values, shared app state, and the base for drawing a grid in 3D.
 * GridData keeps int working copies of the cell values and the x and z breakpoints alongside the
 * byte or ushort arrays it was built from. Edits go to the int copies, and Update writes them back
 * into those same arrays, so the caller that passed them in sees the changes. GridFlags is a set
 * of global switches and status values. GridRenderer tracks scene points for the cells, finds the
 * highest and lowest ones, and colours each point along the grid's colour ramp.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridData 
{
    public string gridName;

    /// <summary>
    /// Working copy of the cell values, widened to int from whichever source array was given.
    /// </summary>
    public int[] dataPointsRaw;
    byte[] dataPointsByte;
    ushort[] dataPointsUshort;
    public string dataPointsLabel;
    public string dataPointsValueLabel;
    public int minDataPointValueRaw;
    public int maxDataPointValueRaw;

    /// <summary>
    /// Must be non-empty and sorted in one direction for GetRawValueFromHumanReadable.
    /// </summary>
    public float[] dataPointHumanReadableArray;

    public LiveDataTypes rawDataPointLiveData;

    public string xStepLabel;
    public int[] xStepArrayRaw;
    byte[] xStepArrayRawByte;
    ushort[] xStepArrayRawUshort;
    public float[] xStepArrayHumanReadable;

    public int minXStepRaw;
    public int maxXStepRaw;

    public LiveDataTypes xStepLiveData;

    public string zStepLabel;
    public int[] zStepArrayRaw;
    byte[] zStepArrayRawByte;
    ushort[] zStepArrayRawUshort;
    public float[] zStepArrayHumanReadable;

    public int minZStepRaw;
    public int maxZStepRaw;

    public LiveDataTypes zStepLiveData;

    public Color[] colors;
    public float[] colourScalar;

    public bool[] lockedVertices;


    public GridData(byte[] _dataPointsByte, ushort[] _dataPointsUshort, byte[] _xStepArrayRawByte, ushort[] _xStepArrayRawUshort, byte[] _zStepArrayRawByte, ushort[] _zStepArrayRawUshort,
        string _gridName, string _xStepLabel, string _zStepLabel,
        int _maxDataPointRaw, int _minDataPointRaw, int _minXStepRaw, int _maxXStepRaw, int _minZStepRaw, int _maxZStepRaw)
    {

        // Byte input wins when both are given; if both are null, the int copy stays null.
        // Array.Copy widens each element to int.
        if (_dataPointsByte != null)
        {
            this.dataPointsRaw = new int[_dataPointsByte.Length];
            System.Array.Copy(_dataPointsByte, this.dataPointsRaw, this.dataPointsRaw.Length);
        }
        else if (_dataPointsUshort != null)
        {
            this.dataPointsRaw = new int[_dataPointsUshort.Length];
            System.Array.Copy(_dataPointsUshort, this.dataPointsRaw, this.dataPointsRaw.Length);
        }

        if (_xStepArrayRawByte != null)
        {
            this.xStepArrayRaw = new int[_xStepArrayRawByte.Length];
            System.Array.Copy(_xStepArrayRawByte, this.xStepArrayRaw, this.xStepArrayRaw.Length);
        }
        else if (_xStepArrayRawUshort != null)
        {
            this.xStepArrayRaw = new int[_xStepArrayRawUshort.Length];
            System.Array.Copy(_xStepArrayRawUshort, this.xStepArrayRaw, this.xStepArrayRaw.Length);
        }

        if (_zStepArrayRawByte != null)
        {
            this.zStepArrayRaw = new int[_zStepArrayRawByte.Length];
            System.Array.Copy(_zStepArrayRawByte, this.zStepArrayRaw, this.zStepArrayRaw.Length);
        }
        else if (_zStepArrayRawUshort != null)
        {
            this.zStepArrayRaw = new int[_zStepArrayRawUshort.Length];
            System.Array.Copy(_zStepArrayRawUshort, this.zStepArrayRaw, this.zStepArrayRaw.Length);
        }

        this.gridName = _gridName;
        this.xStepLabel = _xStepLabel;
        this.zStepLabel = _zStepLabel;

        this.maxDataPointValueRaw = _maxDataPointRaw;
        this.minDataPointValueRaw = _minDataPointRaw;

        this.maxXStepRaw = _maxXStepRaw;
        this.minXStepRaw = _minXStepRaw;

        this.maxZStepRaw = _maxZStepRaw;
        this.minZStepRaw = _minZStepRaw;

        // The source arrays are stored by reference so Update can write edits back into them.
        this.zStepArrayRawByte = _zStepArrayRawByte;
        this.zStepArrayRawUshort = _zStepArrayRawUshort;

        this.xStepArrayRawByte = _xStepArrayRawByte;
        this.xStepArrayRawUshort = _xStepArrayRawUshort;

        this.dataPointsByte = _dataPointsByte;
        this.dataPointsUshort = _dataPointsUshort;
    }

    /// <summary>
    /// Picks the order from the ends of dataPointHumanReadableArray: ascending when the first value
    /// is not greater than the last. Ascending, it returns the first index whose value is at least
    /// the input; descending, the first index whose value is at most the input; with no match, the
    /// last index. For example, [0, 10, 20, 30] with 15 gives 2, and so does [30, 20, 10, 0] with
    /// 15. The result is the index, not the stored value.
    /// </summary>
    public int GetRawValueFromHumanReadable(float humanReadableValue)
    {
        bool fromTop = true;
        bool straight = true;

        if (this.dataPointHumanReadableArray[0] > this.dataPointHumanReadableArray[this.dataPointHumanReadableArray.Length - 1])
        {
            straight = false;
        }

        for (int i = 0; i < this.dataPointHumanReadableArray.Length; i++)
        {
            // fromTop is always true, so this branch is the ascending case and the else branch is
            // the descending one.
            if (straight == fromTop)
            {
                if (humanReadableValue <= this.dataPointHumanReadableArray[i])
                {
                    Debug.Log("Raw Value: " + this.dataPointHumanReadableArray[i]);
                    return i;
                }
            }
            else if (straight != fromTop)
            {
                if (humanReadableValue >= this.dataPointHumanReadableArray[i])
                {
                    Debug.Log("Raw Value: " + this.dataPointHumanReadableArray[i]);
                    return i;
                }
            }
        }

        return this.dataPointHumanReadableArray.Length - 1;
    }

    /// <summary>
    /// Writes the int copies back in the order cells, x, z. It returns false when cells or x have
    /// no source array, or when any length differs, and arrays written before a failing check keep
    /// their new values. Casts keep only the low bits, so 300 stored as a byte becomes 44. A grid
    /// with no z axis succeeds once cells and x are written.
    /// </summary>
    public bool Update()
    {
        if (dataPointsByte != null)
        {
            if (dataPointsByte.Length != dataPointsRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < dataPointsRaw.Length; i++)
            {
                dataPointsByte[i] = (byte)dataPointsRaw[i];
            }

        }
        else if (dataPointsUshort != null)
        {
            if (dataPointsUshort.Length != dataPointsRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < dataPointsRaw.Length; i++)
            {
                dataPointsUshort[i] = (ushort)dataPointsRaw[i];
            }
        }
        else
        {
            return false;
        }

        if (xStepArrayRawByte != null)
        {
            if (xStepArrayRawByte.Length != xStepArrayRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < xStepArrayRaw.Length; i++)
            {
                xStepArrayRawByte[i] = (byte)xStepArrayRaw[i];
            }

        }
        else if (xStepArrayRawUshort != null)
        {
            if (xStepArrayRawUshort.Length != xStepArrayRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < xStepArrayRaw.Length; i++)
            {
                xStepArrayRawUshort[i] = (ushort)xStepArrayRaw[i];
            }
        }
        else
        {
            return false;
        }

        if (zStepArrayRaw == null)
        {
            return true;
        }

        if (zStepArrayRawByte != null)
        {
            if (zStepArrayRawByte.Length != zStepArrayRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < zStepArrayRaw.Length; i++)
            {
                zStepArrayRawByte[i] = (byte)zStepArrayRaw[i];
            }

        }
        else if (zStepArrayRawUshort != null)
        {
            if (zStepArrayRawUshort.Length != zStepArrayRaw.Length)
            {
                return false;
            }

            for (int i = 0; i < zStepArrayRaw.Length; i++)
            {
                zStepArrayRawUshort[i] = (ushort)zStepArrayRaw[i];
            }
        }
        else
        {
            return false;
        }

        return true;
    }
}

public static class GridFlags
{
    public static bool mTuningMode = true;

    public static float zoomFactor = 100f;
    public static bool gridManipMode = false;
    public static bool autoSelectMode = false;
    public static bool labelAllPoints = false;
    public static bool gridDataChanged = false;
    public static bool syncedWithECU = false;

    public static int serialErrors = 0;

    public static string ECUCodeVersion = "Not Connected";

    public static string ECUCodeTree = "0";

    public static string ECUConfigDataLayoutVersion = "0";
    public static float TunerVersion = 1.27f;

    public static bool offlineMode = false;

    public static bool message = false;
    public static string messageText = string.Empty;

    public static bool xmlEnabled = true;
    public static bool dynoInterfaceEnabled = true;
    public static bool playbackMode = false;
    public static bool simulateDataLogger = false;

    public static bool showSummary = false;

    /// <summary>
    /// Volatile, so each read sees the latest write from any thread.
    /// </summary>
    public static volatile int UDPPackets = 0;
}

public class GridRenderer : MonoBehaviour 
{
    protected GridData mCurrentGrid;

    public float maxWidth;

    public int[] xStepArray;
    public float[] xStepConvertedArray;

    protected int[] heightValues;


    public GameObject[] selectionPoints;
    public GameObject[] xTextArray;
    public GameObject[] zTextArray;
    public GameObject[] xTextArray2;
    public GameObject[] zTextArray2;
    public GameObject[] gridHandlesX;
    public GameObject lerpPoint;

    public Color[] pColours;

    protected TextMesh templateText;

    public GUIStyle selectStyle;

    public float zoomFactor;


    /// <summary>
    /// Indices of the selected points; CalculateMinMax expects them in ascending order.
    /// </summary>
    public List<int> selectList;

    protected bool[] lockedVertices;
    /// <summary>
    /// Indices of the highest and lowest points overall, used as the colour range.
    /// </summary>
    protected int hiVert = 0, loVert = 0;
    /// <summary>
    /// hiSelect and loSelect index into selectList, while hiUnselect and loUnselect index
    /// selectionPoints directly.
    /// </summary>
    protected int loSelect = 0, hiSelect = 0, loUnselect = 0, hiUnselect = 0;
    protected Vector2 oldMouse;
    public bool canSelect;
    protected float idleTimer;
    protected float downCounter = 0;
    public bool mapLoaded;
    public bool updateEEPROMRequest;
	// Use this for initialization
	void Start () 
    {
        // Requires a scene object named Graph Text that carries a TextMesh.
        templateText = GameObject.Find("Graph Text").GetComponent(typeof(TextMesh)) as TextMesh;
	}

    /// <summary>
    /// Blends 70 percent of the point's height within the loVert..hiVert range with 30 percent of
    /// its height mapped from -10..10 to 0..1; a flat grid uses 0.35 plus that 30 percent. The
    /// result selects the first colourScalar segment whose upper stop exceeds it, or the last
    /// segment, and is interpolated between that segment's two colours. For example, a flat grid at
    /// height 0 gives t = 0.5; with stops [0, 0.5, 1] that is the start of segment 1, so colors[1].
    /// </summary>
    protected void SetVertexColour(int i)
    {
        float t;
        if (this.loVert == this.hiVert)
        {
            t = 0.35f + 0.3f * ((this.selectionPoints[i].transform.position.y + 10)/20);
        }
        else
        {
            t = 0.7f * ((this.selectionPoints[i].transform.position.y - this.selectionPoints[this.loVert].transform.position.y) / (this.selectionPoints[this.hiVert].transform.position.y - this.selectionPoints[this.loVert].transform.position.y));
            t += 0.3f * ((this.selectionPoints[i].transform.position.y + 10)/ 20);
        }

        int j;
        for (j = 0; j < this.mCurrentGrid.colourScalar.Length - 1; j++)
        {
            if (t < this.mCurrentGrid.colourScalar[j + 1])
            {
                break;
            }
        }

        // Two stops always use the single segment; otherwise running off the end steps back to the
        // last valid segment.
        if (this.mCurrentGrid.colourScalar.Length == 2)
        {
            j = 0;
        }
        else if (j == this.mCurrentGrid.colourScalar.Length - 1)
        {
            j--;
        }

        t = (t - this.mCurrentGrid.colourScalar[j]) / (this.mCurrentGrid.colourScalar[j + 1] - this.mCurrentGrid.colourScalar[j]);
        this.pColours[i] = this.mCurrentGrid.colors[j] + t * (this.mCurrentGrid.colors[j + 1] - this.mCurrentGrid.colors[j]);
    }

    public void CanSelectGrid(bool select)
    {
        this.canSelect = select;
    }

    /// <summary>
    /// Combines the selected and unselected extremes, with ties going to the unselected point. The
    /// log flags an inverted pair.
    /// </summary>
    protected void SetMinMax()
    {
        if (selectList.Count > 0)
        {
            hiVert = selectionPoints[selectList[hiSelect]].transform.position.y > selectionPoints[hiUnselect].transform.position.y ? selectList[hiSelect] : hiUnselect;
            loVert = selectionPoints[selectList[loSelect]].transform.position.y < selectionPoints[loUnselect].transform.position.y ? selectList[loSelect] : loUnselect;
        }
        else
        {
            hiVert = hiUnselect;
            loVert = loUnselect;
        }

        if (this.selectionPoints[hiVert].transform.position.y < this.selectionPoints[loVert].transform.position.y)
        {
            Debug.Log("hiVert < loVert: ERROR");
        }
    }

    /// <summary>
    /// Walks every point once while stepping through selectList in parallel, so a point counts as
    /// selected only when it matches the next selectList entry. Within each group, else-if means a
    /// point that sets the high is not also tested for the low.
    /// </summary>
    protected void CalculateMinMax()
    {
        hiVert = loVert = 0;
        hiUnselect = loUnselect = 0;
        hiSelect = loSelect = 0;

        if (this.selectList.Count > 0)
        {
            int i = 0;
            for (int j = 0; j < selectionPoints.Length; j++)
            {
                if (i < selectList.Count && j == selectList[i])
                {
                    if (this.selectionPoints[selectList[i]].transform.position.y > this.selectionPoints[selectList[hiSelect]].transform.position.y)
                    {
                        hiSelect = i;
                    }
                    else if (this.selectionPoints[selectList[i]].transform.position.y < this.selectionPoints[selectList[loSelect]].transform.position.y)
                    {
                        loSelect = i;
                    }
                    i++;
                }
                else if (this.selectionPoints[j].transform.position.y > this.selectionPoints[hiUnselect].transform.position.y)
                {
                    hiUnselect = j;
                }
                else if (this.selectionPoints[j].transform.position.y < this.selectionPoints[loUnselect].transform.position.y)
                {
                    loUnselect = j;
                }
            }
            this.SetMinMax();
        }
        else
        {
            for (int j = 0; j < selectionPoints.Length; j++)
            {
                if (this.selectionPoints[j].transform.position.y > this.selectionPoints[hiUnselect].transform.position.y)
                {
                    hiUnselect = j;
                }
                else if (this.selectionPoints[j].transform.position.y < this.selectionPoints[loUnselect].transform.position.y)
                {
                    loUnselect = j;
                }
            }
            this.SetMinMax();
        }
    }

    protected float mGridAxisLeft = 0;
    protected float mGridAxisRight = 0;
    protected float MinGapConst = 3.5f;
    protected float WidthConst = 80f;
    public float minGap = 3.5f;
    public int vx = 20;
    void Update()
    {
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Empty virtual hooks for subclasses that load, draw and edit a grid; the base does nothing.
    /// </summary>
    public virtual void LoadGridData(GridData grid)
    {
    }

    public virtual void ReleaseGridData()
    {
    }

    public virtual void SetGridManipMode(bool isOn)
    {
    }

    public virtual void HandleAxisX(int xStep, bool isSelected)
    {

    }

    public virtual void HandleAxisZ(int zStep, bool isSelected)
    {

    }

    public virtual void HandleDragX(int step)
    {
    }

    public virtual void HandleDragZ(int step)
    {
    }
}
