/*
 * Base class for the draggable menu windows. Subclasses set mX, mY and mMenuRect, then call Drag
 * from OnGUI on each pass to move the window while its title strip is held.
 */
using UnityEngine;

// A Window that can be moved around by dragging.
public class DragMenu : MonoBehaviour
{
    protected bool dragging;
    protected int mX;
    protected int mY;
    protected int offsetX;
    protected int offsetY;
    protected Rect mMenuRect;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {

    }


    protected void Drag()
    {
        if (Event.current.type == EventType.MouseDown)
        {
            if (mMenuRect.Contains(Event.current.mousePosition))
            {
                // The offset is kept in GUI coordinates, whose y runs down from the top, so
                // Input's bottom-up y is flipped with Screen.height. For example, mY 100 with the
                // mouse at y 620 on a 720-pixel screen gives offsetY 0.
                offsetX = mX - (int)Input.mousePosition.x;
                offsetY = mY - (Screen.height - (int)Input.mousePosition.y);
                dragging = true;
            }
        }

        if (Event.current.type == EventType.MouseUp)
        {
            dragging = false;
        }

        // The position follows Input.mousePosition rather than the event, so the window moves on
        // every OnGUI pass until a MouseUp event arrives.
        if (dragging)
        {
            mX = (int)Input.mousePosition.x + offsetX;
            mY = Screen.height - (int)Input.mousePosition.y + offsetY;
            mMenuRect.x = mX;
            mMenuRect.y = mY;
        }
    }
}
