/*
 * Lists the save slots in the load menu and requests loading the slot the player clicks. Init
 * fills each slot button from save metadata fetched through the dispatcher and labels empty slots
 * "Gol". slotClicked relies on that label to ignore empty slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadPanel : MenuPanelBase
{
    public MainMenuControler mainRef;

    public Button backBtn;
    public Button[] saveSlots;

    void Start ()
    {
        backBtn.onClick.AddListener(doBackClick);

        for(int i = 0; i < saveSlots.Length; i ++)
        {
            Button tmp = saveSlots[i];
            int tempI = i; //tempI is used so to avoid the Lambda computed variable
            tmp.onClick.AddListener(() => slotClicked(tempI));
        }
    }

    public void slotClicked(int index)
    {   
        if(saveSlots[index].transform.FindChild("raceField").GetComponent<Text>().text != "Gol")
        {
            InteropEventDispatcher.getInstance().dispatchLoadGameEvent(index);
        }
    }

    public override void Init ()
    {
        Debug.Log("Init");
        // Expects at least one entry per slot button. With fewer entries, such as the empty list
        // returned when no one answers, meta[i] throws.
        List<SaveMeta> meta = InteropEventDispatcher.getInstance().getSaveSlotMetas();

        for(int i = 0; i < saveSlots.Length; i ++)
        {
            Button tmp = saveSlots[i];

            if(meta[i].saveDate != string.Empty) 
            {
                // A filled slot shows its race count: 3 races gives "Cursa 3".
                tmp.transform.FindChild("raceField").GetComponent<Text>().text = "Cursa " + meta[i].numberOfRacesDone;
                tmp.transform.FindChild("dateField").GetComponent<Text>().text = meta[i].saveDate;
            }
            else
            {
                tmp.interactable = false;
                tmp.transform.FindChild("raceField").GetComponent<Text>().text = "Gol";
                tmp.transform.FindChild("dateField").GetComponent<Text>().text = string.Empty;
            }
        }
    }

    private void doBackClick()
    {
        mainRef.setCPanel(mainRef.mainPanel);
    }
}
