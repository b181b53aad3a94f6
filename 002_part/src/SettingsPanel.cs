/*
 * Edits quality, resolution and volumes in the settings menu. Init loads the current settings
 * through the dispatcher and builds the option lists. The arrow buttons move indexes within those
 * lists, and render writes the state to the widgets. Volume sliders apply at once through the Game
 * object, and OK sends the chosen settings through the dispatcher and slides back to the main
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsPanel : MenuPanelBase
{
    public MainMenuControler mainRef;
    public Button okBtn;

    public Slider musicSlider, sfxSlider;

    public Text resolutionText, qualityText;
    public Button prevQuality, nextQuality, prevResolution, nextResolution;

    private List<string> qualityStrings;
    private int cQualityIndex;

    private List<string> resolutionList;
    private int cResolutionIndex;

    private float cMusic, cSfx;
    private Game g;


    private void Awake()
    {
        // Game is looked up once. If the scene has none, g stays null and the volume setters
        // throw.
        g = FindObjectOfType(typeof(Game)) as Game;
    }
	
    private void Start()
    {
        sfxSlider.onValueChanged.AddListener(setSoundVol);
        musicSlider.onValueChanged.AddListener(setMusicVol);
        okBtn.onClick.AddListener(settingsOkClick);
        prevQuality.onClick.AddListener(()=>setQyality(-1));
        nextQuality.onClick.AddListener(()=>setQyality(1));
        nextResolution.onClick.AddListener(()=>setResolution(1));
        prevResolution.onClick.AddListener(()=>setResolution(-1));
        InteropEventDispatcher.getInstance().ResolutionChangedEvent += resolutionChanged;
        // okBtn now has two listeners, run in this order: settingsOkClick, added earlier, slides
        // back to the main panel, then this one dispatches the settings.
        okBtn.onClick.AddListener(okButtonClick);
    }  

    private void okButtonClick()
    {
        // Index 0..2 maps to the config strings low, medium and high. The default only applies to
        // an index outside that range.
        string quality = "medium";

        switch(cQualityIndex)
        {
            case 0:
                quality = "low";
                break;

            case 1:
                quality = "medium";
                break;

            case 2:
                quality = "high";
                break;
        }

        SettingsRep newSett = new SettingsRep(sfxSlider.value, musicSlider.value, resolutionList[cResolutionIndex], quality);
        InteropEventDispatcher.getInstance().dispatchSettingsChangedByUserEvent(newSett);
    }
		
    private void resolutionChanged(Resolution resolution, bool initial, bool needsConfirmation)
    {
        // Initial notifications are ignored. Otherwise an unlisted size such as 1000x700 raises
        // InvalidResolutionEvent and leaves the index unchanged, while a listed one updates the
        // index without re-rendering.
        if(!initial)
        {
            string res = resolution.width + "x" + resolution.height;

            if(resolutionList.IndexOf(res) == -1)
            {
                Debug.Log("Resolution is not supported(Unity detection)!");
                InteropEventDispatcher.getInstance().dispatchInvalidResolutionEvent(false);
            }
            else
            {
                cResolutionIndex = resolutionList.IndexOf(res);
            }
        }
    }

    private void setResolution(int modifyer)
    {
        // Keeps the index within 0..Count-1: with 5 resolutions at index 4, +1 gives 5 and is
        // ignored.
        if(cResolutionIndex + modifyer >= 0 && cResolutionIndex + modifyer <= resolutionList.Count - 1)
        {
            cResolutionIndex += modifyer;
            render();
        }
    }

    private void setQyality(int modifyer)
    {
        if(cQualityIndex + modifyer >= 0 && cQualityIndex + modifyer <= 2)
        {
            cQualityIndex += modifyer;
            render();
        }
    }

    public override void Init()
    {
        // Both lists are rebuilt each time the panel is shown. qualityStrings holds display labels
        // in the same order as low, medium, high.
        qualityStrings = new List<string>();
        resolutionList = new List<string>();

        qualityStrings.Add("scazuta");
        qualityStrings.Add("medie");
        qualityStrings.Add("ridicata");

        foreach(Resolution r in Screen.resolutions)
        {
            resolutionList.Add(r.width + "x" + r.height);
        }


        SettingsRep settings  = InteropEventDispatcher.getInstance().getSettings();

        // An unknown quality string leaves cQualityIndex as it was, which is 0 on first use. A
        // null result from getSettings throws here.
        switch(settings.quality)
        {
            case "high":
                cQualityIndex = 2;
                break;

            case "medium":
                cQualityIndex = 1;
                break;

            case "low":
                cQualityIndex = 0;
                break;
        }

        if(resolutionList.IndexOf(settings.resolution) == -1)
        {
            Debug.Log("Resolution is not supported(Unity detection)!");
            InteropEventDispatcher.getInstance().dispatchInvalidResolutionEvent(false);
        }
        else
        {

            cResolutionIndex = resolutionList.IndexOf(settings.resolution);
        }

        cMusic =  settings.musicVolume;
        cSfx = settings.sfxVolume;

        render();
    }

    /// <summary>
    /// Assigning a slider value that differs from the current one fires onValueChanged. That runs
    /// setMusicVol or setSoundVol and pushes the stored volume to Game again.
    /// </summary>
    private void render()
    {
        resolutionText.text = resolutionList[cResolutionIndex];
        qualityText.text = qualityStrings[cQualityIndex];

        musicSlider.value = cMusic;
        sfxSlider.value = cSfx;
    }
	
    private void settingsOkClick()
    {
        mainRef.setCPanel(mainRef.mainPanel);
    }

    private void setSoundVol(float newVol)
    {
        cSfx = newVol;
        g.setSfxVol(cSfx);
        print("NEW cSfx Vol=" + cSfx);
    }

    private void setMusicVol(float newVol)
    {
        cMusic = newVol;
        g.setMusicVol(cMusic);
        print("NEW cMusic Vol=" + cMusic);
    }
}
