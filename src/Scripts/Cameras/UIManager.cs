using System.IO.Ports;
using UnityEngine;

public static class UIManager
{

    /// <summary>
    /// Sets the starting orbit and camDistMax. ResetCamera and Load3DCamera both divide by
    /// camDistMax, so this must run before either of them.
    /// </summary>
    public static void Initialise ()
    {

		// camRotX is the pitch fed to Sin and Cos in RecalculateCamera, so it is in radians.
		camRotX = -0.87266463f;
		camRotY = 0.0f;
		camPosX = 0.0f;
		camPosZ = -6.0f;
		camDist = 200.0f;
		camDistMax = 200.0f;
        // Seeding the previous mouse position stops the first drag delta from being measured
        // against zero.
        oldMouseX = Input.mousePosition.x; //store inital mouse position
        oldMouseY = Input.mousePosition.y;
		// camDist equals camDistMax here, so the zoom factor starts at 0.
		GridFlags.zoomFactor = (1.0f - camDist / camDistMax);

        RecalculateCamera();
    }

    /// <summary>
    /// Executed when we press the 'REFRESH BUTTON', Resets the camera controls so we can carry on using the 3D view. After a crash.
    /// </summary>
    public static void ResetCamera()
    {

		camRotX = -0.87266463f;
		camRotY = 0.0f;
		camPosX = 0.0f;
		camPosZ = -60.0f;
		camDist = 85.0f;
        oldMouseX = Input.mousePosition.x; //store inital mouse position
        oldMouseY = Input.mousePosition.y;
		// Uses camDistMax as set by Initialise. A camDist of 85 gives 1 - 85/200 = 0.575.
		GridFlags.zoomFactor = (1.0f - camDist / camDistMax);

        RecalculateCamera();

    }

    /// <summary>
    /// Places the camera camDist away from the pan point, pitched by camRotX and turned by camRotY.
    /// For example, rotX 0, rotY 0 and dist 200 put it at (camPosX, 0, camPosZ - 200).
    /// </summary>
    public static void RecalculateCamera()
    {
		float xVal = 0.0f;
		float yVal = 0.0f;
		float zVal = 0.0f;

		// A negative camRotX gives a negative sine, so the camera sits above the ground plane.
		yVal = -(camDist * Mathf.Sin(camRotX));
		zVal = -(camDist * Mathf.Cos(camRotX));

		// The yaw splits the horizontal arm zVal into x and z parts, so the arm keeps its length.
		xVal = (zVal * (Mathf.Sin(camRotY))); //zVal is calculated with equatiion above. This line calculates the 'hypotenuse' of x and z to get the xyz vector of the distance from camDist
		zVal = (zVal * (Mathf.Cos(camRotY)));

		// The target height is fixed at -3. The camera height depends only on pitch and distance.
		Vector3 lookAt = new Vector3(camPosX, -3, camPosZ);
		Camera.main.transform.position = new Vector3((xVal + camPosX), yVal, (zVal + camPosZ));
		Camera.main.transform.LookAt(lookAt);
    }

	public static float oldMouseX; //where the mouse was
	public static float oldMouseY; //where the mouse was

	public static float camRotX; //X and Y rotation of the camera
	public static float camRotY;

	public static float camPosX; //Camera position. used for panning
	public static float camPosZ;

	public static float camDist; //Camera distance in floats. Used for the |<------>| scolling
	private static float mouseScroll;

	public static float zoomFactor;    //Camera zoom. Used for zooming the colour in the 3D grids. not used in 2D grids.
	public static float camDistMax; //Maximum distance this may get. 200.0f
	public static float scrollVel; //Velocity of the scrolling.



    public static void LoadPlaybackCamera() {
        float x = 0.0f;
        float y = 0.0f;
        float width = 30;
        
        // orthographicSize is half the visible height, so 30 shows 60 units vertically.
        Camera.main.isOrthoGraphic = true;
        Camera.main.orthographicSize = width;
        // The camera sits at z -10 and looks along +z at the same x and y, giving a square-on
        // view.
        Camera.main.transform.position = new Vector3(x, y, -10f);
        Camera.main.transform.LookAt(new Vector3(x, y, 0.0f));
    }
    public static void Load2DCamera(int gridID) {
        // Each gridID keeps its own saved view. Missing keys fall back to the defaults given here.
        float x = PlayerPrefs.GetFloat("2dx" + gridID, 0.0f);
        float y = PlayerPrefs.GetFloat("2dy" + gridID, 0.0f);
        float width = PlayerPrefs.GetFloat("2dzoom" + gridID, 30);

        Camera.main.isOrthoGraphic = true;
        Camera.main.orthographicSize = width;
        Camera.main.transform.position = new Vector3(x, y, -10f);
        Camera.main.transform.LookAt(new Vector3(x, y, 0.0f));
    }

