/*
 * Switches between the main menu's panels with a horizontal slide. Secondary panels start hidden
 * and parked one width to the left. setCPanel initializes the target, then runs two parallel
 * half-second tweens that push the current panel off to the right and pull the target in. doneAnim
 * then finishes the swap, and switch requests are ignored while a transition runs.
 */
using UnityEngine;
using System.Collections;

public class MainMenuControler : MonoBehaviour
{
    public RectTransform mainPanel;
    public RectTransform settingsPanel;
    public RectTransform loadPanel;
    public RectTransform namePanel;

    public RectTransform cPanel;

    public bool isAnimating
    {
        get
        {
            return _isAnimating;
        }
    }

    private RectTransform fromPanel, toPanel;

    private bool _isAnimating;

    public void Start()
    {
        settingsPanel.gameObject.SetActive(false);
        loadPanel.gameObject.SetActive(false);
        namePanel.gameObject.SetActive(false);

        loadPanel.localPosition = new Vector3(-loadPanel.rect.width, 0, 0);
        settingsPanel.localPosition = new Vector3(-settingsPanel.rect.width, 0, 0);
        namePanel.localPosition = new Vector3(-namePanel.rect.width, 0, 0);

        cPanel = mainPanel;

        InteropEventDispatcher.getInstance().ShowNameInputEvent += doShowNameInput;
        InteropEventDispatcher.getInstance().ResolutionChangedEvent += resolutionChanged;

        // Raised right after subscribing, so doShowNameInput on this object receives it and the
        // first transition goes to the name panel.
        InteropEventDispatcher.getInstance().dispatchShowNameInputEvent();
    }

    private void resolutionChanged(Resolution resolution, bool initial, bool needsConfirmation)
    {
    }

    private void doShowNameInput()
    {
        setCPanel(namePanel);
    }

    public void setCPanel(RectTransform panel)
    {
        if(_isAnimating)
            return;

        // Every panel passed in needs a MenuPanelBase component, or GetComponent returns null and
        // this line throws.
        panel.GetComponent<MenuPanelBase>().Init();
        panel.gameObject.SetActive(true);
        panel.localPosition = new Vector3(-panel.rect.width, 0, 0);

        Hashtable hash = new Hashtable();
        // The tween callbacks are given by name and invoked on this gameObject. With width 800,
        // the current panel moves from x 0 to 800 while the target moves from -800 to 0.
        hash.Add("from", 0f);
        hash.Add("to", cPanel.rect.width);
        hash.Add("time", 0.5f);
        hash.Add("onupdate", "setMainXValue");
        fromPanel = cPanel;

        iTween.ValueTo(gameObject, hash);
  
        hash = new Hashtable();
        hash.Add("from", panel.localPosition.x);
        hash.Add("to", 0f);
        hash.Add("time", 0.5f);
        hash.Add("onupdate", "setSettingsXValue");
        hash.Add("oncomplete", "doneAnim");

        iTween.ValueTo(gameObject, hash);

        toPanel = panel;
        _isAnimating = true;
    }

    private void setMainXValue(float val)
    {
        fromPanel.localPosition = new Vector3(val, 0f, 0f);
    }

    private void setSettingsXValue(float val)
    {
        toPanel.localPosition = new Vector3(val, 0f, 0f);
    }

    /// <summary>
    /// Hooked only to the incoming tween's oncomplete. It deactivates the outgoing panel and makes
    /// the target current.
    /// </summary>
    private void doneAnim()
    {
        _isAnimating = false;
        cPanel.gameObject.SetActive(false);
        cPanel = toPanel;
    }

}
