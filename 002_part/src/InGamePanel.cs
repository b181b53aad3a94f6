/*
 * Drives the in-race HUD and the pause flow. It listens to the dispatcher's ProcEvent and routes
 * each value by its type to a text, a slider or the speedometer needle. Button clicks switch the
 * view between the main HUD, the pause panel and the save panel. Pause, continue and
 * back-to-garage are forwarded to the dispatcher as requests. Any SaveToSlotEvent takes the view
 * from the save panel back to the pause panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InGamePanel : MenuPanelBase
{
    public Text speedText, placeText;
    public Image speedometerNeedle;
    public Slider nosSlider, ammoSlider, healthSlider;
    public Button pauseButton;

    public MenuPanelBase pausePanel, mainPanel, savePanel;

    /// <summary>
    /// Kept in a field so OnDestroy can remove the same lambda instance it added; a freshly written
    /// lambda would not match it.
    /// </summary>
    private InteropEventDispatcher.SingleIntDelegate savedToSlot;
		
	public void Start ()
    {
        InteropEventDispatcher.getInstance().ProcEvent += new InteropEventDispatcher.ProcEventDelegate(valueChanged);

        pauseButton.onClick.AddListener(() => doPauseClick(true));

        (pausePanel as PausePanel).continueBtn.onClick.AddListener(() => doPauseClick(false));
        (pausePanel as PausePanel).backToGarage.onClick.AddListener(goBackPressed);

        (pausePanel as PausePanel).saveBtn.onClick.AddListener(openSavePanel);
        savedToSlot = (index) => closeSavePanel();
        InteropEventDispatcher.getInstance().SaveToSlotEvent += savedToSlot;
	}

    void OnDestroy()
    {
        // Removing through a new delegate still works because delegates compare equal when they
        // share the same target and method.
        InteropEventDispatcher.getInstance().ProcEvent -= new InteropEventDispatcher.ProcEventDelegate(valueChanged);
        InteropEventDispatcher.getInstance().SaveToSlotEvent -= savedToSlot;
    }

    private void openSavePanel()
    {
        pausePanel.gameObject.SetActive(false);
        savePanel.gameObject.SetActive(true);
        // After Init, the back listener is removed and then added again, so opening the panel
        // repeatedly leaves exactly one closeSavePanel listener. The cast assumes savePanel is a
        // SavePanel.
        savePanel.Init();

        (savePanel as SavePanel).backButton.onClick.RemoveListener(closeSavePanel);
        (savePanel as SavePanel).backButton.onClick.AddListener(closeSavePanel);
    }

    private void closeSavePanel()
    {
        pausePanel.gameObject.SetActive(true);
        savePanel.gameObject.SetActive(false);
    }

    private void goBackPressed()
    {
        InteropEventDispatcher.getInstance().dispatchGoBackToGarageEvent();
    }

    /// <summary>
    /// true pauses, hiding the HUD and showing the pause panel, and false does the reverse. The
    /// dispatcher request goes out before the panels swap.
    /// </summary>
    private void doPauseClick(bool value)
    {
        InteropEventDispatcher.getInstance().dispatchGamePauseRequestedEvent(value);

        mainPanel.gameObject.SetActive(!value);
        pausePanel.gameObject.SetActive(value);
    }
		
    private void valueChanged(InteropEventDispatcher.ProcEventType type, float value)
    {
        switch(type)
        {
            case InteropEventDispatcher.ProcEventType.POSITION:
                placeText.text = Mathf.RoundToInt(value).ToString();
                break;

            case InteropEventDispatcher.ProcEventType.AMMO:
                ammoSlider.value = value;
                break;

            case InteropEventDispatcher.ProcEventType.HEALTH:
                healthSlider.value = value;
                break;

            case InteropEventDispatcher.ProcEventType.SPEED_NUMBER:
                speedText.text = Mathf.RoundToInt(value).ToString();
                break;
            
            case InteropEventDispatcher.ProcEventType.SPEED_PROC_OF_MAX:
                moveNeedle(value);
                break;
        }
    }

    /// <summary>
    /// value is a percentage of top speed, and the dispatcher only lets 0..100 through, so the
    /// needle sweeps 0 to 273.74 degrees. The negative z angle turns it clockwise: 50 gives target
    /// 136.87 and z = -136.87.
    /// </summary>
    private void moveNeedle(float value)
    {
        float maxAng    = 273.74f;
        float target    = value * maxAng / 100f;

        speedometerNeedle.rectTransform.eulerAngles = new Vector3(0f, 0f, -target);
    }
}
