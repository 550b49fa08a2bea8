/*
 * Shows a draggable window with a top-down view around the current lerp-data object, taken from
 * the scene camera named "ZoomCamera". Update renders that camera into a 256x256 texture each
 * frame while the grid is 3D, the object exists and the window is expanded, and sets render to
 * show that a fresh image exists. OnGUI sizes the window from expand and render, draws the texture
 * and offers close and collapse buttons.
 */
using UnityEngine;

//An Orthogaphic camera viewport with access to the current map.
public class CameraPort : DragMenu
{
    private const int textureSize = 256;
    private Camera secondCamera;
    private bool render;
    private Texture2D mCameraTexture;
    private Rect mBackgroundRect;
    public bool expand = true;
    // Use this for initialization
    void Start()
    {
        render = false;
        secondCamera = GameObject.Find("ZoomCamera").GetComponent<Camera>();
        mX = mY = 100;
        mMenuRect = new Rect(mX, mY, 260, 20);
    }

    // Update is called once per frame
    void Update()
    {
        GameObject lerpData = GridManager.GetLerpData();
        if (GridManager.IsGrid3D() && lerpData && expand)
        {
            
            // Places the camera 15 units above the object at its x and z and points it straight
            // down at y 0.
            secondCamera.transform.position = new Vector3(lerpData.transform.position.x, 15, lerpData.transform.position.z);

            
            secondCamera.transform.LookAt(new Vector3(lerpData.transform.position.x, 0, lerpData.transform.position.z));
        
            // Frees the previous frame's texture before making a new one, so textures do not pile
            // up frame by frame; the RenderTexture is destroyed after the copy for the same
            // reason.
            Object.DestroyImmediate(mCameraTexture);
            mCameraTexture = new Texture2D(textureSize, textureSize);
            RenderTexture rt = new RenderTexture(textureSize, textureSize, 0);
            secondCamera.targetTexture = rt;
            secondCamera.Render();
            // ReadPixels copies from the active render texture, so it is set here and reset to
            // null afterwards, along with targetTexture, so later rendering is unaffected.
            RenderTexture.active = rt;
            mCameraTexture.ReadPixels(new Rect(0, 0, secondCamera.targetTexture.width, secondCamera.targetTexture.height), 0, 0);
            mCameraTexture.Apply();
            secondCamera.targetTexture = null;
            RenderTexture.active = null;
            Object.DestroyImmediate(rt);
            render = true;
        
        }
        else
            render = false;
    }

    void OnGUI() {
        GUI.depth = 80;
        Drag();

        // When the window is collapsed or nothing has been rendered, it is only 50 pixels tall and
        // holds just the buttons.
        if (expand && render)
            mBackgroundRect = new Rect(mX, mY, textureSize + 8, textureSize + 50);
        else
            mBackgroundRect = new Rect(mX, mY, textureSize + 8, 50);

        if (expand && render)
        {
            GUILayout.BeginArea(mBackgroundRect, "Orthographic View", GUI.skin.window);
            // Reserves layout space for the image, which is drawn after EndArea at the absolute
            // position (mX+4, mY+18) over that space.
            GUILayout.Space(textureSize);
        }
        else
            GUILayout.BeginArea(mBackgroundRect, string.Empty, GUI.skin.window);

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("X", GUILayout.Width(30)))
        {
            Destroy(this);
        }

        if (GUILayout.Button("-", GUILayout.Width(30)))
        {
            // With nothing rendered this button can only expand; Update renders only while expand
            // is true, so a collapsed window shows no image until it is expanded.
            if (!render)
                expand = true;
            else
                expand = !expand;
        }
        GUILayout.EndHorizontal();
        GUILayout.EndArea();

        if (expand && render)
        {
            GUI.DrawTexture(new Rect(mX + 4, mY + 18, textureSize, textureSize), mCameraTexture);
        }

        Drag();
        
    }
}
