/*
 * Draws a one-row grid of data points as an editable 2D line graph, using the GridRenderer fields
 * (mCurrentGrid, vx, selectionPoints, heightValues, selectList, lockedVertices) that LoadGridData
 * fills and ReleaseGridData tears down. LoadGridData makes a draggable sphere for each x step,
 * sets its height from the raw value mapped into -10..10, joins neighbours with coloured line
 * segments and adds x labels. Each frame, Update does nothing until a grid is loaded. It then
 * hover-highlights the point nearest the mouse, drag-selects ranges into the sorted selectList,
 * and locks or unlocks points. In tuning mode it nudges selected heights with the arrow keys. A
 * live x value, when a serial handler exists, moves a red marker between the bracketing steps, and
 * in grid manipulation mode HandleDragX lets handles move x steps and rewrite their raw values.
 */
using System.Collections.Generic;
using UnityEngine;




/// <summary>
/// Until LoadGridData succeeds, mCurrentGrid is null, so Update and OnGUI return at once and no
/// scene objects exist.
/// </summary>
public class GridRenderer2D : GridRenderer
{
    /// <summary>
    /// Set from a mouse press on a point until the release; while set, hovering highlights the
    /// whole range firstPoint..lastPoint instead of one point.
    /// </summary>
    private bool dragSelect = false;

    /// <summary>
    /// A fixed vertical black line added to the "Grid" object by LoadGridData and removed again by
    /// ReleaseGridData.
    /// </summary>
    private LineRenderer pLineAxis;
    private LineRenderer pLineAxis2;
    /// <summary>
    /// One renderer per segment, vx-1 in all: renderer k joins point k to point k+1 and lives on
    /// sphere k, so it is destroyed with that sphere.
    /// </summary>
    private LineRenderer[] pLineRenderers;

    private float lastUpdatTime;
    /// <summary>
    /// Index of the point highlighted outside a drag, or -1, so the next frame can clear that
    /// highlight before drawing a new one.
    /// </summary>
    private int lastOver = -1;

    /// <summary>
    /// Ends of the drag range; they may be in either order because SelectArray swaps them.
    /// </summary>
    private int firstPoint = -1;
    private int lastPoint = -1;

    void Start()
    {
        // The scene's "Graph Text" mesh serves as the template whose font and materials each x
        // label copies in LoadGridData.
        templateText = ((GameObject.Find("Graph Text")).GetComponent(typeof(TextMesh))) as TextMesh;
        selectStyle = new GUIStyle();
        selectStyle.normal.textColor = new Color(0, 0, 0, 1);
    }