    public static void Load3DCamera(int gridID) {
        //set defaults
        camPosX = PlayerPrefs.GetFloat("3dx" + gridID, 0.0f);
        camPosZ = PlayerPrefs.GetFloat("3dz" + gridID, -6.0f);
        camRotX = PlayerPrefs.GetFloat("3dxr" + gridID, -0.87266463f);
        camRotY = PlayerPrefs.GetFloat("3dyr" + gridID, 0.0f);
        // camDistMax must already be set for the zoom factor. A stored camDist is not clamped
        // here.
        camDist = PlayerPrefs.GetFloat("3dzoom" + gridID, 200.0f);
        GridFlags.zoomFactor = (1.0f - camDist / camDistMax);

        Camera.main.isOrthoGraphic = false;
        RecalculateCamera();
    }

    /// <summary>
    /// Reads the live camera, so call this while the 2D view is the active one.
    /// </summary>
    public static void Save2DCamera(int gridID) {
        PlayerPrefs.SetFloat("2dx" + gridID, Camera.main.transform.position.x);
        PlayerPrefs.SetFloat("2dy" + gridID, Camera.main.transform.position.y);
        PlayerPrefs.SetFloat("2dzoom" + gridID, Camera.main.orthographicSize);
    }

    public static void Save3DCamera(int gridID) {
        PlayerPrefs.SetFloat("3dx" + gridID, camPosX);
        PlayerPrefs.SetFloat("3dz" + gridID, camPosZ);
        PlayerPrefs.SetFloat("3dxr" + gridID, camRotX);
        PlayerPrefs.SetFloat("3dyr" + gridID, camRotY);
        PlayerPrefs.SetFloat("3dzoom" + gridID, camDist);

    }
    /// <summary>
    /// Runs each frame. 2D grids pan and zoom the orthographic size, 3D grids orbit, zoom and pan
    /// the perspective camera, and other grid types do nothing.
    /// </summary>
    public static void Update() {
        Vector2 flatForward;
        if (GridManager.IsGrid2D()) 
        {
            // The sign is the opposite of the 3D branch, because here a larger value means zoomed
            // out.
            mouseScroll = -Input.GetAxis("Mouse ScrollWheel") * 40f;

            if (Input.GetKey(KeyCode.I)) {
                scrollVel += 100f * Time.deltaTime;
                mouseScroll = -scrollVel * Time.deltaTime;
            }
            else if (Input.GetKey(KeyCode.O)) {
                scrollVel += 100f * Time.deltaTime;
                mouseScroll = scrollVel * Time.deltaTime;
            }
            else if (Input.GetKeyUp(KeyCode.I) || Input.GetKeyUp(KeyCode.O)) {
                scrollVel = 0.0f;
            }

            Camera.main.orthographicSize += mouseScroll;

            
            // Keeps the orthographic size within 10 to 100.
            if (Camera.main.orthographicSize < 10) {
                Camera.main.orthographicSize = 10;
            }
            if (Camera.main.orthographicSize > 100) {
                Camera.main.orthographicSize = 100;
            }

            //Panning
            if (Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Tab)) //begin panning if middle mouse pressed
            {
                // Re-bases on press so the first pan frame moves nothing.
                oldMouseX = Input.mousePosition.x;
                oldMouseY = Input.mousePosition.y;

            }
            else if (Input.GetMouseButton(2) || Input.GetKey(KeyCode.Tab)) { //continue panning with mouse updates.

                var pos = Camera.main.transform.position;
                // Pans at a fixed 0.1 world units per pixel. Subtracting makes the content follow
                // the cursor.
                pos.x -= (Input.mousePosition.x - oldMouseX) * 0.1f;
                pos.y -= (Input.mousePosition.y - oldMouseY) * 0.1f;
                Camera.main.transform.position = pos;
                oldMouseX = Input.mousePosition.x;
                oldMouseY = Input.mousePosition.y;
            }

            return;
            
        }
        if (!GridManager.IsGrid3D())
        {
            return;
        }
        mouseScroll = Input.GetAxis("Mouse ScrollWheel") * 40.0f; //get the scroll amount. It'll be a 0.01f change or somerthing, sgnifiy this with a higher number

