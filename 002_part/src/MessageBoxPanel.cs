using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The button a message box was answered with, as MessageBoxPanel.OnClick passes it (as an int).
/// </summary>
public enum DialogResult
{
    YES,
    NO,
    OK
}

public class MessageBoxPanel : MenuPanelBase
{
    /// <summary>
    /// Holds the most recently constructed panel; getInstance returns null until one has been
    /// created.
    /// </summary>
    private static MessageBoxPanel instance;

    public Button yesButton, noButton, okButton;

    public Text textField;

    private MenuPanelBase requester; //which panel is requesting the message box

    public delegate void MessageBoxClickedDelegate(int button); // delegate for the onclick event

    private event MessageBoxClickedDelegate RealOnClick;
    /// <summary>
    /// Each subscription is also recorded in listeners so every handler can be removed after a
    /// single click.
    /// </summary>
    public event MessageBoxClickedDelegate OnClick
    {
        add
        {
            RealOnClick += value;
            // Subscribing the same handler twice adds it twice, and both copies are removed later.
            listeners.Add(value);
        }
        remove
        {
            RealOnClick -= value;
            listeners.Remove(value);
        }
    }

    public enum MessageBoxButtons
    {
        YES_NO,
        OK
    }

    //we need to keep a list of listeners bcs we want to remove them when the message box closes.
    private List<MessageBoxClickedDelegate> listeners = new List<MessageBoxClickedDelegate>();

    public MessageBoxPanel()
    {
        instance = this;
    }

    // Use this for initialization
    public void Start()
    {

        yesButton.onClick.AddListener(() => messageBoxClicked((int)DialogResult.YES));
        noButton.onClick.AddListener(() => messageBoxClicked((int)DialogResult.NO));
        okButton.onClick.AddListener(() => messageBoxClicked((int)DialogResult.OK));

    }

    /// <summary>
    /// executes the ONCLick event
    /// </summary>
    /// <param name="button"></param>
    private void messageBoxClicked(int button)
    {
        // With no subscribers a click does nothing and the box stays open.
        if (RealOnClick != null)
        {
            // The requester is shown again before the handlers run.
            this.gameObject.SetActive(false);
            requester.gameObject.SetActive(true);
            // A handler may open the next message box and subscribe to it: those listeners go to a
            // new list and stay.
            List<MessageBoxClickedDelegate> clicked = listeners;
            listeners = new List<MessageBoxClickedDelegate>();
            RealOnClick(button);
            
            //remove the listeners of this box so they are not summed for the next message box shown
            foreach (MessageBoxClickedDelegate listener in clicked)
            {
                // Only the event is changed inside the loop; the list being iterated is not
                // modified.
                RealOnClick -= listener;
            }
        }
    }

    /// <summary>
    /// Initializes the message box parameters 
    /// </summary>
    /// <param name="text">text shown in the box</param>
    /// <param name="type">type of buttons shown</param>
    /// <param name="_requester">what panel has disabled its status</param>
    public void Init(string text, MessageBoxButtons type, MenuPanelBase _requester)
    {
        // Any other value throws ArgumentOutOfRangeException before anything is shown.
        switch (type)
        {
            case MessageBoxButtons.YES_NO:
                okButton.gameObject.SetActive(false);
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                break;
            case MessageBoxButtons.OK:
                okButton.gameObject.SetActive(true);
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }
        textField.text = text;

        requester = _requester;

        // _requester must not be null; it stays hidden until a subscribed click shows it again.
        requester.gameObject.SetActive(false); // hide the requester panel
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns an instance of the message box, so we can use the messageboxpanel in other scritps
    /// </summary>
    /// <returns></returns>
    public static MessageBoxPanel getInstance()
    {
        return instance;
    }
}
