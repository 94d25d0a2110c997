/*
 * While the mouse is over this object's collider, draws a label beside it showing
 * World.Instance.posPoint as texture coordinates, negated, wrapped by MyHelper.Modulo with period
 * 1 and scaled by 1000.
 */
using UnityEngine;
using System;

public class TopPointeur : MonoBehaviour 
{

    bool mouseOver = false;

    public GUIStyle styleCoordinates;

    void Start () 
	{
	
	}
	

	void Update () 
	{

	}

    void OnMouseEnter()
    {
        mouseOver = true;
    }

    void OnMouseExit()
    {
        mouseOver = false;
    }

    void OnGUI()
    {
        if (mouseOver == true)
        {
            Vector2 screenPos = Camera.main.WorldToScreenPoint(transform.position);

            // WorldToScreenPoint measures y from the bottom of the screen while GUI rectangles
            // measure from the top, so y is flipped.
            screenPos.y = Screen.height - screenPos.y;

            screenPos.y -= 20;
            screenPos.x += 20;

            Vector2 showPos = MyHelper.GetPosOnTextureFrom3DPoint(World.Instance.posPoint);
            showPos = -showPos;

            showPos = MyHelper.Modulo(showPos, 1);

            string coord = "[" + Math.Round(showPos.x*1000, 2) + " ; " + Math.Round(showPos.y*1000, 2) + "]";
            GUI.Label(new Rect(screenPos, new Vector2(100, 40)), coord, styleCoordinates);
        }
    }
}