    void Update()
    {
        if (mCurrentGrid == null)
        {
            return;
        }

        // When a serial link exists, the live value bound to the grid's x axis positions the red
        // marker through LerpValues; a missing data item leaves the marker as it was.
        if (VelrotroConfigDataHandler.serialHandler != null)
        {
            // get the value for x and move cursor
            VelroTroLiveDataStreamItem_001 dataItem = VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(
            mCurrentGrid.xStepLiveData);
            if (dataItem != null)
            {
                LerpValues(dataItem.rawValue);
            }
        }

        // While x-axis handles are shown, hover, selection and height editing are suspended so the
        // handles alone take the mouse.
        if (GridFlags.gridManipMode)
        {
            return;
        }


        // go through the points and check for nearest to mouse
        int over = -1;
        // Only points within 100 screen pixels of the mouse qualify and the closest wins; with
        // points at 30 px and 80 px, over is the 30 px one, and with none inside 100 px over stays
        // -1.
        float closest = 100000f;
        Vector3 mp = Input.mousePosition;
        for (int i = 0; i < vx; ++i)
        {
            Vector3 pSp = Camera.main.WorldToScreenPoint(selectionPoints[i].transform.position);
            float fDist = Vector2.Distance(pSp, mp);
            if (fDist < 100f)
            {
                if (fDist < closest)
                {
                    over = i;
                    closest = fDist;
                }
            }
        }


        // The old range is cleared before lastPoint moves, so shrinking a drag un-highlights the
        // points left behind.
        if (dragSelect)
        {
            if (over > -1)
            {
                SelectArray(firstPoint, lastPoint, "clear");
                lastPoint = over;
                SelectArray(firstPoint, lastPoint, "over");
            }
        }
        else
        {

            if (lastOver > -1)
            {
                // clear last hilight
                SelectArray(lastOver, lastOver, "clear");
            }

            if (over > -1)
            {
                // hilight over
                SelectArray(over, over, "over");
                lastOver = over;
            }

        }

        // Pressing on a point starts a drag anchored there; pressing on empty space clears the
        // whole selection.
        if (Input.GetMouseButtonDown(0))
        {
            if (over > -1)
            {
                dragSelect = true;
                firstPoint = lastPoint = over;
                SelectArray(firstPoint, lastPoint, "over");
            }
            else
            {
                DeselectAll();
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (dragSelect)
            {
                if (over > -1)
                {
                    lastPoint = over;
                }
                dragSelect = false;

                // Without LeftShift a release replaces the selection; with it the range is added,
                // and SelectPoint skips indices already present.
                if (!Input.GetKey(KeyCode.LeftShift))
                {
                    DeselectAll();
                }
                SelectArray(firstPoint, lastPoint, "select");

                // Reset so the next frame does not call MouseOutColour on a point that has just
                // been selected.
                lastOver = -1;
            }
        }


        // Releasing either arrow restarts the hold timer, so the next press begins with a single
        // step.
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
        {
            downCounter = 0;
        }

        // lock an unlock
        if (Input.GetKeyDown(KeyCode.L))
        {
            LockSelected(true);
        }
        else if (Input.GetKeyDown(KeyCode.U))
        {
            LockSelected(false);
        }


        // this handles the up/down arrow key movement
        int lastDir = 0;
        float moveAmount = 0;
        bool isMoving = false;
        // On the first frame of a press downCounter is exactly 0, which yields one step of ±1 raw
        // unit; the counter then grows by frame time while the key is held.
        if (Input.GetKey(KeyCode.UpArrow) == true)
        {
            if (downCounter == 0f)
            {
                lastDir = 1;
                isMoving = true;
            }
            downCounter += Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.DownArrow) == true)
        {
            if (downCounter == 0f)
            {
                lastDir = -1;
                isMoving = true;
            }
            downCounter += Time.deltaTime;
        }
        else
        {
            downCounter = 0f;

        }

        // After 0.3 s of holding, movement becomes continuous at a rate that grows with hold time
        // up to 10; held 1.3 s at 60 fps, d is 1.0 and moveAmount about 0.0167 per frame.
        float d = downCounter - 0.3f;

        if (downCounter > 0.3f)
        {
            isMoving = true;
            if (d > 10f)
            {
                d = 10f;
            }
            if (Input.GetKey(KeyCode.UpArrow) == true)
            {
                moveAmount = d * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.DownArrow) == true)
            {
                moveAmount = -d * Time.deltaTime;
            }
        }


