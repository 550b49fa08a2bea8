/*
 * Lists config files in the eeprom folder and either loads one, replacing every grid, or saves the
 * active configuration under a name that does not overwrite an existing file. SetIsXML chooses
 * between the .augml and .augee extensions, and SetIsLoading chooses between load and save modes.
 * The first scan in Start uses whatever mode is set at that moment, and later changes show up
 * after Update's next two-second rescan. OnGUI draws the list, the filename row and the buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

// An IO Window that will find loadable files and save to files.
public class FileBrowser : DragMenu
{
    private string[] files;
    private Vector2 scrollPosition;

	private Rect mBackgroundRect;

	private	bool mIsLoading;
    private bool mIsXml;

    private float timer = 0.0f;
    private string mFilename;

	// Use this for initialization
	void Start () {
        mFilename = string.Empty;
		timer = 0;
        mX = 100;
        mY = 100;
		files = SearchDirForFiles();
		scrollPosition = new Vector2(0,0);
        mMenuRect = new Rect( mX, mY, 400, 20);
        mBackgroundRect = new Rect(mX, mY, 400, 300);
	}
	
	// Update is called once per frame
	void Update () {

        timer += Time.deltaTime;

		if (timer > 2.0f)
        {
        	files = SearchDirForFiles();
			timer = 0f;
		}
	}

	void OnGUI(){

		// In load mode with no files, or when the scan returned null, nothing is drawn at all, not
		// even the close button.
		if ( mIsLoading ){
			if ( files  == null || files.Length == 0 ){
				return;
			}
		}

        GUI.depth = 70;
        Drag();

        if (mX < 0)
            mX = 0;
        if (mX > Screen.width - 400)
            mX = Screen.width - 400;

        if (mY < 0)
            mY = 0;
        if (mY > Screen.height - 300)
            mY = Screen.height - 300;


        mBackgroundRect.x = mX;
        mBackgroundRect.y = mY;
		
		GUILayout.BeginArea(mBackgroundRect, !mIsLoading ? "Save File" : "Load File", "window");

        if (files != null)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(385), GUILayout.Height(250));

			for ( int i = 0; i < files.Length; i++ ){

				GUILayout.BeginHorizontal();
				
				// Clicking a listed name only selects it into mFilename; loading or saving waits
				// for the button.
				if ( GUILayout.Button(files[i]) ){
                	mFilename = files[i];
                }

			    GUILayout.EndHorizontal();
			}

			GUILayout.EndScrollView();
        }

		GUILayout.BeginHorizontal();
		
		if (mIsLoading){
			GUILayout.Label(mFilename);
			if (GUILayout.Button("Load", GUILayout.Width(50))){
				LoadFile(mFilename);
			}
		}else{
			// In save mode the text field edits mFilename directly, so clicking a list entry
			// prefills it.
			mFilename = GUILayout.TextField(mFilename);
			if (GUILayout.Button("Save", GUILayout.Width(50))){
				SaveFile(mFilename);
			}
		}

		if ( GUILayout.Button("X", GUILayout.Width(30)) ){
			Destroy(this);
		}

		GUILayout.EndHorizontal();
		
		GUILayout.EndArea();
	}

	public void SetIsLoading( bool isLoading ){
		mIsLoading = isLoading;
	}

    public void SetIsXML(bool isXml)
    {
        mIsXml = isXml;
    }

	/// <summary>
	/// Returns bare filenames in eeprom that match the current mode's extension, or null if listing
	/// throws, for example when the folder does not exist.
	/// </summary>
	public string[] SearchDirForFiles(){
		List<string> files = new List<string>();
		
		// If search directory exists, find files
	    try{
            if (mIsXml)
            {
                files.AddRange(Directory.GetFiles("eeprom", "*.augml"));
            }
            else
            {
                files.AddRange(Directory.GetFiles("eeprom", "*.augee"));
            }
	    }catch ( System.Exception ){
	        return null;
	    }
        
        // Strip filenames of directories
        for ( int i = 0; i < files.Count; i++ ){
        	files[i] = Path.GetFileName(files[i]);
        	
			string[] temp = files[i].Split( '/' );
			files[i] = temp[temp.Length - 1];
        }
        
        return files.ToArray();
	}

	private void LoadFile( string filename ){
		
		List<GridData> loadedGrids = null;
		string dir = "./eeprom/";
        

		if ( File.Exists(dir + filename) ){

            string ext = Path.GetExtension(filename);

            if (ext != null)
            {
                // Only .augee and .augml are read; any other extension leaves loadedGrids null.
                switch (ext)
                {
                    case ".augee":
                        loadedGrids = VelrotroConfigDataHandler.GetDataGridsFromDiskConfigData(dir + filename);
                        break;
                    case ".augml":
                        loadedGrids = VelrotroConfigDataHandler.GetDataGridsFromDiskConfigDataXML(dir + filename);
                        break;
                }

            }

			// Grids are cleared even when loadedGrids is null, so a failed read leaves no grids
			// rather than the old ones.
			GridManager.RemoveAllGrids();

			if (loadedGrids != null)
			{
				foreach (GridData gridData in loadedGrids)
					GridManager.CreateGrid(gridData);

				// Shows the first loaded grid.
				GridManager.SetGrid(0);
			}

            // Tells the options menu on the Grid object to reload, and sets gridDataChanged so
            // other code picks up the new data.
            OptionsMenu optionsMenu = GameObject.Find("Grid").GetComponent<OptionsMenu>();
            if (optionsMenu != null)
                optionsMenu.ReloadData();

            GridFlags.gridDataChanged = true;
		}

		else
			Debug.Log( "Failed to load file: " + filename + "   "+ dir + filename );
	}

	private void SaveFile( string filename ){
        
		string dir = "./eeprom/";
        int num = 0;
        string unique_filename;
        bool saved = false;
		string actual_file_path = dir + filename;

        //check the extensions of each file.
        string extension = Path.GetExtension(filename);
        string filename_no_ext = Path.GetFileNameWithoutExtension(filename);
                

        //determine actual filename
        //if its an xml file
        if (mIsXml)
        {

            // Adds the extension when the name lacks it, so "map" becomes "./eeprom/map.augml".
            if (extension != ".augml")
                actual_file_path += ".augml";

            //check to see if it exists.
            while (File.Exists(actual_file_path))
            {
                actual_file_path = dir + filename_no_ext + "(" + num + ")" + ".augml";
                num++;
            }
            unique_filename = actual_file_path;
            try
            {
                Debug.Log("writing file");
                // Any exception from the writer is swallowed and leaves saved false, which
                // triggers the failure message below.
                saved = VelrotroConfigDataHandler.SaveActiveConfigDataXML(unique_filename);


            }
            catch {
            }
        }
        else //its a binary file
        {

            if (extension != ".augee")
                actual_file_path += ".augee";

            //check to see if it exists.
            while (File.Exists(actual_file_path))
            {
                actual_file_path = dir + filename_no_ext + "(" + num + ")" + ".augee";
                num++;
            }
            unique_filename = actual_file_path;
            try
            {
                
                Debug.Log("writing file");
                saved = VelrotroConfigDataHandler.SaveActiveConfigData(unique_filename);
            }
            catch {
            }
        }

        // The failure is reported through GridFlags rather than thrown, so the window stays open.
        if (!saved)
        {
            GridFlags.message = true;
            GridFlags.messageText = "Failed to save file";
        }
	}
}