        //if I or O pressed, use that instead.
        if (Input.GetKey(KeyCode.I)) {
            scrollVel += 100f * Time.deltaTime;
            mouseScroll = scrollVel * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.O)) {
            scrollVel += 100f * Time.deltaTime;
            mouseScroll = -scrollVel * Time.deltaTime;
        }
        else if (Input.GetKeyUp(KeyCode.I) || Input.GetKeyUp(KeyCode.O)) {
            scrollVel = 0.0f;
        }

        
        // Nothing is recalculated on frames without zoom input.
        if (mouseScroll != 0.0f) //if changed 
        {
            //zoom
            camDist -= mouseScroll; //increment distance

            // camDist stays within 10 to 200, so with camDistMax at 200 the zoomFactor stays
            // within 0 to 0.95.
            if (camDist > 200.0f)
            {
                camDist = 200.0f; //stop it from overzooming

            }
            else if (camDist < 10.0f)
            {
                camDist = 10.0f; //constrain the lower end (too zoomed in)
            }
            RecalculateCamera();
            GridFlags.zoomFactor = (1 - camDist / camDistMax); //recalculate how coloured outter cylinder should be
        }
        // Releasing LeftShift also re-bases, so rotation resumes without a jump from mouse
        // movement made while shift was held.
        if (Input.GetMouseButtonDown(1) || Input.GetKeyUp(KeyCode.LeftShift)) //begin rotating if right mouse pressed
		{
			oldMouseX = Input.mousePosition.x;
			oldMouseY = Input.mousePosition.y;

        }
        else if (Input.GetMouseButton(1) && !Input.GetKey(KeyCode.LeftShift)) { //continue rotation (rotate camera xRot and yRot)
            // Mathf works in radians, so 200 pixels of drag turn the camera by one radian.
            float diffX = (Input.mousePosition.x - oldMouseX) / 200.0f;
            float diffY = (Input.mousePosition.y - oldMouseY) / 200.0f;

			camRotY += diffX;
			camRotX += diffY;

            // Cos is still slightly positive at ±1.57, so the horizontal arm in RecalculateCamera
            // keeps its sign and the view does not flip.
            if (camRotX < -1.57f)
            {
                camRotX = -1.57f; //constrain it


            }
            else if (camRotX > 1.57f)
            {
                camRotX = 1.57f;
            }

			oldMouseX = Input.mousePosition.x; //continue panning
			oldMouseY = Input.mousePosition.y;
			RecalculateCamera(); //rotate the camera (using the new calculations)
		}
		else if (Input.GetMouseButtonDown(2) || Input.GetKeyDown(KeyCode.Tab)) //begin panning if middle mouse pressed
		{
            oldMouseX = Input.mousePosition.x;
            oldMouseY = Input.mousePosition.y;

		}
		else if (Input.GetMouseButton(2) || Input.GetKey(KeyCode.Tab)) { //continue panning with mouse updates.
			// Forward is flattened onto the XZ plane and normalised, so vertical drag moves along
			// the ground at the same rate at any pitch.
			flatForward = new Vector2 (0,0);
            flatForward.x = Camera.main.transform.forward.x;
			flatForward.y = Camera.main.transform.forward.z;
			flatForward.Normalize();
			// Pan speed scales with distance: at camDist 200 one pixel moves 0.4 units, at 10 only
			// 0.02.
			camPosX -= Camera.main.transform.right.x * (Input.mousePosition.x-oldMouseX) / 500.0f * camDist;
			camPosZ -= Camera.main.transform.right.z * (Input.mousePosition.x-oldMouseX) / 500.0f * camDist;
			camPosX -= flatForward.x * (Input.mousePosition.y-oldMouseY) / 500.0f * camDist;
			camPosZ -= flatForward.y * (Input.mousePosition.y-oldMouseY) / 500.0f * camDist;
			oldMouseX = Input.mousePosition.x;
			oldMouseY = Input.mousePosition.y;
			// Only X is bounded, to half the widest grid on either side of zero.
			if (camPosX < -GridManager.GetMaxWidth()/2)
			{
				camPosX = -GridManager.GetMaxWidth()/2;
			}
			else if (camPosX > GridManager.GetMaxWidth()/2)
			{
				camPosX = GridManager.GetMaxWidth()/2;
			}
			RecalculateCamera();
		}
    }
}