        // Edits apply only in tuning mode; any movement resets idleTimer, which otherwise counts
        // up to 0.5 s.
        if (isMoving && GridFlags.mTuningMode)
        {
            GridFlags.gridDataChanged = true;
            idleTimer = 0f;
            // now adjust all the selected vertices

            for (int i = 0; i < selectList.Count; i++)
            {
                // Locked points are skipped entirely, including clamping and redrawing.
                if (lockedVertices[selectList[i]])
                {
                    continue;
                }

                if (lastDir != 0)
                {
                    heightValues[selectList[i]] += lastDir;
                }
                else
                {
                    int amt = 0;
                    // use hold down length to calculate amt, if shift held down use max Data point range
                    if (Input.GetKey(KeyCode.LeftShift))
                    {
                        if (moveAmount > 0f)
                        {
                            // With shift the step sweeps about a fifth of the maximum raw value
                            // per second; with max 1000 and dt 1/60, amt is (int)3.33 = 3.
                            amt = (int)(mCurrentGrid.maxDataPointValueRaw / 5f * Time.deltaTime);
                        }
                        if (moveAmount < 0f)
                        {
                            amt = -(int)(mCurrentGrid.maxDataPointValueRaw / 5f * Time.deltaTime);
                        }
                    }
                    else
                    {
                        // Without shift the step is proportional to the point's own height; height
                        // 500 with moveAmount 0.0167 gives (int)0.083 = 0.
                        amt = (int)((heightValues[selectList[i]] / 100f) * moveAmount);
                    }


                    // A step truncated to 0 is raised to 1 (2 with shift) in the direction of
                    // travel, so held keys always move the point.
                    if (amt < 1 && moveAmount > 0)
                    {
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            amt = 2;
                        }
                        else
                        {
                            amt = 1;
                        }
                    }
                    if (amt > -1 && moveAmount < 0)
                    {
                        if (Input.GetKey(KeyCode.LeftShift))
                        {
                            amt = -2;
                        }
                        else
                        {
                            amt = -1;
                        }
                    }

                    heightValues[selectList[i]] += amt;

                }
                // Heights are kept within the grid's raw min..max range.
                if (heightValues[selectList[i]] > mCurrentGrid.maxDataPointValueRaw)
                {
                    heightValues[selectList[i]] = mCurrentGrid.maxDataPointValueRaw;
                }
                else if (heightValues[selectList[i]] < mCurrentGrid.minDataPointValueRaw)
                {
                    heightValues[selectList[i]] = mCurrentGrid.minDataPointValueRaw;
                }
                Vector3 p = selectionPoints[selectList[i]].transform.position;
                // Maps raw min to y -10 and raw max to y 10; with min 0, max 1000 and height 250,
                // y is 0.25 * 20 - 10 = -5.
                p.y = (float)(heightValues[selectList[i]] - mCurrentGrid.minDataPointValueRaw)
                    / ((float)(mCurrentGrid.maxDataPointValueRaw - mCurrentGrid.minDataPointValueRaw)) * 20f - 10f;
                selectionPoints[selectList[i]].transform.position = p;

                SetVertexColour(selectList[i]);

                SetLineByVertex(selectList[i]);
            }

