/*
 * Base for axis drag handles: black at rest, blue on hover, green while pressed. The selected flag
 * keeps a pressed handle green when the pointer leaves it, until MouseUpColour restores the shared
 * original colour.
 */
using UnityEngine;

public class DragAxis : MonoBehaviour {
    public static Color originalColor;
    public int step;

    private bool selected;
	// Use this for initialization
	void Start () 
    {
        renderer.material.color = DragAxis.originalColor = Color.black;
	}

    public void MouseDownColour()
    {
        this.selected = true;
        renderer.material.color = Color.green;
    }

    public void MouseUpColour()
    {
        this.selected = false;
        renderer.material.color = DragAxis.originalColor;
    }

    void OnMouseOver()
    {
        if (this.selected)
        {
            renderer.material.color = Color.green;
        }
        else
        {
            renderer.material.color = Color.blue;
        }
    }

    void OnMouseExit()
    {
        if (this.selected)
        {
            renderer.material.color = Color.green;
        }
        else
        {
            renderer.material.color = DragAxis.originalColor;
        }
    }
}
