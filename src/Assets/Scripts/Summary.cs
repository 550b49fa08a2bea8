/*
 * Draggable window that shows the latest value of nine live engine readings, each with its unit,
 * read from VelroTroLiveDataManager_001 on each GUI pass. After dragging, the position is clamped
 * so the 300 by 275 window stays within the screen.
 */
using UnityEngine;

public class Summary : DragMenu
{
    private Rect mBackgroundRect;

	// Use this for initialization
	void Start () 
	{
		// Starts roughly centred: on a 1280 by 720 screen, mX is 510 and mY is 298.
		mX = (int)((Screen.width - 260) * 0.5f);
		mY = (int)((Screen.height - 123) * 0.5f);
		
		mMenuRect = new Rect(mX, mY, 275, 20);
        mBackgroundRect = new Rect(mX, mY, 300, 275);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnGUI()
	{
		GUI.depth = 50;
		
		Drag();

        // Clamping runs after Drag, so a window dragged past an edge is pulled back inside.
        if (mX < 0) mX = 0;
        if (mX > Screen.width - 300) mX = Screen.width - 300;
        if (mY < 0) mY = 0;
        if (mY > Screen.height - 275) mY = Screen.height - 275;

		mBackgroundRect.x = mX;
		mBackgroundRect.y = mY;	
        GUILayout.BeginArea(mBackgroundRect, "Summary", GUI.skin.window);
        GUILayout.BeginVertical();

        // Get all of our data.
        GUILayout.Label("Manifold Pressure:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.ManifoldPressure) + " mBar");
        GUILayout.Label("Engine Speed:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.EngineSpeed) + " RPM");
        GUILayout.Label("Throttle Position:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.ThrottlePosition) + "%");
        GUILayout.Label("Air Fuel Ratio:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.AirFuelRatio) + ":1");
        GUILayout.Label("Air Temperature:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.AirTemperature) + "°C");
        GUILayout.Label("Coolant Temperature:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.CoolantTemperature) + "°C");
        GUILayout.Label("Compensated Fuel Time:\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.CompensatedFuelTime) + " ms");
        GUILayout.Label("Ignition Advance:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.CompensatedIgnitionAdvance) + "°");
        GUILayout.Label("Position Errors:\t\t" + VelroTroLiveDataManager_001.GetLatestDataItemFromLiveDataType(LiveDataTypes.PositionErrors));

        if (GUILayout.Button("X", GUILayout.Width(30)))
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }

        GUILayout.EndVertical();
		GUILayout.EndArea();
		
	}
}
