/*
 * Handle that follows the pointer along world x only, projecting the mouse at the handle's screen
 * depth. It reports presses, releases and drags for its step to GridManager.
 */
using UnityEngine;

public class DragAxisX : DragAxis {

	void OnMouseDrag () {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        transform.position = transform.position - new Vector3(offset.x, 0, 0);

        GridManager.HandleDragX(step);
    }

    void OnMouseDown()
    {
        GridManager.HandleAxisX(step, true);
        this.MouseDownColour();
    }

    void OnMouseUp()
    {
        GridManager.HandleAxisX(step, false);
        this.MouseUpColour();
    }
}
