/*
 * Lists CSV data logs in the log folder, rescanning every two seconds, and lets the user pick one
 * and load it. Names are shown without their last four characters, and LoadFile adds ".csv" back
 * before reading the whole file. It splits the text on commas and writes the field count and the
 * raw text to the log.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//A special file browser that will open and read Data logs.
public class LogBrowser : DragMenu
{

    private string[] files;
    private Vector2 scrollPosition;
    private Rect mBackgroundRect;
    private float timer = 0.0f;
    private string mFilename;

    // Use this for initialization
    void Start()
    {
        mFilename = string.Empty;
        timer = 0;
        mX = 100;
        mY = 100;
        files = SearchDirForFiles();
        scrollPosition = new Vector2(0, 0);
        mMenuRect = new Rect(mX, mY, 400, 20);
        mBackgroundRect = new Rect(mX, mY, 400, 300);
    }

    // Update is called once per frame
    void Update()
    {

        timer += Time.deltaTime;

        if (timer > 2.0f)
        {
            files = SearchDirForFiles();
            timer = 0f;
        }
    }

    void OnGUI()
    {

        GUI.depth = 70;
        Drag();

        mBackgroundRect.x = mX;
        mBackgroundRect.y = mY;

        GUILayout.BeginArea(mBackgroundRect, "Load Data Log", "window");

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(385), GUILayout.Height(250));

        for (int i = 0; i < files.Length; i++)
        {

            GUILayout.BeginHorizontal();

            if (GUILayout.Button(files[i]))
            {
                mFilename = files[i];
            }

            GUILayout.EndHorizontal();
        }

        GUILayout.EndScrollView();


        GUILayout.BeginHorizontal();

        GUILayout.Label(mFilename);
        if (GUILayout.Button("Load", GUILayout.Width(50)))
        {
            LoadFile(mFilename);
        }

        if (GUILayout.Button("X", GUILayout.Width(30)))
        {
            Destroy(this);
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    // IO commands - search directory folder /log (originally /eeprom) for filenames
    public static string[] SearchDirForFiles()
    {
        List<string> files = new List<string>();
        // A missing log folder yields an empty array instead of an error, so OnGUI's loop still
        // has an array to walk.
        if (Directory.Exists("log"))
            files.AddRange(Directory.GetFiles("log", "*.csv*"));

        // Strip filenames of directories
        for (int i = 0; i < files.Count; i++)
        {
            files[i] = Path.GetFileName(files[i]);

            string[] temp = files[i].Split('/');
            // Drops the last four characters, so "run1.csv" becomes "run1".
            files[i] = temp[temp.Length - 1].Remove(files[i].Length - 4, 4);
        }

        return files.ToArray();
    }

    //Parse Log data
    private void LoadFile(string filename)
    {

        string extension = ".csv";
        string dir = "./log/";
        // Rebuilds the path from the shown name, so "run1" becomes "./log/run1.csv".
        string file_path = dir + filename + extension;
        string[] text;
        string readData = string.Empty;

        if (File.Exists(file_path))
        {

            readData = File.ReadAllText(file_path);

            string[] seps = { "," };

            // Splitting on commas alone keeps line breaks inside the fields, so "a,b\nc,d" gives
            // the three parts "a", "b\nc" and "d".
            text = readData.Split(seps, System.StringSplitOptions.None);


            Debug.Log(text.Length);
            Debug.Log(readData);
        }
        else
        {
            Debug.Log("Failed to load data log: " + filename + "   " + file_path);
        }
    }
}