            // After SetMinMax, every vertex, not only the moved ones, is recoloured and its
            // segments refreshed.
            SetMinMax();
            for (int i = 0; i < vx; ++i)
            {
                SetVertexColour(i);

                SetLineByVertex(i);
            }
        }
        else if (GridFlags.mTuningMode && idleTimer < 0.5f)
        {
            idleTimer += Time.deltaTime;
        }

        // store the mouse position
        oldMouse.x = Input.mousePosition.x;
        // The mouse position is kept for the next frame in the inherited oldMouse field.
        oldMouse.y = Input.mousePosition.y;
    }


    void OnGUI()
    {
        if (mCurrentGrid != null)
        {
            Vector3 p;
            Rect r = new Rect(0, 0, 100, 30);
            string label;
            // labelAllPoints labels every point; otherwise only selected points get a value label.
            if (GridFlags.labelAllPoints)
            {
                for (int j = 0; j < vx; ++j)
                {
                    p = Camera.main.WorldToScreenPoint(selectionPoints[j].transform.position);
                    // Only points more than 2 units in front of the camera are labelled.
                    if (p.z > 2)
                    {
                        r.y = Camera.main.pixelHeight - p.y - 10;
                        // Font size shrinks with depth relative to UIManager.camDistMax, never
                        // below 4; with camDistMax 100 and depth 50 it is 2 + 5 = 7.
                        int size = 2 + (int)((1f - (p.z / (UIManager.camDistMax))) * 10);
                        if (size < 4)
                        {
                            size = 4;
                        }
                        selectStyle.fontSize = size;
                        // The label sits to the right of the point, offset less with depth and not
                        // at all at depth 100.
                        r.x = p.x + (1f - (p.z / 100)) * 10f;
                        // Raw heights index dataPointHumanReadableArray, so every raw height must
                        // be a valid index into it.
                        label = mCurrentGrid.dataPointHumanReadableArray[heightValues[j]].ToString("0.##") + mCurrentGrid.dataPointsValueLabel;
                        GUI.Label(r, label, selectStyle);
                    }
                }
            }
            else
            {
                for (int j = 0; j < selectList.Count; ++j)
                {
                    p = Camera.main.WorldToScreenPoint(selectionPoints[selectList[j]].transform.position);
                    if (p.z > 2)
                    {
                        r.y = Camera.main.pixelHeight - p.y - 10;
                        // This branch scales by a fixed depth of 175 with no minimum; at depth
                        // 87.5 the size is 2 + 5 = 7.
                        selectStyle.fontSize = 2 + (int)((1f - (p.z / (175f))) * 10);
                        r.x = p.x + (1f - (p.z / 100)) * 10f;
                        label = mCurrentGrid.dataPointHumanReadableArray[heightValues[selectList[j]]].ToString("0.##") + mCurrentGrid.dataPointsValueLabel;
                        GUI.Label(r, label, selectStyle);
                    }
                }
            }
        }
    }


    override public void LoadGridData(GridData grid)
    {
        // A null grid is ignored and whatever was built before stays in place.
        if (grid == null)
        {
            return;
        }

        mCurrentGrid = grid;

        selectList = new List<int>();

        maxWidth = WidthConst;

        vx = mCurrentGrid.xStepArrayRaw.Length;
        xStepArray = mCurrentGrid.xStepArrayRaw;
        xStepConvertedArray = mCurrentGrid.xStepArrayHumanReadable;
        // Arrays are references, so height edits and x-step drags write straight into the grid's
        // dataPointsRaw and xStepArrayRaw.
        heightValues = mCurrentGrid.dataPointsRaw;

        // With mismatched lengths nothing is built and mCurrentGrid is cleared, so Update and
        // OnGUI stay idle.
        if (vx != heightValues.Length)
        {
            Debug.Log("The length of x step array does not match the number of points in the height values array.");
            mCurrentGrid = null;
            return;
        }


        downCounter = 0;
        selectList = new List<int>();
        lockedVertices = new bool[vx];

        xTextArray = new GameObject[vx];
        selectionPoints = new GameObject[vx];
        TextMesh textMesh;

        // work out the scale to match the gap
        float scale = WidthConst / (xStepArray[vx - 1] - xStepArray[0]);
        float minGap = MinGapConst;
        for (int i = 1; i < vx; ++i)
        {
            float gap = (xStepArray[i] - xStepArray[i-1]) * scale;
            if (gap < minGap)
            {
                minGap = gap;
            }
        }
        // if min gap is below the min, scale everything up
        if (minGap < MinGapConst)
        {
            // If the smallest gap is below MinGapConst, everything is stretched; with MinGapConst
            // 10 and a gap of 8, f is 1.25, giving scale 0.1 and maxWidth 100.
            float f = MinGapConst / minGap;
            scale *= f;
            maxWidth = WidthConst * f;
        }

        // calc the points and put out the labels for x

        Vector3[] pts = new Vector3[vx];
        pColours = new Color[vx];
        for (int i = 0; i < vx; ++i)
        {
            // Points span -maxWidth/2 to +maxWidth/2, each placed by its distance from the first
            // step.
            float x = -maxWidth / 2f;
            if (i != 0)
            {
                x = -maxWidth / 2f + (xStepArray[i] - xStepArray[0]) * scale;
            }
            float y = (float)(heightValues[i] - mCurrentGrid.minDataPointValueRaw) 
                / ((float)(mCurrentGrid.maxDataPointValueRaw - mCurrentGrid.minDataPointValueRaw)) 
                * 20f - 10f;
            pts[i] = new Vector3(x, y, 0);


            // creates the clickable spheres
            selectionPoints[i] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            selectionPoints[i].transform.position = pts[i];
            // Each sphere is shrunk by 0.2 on every axis from its default size.
            selectionPoints[i].transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
            Drag drag = selectionPoints[i].AddComponent("Drag") as Drag;
            if (lockedVertices[i])
            {
                drag.Lock(true);
            }
            // The Drag component gets the point index as both id and x.
            drag.id = i;
            drag.x = i;
        }

        // calc the axis lines
        float xValDist = xStepArray[xStepArray.Length - 1] - xStepArray[0];
        float pixPerXVal = maxWidth / xValDist;
        float leftDist = mCurrentGrid.minXStepRaw - xStepArray[0];
        float rightDist = mCurrentGrid.maxXStepRaw - xStepArray[xStepArray.Length - 1];
        mGridAxisLeft = -maxWidth * 0.5f + leftDist * pixPerXVal;
        mGridAxisRight = maxWidth * 0.5f + rightDist * pixPerXVal;

        // now draw lines accross
        Material lineMat = Resources.Load("mat", typeof(Material)) as Material;

        // ReleaseGridData removes this component again, so loads and releases must alternate.
        pLineAxis = GameObject.Find("Grid").AddComponent<LineRenderer>();
        pLineAxis.material = lineMat;
        pLineAxis.SetVertexCount(2);
        pLineAxis.SetWidth(1f, 1f);
        pLineAxis.SetColors(Color.black, Color.black);
        pLineAxis.SetPosition(0, new Vector3(-40, 10, 0));
        pLineAxis.SetPosition(1, new Vector3(-40, -10, 0));

        // Segment renderers are attached to the spheres rather than to "Grid", so destroying the
        // spheres removes them too.
        pLineRenderers = new LineRenderer[vx - 1];
        for (int i = 0; i < pLineRenderers.Length; ++i)
        {
            pLineRenderers[i] = selectionPoints[i].AddComponent<LineRenderer>();
            pLineRenderers[i].material = lineMat;
            pLineRenderers[i].SetVertexCount(2);
            pLineRenderers[i].SetWidth(1f, 1f);
        }

        // Min and max are worked out before the first colouring pass, which runs in
        // SetVertexColour.
        CalculateMinMax();

        for (int i = 0; i < vx; ++i)
        {
            SetVertexColour(i);
            SetLineByVertex(i);
        }

        // generate text
        for (int i = 0; i < vx; ++i)
        {
            xTextArray[i] = new GameObject();
            textMesh = xTextArray[i].AddComponent(typeof(TextMesh)) as TextMesh;
            // Raw x values index xStepConvertedArray, so each raw step must be a valid index into
            // it.
            textMesh.text = xStepConvertedArray[xStepArray[i]].ToString();
            textMesh.transform.position = new Vector3(pts[i].x, -11, 0);
            // Facing toward +z turns the text to read along the graph plane.
            textMesh.transform.LookAt(new Vector3(pts[i].x, -11, 1));
            textMesh.renderer.materials = templateText.renderer.materials;
            textMesh.font = templateText.font;
            textMesh.characterSize = 0.7f;
            textMesh.fontSize = 20;
            textMesh.anchor = TextAnchor.MiddleCenter;
        }

        // store the mouse position
        oldMouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        // move graph text
        textMesh = (GameObject.Find("Graph Text").GetComponent(typeof(TextMesh))) as TextMesh;
        // The title sits at y -26 and the x axis label at -20, below the x step labels at -11.
        textMesh.text = mCurrentGrid.gridName;
        textMesh.transform.position = new Vector3(0, -26, 0);
        textMesh.transform.LookAt(new Vector3(0, -26, 1));

        // axis labels
        textMesh = (GameObject.Find("XLabelText").GetComponent(typeof(TextMesh))) as TextMesh;
        textMesh.text = mCurrentGrid.xStepLabel;
        textMesh.transform.position = new Vector3(0, -20, 0);
        textMesh.transform.LookAt(new Vector3(0, -20, 1));

        textMesh = (GameObject.Find("XLabelText2").GetComponent(typeof(TextMesh))) as TextMesh;
        // The second x label and both z labels are blanked since a 2D graph has no z axis.
        textMesh.text = "";

        textMesh = (GameObject.Find("ZLabelText").GetComponent(typeof(TextMesh))) as TextMesh;
        textMesh.text = "";

        textMesh = (GameObject.Find("ZLabelText2").GetComponent(typeof(TextMesh))) as TextMesh;
        textMesh.text = "";


        // Each Drag gets its matching x label mesh, tagged "x".
        for (int i = 0; i < selectionPoints.Length; ++i)
        {
            Drag d = selectionPoints[i].GetComponent("Drag") as Drag;

            textMesh = xTextArray[i].GetComponent<TextMesh>();
            d.setTextMesh(textMesh, "x");
        }

        lastOver = -1;
    }

    override public void ReleaseGridData()
    {
        if (mCurrentGrid == null)
        {
            return;
        }

        // Manip mode is left first because switching it off calls DeselectAll, which still needs
        // selectionPoints.
        if (GridFlags.gridManipMode)
        {
            SetGridManipMode(false);
        }

        for (int i = 0; i < xTextArray.Length; ++i)
        {
            Destroy(xTextArray[i]);
        }
        xTextArray = null;
        // Destroying the spheres also removes the segment renderers attached to them.
        for (int i = 0; i < vx; ++i)
        {
            Destroy(selectionPoints[i]);
        }
        selectionPoints = null;


        // DestroyImmediate removes the axis renderer at once rather than at the end of the frame.
        DestroyImmediate(GameObject.Find("Grid").GetComponent<LineRenderer>());


        TextMesh textMesh;

        textMesh = (GameObject.Find("Graph Text").GetComponent(typeof(TextMesh))) as TextMesh;
        textMesh.text = "";

        textMesh = (GameObject.Find("XLabelText").GetComponent(typeof(TextMesh))) as TextMesh;
        textMesh.text = "";

        // The list is simply emptied; its Drag components go with the destroyed spheres.
        selectList.Clear();

        Destroy(lerpPoint);
        lerpPoint = null;
        mCurrentGrid = null;
    }


    /// <summary>
    /// Point i is the end of segment i-1 and the start of segment i; each segment blends between
    /// its two endpoint colours, so both end cases touch only one segment. At least two points are
    /// needed.
    /// </summary>
    private void SetLineByVertex(int i)
    {
        if (i == 0)
        {
            pLineRenderers[0].SetColors(pColours[0], pColours[1]);
            pLineRenderers[0].SetPosition(0, selectionPoints[0].transform.position);
        }
        else if (i == vx - 1)
        {
            pLineRenderers[i - 1].SetColors(pColours[i - 1], pColours[i]);
            pLineRenderers[i - 1].SetPosition(1, selectionPoints[i].transform.position);
        }
        else
        {
            pLineRenderers[i - 1].SetColors(pColours[i - 1], pColours[i]);
            pLineRenderers[i].SetColors(pColours[i], pColours[i + 1]);
            pLineRenderers[i - 1].SetPosition(1, selectionPoints[i].transform.position);
            pLineRenderers[i].SetPosition(0, selectionPoints[i].transform.position);
        }
    }


    /// <summary>
    /// Turning on puts a DragAxisX handle at y -13 under each point, carrying its step index;
    /// turning off destroys them and assumes an earlier call with true made them. Both directions
    /// clear the point selection.
    /// </summary>
    override public void SetGridManipMode(bool isOn)
    {
        GridFlags.gridManipMode = isOn;

        if (GridFlags.gridManipMode)
        {
            gridHandlesX = new GameObject[vx];
            for (int i = 0; i < vx; ++i)
            {
                gridHandlesX[i] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                gridHandlesX[i].transform.position = new Vector3(selectionPoints[i].transform.position.x, -13, 0);
                gridHandlesX[i].transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
                DragAxisX dax = gridHandlesX[i].AddComponent<DragAxisX>();
                dax.step = i;
            }

            DeselectAll();
        }
        else
        {
            for (int i = 0; i < gridHandlesX.Length; ++i)
            {
                Destroy(gridHandlesX[i]);
            }
            gridHandlesX = null;

            DeselectAll();
        }
    }

    /// <summary>
    /// Selecting an axis handle clears the point selection; releasing one changes nothing here.
    /// </summary>
    override public void HandleAxisX(int xStep, bool isSelected)
    {
        if (isSelected)
        {
            DeselectAll();
        }
    }


    override public void HandleAxisZ(int zStep, bool isSelected)
    {
        if (isSelected)
        {
            DeselectAll();
        }
    }

    /// <summary>
    /// The handle is kept at least MinGapConst from neighbouring points and within
    /// mGridAxisLeft..mGridAxisRight at the ends; with neighbours at 0 and 20 and MinGapConst 2 it
    /// stays within 2..18. Both checks read the unclamped position, so when both apply the lower
    /// bound wins.
    /// </summary>
    override public void HandleDragX(int step)
    {
        DragAxisX dh = gridHandlesX[step].GetComponent("DragAxisX") as DragAxisX;

        Vector3 p = dh.transform.position;
        if (step == vx - 1)
        {
            if (dh.transform.position.x > mGridAxisRight)
            {
                p.x = mGridAxisRight;
            }
        }
        else
        {
            if (dh.transform.position.x > selectionPoints[step + 1].transform.position.x - MinGapConst)
            {
                p.x = selectionPoints[step + 1].transform.position.x - MinGapConst;
            }
        }

        if (step == 0)
        {
            if (dh.transform.position.x < mGridAxisLeft)
            {
                p.x = mGridAxisLeft;
            }
        }
        else
        {
            if (dh.transform.position.x < selectionPoints[step - 1].transform.position.x + MinGapConst)
            {
                p.x = selectionPoints[step - 1].transform.position.x + MinGapConst;
            }
        }
        dh.transform.position = p;

        float mp;
        //move lables ect
        TextMesh textMesh;
        Vector3 wp;
        // Moving an end step recentres the title and x axis label midway between the first and
        // last points.
        if (step == 0)
        {
            mp = (selectionPoints[vx - 1].transform.position.x + p.x) * 0.5f;
            textMesh = GameObject.Find("XLabelText").GetComponent<TextMesh>();
            wp = textMesh.transform.position;
            wp.x = mp;
            textMesh.transform.position = wp;

            textMesh = (GameObject.Find("Graph Text").GetComponent(typeof(TextMesh))) as TextMesh;
            wp = textMesh.transform.position;
            wp.x = mp;
            textMesh.transform.position = wp;
        }
        else if (step == vx - 1)
        {
            mp = (p.x + selectionPoints[0].transform.position.x) * 0.5f;
            textMesh = (GameObject.Find("XLabelText").GetComponent(typeof(TextMesh))) as TextMesh;
            wp = textMesh.transform.position;
            wp.x = mp;
            textMesh.transform.position = wp;

            textMesh = (GameObject.Find("Graph Text").GetComponent(typeof(TextMesh))) as TextMesh;
            wp = textMesh.transform.position;
            wp.x = mp;
            textMesh.transform.position = wp;
        }

        // The sphere follows the handle in x only; its height is unchanged.
        Drag dg = selectionPoints[step].GetComponent<Drag>();
        p = dg.transform.position;
        p.x = dh.transform.position.x;
        dg.transform.position = p;

        textMesh = xTextArray[step].GetComponent<TextMesh>();
        wp = textMesh.transform.position;
        wp.x = dh.transform.position.x;
        textMesh.transform.position = wp;

        // work out the correct x val
        float percentage = (dh.transform.position.x - mGridAxisLeft) / (mGridAxisRight - mGridAxisLeft);
        xStepArray[step] = mCurrentGrid.minXStepRaw + (int)((mCurrentGrid.maxXStepRaw - mCurrentGrid.minXStepRaw) * percentage);
        textMesh = (xTextArray[step].GetComponent("TextMesh")) as TextMesh;
        textMesh.text = xStepConvertedArray[xStepArray[step]].ToString("0.#");

        // redo lines
        SetLineByVertex(step);
    }


    private void SelectArray(int pointOne, int pointTwo, string type)
    {
        // A -1 start means no drag has begun, so nothing is done.
        if (pointOne == -1)
        {
            return;
        }

        Drag d;
        if (pointOne > pointTwo)
        {
            int swap = pointOne;
            pointOne = pointTwo;
            pointTwo = swap;
        }
        // "clear" and "over" only change colours; any other type selects each point in the range,
        // and each SelectPoint call reruns CalculateMinMax.
        for (int i = pointOne; i <= pointTwo; ++i)
        {
            d = selectionPoints[i].GetComponent<Drag>();
            if (type == "clear")
            {
                d.MouseOutColour();
            }
            else if (type == "over")
            {
                d.MouseOverColour();
            }
            else
            {
                d.Select(false);
                SelectPoint(i);
            }
        }
    }


    /// <summary>
    /// Locking marks each selected point in both its Drag and lockedVertices and then clears the
    /// selection; unlocking keeps the points selected.
    /// </summary>
    private void LockSelected(bool isLocked)
    {
        if (selectList.Count == 0)
        {
            return;
        }

        Drag d;
        for (int i = 0; i < selectList.Count; ++i)
        {
            d = (Drag)selectionPoints[selectList[i]].GetComponent("Drag");

            d.Lock(isLocked);
            lockedVertices[selectList[i]] = isLocked;
        }

        if (isLocked)
        {
            DeselectAll();
        }
    }

    private void DeselectPoint(int id)
    {
        bool removed = false;
        // Only the first match is removed, which suffices because SelectPoint never adds
        // duplicates.
        for (int i = 0; i < selectList.Count && !removed; ++i)
        {
            if (selectList[i] == id)
            {
                removed = true;
                selectList.RemoveAt(i);
            }
        }

        Drag d = selectionPoints[id].GetComponent<Drag>();
        d.Deselect();

        CalculateMinMax();
    }


    /// <summary>
    /// Keeps selectList ascending without duplicates by scanning to the first entry greater than
    /// id; with [2,5,9], id 5 stops at 9, finds 5 just before it and inserts nothing, while id 6
    /// gives [2,5,6,9].
    /// </summary>
    private void SelectPoint(int id)
    {
        bool inserted = false;
        int i = 0;
        while (i < selectList.Count && !inserted)
        {
            if (id < selectList[i])
            {
                inserted = true;
            }
            else
            {
                i++;
            }
        }
        if (i == 0 || selectList[i - 1] != id)
        {
            selectList.Insert(i, id);
        }

        Drag d = selectionPoints[id].GetComponent<Drag>();
        d.Select(false);

        CalculateMinMax();
    }


    /// <summary>
    /// Locked points are returned to their locked look rather than plainly deselected, and min and
    /// max are not recomputed here.
    /// </summary>
    private void DeselectAll()
    {
        hiVert = -1;
        loVert = -1;

        while (selectList.Count > 0)
        {
            Drag d = selectionPoints[selectList[0]].GetComponent<Drag>();

            if (lockedVertices[selectList[0]])
            {
                d.Lock(true);
            }
            else
            {
                d.Deselect();
            }

            selectList.RemoveAt(0);
        }
    }



    /// <summary>
    /// Finds the first step i ≥ 1 with x ≤ xStepArray[i]; the loop's ++i runs once after the match,
    /// so i-- restores it. With steps 0, 100, 200 and x 150, i ends at 2 and percent is (150 - 100)
    /// / 100 = 0.5. Values outside the step range remove the marker. Steps must ascend.
    /// </summary>
    private bool LerpValues(float x)
    {
        bool val = false;
        if (x < xStepArray[0])
        {
            return LerpFail();
        }


        int i = 1;
        for (; !val && i < xStepArray.Length; ++i)
        {
            if (x <= xStepArray[i])
            {
                val = true;
            }
        }

        if (!val)
        {
            return LerpFail();
        }

        i--;

        float percent = (x - xStepArray[i - 1]) / (xStepArray[i] - xStepArray[i - 1]);
        LerpGridHeight(percent, i);
        return true;
    }

    /// <summary>
    /// The red marker is made on first use and kept; its x is interpolated between the two
    /// bracketing spheres, and it sits at y 0.
    /// </summary>
    private void LerpGridHeight(float xT, int xStep)
    {
        if (lerpPoint == null)
        {
            lerpPoint = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
            Destroy(lerpPoint.GetComponent(typeof(CapsuleCollider)));
            lerpPoint.renderer.material.color = Color.red;
            lerpPoint.transform.localScale -= new Vector3(0.5f, 15f, 0.5f);
        }
        float x = (selectionPoints[xStep - 1].transform.position.x
            + xT * (selectionPoints[xStep].transform.position.x - selectionPoints[xStep - 1].transform.position.x));
        lerpPoint.transform.position = new Vector3(x, 0, 0);

        // In auto-select mode every marker update clears the point selection.
        if (GridFlags.autoSelectMode)
        {
            DeselectAll();
        }
    }

    /// <summary>
    /// Removes the marker if present and returns false, which LerpValues passes on.
    /// </summary>
    private bool LerpFail()
    {
        if (lerpPoint != null)
        {
            Destroy(lerpPoint);
            lerpPoint = null;
        }

        return false;
    }

}
