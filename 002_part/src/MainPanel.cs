/*
 * Wires the main menu buttons. Settings and load slide to their panels through the controller, new
 * game and multiplayer both raise NewGameClickEvent, continue loads slot 0 and exit quits the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainPanel : MenuPanelBase
{
    public Button settingsButton, loadButton, newGame, continueButton, multiPlayerButton, exitButton;

    public MainMenuControler mainRef;

    void Start ()
    {
        exitButton.onClick.AddListener(exitButtonClicked);
        newGame.onClick.AddListener(newGameClicked);

        settingsButton.onClick.AddListener(doSettingsClick);
        multiPlayerButton.onClick.AddListener(onlineGameClicked);

        loadButton.onClick.AddListener(doLoadClick);

        // Continue is enabled only if slot 0 has a save date. The list needs at least one entry,
        // so with no listener attached the empty fallback list makes meta[0] throw.
        List<SaveMeta> meta = InteropEventDispatcher.getInstance().getSaveSlotMetas();

        if(meta[0].saveDate == string.Empty)
        {
            continueButton.interactable = false;
        }
        else
        {
            continueButton.onClick.AddListener(continueClicked);
        }
    }

    private void continueClicked()
    {
        InteropEventDispatcher.getInstance().dispatchLoadGameEvent(0);
    }

    private void newGameClicked()
    {
        InteropEventDispatcher.getInstance().dispatchNewGameClickEvent();
    }

    private void onlineGameClicked()
    {
        InteropEventDispatcher.getInstance().dispatchNewGameClickEvent();
    }
	
    private void exitButtonClicked()
    {
        Application.Quit();
    }

    private void doSettingsClick()
    {
        mainRef.setCPanel(mainRef.settingsPanel);
    }

    private void doLoadClick()
    {
        mainRef.setCPanel(mainRef.loadPanel);
    }
}
