/*
 * Collects a name and a nickname and refuses to continue while either is blank after trimming. The
 * error text shows after a failed OK and hides whenever the panel is enabled or the name changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameInputPanel : MenuPanelBase
{
    public MainMenuControler mainRef;
    public InputField nameField, nickField;
    public Button okButton;
    public Text errorText;
	
	public void Start ()
    {
        okButton.onClick.AddListener(doOkClick);
        nameField.onValueChange.AddListener(doTextChange);
	}

    public void OnEnable()
    {
        errorText.enabled = false;
    }

    private void doOkClick()
    {
        if(nameField.text.Trim() == string.Empty || nickField.text.Trim() == string.Empty)
        {
            errorText.enabled = true;
            return;
        }

        // The untrimmed texts are sent, then the view returns to the main panel.
        InteropEventDispatcher.getInstance().dispatchNameInputDoneEvent(nameField.text, nickField.text);

        mainRef.setCPanel(mainRef.mainPanel);
    }

    private void doTextChange(string tmp)
    {
        errorText.enabled = false;
    }
}
