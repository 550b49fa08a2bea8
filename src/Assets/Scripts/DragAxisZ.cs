/*
 * Same as the x handle but moves along world z only, projecting the mouse at the handle's screen
 * depth. It reports presses, releases and drags for its step to GridManager's z handlers.
 */
using UnityEngine;

public class DragAxisZ : DragAxis {

	void OnMouseDrag()
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        transform.position = transform.position - new Vector3(0, 0, offset.z);

        GridManager.HandleDragZ(step);
    }

    void OnMouseDown()
    {
        GridManager.HandleAxisZ(step, true);
        this.MouseDownColour();
    }

    void OnMouseUp()
    {
        GridManager.HandleAxisZ(step, false);
        this.MouseUpColour();
    }
}
