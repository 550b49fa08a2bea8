/*
 * Draws the ECU status icon in the top-right corner and a logo in the bottom-right on each GUI
 * pass. The connected icon is drawn first. It is then covered by a cross while no serial port is
 * open, or by the synchronising icon on alternate flash intervals while packets arrive.
 */
using UnityEngine;

public class MenuIcons : MonoBehaviour 
{
	public Texture2D logoImg;
	public Texture2D ecuConnected;
	public Texture2D ecuSyncronising;
	public Texture2D ecuSyncronised;
	public Texture2D ecuDisconnected;
	public Texture2D ecuDisconnected2;
	
	private long flashTimer;
	private bool flashOn;
	private uint lastPacketCount;
	private int flashTimeMs = 300;
	
	// Use this for initialization
	void Start () 
	{
		// Replaces any texture assigned to ecuDisconnected2 with "cross" from Resources.
		ecuDisconnected2 = Resources.Load("cross") as Texture2D;
	}
	
	
	void OnGUI()
	{
		GUI.depth = 0;
		
		// Default one is Ecu Connected
		GUI.DrawTexture(new Rect(Screen.width - 48, 0, 48, 48), ecuConnected);
		
		if(VelrotroConfigDataHandler.serialHandler == null || !VelrotroConfigDataHandler.serialHandler.SerialPortIsOpen)
		{
			GUI.DrawTexture(new Rect(Screen.width - 48, 0, 48, 48), ecuDisconnected2);
		}
		else if (VelrotroConfigDataHandler.serialHandler != null && VelrotroConfigDataHandler.serialHandler.SerialPortIsOpen)			
		{
			// 300 ms is 3,000,000 ticks. At each interval flashOn flips, but it is forced off when
			// the packet count is unchanged, so the icon flashes only while data flows.
			if(System.DateTime.Now.Ticks - flashTimer > System.TimeSpan.TicksPerMillisecond * flashTimeMs)
			{
				flashTimer = System.DateTime.Now.Ticks;
				flashOn = !flashOn;						
					
				// If the packet count hasn't changed in between calls, then turn flashOn off.
				if(lastPacketCount == VelrotroConfigDataHandler.serialHandler.GetPacketCount)
				{
					flashOn = false;
				}
				else
				{
					lastPacketCount = VelrotroConfigDataHandler.serialHandler.GetPacketCount;
				}
			}
				
			if(flashOn)
			{
				GUI.DrawTexture(new Rect(Screen.width - 48, 0, 48, 48), ecuSyncronising);
			}
		}
				
		GUI.DrawTexture(new Rect(Screen.width - 196, Screen.height - 74, 196, 74), logoImg);
	}
	
}
