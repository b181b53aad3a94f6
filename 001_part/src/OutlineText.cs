/*
 * Draws GUILayout labels with a red one-pixel outline inside an area whose width shrinks over time
 * and then resets. Each label's rect is cached from an earlier repaint in rectList, keyed by a
 * per-label ID. Before each real label is laid out, labelOutline draws four offset red copies at
 * that cached rect. Outlines therefore appear only after the first repaint.
 */
using UnityEngine;
using System.Collections;

public class OutlineText : MonoBehaviour 
{
    private Rect areaRect	= new Rect(0,0,128,256);
    private Hashtable rectList = new Hashtable();
    private float contentStartWidth;

    public void Start () 
    {
        contentStartWidth = areaRect.width;
    }

    public void Update ()
    {
        // At 16 units per second, shrinking from 128 to below 12 takes about 7.25 seconds before
        // the width resets.
        areaRect.width -= Time.deltaTime * 16;
        if(areaRect.width < 12){areaRect.width = contentStartWidth;}
    }

    public void OnGUI () 
    {
        int rectID;
        GUIContent contents = null;

        GUILayout.BeginArea(areaRect);

        GUILayout.BeginVertical();

        rectID = 0;
        contents = new GUIContent("abcdefg");
        labelOutline(rectID, contents);
        GUILayout.Label(contents);
        stockLastRect(rectID);

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        rectID++;
        contents = new GUIContent("hi");
        labelOutline(rectID, contents);
        GUILayout.Label(contents);
        stockLastRect(rectID);
        GUILayout.EndHorizontal();

        GUILayout.FlexibleSpace();
        rectID++;
        contents = new GUIContent("jklmnopqrstuvwxyz");
        labelOutline(rectID, contents);
        GUILayout.Label(contents);
        stockLastRect(rectID);

        GUILayout.EndVertical();

        GUILayout.EndArea();
    }


    public void stockLastRect (int id_) 
    {
        // Only Repaint events store rects, so the cache holds final layout positions.
        if (Event.current.type == EventType.Repaint)
            rectList[id_] = GUILayoutUtility.GetLastRect();
    }

    public void labelOutline (int rectID_, GUIContent contents_) 
    {
        OutlineText outline = this;

        if(!rectList.ContainsKey(rectID_))return;

        Rect rect = (Rect)rectList[rectID_];
        
        if(rect.width < 0){return;}
        
        Color txtColor = GUI.color;
        GUI.color = Color.red;

        // Offsets x by -1, then +1, then back to the start, and then y by -1 and +1, drawing four
        // copies.
        rect.x += -1;
        outline.drawLayoutText(rect, contents_);
        rect.x += 2;
        outline.drawLayoutText(rect, contents_);
        rect.x += -1;

        rect.y += -1;
        outline.drawLayoutText(rect, contents_);
        rect.y += 2;
        outline.drawLayoutText(rect, contents_);

        // Restored so the real label, drawn next, keeps its own color and sits on top.
        GUI.color = txtColor;
    }


    private void drawLayoutText (Rect rect_, GUIContent contents_) 
    {
        GUILayout.BeginArea(rect_);
            GUILayout.Label(contents_);
        GUILayout.EndArea();
    }
}
