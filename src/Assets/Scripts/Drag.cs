/*
 * Scene marker for one grid point that shows its state through its material colour and keeps
 * attached labels placed next to it. Select, Lock and Deselect set both the material colour and
 * normalColor. Hover changes only the material colour, so MouseOutColour can restore the state
 * colour. setTextMesh registers labels with an anchor axis, and UpdateTextMesh repositions them
 * after the point moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class Drag : MonoBehaviour {
    /// <summary>
    /// Shared by all instances. Each Start overwrites it with that object's starting colour, and
    /// Deselect restores it.
    /// </summary>
    public static Color originalColor;
    public Color normalColor;
    public bool selected;
    public int id;
    public int x, y;
    public List<TextMesh> textMesh = new List<TextMesh>();
    public List<string> anchorStrings = new List<string>();

	// Use this for initialization
	void Start () {
        selected = false;
        originalColor = normalColor = renderer.material.color;
	}

    public void setTextMesh(TextMesh mesh, string anchor)
    {
        bool found = false;
        // A mesh already in the list is ignored and keeps its first anchor.
        for (int i = 0; !found && i < textMesh.Count; i++)
        {
            if (textMesh[i] == mesh)
            {
                found = true;
            }
        }

        if (!found)
        {
            this.textMesh.Add(mesh);
            this.anchorStrings.Add(anchor);
        }
    }

    /// <summary>
    /// The axis argument is x, z or all; any other value, including the default, only copies the
    /// point's height. A label anchored on the moved axis sits 2 units from the point: on the
    /// negative side when the point's x field (y field for z) is 0, and on the positive side
    /// otherwise. Other labels follow the point on that axis.
    /// </summary>
    public void UpdateTextMesh(string updatingAxis = "")
    {
        for (int i = 0; i < this.textMesh.Count; i++)
        {
            // Destroyed meshes test false in Unity and are skipped.
            if (textMesh[i])
            {
                Vector3 temp_pos = this.textMesh[i].transform.position;
                if (updatingAxis == "x" || updatingAxis == "all")
                {
                    if (this.anchorStrings[i] == "x")
                    {
                        if (this.x == 0)
                        {
                            temp_pos.x = this.transform.position.x - 2;
                        }
                        else
                        {
                            temp_pos.x = this.transform.position.x + 2;
                        }
                    }
                    else
                    {
                        temp_pos.x = this.transform.position.x;
                    }
                }
                if (updatingAxis == "z" || updatingAxis == "all")
                {
                    if (this.anchorStrings[i] == "z")
                    {
                        if (this.y == 0)
                        {
                            temp_pos.z = this.transform.position.z - 2;
                        }
                        else
                        {
                            temp_pos.z = this.transform.position.z + 2;
                        }
                    }
                    else
                    {
                        temp_pos.z = this.transform.position.z;
                    }
                }
                temp_pos.y = this.transform.position.y;
                
                this.textMesh[i].transform.position = temp_pos;
            }
        }
    }

    public void Select(bool isPointLocked)
    {
        selected = true;

        if (isPointLocked)
        {
            renderer.material.color = this.normalColor = Color.yellow;
        }
        else
        {
            renderer.material.color = this.normalColor = Color.green;
        }
    }

    public void Deselect()
    {
        selected = false;
        renderer.material.color = this.normalColor = Drag.originalColor;
    }

    public void Lock(bool isPointLocked)
    {
        if (isPointLocked)
        {
            renderer.material.color = this.normalColor = Color.red;
        }
        else
        {
            renderer.material.color = this.normalColor = Color.green;
        }
    }

    public void MouseOverColour()
    {
        renderer.material.color = Color.blue;
    }

    public void MouseOutColour()
    {
        renderer.material.color = normalColor;
    }
}
