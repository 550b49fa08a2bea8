/*
 * Builds and draws a clickable menu of MenuButton objects, either as a horizontal tab bar or as a
 * vertical dropdown list. Initialise picks the action list for a menu type and passes it to
 * InitialiseActions, which creates the buttons and sizes the background. The buttons array is
 * created only there, so Initialise must run before SweepButtons or OnGUI. SweepButtons hit-tests
 * the mouse and hands this menu and the button index to MenuManager.PerformAction, and GetButtonXY
 * gives the point where a child menu for that index opens.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO.Ports;

public class Menu : MonoBehaviour
{
    ///////////////////////////////////////////////////
	/// ENUM DECLARATION
	/// 
	public enum EMenuStyle
	{
		MS_Tab,
		MS_Dropdown,
	};
	
	public enum EMenuType
	{
		MT_Main,
		MT_File,
		MT_GridSelection,
		MT_Options,
		MT_View,
		MT_Mode,
		MT_Communication,
		MT_Dial,
		MT_COMPort,
		MT_Save,
		MT_Load,
		MT_None,
	};
	
	/////////////////
	/// VARIABLE DECLARATION
	
	// Menu Background Items
	public GUIStyle mMenuStyle;
	public Rect mMenuRect;

	protected EMenuType mType;
	protected int mX, mY;
	
	// Button CLass variables
	protected int mMaxTextSize;
	protected MenuButton[] buttons;

    public bool bButtonPress;
    public bool bMouseOver;
	
	/// <summary>
	/// In the tab bar a child menu opens under the tab, one 27-pixel row down. In a dropdown it
	/// opens to the right of the list, level with the row: mX 100, mMaxTextSize 80, mY 50 and bID 2
	/// give (205, 104).
	/// </summary>
	public virtual void GetButtonXY(int bID, ref int bX, ref int bY)
	{		
		if (mType == EMenuType.MT_Main)
		{
			bX = buttons[bID].mX;
			bY = buttons[bID].mY + 27;
		}
		else
		{
			// Get the Button Position on the map!
			bX = mX + mMaxTextSize + 25;
			bY = mY + bID * 27;
		}
	}
	
	public MenuButton.EMenuActionType GetButtonAction(int bID)
	{
		return buttons[bID].mAction;
	}


    public void InitialiseActions(int x, int y, List<MenuButton.EMenuActionType> actions, EMenuStyle style, string [] names)
    {
        int numActions;
        int nameCount;

        // With no names, every button gets an empty name, which MenuButton.Initialise treats as
        // "use the action's default label".
        if (names == null)
        {
            mMenuStyle = new GUIStyle();
            numActions = actions.Count;
            names = new string[numActions];
            for (nameCount = 0; nameCount < numActions; nameCount++)
            {
                names[nameCount] = string.Empty;
            }

        }


        buttons = new MenuButton[actions.Count];
		
        int i;
        Vector2 textSize;
        int j;
	    Vector2 vec;
	
	    // mMaxTextSize is reused: in tab style it is the running x offset and ends as the bar
	    // width, and in dropdown style it is the widest label.
	    mMaxTextSize = 0;
				
		switch(style)
		{
        
        case EMenuStyle.MS_Tab:	
		
			// Each tab starts at the current offset, which then grows by the label width plus 23.
			// Labels 30 and 40 wide go at mX+3 and mX+56, and the bar ends 119 wide and 30 high.
			mMaxTextSize = 3;   // To x-offset the beginning of the first button.
		    mMenuStyle = new GUIStyle();
		    for (i = 0; i < actions.Count; i++)
		    {
			    buttons[i] = new MenuButton();
			    buttons[i].Initialise(actions[i], mX + mMaxTextSize, mY + 3, names[i]);
			
			    textSize = mMenuStyle.CalcSize(new GUIContent(buttons[i].mCurrentName));
			    mMaxTextSize += (int)textSize.x + 23;
		    }
		    mMenuRect = new Rect(mX, mY, mMaxTextSize, 30);
		    break;

        case EMenuStyle.MS_Dropdown:

            mMenuStyle = new GUIStyle();
            for (j = 0; j < actions.Count; j++)
            {
                buttons[j] = new MenuButton();
                // Rows are 27 pixels apart, starting 3 below the top. The background is 26 wider
                // than the widest label and count*27+3 high, so three items give 84.
                buttons[j].Initialise(actions[j], mX + 3, mY + 3 + j * 27, names[j]);

                vec = mMenuStyle.CalcSize(new GUIContent(buttons[j].mCurrentName));
                if(vec.x > mMaxTextSize)
                {
                    mMaxTextSize = (int)vec.x;
                }
            }
            mMenuRect = new Rect(mX, mY, mMaxTextSize + 26, actions.Count * 27 + 3);
            break;
        }
    }



    public void Initialise(int x, int y, EMenuType eType)
	{
        bButtonPress = false;
        bMouseOver = false;

		mX = x;
		mY = y;

        string[] names = null;
        EMenuStyle menuStyle = EMenuStyle.MS_Dropdown;

		// Types with no list, MT_Dial among them, keep this list empty and get a menu with no
		// buttons.
		List<MenuButton.EMenuActionType> actions = new List<MenuButton.EMenuActionType>();
		mType = eType;
		switch(eType)
		{
		case EMenuType.MT_Main:
			// Only the main menu is a tab bar; every other type keeps the dropdown default.
			menuStyle = EMenuStyle.MS_Tab;
			actions.Add(MenuButton.EMenuActionType.MAT_File);
			actions.Add(MenuButton.EMenuActionType.MAT_GridSelection);
			actions.Add(MenuButton.EMenuActionType.MAT_DataLogging);
			actions.Add(MenuButton.EMenuActionType.MAT_Options);
			actions.Add(MenuButton.EMenuActionType.MAT_View);
			actions.Add(MenuButton.EMenuActionType.MAT_Mode);
			actions.Add(MenuButton.EMenuActionType.MAT_Communication);
			actions.Add(MenuButton.EMenuActionType.MAT_About);
			break;
		
		case EMenuType.MT_File:
			actions.Add(MenuButton.EMenuActionType.MAT_Save);
			actions.Add(MenuButton.EMenuActionType.MAT_Load);
			// The XML entries appear only if GridFlags.xmlEnabled is set when the menu is built.
			if(GridFlags.xmlEnabled)
			{
                actions.Add(MenuButton.EMenuActionType.MAT_SaveXML);
                actions.Add(MenuButton.EMenuActionType.MAT_LoadXML);
			}
			
			actions.Add(MenuButton.EMenuActionType.MAT_Quit);			
			break;
		
		case EMenuType.MT_View:
			actions.Add(MenuButton.EMenuActionType.MAT_AddDial);
			actions.Add(MenuButton.EMenuActionType.MAT_RemoveAllDials);
			actions.Add(MenuButton.EMenuActionType.MAT_ToggleOrpho);
			actions.Add(MenuButton.EMenuActionType.MAT_SetOptions);
			actions.Add(MenuButton.EMenuActionType.MAT_Summary);
			break;
			
		case EMenuType.MT_Options:
			actions.Add(MenuButton.EMenuActionType.MAT_PointLabels);
			actions.Add(MenuButton.EMenuActionType.MAT_Averaging);
			break;
			
		case EMenuType.MT_Mode:
			actions.Add(MenuButton.EMenuActionType.MAT_AutoSelect);
			actions.Add(MenuButton.EMenuActionType.MAT_Tuning);
			actions.Add(MenuButton.EMenuActionType.MAT_GridManip);
			actions.Add(MenuButton.EMenuActionType.MAT_OfflineMode);
			break;
			
		case EMenuType.MT_GridSelection:
			// Each grid gets a MAT_SetGrid button with a 1-based label, so the button index equals
			// the grid's index in GridManager.mGridList.
			int gridCount = GridManager.mGridList.Count;
			names = new string[gridCount];
			for (int i = 0; i < gridCount; i++)
			{
				actions.Add(MenuButton.EMenuActionType.MAT_SetGrid);
				names[i] = (i + 1) + "." + GridManager.mGridList[i].gridName;
			}	
			break;
			
		case EMenuType.MT_Communication:
			actions.Add(MenuButton.EMenuActionType.MAT_SelectCOMPort);
			actions.Add(MenuButton.EMenuActionType.MAT_GetECURAM);
			actions.Add(MenuButton.EMenuActionType.MAT_SetECURAM);
			actions.Add(MenuButton.EMenuActionType.MAT_SetEEPROM);
			break;
			
		case EMenuType.MT_Dial:
			break;
				
		case EMenuType.MT_COMPort:
			
			// One MAT_COMs button per port name reported by the system, labelled with that name.
			names = SerialPort.GetPortNames();
			for(int i = 0, length = names.Length; i < length; i++)
			{
				actions.Add(MenuButton.EMenuActionType.MAT_COMs);
			}
			
            break;
		}

        InitialiseActions(x, y, actions, menuStyle, names);
		
	}
	
	// Use this for initialization
	void Start ()
	{	
        
	}

    // Update is called once per frame
	void Update () 
	{
	
	}
	
	public bool SweepButtons()
	{
        bool mouseInButton = false;                  // If we are in a Menu Button

        // Input.mousePosition counts y from the bottom of the screen, while GUI rectangles count
        // from the top, so y is flipped before the test.
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
		
		// Only the first button containing the point is pressed and acted on. The return value
		// says whether any button was hit.
		for(int i = 0; i < buttons.Length; i++)
		{
			mouseInButton = buttons[i].mBtnRect.Contains(mousePos);
            if (mouseInButton)
            {
                buttons[i].ButtonPress();
                MenuManager.PerformAction(this, i);
                break;
            }

		}
        return mouseInButton;

	}
		
	void OnGUI()
	{
		GUI.depth = 10;

        bButtonPress = false;
		
		GUI.Box(mMenuRect, string.Empty);

        // Buttons
        for (int i = 0; i < buttons.Length; i++)
        {
            // The values returned by GUI.Toggle and GUI.Button are not used, so clicks reach the
            // menu only through SweepButtons.
            if (buttons[i].mType == MenuButton.EButtonType.MBT_Toggle)
            {
                GUI.Toggle(buttons[i].mBtnRect, buttons[i].toggled, buttons[i].mCurrentName);
            }
            else
            {
                GUI.Button(buttons[i].mBtnRect, buttons[i].mCurrentName);
            }
        }
		
	}
}
