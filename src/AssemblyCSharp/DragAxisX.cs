using UnityEngine;

public class DragAxisX : DragAxis {

	void OnMouseDrag () {
        Vector3 mCamera = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 offsetGUI = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mCamera.z));
        transform.position = transform.position - new Vector3(offsetGUI.x, 0, 0);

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
