/*
 * Shows a small draggable window listing the tuner and ECU code versions, the serial port name and
 * the UDP and serial packet counts, all read fresh on every GUI pass. Start centres the window,
 * and OnGUI lets DragMenu.Drag move it, then clamps it to the screen and draws it.
 */
using UnityEngine;

public class About : DragMenu
{
    private Rect mBackgroundRect;

	// Use this for initialization
	void Start () {

        // Centres the window; a 1280x720 screen gives mX = 510 and mY = 298, since 298.5 is
        // truncated.
        mX = (int)((Screen.width - 260) * 0.5f);
        mY = (int)((Screen.height - 123) * 0.5f);
        // Only this 20-pixel strip at the top responds to dragging; the 275x275 background is what
        // gets drawn.
        mMenuRect = new Rect(mX, mY, 275, 20);
        
        mBackgroundRect = new Rect(mX, mY, 275, 275);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUI.depth = 50;
        Drag();

        // Runs after Drag has moved the window, so the whole 275x275 box is pulled back onto the
        // screen.
        if (mX < 0)
            mX = 0;
        if (mX > Screen.width - 275)
            mX = Screen.width - 275;

        if (mY < 0)
            mY = 0;
        if (mY > Screen.height - 275)
            mY = Screen.height - 275;


        mBackgroundRect.x = mX;
        mBackgroundRect.y = mY;

        GUILayout.BeginArea(mBackgroundRect, "About", GUI.skin.window);

        GUILayout.BeginVertical();

        GUILayout.Label("Contoso Engineering 3D Tuning Software");
        GUILayout.Label("Created by Alex Example & Sam Sample 2012");

        GUILayout.Label("3D Tuner Version: " + GridFlags.TunerVersion);
        
        GUILayout.Label("ECU Code Version: " + GridFlags.ECUCodeVersion);

        GUILayout.Label("COM Port: " + VelrotroConfigDataHandler.serialHandler.serialPortNamePublic);

        GUILayout.Label("UDP Packets: " + GridFlags.UDPPackets);

        GUILayout.Label("Serial Packets: " + VelrotroConfigDataHandler.serialHandler.GetPacketCount);

        if (GUILayout.Button("X", GUILayout.Width(30)))
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }

        GUILayout.EndVertical();

        GUILayout.EndArea();
    }
}
