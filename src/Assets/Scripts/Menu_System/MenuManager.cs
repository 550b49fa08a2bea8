/*
 * Routes mouse clicks and number keys to the menu bar and its dropdown menus, then carries out the
 * action of the button that was pressed. Initialise creates the permanent main bar and an empty
 * list of open submenus, so it must run before SweepMenus, CloseAllMenus or PerformAction, which
 * all use that list. Each frame, SweepMenus offers a left click to the open submenus first and
 * then to the main bar; a click that hits nothing closes every submenu. PerformAction trims the
 * stack of open menus, then either opens a child menu at the pressed button's position or starts a
 * window, mode toggle, dial operation or serial-port operation.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO.Ports;

public static class MenuManager
{
    /// <summary>
    /// The main bar is created once in Initialise and is never placed in openMenus, so
    /// CloseAllMenus and CloseMenuTo leave it alone.
    /// </summary>
    private static Menu gridTabs;

    /// <summary>
    /// PerformAction only ever sets this to true; nothing in this class clears it.
    /// </summary>
    public static bool saveEEPROMRequest = false;

    /// <summary>
    /// Stack of open submenus in the order they were opened: index 0 is the oldest and the last
    /// entry is the most recently opened.
    /// </summary>
    private static List<Menu> openMenus;
	public static List<string> files;

	// Use this for initialization
	public static void Initialise () 
    {
        openMenus = null;

        // Needs a scene object named Menu; the main bar is added to it as a component and
        // initialised at position 0,0.
        gridTabs = GameObject.Find("Menu").AddComponent<Menu>();
        gridTabs.Initialise(0, 0, Menu.EMenuType.MT_Main);

        openMenus = new List<Menu>();
	}
	// Update is called once per frame
	public static void Update () 
    {
        if (Input.anyKeyDown)
        {
            // Number keys select grids: keys 1 to 9 give grids 0 to 8, and key 0 is remapped to 10
            // so it gives grid 9.
            for (int i = 0; i < 10; i++)
            {
                if (Input.GetKeyDown(i.ToString()))
                {
                    if (i == 0)
                        i = 10;

                    GridManager.SetGrid(i - 1);
                    // Only the first pressed digit is handled in a frame.
                    break;
                }
            }
        }
	}

    /// <summary>
    /// Returns true only when a left click landed on no button and all submenus were closed as a
    /// result; a click on a button, or no click at all, returns false.
    /// </summary>
    public static bool SweepMenus()
    {
        bool bHit = false;

        bool mouseClicked = Input.GetMouseButtonDown(0);

		if( mouseClicked == false )
			return false;

        // Submenus are tried before the main bar, so a dropdown lying over the bar gets the click;
        // the first menu that reports a hit ends the search.
        for( int i = 0; i < openMenus.Count; i++)
        {
            bHit = openMenus[i].SweepButtons();

            if (bHit)
                break;
        }

        if (!bHit)
        {
            bHit = gridTabs.SweepButtons();
        }

        if (mouseClicked )
        {
            if (!bHit)
            {
                CloseAllMenus();
                return true;
            }
        }

        return false;
    }

    public static void CloseAllMenus()
    {
        for (int i = 0; i < openMenus.Count; i++)
            Object.Destroy(openMenus[i]);

        openMenus.Clear();
    }

    /// <summary>
    /// Pops submenus from the top of the stack down to the given menu but not including it, which
    /// leaves that menu and its parents open. If the menu is not in the list, every submenu is
    /// destroyed.
    /// </summary>
    public static void CloseMenuTo( Menu menu )
    {
        for (int i = openMenus.Count - 1; i >= 0; i--)
        {
            if (openMenus[i] == menu)
                break;

            Object.Destroy(openMenus[i]);
            openMenus.RemoveAt(i);
        }
    }

    /// <summary>
    /// Opens a submenu of the given type at x,y and pushes it on top of the stack, so later
    /// CloseMenuTo calls unwind it first.
    /// </summary>
    private static void AddNewMenu(int x, int y, Menu.EMenuType eType)
    {
        Menu pMenu = GameObject.Find("Menu").AddComponent("Menu") as Menu;

        pMenu.Initialise(x, y, eType);

        openMenus.Add(pMenu);
    }

    /// <summary>
    /// Closes the menus opened after the one that was pressed, so a choice in a parent replaces any
    /// child it had open; a press on the main bar closes all submenus.
    /// </summary>
    public static void PerformAction(Menu menu, int buttonID)
    {
        int x = 0, y = 0;

        if (menu == gridTabs)
            CloseAllMenus();
        else
            CloseMenuTo(menu);

        // The button's position is read before the switch so a new child menu can be anchored to
        // it.
        menu.GetButtonXY(buttonID, ref x, ref y);
        switch ( menu.GetButtonAction( buttonID ))
        {
            case MenuButton.EMenuActionType.MAT_File: AddNewMenu( x, y, Menu.EMenuType.MT_File );
                break;
            case MenuButton.EMenuActionType.MAT_View: AddNewMenu( x, y, Menu.EMenuType.MT_View );
                break;
            case MenuButton.EMenuActionType.MAT_Options: AddNewMenu( x, y, Menu.EMenuType.MT_Options );
                break;
            case MenuButton.EMenuActionType.MAT_About:
                CloseAllMenus();

                // The About, Summary, FileBrowser and options windows are added to the Grid object
                // only when they are not already present, so repeated presses do not stack copies.
                if (GameObject.Find("Grid").GetComponent<About>() == null)
                    GameObject.Find("Grid").AddComponent<About>();

                break;
            case MenuButton.EMenuActionType.MAT_Summary:
                CloseAllMenus();
                if (GameObject.Find("Grid").GetComponent<Summary>() == null)
                    GameObject.Find("Grid").AddComponent<Summary>();

                break;
            case MenuButton.EMenuActionType.MAT_GridSelection: AddNewMenu(x, y, Menu.EMenuType.MT_GridSelection);
                break;
            case MenuButton.EMenuActionType.MAT_DataLogging:
                {
                    // The playback flag guards this case, so a second press cannot add another
                    // PlaybackManager while one is running.
                    if (GridFlags.playbackMode == false)
                    {
                        GridFlags.playbackMode = true;

                        CloseAllMenus();
                        GridManager.SetGrid(-1);    // show all grids

                        UIManager.LoadPlaybackCamera();

                        GameObject.Find("Grid").AddComponent<PlaybackManager>();
                    }
                } break;
            case MenuButton.EMenuActionType.MAT_Mode: AddNewMenu(x, y, Menu.EMenuType.MT_Mode);
                break;
			case MenuButton.EMenuActionType.MAT_Communication: AddNewMenu(x, y, Menu.EMenuType.MT_Communication);
				break;
			case MenuButton.EMenuActionType.MAT_Save:    
            {
                if (GameObject.Find("Grid").GetComponent<FileBrowser>() == null)
                    GameObject.Find("Grid").AddComponent<FileBrowser>();

                // One FileBrowser component serves all four file actions; these two setters choose
                // between save and load and between plain and XML format.
                GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsLoading(false);
                GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsXML(false);
            }
            break;
            case MenuButton.EMenuActionType.MAT_Load:     
            {
                if (GameObject.Find("Grid").GetComponent<FileBrowser>() == null)
                    GameObject.Find("Grid").AddComponent<FileBrowser>();

                GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsLoading(true);
                GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsXML(false);
            }
            break;
            case MenuButton.EMenuActionType.MAT_SaveXML:
                {
                    if (GameObject.Find("Grid").GetComponent<FileBrowser>() == null)
                        GameObject.Find("Grid").AddComponent<FileBrowser>();

                    GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsLoading(false);
                    GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsXML(true);
                }
                break;

            case MenuButton.EMenuActionType.MAT_LoadXML:
                {
                    if (GameObject.Find("Grid").GetComponent<FileBrowser>() == null)
                        GameObject.Find("Grid").AddComponent<FileBrowser>();

                    GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsLoading(true);
                    GameObject.Find("Grid").GetComponent<FileBrowser>().SetIsXML(true);
                }
                break;
            // Dial preferences are saved before the application quits.
            case MenuButton.EMenuActionType.MAT_Quit: DialManager.SavePrefs(); Application.Quit();
                break;
            case MenuButton.EMenuActionType.MAT_AddDial:
                {
                    CloseAllMenus();
                    // The new dial is placed 140 pixels left of the cursor and 56 pixels below it.
                    DialManager.CreateDial((int)Input.mousePosition.x - 140, (int)Input.mousePosition.y- 56, true, -1);

                }break;
            case MenuButton.EMenuActionType.MAT_RemoveAllDials:
                CloseAllMenus();
                DialManager.RemoveAllDials();
                break;
            case MenuButton.EMenuActionType.MAT_ToggleOrpho:
                {
                    CloseAllMenus();
                    if ( GameObject.Find("ZoomCamera").GetComponent<CameraPort>( ) == null )
                        GameObject.Find("ZoomCamera").AddComponent<CameraPort>( );
                }break;
            case MenuButton.EMenuActionType.MAT_SetOptions:
                {
                    CloseAllMenus();
                    if ( GameObject.Find("Grid").GetComponent<OptionsMenu>( ) == null )
                        GameObject.Find("Grid").AddComponent<OptionsMenu>( );
                }break;
            case MenuButton.EMenuActionType.MAT_PointLabels: GridFlags.labelAllPoints = !GridFlags.labelAllPoints; break;
            case MenuButton.EMenuActionType.MAT_AutoSelect: GridFlags.autoSelectMode = !GridFlags.autoSelectMode; break;
            case MenuButton.EMenuActionType.MAT_Tuning: GridFlags.mTuningMode = !GridFlags.mTuningMode; break;
            // Toggles grid manipulation; if the flag reads false afterwards, the grid is marked as
            // changed on leaving the mode.
            case MenuButton.EMenuActionType.MAT_GridManip: GridManager.SetGridManipMode( !GridFlags.gridManipMode );
                                                           if ( GridFlags.gridManipMode == false )
                                                           {
                                                               GridFlags.gridDataChanged = true;
                                                           }
                break;
            // For grid-selection buttons the button ID is used directly as the grid index.
            case MenuButton.EMenuActionType.MAT_SetGrid: CloseAllMenus(); GridManager.SetGrid(buttonID); break;
			case MenuButton.EMenuActionType.MAT_SelectCOMPort: AddNewMenu(x, y, Menu.EMenuType.MT_COMPort); break;
			case MenuButton.EMenuActionType.MAT_SetEEPROM: CloseAllMenus();
                Debug.Log("Save EEPROM request button");
			    saveEEPROMRequest = true;
                break;
            case MenuButton.EMenuActionType.MAT_SetECURAM:
                CloseAllMenus();
                Debug.Log("Update EEPROM");
                // The ECU RAM actions do nothing beyond closing menus when no serial handler
                // exists yet.
                if (VelrotroConfigDataHandler.serialHandler != null)
                {
                    VelrotroConfigDataHandler.serialHandler.UpdateConfigData(VelrotroConfigDataHandler.activeConfigData);
                }

                break;
            case MenuButton.EMenuActionType.MAT_GetECURAM:
                {
                    CloseAllMenus();
                    if (VelrotroConfigDataHandler.serialHandler != null)
                    {
                        VelrotroConfigDataHandler.serialHandler.GetConfigData();
                    }
                }
                
                break;
			case MenuButton.EMenuActionType.MAT_COMs: CloseAllMenus();

                //COM Port names
                string[] comPortStrings = SerialPort.GetPortNames();
                // Button IDs are positions in the list from SerialPort.GetPortNames; an ID past
                // the end of the current list leaves the connection unchanged.
                if (buttonID >= comPortStrings.Length)
                    break;
                // Any existing port is closed before the new handler replaces it, and the chosen
                // port name is stored under COMPORT in PlayerPrefs.
                if (VelrotroConfigDataHandler.serialHandler != null)
                    VelrotroConfigDataHandler.serialHandler.CloseSerialPort();
                VelrotroConfigDataHandler.serialHandler = new VelroTroECUInterface_001(comPortStrings[buttonID], VelroTroSerialConstants_001.baudRate);
                PlayerPrefs.SetString("COMPORT", comPortStrings[buttonID]);
				break;
        }
    }
}
