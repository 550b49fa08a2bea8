using UnityEngine;

public class DragAxisZ : DragAxis {

	void OnMouseDrag()
    {
        Vector3 mCamera = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 offsetGUI = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mCamera.z));
        transform.position = transform.position - new Vector3(0, 0, offsetGUI.z);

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
