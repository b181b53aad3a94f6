/*
 * Shows the 3D nametag of a car from a team other than the local player's. Awake caches the
 * scene's Game, the root Car and the NetCar nametag, and builds a centred white label style from
 * the skin's Label font. Update then toggles the tag each frame.
 */
using UnityEngine;

public class DrawPlayerName : MonoBehaviour
{
    public GUISkin guiSKin;
    public Transform positionDisplay;
    public Texture2D hpLine;
    string playerName;
    Car player;
    Color teamColor;
    string teamName;
    public float cShowName;
    TextMesh nametag;
    GUIStyle hpStyle = new GUIStyle();

    private Game g;


    private void Awake()
    {
        g = FindObjectOfType(typeof(Game)) as Game;
        player = transform.root.GetComponent<Car>();
        nametag = transform.root.GetComponent<NetCar>().nametag;
        if (!positionDisplay)
            positionDisplay = transform;
        hpStyle.font = guiSKin.font;
        hpStyle.fontSize = guiSKin.GetStyle("Label").fontSize;
        hpStyle.normal.textColor = Color.white;
        hpStyle.alignment = TextAnchor.MiddleCenter;
        GUI.color = Color.white;
    }

    void setNameColor(string _teamName)
    {
        teamName = _teamName;
        // Any team name other than exactly "red" gets blue.
        if (teamName == "red")
            teamColor = new Color(1f, 0.3f, 0.3f, 0.8f);
        else
            teamColor = new Color(0.3f, 0.3f, 1f, 0.8f);
    }

    void Update()
    {

        if (nametag != null && g.player != null && teamName != g.player.teamName)
        {
            // cShowName counts down in seconds. Set to 2, it keeps the tag on for about 2 seconds,
            // unless the car is occupied.
            if (cShowName > 0f || player.isInCar)
            {
                cShowName -= Time.deltaTime;

                nametag.renderer.enabled = true;
            }
            else
            {
                nametag.renderer.enabled = false;
            }
        }
    }
}
