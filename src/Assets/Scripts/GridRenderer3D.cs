/*
 * Builds and edits a 3D surface for a two-axis table of integer values. LoadGridData turns the
 * current grid's x and z step arrays and raw data points into a mesh, one sphere with a Drag
 * component per point, a line through each row and column, and axis labels. Each frame, Update
 * moves a red marker to the live x/z position and reads keys, typed commands and mouse picks. It
 * changes the raw values of the selected points, clamps them to the grid's range, and moves each
 * sphere, mesh vertex, line and label to match. In grid manipulation mode, handle spheres drag
 * whole columns or rows and rewrite the step arrays. Point index is always row * vx + column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridRenderer3D : GridRenderer
{
	/// <summary>
	/// Depth of the grid in world units along z. It starts at HeightConst and LoadGridData enlarges
	/// it when adjacent steps would sit closer than MinGapConst.
	/// </summary>
	public float maxHeight;
	/// <summary>
	/// Raw z breakpoints. LoadGridData assigns the grid's own zStepArrayRaw array, so HandleDragZ
	/// writes straight into the grid data.
	/// </summary>
	public int[] zStepArray;
	/// <summary>
	/// Lookup indexed by a raw z step value, giving the number shown on the z labels.
	/// </summary>
	public float[] zStepConvertedArray;
	/// <summary>
	/// One handle sphere per z row. It exists only while grid manipulation mode is on.
	/// </summary>
	public GameObject[] gridHandlesZ;
	
	float HeightConst = 80f;
	
	/// <summary>
	/// Four vertex indices per cell, in the order bottom-left, bottom-right, top-left, top-right.
	/// Cell c starts at offset c*4, and GetNearestPoint and RayCastQuad rely on this layout.
	/// </summary>
	private int[] quads;
	/// <summary>
	/// Two triangles per cell, six indices each, handed to the mesh.
	/// </summary>
	private int[] triangles;
	public Mesh gridMesh;
	
	/// <summary>
	/// Collider used by every mouse raycast. After values change its sharedMesh is reassigned so
	/// the rays hit the new shape.
	/// </summary>
	private MeshCollider mCollider;
	/// <summary>
	/// True from a left press on a point until the button is released. While it is set, the
	/// rectangle between firstPoints and lastPoints is highlighted.
	/// </summary>
	private bool dragSelect = false;
	
	/// <summary>
	/// Set false when heights change. The same Update refreshes the collider and sets it true
	/// again.
	/// </summary>
	private bool collisionUpdated = true;
	
	/// <summary>
	/// Command entry state. The c key toggles the text field drawn in OnGUI, and Return there sets
	/// executeCommand, which the next Update consumes once. selectCommandText makes the first draw
	/// select the placeholder text.
	/// </summary>
	private bool getCommandInput = false;
	private bool executeCommand = false;
	private bool selectCommandText = true;
	private string commandString = "Enter Command";

	/// <summary>
	/// Vertex index highlighted by hover in the previous frame, or -1 when none is.
	/// </summary>
	private int lastOver = -1;
	
	/// <summary>
	/// World z positions of the grid's overall minZStepRaw and maxZStepRaw. They limit the end z
	/// handles, and their span turns a handle's z back into a raw step.
	/// </summary>
	protected float mGridAxisTop;
	protected float mGridAxisBottom;
	
	public int vy = 20;
	
	/// <summary>
	/// Added to the label font size in OnGUI. The n key lowers it and the m key raises it.
	/// </summary>
	public int labelFontSizeBase = 2;
	
	/// <summary>
	/// xLineRenderers has one line per column with vy points, and zLineRenderers one per row with
	/// vx points. Both are drawn 0.25 units above the spheres.
	/// </summary>
	private LineRenderer[] xLineRenderers;
	private LineRenderer[] zLineRenderers;
	
	/// <summary>
	/// Corner point indices of a rectangular selection. SortHoverArea expands them into every index
	/// inside the rectangle.
	/// </summary>
	private int[] firstPoints;
	private int[] lastPoints;

	/// <summary>
	/// Adds the mesh filter, renderer and collider at runtime, so LoadGridData can fill them later.
	/// </summary>
	private void Start()
	{
		// Template that every axis label copies its font and materials from.
		templateText = GameObject.Find ("Graph Text").GetComponent<TextMesh>();
		
		gameObject.AddComponent(typeof(MeshFilter));
		gameObject.AddComponent<MeshRenderer>();
		mCollider = gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
		
		// A vertex-colour shader, so the per-vertex colours written to gridMesh.colors are what
		// the surface shows.
		Material mat = new Material(Shader.Find("Vertex Color Lit"));
		renderer.material = mat;
		
		selectStyle = new GUIStyle(); 
	    selectStyle.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 1.0f); 
	    selectStyle.normal.background = Resources.Load("LabelBackground") as Texture2D; 
		
		// Kept null until the first load, so LoadGridData has no earlier mesh to destroy.
		gridMesh = null;
	}
	
	private void Update()
	{
		// Nothing is drawn or editable until LoadGridData has accepted a grid.
		if (mCurrentGrid == null)
			return;
		
		// When a serial link exists, the live x and z raw values move the red marker through
		// LerpValues every frame. This happens before the manipulation-mode return, so it also
		// runs in that mode.
		if (VelrotroConfigDataHandler.serialHandler != null)
		{
			VelroTroLiveDataStreamItem_001 xStepLive = VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(mCurrentGrid.xStepLiveData) as VelroTroLiveDataStreamItem_001;
			VelroTroLiveDataStreamItem_001 zStepLive = VelroTroLiveDataManager_001.GetDataItemFromLiveDataType(mCurrentGrid.zStepLiveData) as VelroTroLiveDataStreamItem_001;
			if (xStepLive != null && zStepLive != null)
			{
				LerpValues(xStepLive.rawValue, zStepLive.rawValue);
			}
		}
		
		// We're not interested in control keys while in gridManipMode.
		if (GridFlags.gridManipMode)
			return;
		
		if (Input.GetKeyDown("n"))
			labelFontSizeBase--;
		if (Input.GetKeyDown("m"))
			labelFontSizeBase++;
		
		// Opening the field resets its text and asks OnGUI to select it all, so the first
		// keystroke replaces the placeholder.
		if (Input.GetKeyUp("c"))
		{
			if (getCommandInput)
				getCommandInput = false;
			else
			{
				getCommandInput = true;
				commandString = "Enter Command";
				selectCommandText = true;
			}
			
			GUI.FocusControl("tf1");
		}
		
		// Releasing an arrow key resets the hold time, so the next press counts as a first press.
		if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.DownArrow))
			downCounter = 0.0f;
		
		if (Input.GetKeyDown (KeyCode.L))
			LockSelected(true);
		else if (Input.GetKeyDown (KeyCode.U))
			LockSelected(false);
		
		// The sign of deltaIncrement gives the direction of an arrow-key edit. downCounter is how
		// long the arrow has been held.
		float deltaIncrement = 0.0f;
		bool firstPress = false;
		if (Input.GetKey(KeyCode.UpArrow))
		{
			if (downCounter == 0.0f)
				firstPress = true;
			deltaIncrement = Time.deltaTime;
			downCounter += Time.deltaTime;
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			if (downCounter == 0.0f)
				firstPress = true;
			deltaIncrement = -Time.deltaTime;
			downCounter += Time.deltaTime;
		}
		else
		{
			downCounter = 0.0f;
		}

		// The step grows with the square of the hold time and is clamped to ±1. For example, at
		// deltaTime 0.0167 and 0.5 s held, it is 0.0167*20*0.25 ≈ 0.08. The code below only tests
		// its sign.
		deltaIncrement *= (20.0f*( (downCounter)*(downCounter) ) );
		if (deltaIncrement > 1.0f)
			deltaIncrement = 1.0f;
		if (deltaIncrement < -1.0f)
			deltaIncrement = -1.0f;
		
		// Left Shift forces the magnitude to 2 and keeps the direction.
		if (Input.GetKey(KeyCode.LeftShift) && deltaIncrement > 0.0f)
			deltaIncrement = 2.0f;
		if (Input.GetKey(KeyCode.LeftShift) && deltaIncrement < 0.0f)
			deltaIncrement = -2.0f;
		
		// Operation codes: 1 add, 2 subtract, 3 multiply, 4 set, 5 divide, 6 copy from left
		// neighbour, 7 copy from row below, 8 extrapolate from the two rows below. 0 means none.
		// massIncrementfloat holds the operand.
		int massIncrement = 0;
		float massIncrementfloat = 0.0f;
		
		// The first character picks the operation and the rest is parsed as a float. An empty
		// string or bad number throws and is only logged. An unknown first character leaves the
		// code 0. executeCommand is cleared in every case, so a command runs once.
		if (executeCommand)
		{
			try
			{
				switch (commandString[0])
				{
					case '+':
					{
						Debug.Log ("Command String +");
						float commandNumber = float.Parse(commandString.Substring(1));
						Debug.Log ("Command number: " + commandNumber);
						massIncrement = 1;
						// For +, - and = the number is converted from display units to a raw
						// value. For * and / it is used unchanged as a ratio.
						massIncrementfloat = mCurrentGrid.GetRawValueFromHumanReadable(commandNumber);
					}
					break;
					case '-':
					{
						Debug.Log ("Command String -");
						float commandNumber = float.Parse(commandString.Substring(1));
						Debug.Log ("Command number: " + commandNumber);
						massIncrement = 2;
						massIncrementfloat = mCurrentGrid.GetRawValueFromHumanReadable(commandNumber);
					}
					break;
					case '*':
					{
						Debug.Log ("Command String *");
						float commandNumber = float.Parse(commandString.Substring(1));
						Debug.Log ("Command number: " + commandNumber);
						massIncrement = 3;
						massIncrementfloat = commandNumber;
					}
					break;
					case '/':
					{
						Debug.Log ("Command String /");
						float commandNumber = float.Parse(commandString.Substring(1));
						Debug.Log ("Command number: " + commandNumber);
						massIncrement = 5;
						massIncrementfloat = commandNumber;
					}
					break;
					case '=':
					{
						Debug.Log ("Command String =");
						float commandNumber = float.Parse(commandString.Substring(1));
						Debug.Log ("Command number: " + commandNumber);
						massIncrement = 4;
						massIncrementfloat = mCurrentGrid.GetRawValueFromHumanReadable(commandNumber);
					}
					break;
					case 'l':
					{
						Debug.Log ("Command String l");
						massIncrement = 6;
					}
					break;
					case 'd':
					{
						Debug.Log ("Command String d");
						massIncrement = 7;
					}
					break;
					case 'i':
					{
						Debug.Log ("Command String id");
						massIncrement = 8;
					}
					break;
				}
			}
			catch
			{
				Debug.Log ("Command execution failed");
			}
			executeCommand = false;
		}
		
		// Here we handle the request to allow a live AFR target to be set for an individual
		// point.  We can only do this when a single point is selected.  It is at this point that
		// the update should occur - every frame.  Whilst this is being done, we don't need to worry
		// changing the value manually, or applying generic command events such as ones from the
		// ramper.
		if (Input.GetKey(KeyCode.T) && selectList.Count==1)
		{
			try
			{
				// Retrieve current closed loop fuel correction value from the live data.
				float clValue = VelroTroLiveDataManager_001.GetLatestDataItemFromStream(
					VelroTroLiveDataManager_001.GetDataStreamFromLiveDataType(LiveDataTypes.ClosedLoopFuelCorrection)).liveDataValue;
				// Example: a correction of 110 gives diff 10 and adjust 2*deltaTime. At deltaTime
				// 0.02 the point is multiplied by 1.0004. This replaces any command result from
				// the same frame.
				if (clValue!=100.0f)
				{
					// Adjust this point to move it toward the 100% correction value.
					float diff = clValue - 100.0f;
					float adjust = (diff/5.0f) * Time.deltaTime;
					massIncrement = 3; // Multiply
					massIncrementfloat = (100.0f + adjust) / 100.0f;
				}
			}
			catch (Exception)
			{
				// We don't care if something goes wrong, we just skip.
			}
		}
		
		bool valuesChanged = false;
		// Q adds 5% and A subtracts 5%. Edits apply only with at least one point selected and
		// tuning mode on.
		if (massIncrement>0 || Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.A) || deltaIncrement!=0.0f)
		{
			if (selectList.Count>0 && GridFlags.mTuningMode)
			{
				// Resetting idleTimer restarts the half-second wait kept further down. Clearing
				// collisionUpdated makes this Update refresh the collider.
				GridFlags.gridDataChanged = true;
				idleTimer = 0.0f;
				
				collisionUpdated = false;
				
				// Working copy of the vertices. It is written back to the mesh once, after every
				// selected point has been processed.
				Vector3[] vertices = gridMesh.vertices;
				
				for (int i=0; i<selectList.Count; i++)
				{
					// Locked points are never changed by any kind of edit.
					if (lockedVertices[selectList[i]])
						continue;
					
					// Arrow-key path. It runs only when neither Q nor A went down this frame and
					// no command or closed-loop adjustment is pending.
					if (!Input.GetKeyDown(KeyCode.Q) && !Input.GetKeyDown(KeyCode.A) && massIncrement<=0)
					{
						// Arrow keys: change relative to the distance from the minimum value
						float change = 0.0f;
						// The rate is 3% per second of the value's distance above the minimum.
						// Example: 1000 above the minimum gives 30 per second, so 0.6 at deltaTime
						// 0.02, which truncates to 0 and is raised to 1 below.
						if (deltaIncrement > 0.0f)
							change = ((heightValues[selectList[i]] - mCurrentGrid.minDataPointValueRaw)/100) * 3.0f;
						if (deltaIncrement < 0.0f)
							change = ((heightValues[selectList[i]] - mCurrentGrid.minDataPointValueRaw)/100) * -3.0f;
						
						if (Input.GetKey(KeyCode.LeftShift))
						{
							// With Shift held, the rate is 40% of the grid's whole raw range per
							// second.
							if (deltaIncrement > 0.0f)
								change = (mCurrentGrid.maxDataPointValueRaw - mCurrentGrid.minDataPointValueRaw) * 0.4f;
							else
								change = (mCurrentGrid.maxDataPointValueRaw - mCurrentGrid.minDataPointValueRaw) * -0.4f;
						}
						
						change *= Time.deltaTime;
						int step = (int)change;
						
						// Each applied edit moves at least one raw unit in the held direction, and
						// a first press moves exactly one unit.
						if (deltaIncrement < 0.0f && (firstPress || step > -1))
							step = -1;
						else if (deltaIncrement > 0.0f && (firstPress || step < 1))
							step = 1;
						
						// A tap changes the value once. Holding changes nothing more until 0.3 s
						// have passed, then changes it every frame.
						if (firstPress || downCounter > 0.3f)
							heightValues[selectList[i]] += step;
					}
					else if (massIncrement>0)
					{
						switch (massIncrement)
						{
							case 1:
								// The float operand is truncated toward zero before it is added or
								// subtracted.
								heightValues[selectList[i]] += (int)massIncrementfloat;
							break;
							case 2:
								heightValues[selectList[i]] -= (int)massIncrementfloat;
							break;
							case 3:
								heightValues[selectList[i]] = (int)((float)heightValues[selectList[i]] * massIncrementfloat);
							break;
							case 4:
								heightValues[selectList[i]] = (int)massIncrementfloat;
							break;
							case 5:
								heightValues[selectList[i]] = (int)((float)heightValues[selectList[i]] / massIncrementfloat);
							break;
							// Smooth the x steps
							case 6:
							{
								// dy has no fraction exactly when the index is a multiple of vx,
								// that is, in the first column, and those points are skipped.
								// Example with vx 16: index 33 copies index 32, and index 32 is
								// left alone.
								float dy = (float)selectList[i] / (float)mCurrentGrid.xStepArrayRaw.Length;
								int ny = (int)dy;
								if (selectList[i]!=0 && dy!=ny)
								{
									// With selectList in ascending order, a selected run is
									// processed left to right, so the leftmost value spreads
									// across the run.
									heightValues[selectList[i]] = heightValues[selectList[i]-1];
								}
							}
							break;
							// Smooth the z steps
							case 7:
							{
								if (selectList[i] >= mCurrentGrid.xStepArrayRaw.Length)
								{
									// Copies the point one row lower in the same column. Row 0 has
									// nothing below it and is skipped.
									heightValues[selectList[i]] = heightValues[selectList[i]-mCurrentGrid.xStepArrayRaw.Length];
								}
							}
							break;
							// Extrapolate z steps
							case 8:
							{
								if (selectList[i] >= mCurrentGrid.xStepArrayRaw.Length*2)
								{
									// Needs at least two rows below. The slope per raw z unit
									// between those rows is carried across the gap to this row.
									// Example: z steps 1000, 2000, 3000 with values 50 and 60 give
									// slope 0.01; a gap of 1000 makes the result 70.
									int prevDelta = heightValues[selectList[i]-mCurrentGrid.xStepArrayRaw.Length] - heightValues[selectList[i]-2*mCurrentGrid.xStepArrayRaw.Length];
									
									int zS = selectList[i] / mCurrentGrid.xStepArrayRaw.Length;
									int zP = zS - 1;
									int zPP = zS - 2;
									float fDelta = (float)prevDelta / (float)(mCurrentGrid.zStepArrayRaw[zP] - mCurrentGrid.zStepArrayRaw[zPP]);
									int zDelta = mCurrentGrid.zStepArrayRaw[zS] - mCurrentGrid.zStepArrayRaw[zP];
									int deltaEff = (int)(fDelta * zDelta);
									
									heightValues[selectList[i]] = heightValues[selectList[i]-mCurrentGrid.xStepArrayRaw.Length] + deltaEff;
								}
							}
							break;
						}
					}
					else
					{
						UnityEngine.Debug.Log ("Incrementing by 5%");
						
						// Five percent
						int fivePercent;
						if (Input.GetKeyDown(KeyCode.Q))
						{
							// Integer arithmetic: the value is divided by 100 before multiplying
							// by 5. A value of 250 therefore changes by 10, not 12.5. Values under
							// 100 give 0, which is raised to one unit.
							fivePercent = (heightValues[selectList[i]]/100)*5;
							if (fivePercent<1) fivePercent = 1;
						}
						else
						{
							fivePercent = (heightValues[selectList[i]]/100)*-5;
							if (fivePercent>-1) fivePercent = -1;
						}
						
						heightValues[selectList[i]] += fivePercent;
					}
					
					// Raw values stay within the grid's min and max. OnGUI uses them as indices
					// into dataPointHumanReadableArray.
					if (heightValues[selectList[i]] > mCurrentGrid.maxDataPointValueRaw)
					{
						heightValues[selectList[i]] = mCurrentGrid.maxDataPointValueRaw;
					}
					else if (heightValues[selectList[i]] < mCurrentGrid.minDataPointValueRaw)
					{
						heightValues[selectList[i]] = mCurrentGrid.minDataPointValueRaw;
					}
					
					Vector3 t = selectionPoints[selectList[i]].transform.position;
					
					// Maps the raw value linearly onto world y from -10 to 10. Example: min 0, max
					// 200, value 50 gives 0.25*20-10 = -5.
					t.y = ((float)(heightValues[selectList[i]] - mCurrentGrid.minDataPointValueRaw) / (float)(mCurrentGrid.maxDataPointValueRaw-mCurrentGrid.minDataPointValueRaw)) * 20.0f - 10.0f;
					
					selectionPoints[selectList[i]].transform.position = t;
					vertices[selectList[i]].y = selectionPoints[selectList[i]].transform.position.y;
					
					SetVertexColour(selectList[i]);
					
					Drag d = selectionPoints[selectList[i]].GetComponent("Drag") as Drag;
					d.UpdateTextMesh(string.Empty);
					
					Vector3 trans = selectionPoints[selectList[i]].transform.position;
					trans.y += 0.25f;
					// d.x is the column and d.y the row, so the column line gets the point at
					// position row, and the row line at position column.
					xLineRenderers[d.x].SetPosition(d.y, trans);
					zLineRenderers[d.y].SetPosition(d.x, trans);

					// The four axis titles sit at the mid-height of the two corner vertices on
					// their edge. Vertex 0 is the first corner, vx-1 the end of row 0, (vy-1)*vx
					// the start of the last row, and vx*vy-1 the last corner.
					float height = ((vertices[(vy-1)*vx].y + vertices[0].y) * 0.5f);
					TextMesh tm = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
					Vector3 tpos = tm.transform.position;
					tpos.y = height;
					tm.transform.position = tpos;
					
					height = ((vertices[(vx-1)].y + vertices[(vx*vy)-1].y) * 0.5f);
					tm = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
					tpos = tm.transform.position;
					tpos.y = height;
					tm.transform.position = tpos;
					
					height = ((vertices[(vx-1)].y + vertices[0].y) * 0.5f);
					tm = GameObject.Find("XLabelText").GetComponent<TextMesh>();
					tpos = tm.transform.position;
					tpos.y = height;
					tm.transform.position = tpos;
					
					height = ((vertices[(vy-1)*vx].y + vertices[(vx*vy)-1].y) * 0.5f);
					tm = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
					tpos = tm.transform.position;
					tpos.y = height;
					tm.transform.position = tpos;
					
					tm = GameObject.Find("Graph Text").GetComponent<TextMesh>();
					tpos = tm.transform.position;
					tpos.y = height;
					tm.transform.position = tpos;
				}
				
				// Recalculating normals and bounds keeps lighting and culling in step with the
				// moved vertices.
				gridMesh.colors = pColours;
				gridMesh.vertices = vertices;
				gridMesh.RecalculateNormals();
				gridMesh.RecalculateBounds();
				
				SetMinMax();
				ColourGrid();
				
				valuesChanged = true;
			}
		}
		
		if (!valuesChanged && GridFlags.mTuningMode)
		{
			// Wait half a second before starting to compute the raycast lerp once the value has stopped changing.
			if (idleTimer<0.5f)
				idleTimer += Time.deltaTime;
		}
		
		// Setting sharedMesh to null first makes the collider take the edited mesh as new. Shift
		// with the right mouse button places the marker under the cursor.
		if (!collisionUpdated)
		{
			mCollider.sharedMesh = null;
			mCollider.sharedMesh = gridMesh;
			collisionUpdated = true;
			
			if (Input.GetMouseButton(1) && Input.GetKey(KeyCode.LeftShift))
				RayCastLerp();
		}
		else
		{
			if (Input.GetMouseButton(1) && Input.GetKey(KeyCode.LeftShift))
				RayCastLerp();
		}
		
		// While dragging, the previous rectangle is cleared using the old lastPoints. The
		// rectangle to the point under the cursor is then highlighted.
		if (dragSelect)
		{
			int newSelect = RayCastNearestPoint();
			
			if (newSelect > -1)
			{
				SelectArray(SortHoverArea(), "clear");
				lastPoints = new int[1] {newSelect};
				SelectArray(SortHoverArea(), "over");
			}
		}
		else
		{
			
			// Hover highlight: the point highlighted last frame is cleared, then the point under
			// the cursor is highlighted.
			int newOver = RayCastNearestPoint();
			
			if (lastOver > -1)
			{
				SelectArray(new int[1] {lastOver}, "clear");
			}
			
			if (newOver > -1)
			{
				SelectArray(new int[1] {newOver}, "over");
				lastOver = newOver;
			}
		}
		
		oldMouse.x = Input.mousePosition.x;
		oldMouse.y = Input.mousePosition.y;
		
		// Finds the handle on each axis closest to the mouse within 100 screen pixels. The closer
		// axis wins, and its whole column or row is selected every frame. When neither is in range
		// both distances stay equal and nothing is selected.
		if (GridFlags.gridManipMode)
		{
			Debug.Log ("test");
			
			int overAxisX = -1;
			float overAxisXDist = 100000.0f;
			Vector3 mousePos = Input.mousePosition;
			for (int i=0; i<vx; i++)
			{
				Vector3 camSpace = Camera.main.WorldToScreenPoint(gridHandlesX[i].transform.position);
				float dist = Vector2.Distance(camSpace, mousePos);
				
				if (dist < 100.0f)
				{
					if (dist < overAxisXDist)
					{
						overAxisX = i;
						overAxisXDist = dist;
					}
				}
			}
			
			int overAxisZ = -1;
			float overAxisZDist = 100000.0f;
			for (int i=0; i<vy; i++)
			{
				Vector3 camSpace = Camera.main.WorldToScreenPoint(gridHandlesZ[i].transform.position);
				float dist = Vector2.Distance(camSpace, mousePos);
				
				if (dist < 100.0f)
				{
					if (dist < overAxisZDist)
					{
						overAxisZ = i;
						overAxisZDist = dist;
					}
				}
			}
			
			if (overAxisXDist < overAxisZDist)
			{
				Debug.Log (overAxisXDist);
				if (overAxisX > -1)
				{
					HandleAxisX(overAxisX, true);
					gridHandlesX[overAxisX].GetComponent<DragAxisX>().MouseDownColour();
				}
			}
			else
			{
				Debug.Log (overAxisZDist);
				if (overAxisZ > -1)
				{
					HandleAxisZ(overAxisZ, true);
					gridHandlesZ[overAxisZ].GetComponent<DragAxisZ>().MouseDownColour();
				}
			}
			
		}
		
		// The early return skips the rest of Update while GridManager forbids manipulation. A
		// press on a point starts a drag with both corners there, and a press off the grid clears
		// the selection.
		if (Input.GetMouseButtonDown(0))
		{
			if (!GridManager.CanManipGrid())
				return;
			
			int newID = RayCastNearestPoint();
			
			if (newID > -1)
			{
				int [] array = new int[1] {newID};
				
				dragSelect = true;
				firstPoints = lastPoints = array;
				
				SelectArray(array, "over");
			}
			else
			{
				DeselectAll();
			}
		}
		else if (Input.GetMouseButtonUp(0) && dragSelect)
		{
			// A release off the grid keeps the last corner seen during the drag. ApplySelection
			// then replaces the selection, or with Shift held toggles the rectangle.
			int newID = RayCastNearestPoint();
			
			if (newID > -1)
			{
				lastPoints = new int[1] {newID};
			}
			
			dragSelect = false;
			
			ApplySelection(SortHoverArea());
			
			lastOver = -1;
		}
	}
	
	/// <summary>
	/// Draws value labels over points in front of the camera, either every point or only the
	/// selected ones, then runs the command text field.
	/// </summary>
	private void OnGUI()
	{
		if (mCurrentGrid != null)
		{
			GUI.depth = 100;
			
			Rect r = new Rect(0, 0, 100, 30);
			
			if (GridFlags.labelAllPoints)
			{
				for (int i=0; i<selectionPoints.Length; i++)
				{
					Vector3 screenPos = Camera.main.WorldToScreenPoint(selectionPoints[i].transform.position);
					if (screenPos.z > 2)
					{
						// The ratio is multiplied by 10 before it is subtracted from 1. Example:
						// base 2 at half of camDistMax gives 2 + (1 - 5) = -2, which is raised to
						// the minimum of 4.
						int fontSize = labelFontSizeBase + (int)(1 - (screenPos.z/UIManager.camDistMax) * 10);
						if (fontSize<4) fontSize = 4;
						selectStyle.fontSize = fontSize;
						// The raw value is used as an index into the display table, then formatted
						// with up to two decimals and the unit label.
						string label = mCurrentGrid.dataPointHumanReadableArray[heightValues[i]].ToString("0.##") + mCurrentGrid.dataPointsValueLabel;
						Vector2 fullLabel = selectStyle.CalcSize(new GUIContent(label));
						
						// Nearer points push their label further right, up to 10 pixels. y is
						// flipped because GUI rectangles count from the top while screen points
						// count from the bottom.
						r.x = screenPos.x + (1.0f - (screenPos.z / 100.0f)) * 10.0f;
	
						r.y = Camera.main.pixelHeight - screenPos.y - 10;
						r.width = fullLabel.x + 4.5f;
						r.height = fullLabel.y + .5f;
						
						GUI.Label(r, label, selectStyle);
					}
				}
			}
			else
			{
				for (int i=0; i<selectList.Count; i++)
				{
					Vector3 screenPos = Camera.main.WorldToScreenPoint(selectionPoints[selectList[i]].transform.position);
					if (screenPos.z > 2)
					{
						// This branch scales by a fixed 175-unit depth and sets no minimum font
						// size.
						selectStyle.fontSize = labelFontSizeBase + (int)((1.0f - (screenPos.z / 175.0f)) * 10.0f);
						string label = mCurrentGrid.dataPointHumanReadableArray[heightValues[selectList[i]]].ToString("0.##") + mCurrentGrid.dataPointsValueLabel;
						Vector2 fullLabel = selectStyle.CalcSize(new GUIContent(label));
						
						r.x = screenPos.x + (1.0f - (screenPos.z / 100.0f)) * 10.0f;
	
						r.y = Camera.main.pixelHeight - screenPos.y - 10;
						r.width = fullLabel.x + 4.5f;
						r.height = fullLabel.y + .5f;
						
						
						GUI.Label(r, label, selectStyle);
					}
				}
			}
		}
		
		Event e = Event.current;		
		// Return closes the field and queues the typed text for the next Update.
		if (e.keyCode==KeyCode.Return && getCommandInput)
		{
			getCommandInput = false;
			executeCommand = true;
		}
		else if (getCommandInput)
		{
			GUI.SetNextControlName("tf1");
			// The field is centred on the screen, holds at most 25 characters, and is refocused
			// each frame so keystrokes go to it.
			commandString = GUI.TextField(new Rect(Screen.width/2-100, Screen.height/2 , 200, 20), commandString, 25);
			GUI.FocusControl("tf1");
			
			if (selectCommandText)
			{
				// Runs once after opening and selects the placeholder through the focused
				// control's TextEditor.
				TextEditor textEditor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
				textEditor.SelectAll();
				selectCommandText = false;
			}
		}
	}
	
	/// <summary>
	/// Builds everything for a grid: scales, mesh, spheres, labels and lines. It only destroys the
	/// earlier mesh; spheres, labels and line objects from an earlier load are destroyed by
	/// ReleaseGridData.
	/// </summary>
	public override void LoadGridData(GridData grid)
	{
		if (grid == null)
			return;
		
		mCurrentGrid = grid;
		
		if (gridMesh != null)
		{
			selectList = new List<int>();
			DestroyImmediate(gridMesh);
		}
		
		Material mat = (Material)Resources.Load("mat", typeof(Material));
		
		// Spheres and labels are parented under the Data child of the Grid object.
		Transform t = GameObject.Find("Grid").transform.FindChild("Data");
		
		maxWidth = WidthConst;
		maxHeight = HeightConst;
		
		vx = mCurrentGrid.xStepArrayRaw.Length;
		vy = mCurrentGrid.zStepArrayRaw.Length;
		
		xStepArray = mCurrentGrid.xStepArrayRaw;
		zStepArray = mCurrentGrid.zStepArrayRaw;
		
		xStepConvertedArray = mCurrentGrid.xStepArrayHumanReadable;
		zStepConvertedArray = mCurrentGrid.zStepArrayHumanReadable;
		
		// Shares the grid's dataPointsRaw array, so every edit changes the grid data itself.
		heightValues = mCurrentGrid.dataPointsRaw;
		
		xLineRenderers = new LineRenderer[vx];
		zLineRenderers = new LineRenderer[vy];
		
		// A count mismatch leaves mCurrentGrid null, so Update and OnGUI do nothing until a valid
		// grid loads.
		if ((vx * vy) != heightValues.Length )
		{
			Debug.Log("The length of x and z step arrays does not match the number of points in the height values array.");
			mCurrentGrid = null;
			return;
		}
		pColours = new Color[vx * vy];
		
		hiVert = 0;
		loVert = 0;
		
		lastOver = -1;
		
		downCounter = 0.0f;
		
		dragSelect = false;
		collisionUpdated = true;
		
		selectList = new List<int>();
		
		TextMesh graphText = GameObject.Find ("Graph Text").GetComponent<TextMesh>();
		graphText.transform.position = new Vector3(0, 0, 55);
		graphText.transform.LookAt(new Vector3(0, -1, 55));
		
		lockedVertices = new bool[vx * vy];
		
		graphText.text = mCurrentGrid.gridName;
		
		xTextArray = new GameObject[vx];
		zTextArray = new GameObject[vy];
		xTextArray2 = new GameObject[vx];
		zTextArray2 = new GameObject[vy];
		
		selectionPoints = new GameObject[vx * vy];
		
		TextMesh textMesh;
		TextMesh textMesh2;
		
		// World units per raw step, so each axis spans maxWidth or maxHeight. The first and last
		// steps of each axis must differ.
		float xScale = maxWidth / (float)(xStepArray[vx-1]-xStepArray[0]);
		float yScale = maxHeight / (float)(zStepArray[vy-1]-zStepArray[0]);
		
		// Finds the smallest world gap between neighbouring steps on either axis. The axis with
		// fewer steps contributes minGap past its end, which never lowers the result.
		float minGap = MinGapConst;
		for (int i=1; i<Math.Max(vx, vy); i++)
		{
			float x = i<vx ? ((float)(xStepArray[i]-xStepArray[i-1])) * xScale : minGap;
			float y = i<vy ? ((float)(zStepArray[i]-zStepArray[i-1])) * yScale : minGap;
			if (x < minGap) minGap = x;
			if (y < minGap) minGap = y;
		}
		
		// Scales both axes so the smallest gap becomes MinGapConst. Example: a smallest gap of
		// half MinGapConst gives factor 2, doubling both scales and both extents.
		if (minGap<MinGapConst)
		{
			float factor = MinGapConst/minGap;
			xScale *= factor;
			yScale *= factor;
			maxWidth = WidthConst*factor;
			maxHeight = HeightConst*factor;
		}
		
		quads = new int[(vx-1) * (vy-1) * 4];
		triangles = new int[(vx-1) * (vy-1) * 2 * 3];
		
		int xC = 0;
		int zC = 1;
		
		// xC is the cell column and zC the cell row plus one. i - 1 + zC equals row*vx + column,
		// the bottom-left vertex. Example with vx 4: cell 3 is row 1, column 0, giving 3 - 1 + 2 =
		// 4.
		for (int i=0; i<quads.Length/4; i++)
		{
			quads[i*4] = i-1+zC;
			
			quads[i*4+1] = quads[i*4] + 1;
			quads[i*4+2] = quads[i*4] + vx;
			
			quads[i*4+3] = quads[i*4+2] + 1;
			
			// Every cell uses the same winding, so all faces point the same way.
			triangles[i*6] = quads[i*4];
			triangles[i*6+1] = quads[i*4+2];
			triangles[i*6+2] = quads[i*4+1];
			
			triangles[i*6+3] = quads[i*4+1];
			triangles[i*6+4] = quads[i*4+2];
			triangles[i*6+5] = quads[i*4+3];
			
			xC++;
			if (xC > vx-2)
			{
				xC = 0;
				zC++;
			}
		}
		
		
		Vector3[] newVertices = new Vector3[vx * vy];
		
		for (int j=0; j<vy; j++)
		{
			for (int i=0; i<vx; i++)
			{
				int ii = j*vx+i;
				
				float x = -maxWidth / 2;
				float z = -maxHeight / 2;

				// The first column and first row sit exactly on the left and bottom edges. The
				// others are offset by their distance from the first step.
				if (i!=0)
					x = -maxWidth / 2 + ((float)(xStepArray[i]-xStepArray[0]) * xScale);
				
				if (j!=0)
					z = -maxHeight / 2 + ((float)(zStepArray[j]-zStepArray[0]) * yScale);
				
				float y = ((float)(heightValues[ii] - mCurrentGrid.minDataPointValueRaw) / (float)(mCurrentGrid.maxDataPointValueRaw-mCurrentGrid.minDataPointValueRaw)) * 20.0f - 10.0f;
				
				newVertices[ii] = new Vector3(x, y, z);
				
				selectionPoints[ii] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				selectionPoints[ii].transform.parent = t;
				selectionPoints[ii].transform.position = newVertices[ii];
				selectionPoints[ii].transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
				
				// Each sphere records its own index, column and row, which the selection and drag
				// code read back.
				Drag d = selectionPoints[ii].AddComponent("Drag") as Drag;
				
				if (lockedVertices[ii])
					d.Lock(true);
				
				
				d.id = ii;
				d.x = i;
				d.y = j;
			}
		}
		
		// World positions of the grid's overall min and max steps, beyond the first and last
		// loaded steps. Example: steps 1000 to 5000 with maxHeight 80 give factor 0.02; a min of 0
		// puts the bottom at -40 - 20 = -60.
		float zValDist = (float)(zStepArray[zStepArray.Length-1]-zStepArray[0]);
		float zFactor = maxHeight / zValDist;
		float minZDiff = (float)(mCurrentGrid.minZStepRaw-zStepArray[0]);
		float maxZDiff = (float)(mCurrentGrid.maxZStepRaw-zStepArray[zStepArray.Length-1]);
		mGridAxisBottom = -(maxHeight * 0.5f) + (minZDiff * zFactor);
		mGridAxisTop = (maxHeight * 0.5f) + (maxZDiff * zFactor);
		
		float xValDist = (float)(xStepArray[xStepArray.Length-1]-xStepArray[0]);
		float xFactor = maxWidth / xValDist;
		float minXDiff = (float)(mCurrentGrid.minXStepRaw-xStepArray[0]);
		float maxXDiff = (float)(mCurrentGrid.maxXStepRaw-xStepArray[xStepArray.Length-1]);
		mGridAxisLeft = -(maxWidth * 0.5f) + (minXDiff * xFactor);
		mGridAxisRight = (maxWidth * 0.5f) + (maxXDiff * xFactor);
		
		Vector2[] uv = new Vector2[vx * vy];
		
		// uv is all zeros; the surface colour comes only from vertex colours.
		gridMesh = GetComponent<MeshFilter>().mesh;
		gridMesh.vertices = newVertices;
		gridMesh.triangles = triangles;
		gridMesh.uv = uv;
		gridMesh.RecalculateNormals();
		gridMesh.RecalculateBounds();
		
		// The collider takes the new mesh, so raycasts work straight after loading.
		mCollider.sharedMesh = null;
		mCollider.sharedMesh = gridMesh;
		collisionUpdated = true;
		
		// Each column gets a label 2 units in front of and behind the grid, plus a line through
		// its points. Each line is attached to the front label's object, so destroying the label
		// removes the line.
		float xPosRightOffset = (maxWidth / 2.0f) + 2.0f;
		for (int i=0; i<vx; i++)
		{
			xTextArray[i] = new GameObject();
			xTextArray[i].transform.parent = t;
			textMesh = xTextArray[i].AddComponent<TextMesh>();
			
			xTextArray2[i] = new GameObject();
			xTextArray2[i].transform.parent = t;
			textMesh2 = xTextArray2[i].AddComponent<TextMesh>();
			
			// The label shows the display value looked up by the raw step.
			string newText = xStepConvertedArray[xStepArray[i]].ToString();
			
			textMesh.text = newText;
			textMesh.transform.position = new Vector3(newVertices[i].x, 0, -xPosRightOffset);
			// Looking at a point straight below turns the label to face down the y axis, so it
			// lies flat on the grid plane.
			textMesh.transform.LookAt(new Vector3(newVertices[i].x, -1, -xPosRightOffset));
			textMesh.renderer.materials = templateText.renderer.materials;
			textMesh.font = templateText.font;
			textMesh.characterSize = 0.7f;
			textMesh.fontSize = 20;
			textMesh.anchor = TextAnchor.MiddleCenter;
			
			textMesh2.text = newText;
			textMesh2.transform.position = new Vector3(newVertices[i].x, 0, xPosRightOffset);
			textMesh2.transform.LookAt(new Vector3(newVertices[i].x, -1, xPosRightOffset));
			textMesh2.renderer.materials = templateText.renderer.materials;
			textMesh2.font = templateText.font;
			textMesh2.characterSize = 0.7f;
			textMesh2.fontSize = 20;
			textMesh2.anchor = TextAnchor.MiddleCenter;

			xLineRenderers[i] = xTextArray[i].AddComponent<LineRenderer>() ;
			xLineRenderers[i].material = mat;
			xLineRenderers[i].SetVertexCount(vy);
			xLineRenderers[i].SetWidth(0.3f, 0.3f);
			xLineRenderers[i].SetColors(Color.black, Color.black);
			
			for (int j=0; j<vy; j++)
			{
				Vector3 vert = selectionPoints[(j*vx)+i].transform.position;
				vert.y += 0.25f;
				xLineRenderers[i].SetPosition(j, vert);
			}
		}
		
		float zPosRightOffset = (maxHeight / 2.0f) + 2.0f;
		for (int i=0; i<vy; i++)
		{
			zTextArray[i] = new GameObject();
			zTextArray[i].transform.parent = t;
			textMesh = zTextArray[i].AddComponent<TextMesh>();
			
			zTextArray2[i] = new GameObject();
			zTextArray2[i].transform.parent = t;
			textMesh2 = zTextArray2[i].AddComponent<TextMesh>();
			
			// Last point of row i. Only its z is read, and every point in a row shares that z.
			int index = ((i+1) * vx) - 1;
			textMesh.text = zStepConvertedArray[zStepArray[i]].ToString("0");
			textMesh.transform.position = new Vector3(-zPosRightOffset, 0, newVertices[index].z);
			textMesh.transform.LookAt(new Vector3(-zPosRightOffset, -1, newVertices[index].z));
			textMesh.renderer.materials = templateText.renderer.materials;
			textMesh.font = templateText.font;
			textMesh.characterSize = 0.7f;
			textMesh.fontSize = 20;
			textMesh.anchor = TextAnchor.MiddleRight;
			
			textMesh2.text = zStepConvertedArray[zStepArray[i]].ToString("0");
			textMesh2.transform.position = new Vector3(zPosRightOffset, 0, newVertices[index].z);
			textMesh2.transform.LookAt(new Vector3(zPosRightOffset, -1, newVertices[index].z));
			textMesh2.renderer.materials = templateText.renderer.materials;
			textMesh2.font = templateText.font;
			textMesh2.characterSize = 0.7f;
			textMesh2.fontSize = 20;
			textMesh2.anchor = TextAnchor.MiddleLeft;
			
			zLineRenderers[i] = zTextArray[i].AddComponent<LineRenderer>();
			zLineRenderers[i].material = mat;
			zLineRenderers[i].SetVertexCount(vx);
			zLineRenderers[i].SetWidth(0.3f, 0.3f);
			zLineRenderers[i].SetColors(Color.black, Color.black);
			
			for (int j=0; j<vx; j++)
			{
				Vector3 vert = selectionPoints[(i*vx)+j].transform.position;
				vert.y += 0.25f;
				zLineRenderers[i].SetPosition(j, vert);
			}
		}
		
		
		// Axis titles are centred on each edge's corner heights, 8 units beyond the step labels.
		// The grid name sits 14 units beyond.
		float height = ((newVertices[(vy-1) * vx].y + newVertices[0].y) * 0.5f);
		textMesh = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
		textMesh.text = mCurrentGrid.zStepLabel;
		textMesh.transform.position = new Vector3(-xPosRightOffset - 8, height, 0);
		
		height = ((newVertices[vx-1].y + newVertices[0].y) * 0.5f);
		textMesh = GameObject.Find("XLabelText").GetComponent<TextMesh>();
		textMesh.text = mCurrentGrid.xStepLabel;
		textMesh.transform.position = new Vector3(0, height, -zPosRightOffset - 8);
		textMesh.transform.LookAt(new Vector3(0, height - 1, -zPosRightOffset - 8));
		
		height = ((newVertices[vx-1].y + newVertices[(vx*vy)-1].y) * 0.5f);
		textMesh = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
		textMesh.text = mCurrentGrid.zStepLabel;
		textMesh.transform.position = new Vector3(xPosRightOffset + 8, height, 0);
		
		height = ((newVertices[(vy-1) * vx].y + newVertices[(vx*vy)-1].y) * 0.5f);
		textMesh = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
		textMesh.text = mCurrentGrid.xStepLabel;
		textMesh.transform.position = new Vector3(0, height, zPosRightOffset + 8);
		
		textMesh = GameObject.Find("Graph Text").GetComponent<TextMesh>();
		textMesh.transform.position = new Vector3(0, height, zPosRightOffset + 14);
		
		// Links each edge point to the step label on its edge; corner points get one label for
		// each axis. The x and z tags match those HandleDragX and HandleDragZ pass to
		// UpdateTextMesh.
		for (int i=0; i<selectionPoints.Length; i++)
		{
			Drag d = selectionPoints[i].GetComponent("Drag") as Drag;
			
			if (d.x == 0)
			{
				textMesh = zTextArray[d.y].GetComponent<TextMesh>();
				d.setTextMesh(textMesh, "x");
			}
			else if (d.x == vx-1)
			{
				textMesh = zTextArray2[d.y].GetComponent<TextMesh>();
				d.setTextMesh(textMesh, "x");
			}
			
			if (d.y == 0)
			{
				textMesh = xTextArray[d.x].GetComponent<TextMesh>();
				d.setTextMesh(textMesh, "z");
			}
			else if (d.y == vy-1)
			{
				textMesh = xTextArray2[d.x].GetComponent<TextMesh>();
				d.setTextMesh(textMesh, "z");
			}
			
			d.UpdateTextMesh(string.Empty);
		}
		
		oldMouse = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		
		CalculateMinMax();
		ColourGrid();
	}
	
	/// <summary>
	/// Leaves manipulation mode first so the handles are destroyed. It then removes labels with
	/// their lines, spheres, mesh and marker, and blanks the shared title texts.
	/// </summary>
	public override void ReleaseGridData()
	{
		if (mCurrentGrid == null)
			return;
		
		if (GridFlags.gridManipMode)
		{
			SetGridManipMode(false);
		}
		
		for (int i=0; i<xTextArray.Length; i++)
		{
			Destroy(xTextArray[i]);
			Destroy(xTextArray2[i]);
		}
		
		xTextArray = null;
		xTextArray2 = null;
		
		for (int i=0; i<zTextArray.Length; i++)
		{
			Destroy(zTextArray[i]);
			Destroy(zTextArray2[i]);
		}
		
		zTextArray = null;
		zTextArray2 = null;
		
		for (int i=0; i<selectionPoints.Length; i++)
		{
			Destroy(selectionPoints[i]);
		}
		
		selectionPoints = null;
		
		TextMesh tm;
		tm = GameObject.Find("Graph Text").GetComponent<TextMesh>();
		tm.text = string.Empty;
		
		tm = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
		tm.text = string.Empty;
		
		tm = GameObject.Find("XLabelText").GetComponent<TextMesh>();
		tm.text = string.Empty;
		
		tm = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
		tm.text = string.Empty;
		
		tm = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
		tm.text = string.Empty;
		
		GameObject.Destroy(gridMesh);
		
		selectList.Clear();
		
		GameObject.Destroy(lerpPoint);
		lerpPoint = null;
		
		firstPoints = null;
		lastPoints = null;
		
		mCurrentGrid = null;
	}
	
	/// <summary>
	/// Turning the mode on creates a handle 5 units before the first point of each column and 5
	/// units left of the first point of each row. Turning it off destroys them, and both directions
	/// clear the selection.
	/// </summary>
	public override void SetGridManipMode(bool isOn)
	{
		GridFlags.gridManipMode = isOn;
			
		if (GridFlags.gridManipMode)
		{
			if (lastOver > -1)
			{
				SelectArray(new int[1] {lastOver}, "clear");
			}
			
			Vector3[] vertices = gridMesh.vertices;
			
			gridHandlesX = new GameObject[vx];
			for (int i=0; i<gridHandlesX.Length; i++)
			{
				gridHandlesX[i] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				gridHandlesX[i].transform.position = new Vector3(vertices[i].x, vertices[i].y, vertices[i].z - 5.0f);
				gridHandlesX[i].transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
				
				// step tells the drag component which column its handle moves.
				DragAxisX d = gridHandlesX[i].AddComponent("DragAxisX") as DragAxisX;
				d.step = i;
			}
			
			gridHandlesZ = new GameObject[vy];
			for (int i=0; i<gridHandlesZ.Length; i++)
			{
				gridHandlesZ[i] = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				gridHandlesZ[i].transform.position = new Vector3(vertices[vx*i].x - 5.0f, vertices[vx*i].y, vertices[vx*i].z);
				gridHandlesZ[i].transform.localScale -= new Vector3(0.2f, 0.2f, 0.2f);
				
				DragAxisZ d = gridHandlesZ[i].AddComponent("DragAxisZ") as DragAxisZ;
				d.step = i;
			}
			
			DeselectAll();
			dragSelect = false;
		}
		else
		{
			for (int i=0; i<gridHandlesX.Length; i++)
			{
				Destroy(gridHandlesX[i]);
			}
			
			gridHandlesX = null;
			
			for (int i=0; i<gridHandlesZ.Length; i++)
			{
				Destroy(gridHandlesZ[i]);
			}
			
			gridHandlesZ = null;
			
			DeselectAll();
			firstPoints = null;
			lastPoints = null;
		}
	}
	
	/// <summary>
	/// SetVertexColour fills pColours for each vertex, and the whole array is assigned once.
	/// pColours must stay the same length as the vertex array.
	/// </summary>
	private void ColourGrid()
	{
		Vector3[] vertices = gridMesh.vertices;
		
		for (int i=0; i<vertices.Length; i++)
		{
			SetVertexColour(i);
		}
		
		gridMesh.colors = pColours;
	}
	
	private void ColourSelected()
	{
		for (int i=0; i<selectList.Count; i++)
		{
			SetVertexColour(selectList[i]);
		}
		
		gridMesh.colors = pColours;
	}
	
	/// <summary>
	/// Selects the whole column. Example with vx 4 and vy 3: step 1 gives corners 1 and 9, so
	/// points 1, 5 and 9.
	/// </summary>
	public override void HandleAxisX(int xStep, bool isSelected)
	{
		if (isSelected)
		{
			DeselectAll();
			
			firstPoints = new int[1] { xStep };
			lastPoints = new int[1] { xStep + (vx * (vy-1)) };
		
			ApplySelection(SortHoverArea());
		}
	}
	
	/// <summary>
	/// Selects the whole row, from its first index zStep*vx to its last index zStep*vx + vx - 1.
	/// </summary>
	public override void HandleAxisZ(int zStep, bool isSelected)
	{
		if (isSelected)
		{
			DeselectAll();
			
			firstPoints = new int[1] { zStep * vx };
			lastPoints = new int[1] { (zStep * vx) + vx - 1 };
		
			ApplySelection(SortHoverArea());
		}
	}
	
	/// <summary>
	/// Moves a whole column to its handle's x, keeping the order of steps. It then recomputes that
	/// raw step and relabels it.
	/// </summary>
	public override void HandleDragX(int step)
	{
		DragAxisX dragX = gridHandlesX[step].GetComponent("DragAxisX") as DragAxisX;
		Vector3[] vertices = gridMesh.vertices;
		
		Vector3 pos = dragX.transform.position;
		
		// Limit support for unified axes
		if (step==vx-1)
		{
			// Don't go beyond max X
			if (dragX.transform.position.x > mGridAxisRight)
				pos.x = mGridAxisRight;
		}
		else
		{
			// Only allow xStep increase, no reorder
			if (dragX.transform.position.x > vertices[step+1].x - MinGapConst)
				pos.x = vertices[step+1].x - MinGapConst;
		}
		
		if (step==0)
		{
			// Don't go beyond min X.
			if (dragX.transform.position.x < mGridAxisLeft)
				pos.x = mGridAxisLeft;
		}
		else
		{
			// Only allow xStep decrease, no reorder
			if (dragX.transform.position.x < vertices[step-1].x + MinGapConst)
				pos.x = vertices[step-1].x + MinGapConst;
		}
		
		// Update drag position
		dragX.transform.position = pos;
		
		// Moving the first or last column re-centres the x titles and grid name between the two
		// outer columns. It also moves the z title on that side to 8 units outside it.
		if (step == 0)
		{
			TextMesh zMesh = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
			Vector3 zPos = zMesh.transform.position;
			zPos.x = pos.x - 8.0f;
			zMesh.transform.position = zPos;
			
			float midX = ((vertices[vx-1].x + pos.x) * 0.5f);
			TextMesh xMesh = GameObject.Find("XLabelText").GetComponent<TextMesh>();
			Vector3 xPos = xMesh.transform.position;
			xPos.x = midX;
			xMesh.transform.position = xPos;
			
			TextMesh x2Mesh = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
			Vector3 xPos2 = x2Mesh.transform.position;
			xPos2.x = midX;
			x2Mesh.transform.position = xPos2;
			
			TextMesh gMesh = GameObject.Find("Graph Text").GetComponent<TextMesh>();
			Vector3 gPos = gMesh.transform.position;
			gPos.x = midX;
			gMesh.transform.position = gPos;
		}
		else if (step == vx-1)
		{
			TextMesh zMesh = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
			Vector3 zPos = zMesh.transform.position;
			zPos.x = pos.x + 8.0f;
			zMesh.transform.position = zPos;
			
			float midX = ((pos.x + vertices[0].x) * 0.5f);
			TextMesh xMesh = GameObject.Find("XLabelText").GetComponent<TextMesh>();
			Vector3 xPos = xMesh.transform.position;
			xPos.x = midX;
			xMesh.transform.position = xPos;
			
			TextMesh x2Mesh = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
			Vector3 xPos2 = x2Mesh.transform.position;
			xPos2.x = midX;
			x2Mesh.transform.position = xPos2;
			
			TextMesh gMesh = GameObject.Find("Graph Text").GetComponent<TextMesh>();
			Vector3 gPos = gMesh.transform.position;
			gPos.x = midX;
			gMesh.transform.position = gPos;
		}
		
		// Fraction of the way from the left to the right axis limit. It is mapped onto the raw
		// range below.
		float xT = (dragX.transform.position.x - mGridAxisLeft) / (mGridAxisRight - mGridAxisLeft);
		
		for (int i=0; i<vy; i++)
		{
			Drag drag = selectionPoints[step + (vx*i)].GetComponent<Drag>();
			
			pos = drag.transform.position;
			pos.x = dragX.transform.position.x;
			
			vertices[step + (vx*i)] = pos;
			drag.transform.position = pos;
			
			pos.y += 0.25f;
			xLineRenderers[step].SetPosition(i, pos);
			zLineRenderers[i].SetPosition(step, pos);
			
			drag.UpdateTextMesh("x");
		}
		
		gridMesh.vertices = vertices;
		gridMesh.RecalculateNormals();
		gridMesh.RecalculateBounds();
		
		// Truncated to an integer raw step. Example: min 0, max 6000 and fraction 0.5 give 3000.
		// The label lookup then needs entries for every raw step in that range.
		xStepArray[step] = mCurrentGrid.minXStepRaw + (int)((float)(mCurrentGrid.maxXStepRaw - mCurrentGrid.minXStepRaw) * xT);
		
		TextMesh textMesh = xTextArray[step].GetComponent("TextMesh") as TextMesh;
		textMesh.text = xStepConvertedArray[xStepArray[step]].ToString("0.#");
		
		textMesh = xTextArray2[step].GetComponent("TextMesh") as TextMesh;
		textMesh.text = xStepConvertedArray[xStepArray[step]].ToString("0.#");
	}
	
	/// <summary>
	/// The z counterpart of HandleDragX. It moves a whole row to its handle's z, keeps the order,
	/// and rewrites that raw z step.
	/// </summary>
	public override void HandleDragZ(int step)
	{
		DragAxisZ dragZ = gridHandlesZ[step].GetComponent<DragAxisZ>();
		Vector3[] vertices = gridMesh.vertices;
		
		Vector3 pos = dragZ.transform.position;
		
		// Limit support for unified axes
		if (step==vy-1)
		{
			// Don't go beyond max Z
			if (dragZ.transform.position.z > mGridAxisTop)
				pos.z = mGridAxisTop;
		}
		else
		{
			// Only allow zStep increase, no reorder
			if (dragZ.transform.position.z > vertices[(step+1)*vx].z - MinGapConst)
				pos.z = vertices[(step+1)*vx].z - MinGapConst;
		}
		
		if (step==0)
		{
			// Don't go beyond min Z
			if (dragZ.transform.position.z < mGridAxisBottom)
				pos.z = mGridAxisBottom;
		}
		else
		{
			// Only allow zStep decrease, no reorder
			if (dragZ.transform.position.z < vertices[(step-1)*vx].z + MinGapConst)
				pos.z = vertices[(step-1)*vx].z + MinGapConst;
		}
		
		// Update drag position
		dragZ.transform.position = pos;
		
		// The last vertex belongs to the last row, so midZ centres the z titles between the outer
		// rows.
		if (step == 0)
		{
			TextMesh tm = GameObject.Find("XLabelText").GetComponent<TextMesh>();
			Vector3 tpos = tm.transform.position;
			tpos.z = pos.z - 8.0f;
			tm.transform.position = tpos;
			
			float midZ = ((vertices[vertices.Length-1].z + pos.z) * 0.5f);
			tm = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
			tpos = tm.transform.position;
			tpos.z = midZ;
			tm.transform.position = tpos;
			
			TextMesh tm3 = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
			Vector3 tpos3 = tm3.transform.position;
			tpos3.z = midZ;
			tm3.transform.position = tpos3;
		}
		else if (step == vy-1)
		{
			TextMesh tm = GameObject.Find("XLabelText2").GetComponent<TextMesh>();
			Vector3 tpos = tm.transform.position;
			tpos.z = pos.z + 8.0f;
			tm.transform.position = tpos;
			
			TextMesh tm2 = GameObject.Find("Graph Text").GetComponent<TextMesh>();
			Vector3 tpos2 = tm2.transform.position;
			tpos2.z = pos.z + 14.0f;
			tm2.transform.position = tpos2;
			
			float midZ = ((pos.z + vertices[0].z) * 0.5f);
			tm = GameObject.Find("ZLabelText").GetComponent<TextMesh>();
			tpos = tm.transform.position;
			tpos.z = midZ;
			tm.transform.position = tpos;
			
			TextMesh tm3 = GameObject.Find("ZLabelText2").GetComponent<TextMesh>();
			Vector3 tpos3 = tm3.transform.position;
			tpos3.z = midZ;
			tm3.transform.position = tpos3;
		}
		
		float zT = (dragZ.transform.position.z - mGridAxisBottom) / (mGridAxisTop - mGridAxisBottom);
		
		for (int i=0; i<vx; i++)
		{
			Drag drag = selectionPoints[(step * vx) + i].GetComponent<Drag>();
			
			pos = drag.transform.position;
			pos.z = dragZ.transform.position.z;
			
			vertices[(step * vx) + i] = pos;
			drag.transform.position = pos;
			
			pos.y += 0.25f;
			zLineRenderers[step].SetPosition(i, pos);
			xLineRenderers[i].SetPosition(step, pos);
			
			drag.UpdateTextMesh("z");
		}
		
		gridMesh.vertices = vertices;
		gridMesh.RecalculateNormals();
		gridMesh.RecalculateBounds();
		
		// Written into the grid's own z array, which zStepArray shares.
		zStepArray[step] = mCurrentGrid.minZStepRaw + (int)((float)(mCurrentGrid.maxZStepRaw - mCurrentGrid.minZStepRaw) * zT);
		
		TextMesh textMesh = zTextArray[step].GetComponent("TextMesh") as TextMesh;
		textMesh.text = zStepConvertedArray[zStepArray[step]].ToString("0.#");
		
		textMesh = zTextArray2[step].GetComponent("TextMesh") as TextMesh;
		textMesh.text = zStepConvertedArray[zStepArray[step]].ToString("0.#");
	}
	
	/// <summary>
	/// "clear" restores the normal colour, "over" sets the hover colour, and any other string does
	/// nothing.
	/// </summary>
	private void SelectArray(int[] selection, string type)
	{
		for (int i = 0; i < selection.Length; i++)
		{
			Drag drag = selectionPoints[selection[i]].GetComponent<Drag>();
			
			if (type == "clear")
				drag.MouseOutColour();
			else if (type == "over")
				drag.MouseOverColour();
		}
	}
	
	/// <summary>
	/// Takes the bounding rectangle, in columns and rows, of every corner in firstPoints and
	/// lastPoints. It returns its indices row by row in ascending order. Example with vx 4: corners
	/// 5 and 10 give 5, 6, 9, 10.
	/// </summary>
	private int[] SortHoverArea()
	{
		// firstPoints must hold at least one index.
		Drag drag = selectionPoints[firstPoints[0]].GetComponent<Drag>();
		
		int xMin = drag.x;
		int zMin = drag.y;
		
		int xMax = drag.x;
		int zMax = drag.y;
		
		for (int i = 1; i < firstPoints.Length; i++)
		{
			drag = selectionPoints[firstPoints[i]].GetComponent<Drag>();
			
			if (drag.x < xMin)
				xMin = drag.x;
			else if (drag.x > xMax)
				xMax = drag.x;
				
			if (drag.y < zMin)
				zMin = drag.y;
			else if (drag.y > zMax)
				zMax = drag.y;
		}
		
		for (int i = 0; i < lastPoints.Length; i++)
		{
			drag = selectionPoints[lastPoints[i]].GetComponent<Drag>();
			
			if (drag.x < xMin)
				xMin = drag.x;
			else if (drag.x > xMax)
				xMax = drag.x;
				
			if (drag.y < zMin)
				zMin = drag.y;
			else if (drag.y > zMax)
				zMax = drag.y;
		}
		
		int[] selection = new int[ (xMax-xMin+1) * (zMax-zMin+1)];
		
		int xLoop = xMin;
		int zLoop = zMin;
		int index = 0;
		
		while (zLoop < zMax+1)
		{
			while (xLoop < xMax+1)
			{
				selection[index] = (zLoop * vx) + xLoop;
				xLoop++;
				index++;
			}
			zLoop++;
			xLoop = xMin;
		}
		
		return selection;
	}
	
	/// <summary>
	/// Bound to the L and U keys. Update skips locked points, and locking also clears the
	/// selection.
	/// </summary>
	private void LockSelected(bool isLocked)
	{
		if (selectList.Count == 0)
			return;
		
		for (int i=0; i<selectList.Count; i++)
		{
			Drag drag = selectionPoints[selectList[i]].GetComponent("Drag") as Drag;
			drag.Lock(isLocked);
			lockedVertices[selectList[i]] = isLocked;
		}
		
		if (isLocked)
			DeselectAll();
	}
	
	/// <summary>
	/// Without Shift the rectangle replaces the selection. With Shift it is removed if every point
	/// in it is already selected, and added otherwise. Both lists are ascending, so k only moves
	/// forward, merging in one pass.
	/// </summary>
	private void ApplySelection(int[] selection)
	{
		Drag drag;
		
		int j = 0;
		int k = 0;
		
		bool allSelected = true;
		
		if (!Input.GetKey(KeyCode.LeftShift))
		{
			allSelected = false;
			DeselectAll();
		}
		else
		{
			// A rectangle larger than the current selection cannot be fully selected.
			if (selection.Length > selectList.Count)
				allSelected = false;
			for (j = 0; j < selection.Length && allSelected != false; j++)
			{
				allSelected = selectionPoints[selection[j]].GetComponent<Drag>().selected;
			}
		}
		
		if (allSelected)
		{
			for (j = 0; j < selection.Length; j++)
			{
				// After RemoveAt the next entry shifts into position k, so the search resumes from
				// there.
				for (; selection[j] != selectList[k]; k++) ;
				
				selectList.RemoveAt(k);
				
				drag = selectionPoints[selection[j]].GetComponent<Drag>(); 
				drag.Deselect();
			}
		}
		else
		{
			for (j = 0; j < selection.Length; j++)
			{
				drag = selectionPoints[selection[j]].GetComponent<Drag>(); 
				
				// Example: selectList [2, 7] and rectangle [3, 4]. k stops at 7, 3 is inserted
				// before it, then 4 is inserted before 7, giving [2, 3, 4, 7].
				for (; k < selectList.Count && selection[j] > selectList[k]; k++) ;
				
				if (k < selectList.Count)
				{
					drag.Select(lockedVertices[selection[j]]);
					if (selection[j] != selectList[k])
						selectList.Insert(k, selection[j]);
				}
				else
				{
					selectList.Add(selection[j]);
					drag.Select(lockedVertices[selection[j]]);
				}
			}
		}
		
		CalculateMinMax();
	}

	private void DeselectPoint(int id)
	{
		bool selected = false;
		
		for (int i = 0; i < selectList.Count && !selected; i++)
		{
			if (selectList[i] == id)
			{
				selected = true;
				selectList.RemoveAt(i);
			}
		}
		
		CalculateMinMax();
	}
	
	/// <summary>
	/// Inserts the id before the first larger entry, keeping selectList ascending.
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
		
		selectList.Insert(i, id);
		
		CalculateMinMax();
	}
	
	/// <summary>
	/// Locked points get their locked look back rather than the plain one.
	/// </summary>
	private void DeselectAll()
	{
		hiVert = -1;
		loVert = -1;
		
		while (selectList.Count > 0)
		{
			Drag d = selectionPoints[selectList[0]].GetComponent<Drag>();
			if (lockedVertices[selectList[0]])
				d.Lock(true);
			else
				d.Deselect();
			selectList.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Finds the step segment holding each live value, and the fraction across it. Example: steps
	/// 0, 1000, 2000, 3000 with x 1500 give segment 2 and fraction 0.5.
	/// </summary>
	private bool LerpValues(float x, float z)
	{
		// Values below the first step are raised to it. Values above the last step stay in the
		// last segment with a fraction above 1.
		if (x < xStepArray[0])
			x = xStepArray[0];
		if (z < zStepArray[0])
			z = zStepArray[0];
		
		int xInterpolant = 1;
		while (xInterpolant < xStepArray.Length-1)
		{
			if (x <= xStepArray[xInterpolant])
				break;
			else if (xInterpolant < xStepArray.Length-1)
				xInterpolant++;
		}
		
		int zInterpolant = 1;
		while (zInterpolant < zStepArray.Length-1)
		{
			if (z <= zStepArray[zInterpolant])
				break;
			else if (zInterpolant < zStepArray.Length-1)
				zInterpolant++;
		}
		
		float xT = (x - xStepArray[xInterpolant-1]) / (xStepArray[xInterpolant] - xStepArray[xInterpolant-1]);
		float zT = (z - zStepArray[zInterpolant-1]) / ( zStepArray[zInterpolant] - zStepArray[zInterpolant-1]);
		
		LerpGridHeight(xT, zT, xInterpolant, zInterpolant);

		return true;
	}
	
	/// <summary>
	/// Places the marker at the interpolated x/z on the plane y = 0. In auto-select mode it also
	/// selects the nearest point alone.
	/// </summary>
	private void LerpGridHeight(float xT, float zT, int xStep, int zStep)
	{
		Vector3[] vertices = gridMesh.vertices;

		int centeringPoint = xStep + (zStep * vx);
		
		if (lerpPoint == null)
		{
			lerpPoint = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
			// Removing the collider means the mouse raycasts never hit the marker.
			Destroy(lerpPoint.GetComponent(typeof(CapsuleCollider)));
			lerpPoint.renderer.material.color = Color.red;
			lerpPoint.transform.localScale -= new Vector3(0.5f, 15, 0.5f);
		}
		
		float lerpX = vertices[centeringPoint-1].x + (xT * (vertices[centeringPoint].x - vertices[centeringPoint-1].x));
		// Uses the column before xStep in the row below. Every point of a row shares one z, so
		// this spans the z gap between the two rows.
		float lerpZ = vertices[centeringPoint-vx-1].z + (zT * (vertices[centeringPoint].z - vertices[centeringPoint-vx-1].z));
		
		lerpPoint.transform.position = new Vector3(lerpX, 0, lerpZ);
		
		if (GridFlags.autoSelectMode)
		{
			int chosenPoint = GetNearestPoint(lerpPoint.transform.position);
			if (chosenPoint != -1)
			{
				// The selection is rebuilt only when the chosen point is not already first in it,
				// so a steady marker causes no per-frame reselect.
				if (selectList.Count <= 0 || selectList[0] != chosenPoint)
				{
					DeselectAll();
					ApplySelection(new int[1] {chosenPoint});
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only with Shift and the right mouse button. The marker goes to the mouse hit on the
	/// grid, using row 0 x positions and column 0 z positions to find the segment.
	/// </summary>
	private void RayCastLerp()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		Vector3[] vertices = gridMesh.vertices;
		
		int xInterpolant = 1;
		int zInterpolant = 1;
		
		if (Physics.Raycast(ray, out hit))
		{
			while (xInterpolant < vx-1)
			{
				if (hit.point.x <= vertices[xInterpolant].x)
					break;
				else if (xInterpolant < vx-1)
					xInterpolant++;
			}
			
			while (zInterpolant < vy-1)
			{
				if (hit.point.z <= vertices[zInterpolant*vx].z)
					break;
				else if (zInterpolant < vy-1)
					zInterpolant++;
			}
			
			float xT = (hit.point.x - vertices[xInterpolant-1].x) / (vertices[xInterpolant].x - vertices[xInterpolant-1].x);
			float zT = (hit.point.z - vertices[xInterpolant + ((zInterpolant-1)*vx)].z) / (vertices[xInterpolant + (zInterpolant*vx)].z - vertices[xInterpolant + ((zInterpolant-1)*vx)].z);
			
			LerpGridHeight(xT, zT, xInterpolant, zInterpolant);
		}
	}
	
	/// <summary>
	/// Finds the cell holding the point in x and z, then returns the nearest of its four corners by
	/// squared xz distance. A point outside every cell, including exactly on the far edges, gives
	/// -1.
	/// </summary>
	private int GetNearestPoint(Vector3 gridPoint)
	{
		bool quadAssigned = false;
		
		int hitX = 0;
		int hitZ = 0;
	
		Vector3[] vertices = gridMesh.vertices;
		
		hitX = 0;
		while (!quadAssigned && hitX < vx-1)
		{
			if (gridPoint.x >= vertices[hitX].x )
			{
				if (gridPoint.x < vertices[(hitX+1)].x)
				{
					quadAssigned = true;
					// Decrementing here cancels the increment below, so hitX stays on the found
					// column.
					hitX--;
				}
			}
			hitX++;
		}
		
		if (quadAssigned)
		{
			quadAssigned = false;
			hitZ = 0;
			while (!quadAssigned && hitZ < vy-1)
			{
				if (gridPoint.z >= vertices[hitZ * vx].z )
				{
					if (gridPoint.z < vertices[(hitZ+1) * vx].z)
					{
						quadAssigned = true;
						hitZ--;
					}
				}
				hitZ++;
			}
		}
		
		if (!quadAssigned)
		{
			return -1;
		}
		else
		{	
			float lowest = 10000;
			int gridChoice = 0;
			
			// Cells are counted row by row with vx-1 per row. Example with vx 4: column 1, row 1
			// gives offset 16, corners 5, 6, 9, 10.
			int quadID = ((hitX + (hitZ*(vx-1))) * 4);
			
			for (int i=quadID; i<quadID+4; i++)
			{
				float mag = Mathf.Pow((gridPoint.z - vertices[quads[i]].z), 2) + Mathf.Pow ((gridPoint.x - vertices[quads[i]].x), 2);
				if (mag < lowest)
				{
					lowest = mag;
					gridChoice = i;
				}
			}
			
			return quads[gridChoice];
		}
	}
	
	/// <summary>
	/// Returns the nearest grid point under the mouse, or -1 when the ray hits nothing or lands
	/// outside every cell.
	/// </summary>
	private int RayCastNearestPoint()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		if (Physics.Raycast(ray, out hit))
		{
			return GetNearestPoint(hit.point);
		}
		
		return -1;
	}
	
	/// <summary>
	/// Same cell search as GetNearestPoint, from the mouse ray. It returns the cell's offset into
	/// quads, or -1.
	/// </summary>
	private int RayCastQuad()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
		bool quadAssigned = false;
		
		int hitX = 0;
		int hitZ = 0;
		
		if (Physics.Raycast(ray, out hit))
		{
			hitX = 0;
			while (!quadAssigned && hitX < vx-1)
			{
				if (hit.point.x >= gridMesh.vertices[hitX].x )
				{
					if (hit.point.x < gridMesh.vertices[(hitX+1)].x)
					{
						quadAssigned = true;
						hitX--;
					}
				}
				hitX++;
			}
			
			if (quadAssigned)
			{
				quadAssigned = false;
				hitZ = 0;
				while (!quadAssigned && hitZ < vy-1)
				{
					if (hit.point.z >= gridMesh.vertices[hitZ * vx].z )
					{
						if (hit.point.z < gridMesh.vertices[(hitZ+1) * vx].z)
						{
							quadAssigned = true;
							hitZ--;
						}
					}
					hitZ++;
				}
			}
		}
		
		if (quadAssigned)
			return ((hitX + (hitZ*(vx-1))) * 4);
		else
			return -1;
	}
	
	/// <summary>
	/// Removes the marker if one exists, so the next LerpGridHeight creates it again, and always
	/// returns false.
	/// </summary>
	private bool LerpFail()
	{
		if (lerpPoint != null)
		{
			Destroy (lerpPoint);
			lerpPoint = null;
		}
		
		return false;
	}
}
