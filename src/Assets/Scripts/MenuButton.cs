/*
 * Holds one menu entry: its action, position, on-screen rectangle and label. Two static tables,
 * indexed by the action's enum value, give each action a default label and a button type. A toggle
 * button keeps an "off" and an "on" label and shows the one that matches toggled. Initialise reads
 * the starting state from GridFlags through GetButtonState, and ButtonPress or SetToggle change it
 * afterwards.
 */
using UnityEngine;

public class MenuButton
{
	public enum EButtonType
	{
		MBT_Default,
		MBT_Toggle,
		MBT_Select,
		MBT_None
	}

	public enum EMenuActionType
	{
		MAT_Main,
		MAT_File,
		MAT_GridSelection,
		MAT_Options,
		MAT_View,
		MAT_Mode,
		MAT_Communication,
		MAT_About,
	
		MAT_New, 
		MAT_Save,
		MAT_SaveXML,
		MAT_Load,
        MAT_LoadXML,
		MAT_Quit,
		
		MAT_SetGrid,
		
		MAT_DataLogging,
		MAT_AddDial,
		MAT_RemoveAllDials,
		MAT_ToggleOrpho,
		MAT_SetOptions,
        MAT_Summary,

		// OPTIONS MENU
		MAT_PointLabels,
		MAT_Averaging,

        // MODE MENU
		MAT_AutoSelect,
		MAT_Tuning,
		MAT_GridManip,
        MAT_OfflineMode,

        // COMMUNICATIONS MENU
        MAT_SelectCOMPort,
        MAT_GetECURAM,
        MAT_SetECURAM,
        MAT_SetEEPROM,
		MAT_COMs,
		
		MAT_NumActions,
		MAT_None
	}
	
	/// <summary>
	/// Entries must stay in the order of EMenuActionType up to MAT_NumActions. That enum value
	/// fixes the array size, so a missing or extra entry fails to compile. MAT_NumActions and
	/// MAT_None have no entry.
	/// </summary>
	protected static string [] pActionNames = new string[(int)EMenuActionType.MAT_NumActions]
	{
		"Main",
		
		"File",
		"Map Selection",
		"Options",
		"View",
		"Mode",
		"Communications",
		"About",
		
		"New", 
		"Save",
		"Save ZenteRa",
		"Load",
        "Load ZenteRa",
		"Quit",
		
		"Grids",
		
		"Data Logging",
		"Add Dial",
		"Remove All Dials",
		"Orphographic",
		"ECU Settings",
        "ECU Summary",
		
		// OPTIONS MENU
		"Label All Points",
		"Average Readings", 

        // MODE MENU
		"Auto Select",
		"Tuning",
		"Grid Manipulation",
        "Offline",

        // COMMUNICATIONS MENU
        "Select COM Port",
        "Get ECU RAM",
        "Set ECU RAM",
        "Set EEP ROM",
		"COMs"
    };
		
	
	/// <summary>
	/// Indexed like pActionNames. MAT_SetGrid and MAT_COMs are Select buttons, the options and mode
	/// entries are toggles, and the rest are plain buttons.
	/// </summary>
	protected static EButtonType[] pButtonTypes = new EButtonType[(int)EMenuActionType.MAT_NumActions]
	{
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		
		EButtonType.MBT_Select,
		
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		EButtonType.MBT_Default,
		
		EButtonType.MBT_Toggle,
		EButtonType.MBT_Toggle,
		
		EButtonType.MBT_Toggle,
		EButtonType.MBT_Toggle,
		EButtonType.MBT_Toggle,
		EButtonType.MBT_Toggle,
		
		EButtonType.MBT_Default,
        EButtonType.MBT_Default,
        EButtonType.MBT_Default,
        EButtonType.MBT_Default,
		
		EButtonType.MBT_Select
	};
	
	public GUIStyle mBtnStyle;	
	public Rect mBtnRect;
	
	protected string mBtnName;
	
	public int mX, mY;
	public EMenuActionType mAction;
	
	public EButtonType mType;
	
	protected string mBtnToggleName;
	public bool toggled;
	public string mCurrentName;
	
	public MenuButton()
	{
	}
	
	// Set up the position of this button based on it's parent menu.
	public void Initialise(MenuButton.EMenuActionType action, int x, int y, string nameOverwrite)
	{		
		mX = x;
		mY = y;
		
		mAction = action;
		toggled = false;
		
		// The action must be below MAT_NumActions, or this table lookup throws.
		mType = pButtonTypes[(int)action];
		
		// Only an empty string falls back to the default label; Menu passes empty strings when it
		// has no names.
		if (nameOverwrite != string.Empty)
		{
			mBtnName = nameOverwrite;
		}
		else
		{
			mBtnName = pActionNames[(int)mAction];
		}
		
		// For example, a toggle named "Tuning" gets the labels "Tuning: off" and "Tuning: on".
		if (mType == EButtonType.MBT_Toggle)
		{
			mBtnToggleName = mBtnName + ": on";
			mBtnName += ": off";
		}
		
		mCurrentName = mBtnName;
		

		// Need the ability to set the toggle variables.
		GetButtonState();
		
		mBtnStyle = new GUIStyle();
		
		// The width is the label width plus 20 and the height is 24; for toggles the width is
		// measured on the "off" label.
		Vector2 vec = mBtnStyle.CalcSize(new GUIContent(mBtnName));
		mBtnRect = new Rect(mX, mY, vec.x + 20, 24);				
	}

    // Checks to see the state of the toggle, and actions the button.
    public void GetButtonState()
    {
		switch(mAction)
		{	
		// Averaging has no flag to read, so it keeps the false set in Initialise. Actions with no
		// case also keep their current value.
		case EMenuActionType.MAT_Averaging:
		
			break;

        case EMenuActionType.MAT_PointLabels:
			toggled = GridFlags.labelAllPoints;
			break;

        case EMenuActionType.MAT_AutoSelect:
            toggled = GridFlags.autoSelectMode;
			break;
			
		case EMenuActionType.MAT_Tuning:	
            toggled = GridFlags.mTuningMode;
			break;

        case EMenuActionType.MAT_OfflineMode:
            toggled = GridFlags.offlineMode;
            break;
			
		case EMenuActionType.MAT_GridManip: 
			toggled = GridFlags.gridManipMode;
			break;
		}
		
		SetToggle(toggled);
    }


	
	// Called when a button is pressed
	public void ButtonPress()
	{
		// Flips the state and swaps the label; other button types are left unchanged.
		if (mType == EButtonType.MBT_Toggle)
		{
		    if (toggled)
		    {
                toggled = false;
                mCurrentName = mBtnName;
		    }
		    else
		    {
                toggled = true;
                mCurrentName = mBtnToggleName;
		    }
		}
	}	
	
	public void SetToggle(bool isToggled)
	{
		if (mType == EButtonType.MBT_Toggle)
		{
	 	    if (isToggled)
	 	    {
	             mCurrentName = mBtnToggleName;
	 	    }
	 	    else
	 	    {	
	             mCurrentName = mBtnName;
	 	    }
		}
       // toggled is stored for every type, but the label changes only for toggle buttons.
       toggled = isToggled;
	}
}
