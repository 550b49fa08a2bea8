/*
 * Draggable window for viewing and editing ECU setting values. It shares its arrays with
 * VelrotroConfigDataHandler, so changes made here land in the handler's pStats and set
 * GridFlags.gridDataChanged. Boolean settings change at once through a checkbox. Numeric ones are
 * typed into a per-row text buffer and stored, clamped to the variable's range, only when Set is
 * pressed. GetName, GetValue and GetNumStats expose the rows, for example to XMLHelper.SaveXML.
 */
using UnityEngine;

public class OptionsMenu : DragMenu
{
	private Vector2 scrollPosition;
	private Rect mBackgroundRect;
	
	public ushort[] pStats;
	
	/// <summary>
	/// Typed text for each row, kept between frames so an edit survives until Set is pressed.
	/// </summary>
	public string[] pInputStats;

    public ECUVariableInfo[] pECUvars;
	
	// Use this for initialization
	void Start () 
	{
		mX = 100;
		mY = 100;
		
		scrollPosition = new Vector2(0,0);
		
		mMenuRect = new Rect(mX, mY, 400, 20);
		mBackgroundRect = new Rect(mX, mY, 400, 300);

        // These are array references, not copies, so writing pStats[i] changes the handler's
        // array.
        pECUvars = VelrotroConfigDataHandler.pECUvars;
        pStats = VelrotroConfigDataHandler.pStats;
		// Create the InputStats box.
		pInputStats = new string[pStats.Length];
		for(int i = 0; i < pStats.Length; i++)
		{
			pInputStats[i] = pStats[i].ToString();
		}		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnGUI()
	{
		GUI.depth = 60;
		
		Drag();
		
		mBackgroundRect.x = mX;
		mBackgroundRect.y = mY;	
        GUILayout.BeginArea(mBackgroundRect, "ECU Settings", GUI.skin.window);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(385), GUILayout.Height(250));
		
		if (pStats != null)
		{
			// Rows run over pECUvars, so pStats needs at least as many entries.
			for(int i = 0; i < pECUvars.Length; i++)
			{			
                GUILayout.BeginHorizontal();

                if (pECUvars[i].variableIsBool)
                {
                    GUILayout.Label(pECUvars[i].name, GUILayout.Width(120));

                    ushort currentValue = pStats[i];
                    // Boolean values are inverted: 0 shows as checked and any other value as
                    // unchecked. The box writes back 0 or 1.
                    pStats[i] = GUILayout.Toggle((pStats[i] == 0) ? true : false, string.Empty) ? (ushort)0 : (ushort)1;
                    if (pStats[i] != currentValue)
                    {
                        GridFlags.gridDataChanged = true;
                    }
                }
                else
                {
                    string unitStr = (pECUvars[i].variableUnit != string.Empty) ? (" (" + pECUvars[i].variableUnit + ")") : string.Empty;

                    GUILayout.Label(pECUvars[i].name + unitStr, GUILayout.Width(120));

                    string currentValue = GUILayout.TextField(pInputStats[i].ToString(), GUILayout.Width(100));
                    
                    if (currentValue != pInputStats[i].ToString())
                    {
                        pInputStats[i] = currentValue;
                    }
                    GUILayout.Label(pStats[i].ToString());
                    ushort trimmedValue;
                    if (GUILayout.Button("Set", GUILayout.Width(40)))
                    {
                        // Text that is not a whole number from 0 to 65535 is ignored. Otherwise
                        // the value is clamped, so with maxValue 4000, typing 5000 stores 4000.
                        if (ushort.TryParse(pInputStats[i], out trimmedValue))
                        {
                            if (trimmedValue > pECUvars[i].maxValue)
                            {
                                trimmedValue = pECUvars[i].maxValue;
                            }
                            else if (trimmedValue < pECUvars[i].minValue)
                            {
                                trimmedValue = pECUvars[i].minValue;
                            }

                            pStats[i] = trimmedValue;
                            GridFlags.gridDataChanged = true;
                        }
                    }
                }
				GUILayout.EndHorizontal();
			}
		}
		
		GUILayout.EndScrollView();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("X", GUILayout.Width(30)))
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
		
	}

    /// <summary>
    /// Call this after the handler replaces its arrays. It relinks them and discards any typed text
    /// that was not set.
    /// </summary>
    public void ReloadData()
    {
       pECUvars = VelrotroConfigDataHandler.pECUvars;
       pStats = VelrotroConfigDataHandler.pStats;
       pInputStats = new string[pStats.Length];
        for(int i = 0; i < pStats.Length; i++)
        {
            pInputStats[i] = pStats[i].ToString();
        }
    }

    public string GetName(int i)
    {
        return pECUvars[i].name;        
    }

    public float GetValue(int i)
    {
        return pStats[i];
    }
    
	public int GetNumStats()
	{ 
        return pECUvars.Length;
    }
	
	
	public void LoadPrefs()
	{

	}
	
	public void SavePrefs()
	{

	}
}
