/*
 * A process-wide singleton that connects UI panels and game logic through C# events. Each event is
 * paired with a dispatch or get method that callers invoke. When no one is subscribed, each of
 * these methods only writes a log line and does not throw. Getters that expect a reply return the
 * handler's value, or a fallback of 0, an empty list or null when no one listens. Everything goes
 * through getInstance, so subscribers and callers must reach the same instance for an event to
 * arrive.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteropEventDispatcher
{

    /// <summary>
    /// Kinds of value carried by ProcEvent. dispatchProcEvent limits all of them except
    /// SPEED_NUMBER to 0..100, and the HUD reads SPEED_PROC_OF_MAX as a percentage of top speed.
    /// </summary>
    public enum ProcEventType
    {
        POSITION,
        AMMO,
        HEALTH,
        SPEED_NUMBER,
        SPEED_PROC_OF_MAX
    }

    public delegate void SimpleDelegate();

    public delegate void NameInputDoneDelegate(string name, string nick);

    /// <summary>
    /// These can only be raised through the matching dispatch methods, because C# events cannot be
    /// invoked from outside their class.
    /// </summary>
    public event SimpleDelegate ShowNameInputEvent;
    public event NameInputDoneDelegate NameInputDoneEvent;

    /// <summary>
    /// Delegates with a return type: when several handlers are attached, invoking the event returns
    /// only the last handler's result.
    /// </summary>
    public delegate List<SaveMeta> GetSaveMetaDelegate();
    public delegate void SingleIntDelegate(int value);

    public event SingleIntDelegate LoadGameEvent;
    public event GetSaveMetaDelegate GetSaveMetaEvent;

    public delegate SettingsRep GetSettingsDelegate();

    public event GetSettingsDelegate GetSettingsEvent;
    public event SingleBoolDelegate InvalidResolutionEvent;

    public delegate void ResolutionChangedDelegate(Resolution resolution, bool initial, bool needsConfirmation);

    public event ResolutionChangedDelegate ResolutionChangedEvent;
    public event SettingsChangedByUserDelegate SettingsChangedByUserEvent;

    public delegate void SettingsChangedByUserDelegate(SettingsRep settings);

    public delegate void ProcEventDelegate(ProcEventType type, float value);

    public event ProcEventDelegate ProcEvent;
    /// <summary>
    /// true requests a pause and false a resume, as sent by the in-game panel.
    /// </summary>
    public event SingleBoolDelegate GamePauseRequestedEvent;
    public event SimpleDelegate GoBackToGarageEvent;

    public event SingleIntDelegate SaveToSlotEvent;

    public delegate void SingleBoolDelegate(bool value);
    public event SimpleDelegate NewGameClickEvent;

    public delegate void UpgradeLevelGetterDelegate(int[] levels, int[] prices);
    public event UpgradeLevelGetterDelegate UpgradeLevelChangeEvent;
    public event SimpleDelegate UpgradelevelRequestedEvent;

    public delegate int GetMoneyRequestedDelegate();
    public event GetMoneyRequestedDelegate GetMoneyRequestedEvent;
    public event SingleIntDelegate MoneyChangedEvent;

    public delegate void UpgradePurchasedDelegate(string name, int newLevel);
    public event UpgradePurchasedDelegate UpgradePurchasedEvent;

    public delegate void ColorSelectedDelegate(string color);
    public event ColorSelectedDelegate ColorSelectedEvent;

    public event SingleIntDelegate CarSelectionChangedEvent;
    public event SingleIntDelegate CarPriceChangedEvent;
    public event SimpleDelegate SelectedCarPurchasedEvent;
    
    /// <summary>
    /// Pattern shared by the dispatch methods below: invoke the event if it has subscribers,
    /// otherwise just log. Handlers run synchronously on the caller's thread in subscription order,
    /// and an exception in one stops the rest and reaches the caller.
    /// </summary>
    public void dispatchSelectedCarPurchasedEvent()
    {
        if(SelectedCarPurchasedEvent != null) 
        {
            SelectedCarPurchasedEvent();
        }
        else
        {
            Debug.Log("SelectedCarPurchasedEvent has no listeners yet, nothing will happen");
        }
    }
   
    /// <summary>
    /// Only -1 (backward) and 1 (forward) are accepted. Any other value, 0 included, throws before
    /// any listener runs.
    /// </summary>
    public void dispatchCarSelectionChangedEvent(int direction)
    {
        if(direction != -1 && direction != 1)
        {
            throw new System.ArgumentException("Direction can either be forward(1) or backwards(-1) any other values are invalid!");
        }

        if(CarSelectionChangedEvent != null) 
        {
            CarSelectionChangedEvent(direction);
        }
        else
        {
            Debug.Log("CarSelectionChangedEvent has no listeners yet, nothing will happen");
        }
    }

    public void dispatchCarPriceChangedEvent(int price)
    {
        if(CarPriceChangedEvent != null) 
        {
            CarPriceChangedEvent(price);
        }
        else
        {
            Debug.Log("CarPriceChangedEvent has no listeners yet, nothing will happen");
        }
    }

    public void dispatchColorSelectedEvent(string colorName)
    {
        if(ColorSelectedEvent != null) 
        {
            ColorSelectedEvent(colorName);
        }
        else
        {
            Debug.Log("ColorSelectedEvent has no listeners yet, nothing will happen");   
        }
    }

    public void dispatchMoneyChangedEvent(int newValue)
    {
        if(MoneyChangedEvent != null)
        {
            MoneyChangedEvent(newValue);
        }
        else
        {
            Debug.Log("MoneyChangedEvent has no listeners yet, nothing will happen");
        }
    }

    public void dispatchUpgradePurchasedEvent(string name, int newLevel)
    {
        if(UpgradePurchasedEvent != null)
        {
            UpgradePurchasedEvent(name, newLevel);
        }
        else
        {
            Debug.Log("UpgradePurchasedEvent has no listeners yet, nothing will happen");    
        }
    }

    public void dispatchUpgradelevelRequestedEvent()
    {
        if(UpgradelevelRequestedEvent != null)
        {
            UpgradelevelRequestedEvent();
        }
        else
        {
            Debug.Log("UpgradelevelRequestedEvent has no listeners yet, nothing will happen");        
        }
    }

    /// <summary>
    /// Returns the money reported by the last attached handler, or 0 when none is attached, so the
    /// caller gets 0 in both of those cases.
    /// </summary>
    public int dispatchGetMoneyRequestedEvent()
    {
        if(GetMoneyRequestedEvent != null)
        {
            return GetMoneyRequestedEvent();
        }

        Debug.Log("GetMoneyRequestedEvent has no listeners yet, nothing will happen");
        return 0;
    }

    public void dispatchUpgradeLevelChangeEvent(int[] levels, int[] prices)
    {
        if(UpgradeLevelChangeEvent != null)
        {
            UpgradeLevelChangeEvent(levels, prices);
        }
        else
        {
            Debug.Log("UpgradeLevelChangeEvent has no listeners yet, nothing will happen");
        }
    }

    public void dispatchNewGameClickEvent()
    {
        if(NewGameClickEvent != null)
        {
            NewGameClickEvent();
        }
        else
        {
            Debug.Log("NewGameClickEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchSaveToSlotEvent(int index)
    {
        if(SaveToSlotEvent != null)
        {
            SaveToSlotEvent(index);
        }
        else
        {
            Debug.Log("SaveToSlotEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchGoBackToGarageEvent()
    {
        if(GoBackToGarageEvent != null)
        {
            GoBackToGarageEvent();
        }
        else
        {
            Debug.Log("GoBackToGarageEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchGamePauseRequestedEvent(bool pause)
    {
        if(GamePauseRequestedEvent != null)
        {
            GamePauseRequestedEvent(pause);
        }
        else
        {
            Debug.Log("GamePauseRequestedEvent has no listener yet, nothing will happen");
        }
    }

    /// <summary>
    /// Validation runs before dispatch and throws rather than clamping. Worked cases: HEALTH 120
    /// throws, SPEED_NUMBER 180 passes, AMMO 100 passes, and any negative value throws,
    /// SPEED_NUMBER included.
    /// </summary>
    public void dispatchProcEvent(ProcEventType type, float value)
    {
        if(type != ProcEventType.SPEED_NUMBER && value > 100)
            throw new System.ArgumentException("Invalid value, only event type SPEED_NUMBER can have larger value than 100");

        if(value < 0)
            throw new System.ArgumentException("Invalid value, value must be >=0");

        if(ProcEvent != null)
        {
            ProcEvent(type, value);
        }
        else
        {
            Debug.Log("ProcEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchSettingsChangedByUserEvent(SettingsRep settings)
    {
        if(SettingsChangedByUserEvent != null)
        {
            SettingsChangedByUserEvent(settings);
        }
        else
        {
            Debug.Log("SettingsChangedByUserEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchResolutionChangedEvent(Resolution resolution, bool initial, bool needsConfirm)
    {
        if(ResolutionChangedEvent != null)
        {
            ResolutionChangedEvent(resolution, initial, needsConfirm);
        }
        else
        {
            Debug.Log("ResolutionChangedEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchInvalidResolutionEvent(bool resetToMinimum)
    {
        if(InvalidResolutionEvent != null)
        {
            InvalidResolutionEvent(resetToMinimum);
        }
        else
        {
            Debug.Log("InvalidResolutionEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchShowNameInputEvent()
    {
        if(ShowNameInputEvent != null)
        {
            ShowNameInputEvent();
        }
        else
        {
            Debug.Log("ShowNameInputEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchNameInputDoneEvent(string name, string nick)
    {
        if(NameInputDoneEvent != null)
        {
            NameInputDoneEvent(name, nick);
        }
        else
        {
            Debug.Log("NameInputDoneEvent has no listener yet, nothing will happen");
        }
    }

    public void dispatchLoadGameEvent(int slot)
    {
        if(LoadGameEvent != null)
        {
            LoadGameEvent(slot);
        }
        else
        {
            Debug.Log("LoadGameEvent has no listener yet, nothing will happen");
        }
    }
    
    /// <summary>
    /// Starts with an empty list, so with no listener callers receive an empty list rather than
    /// null. A handler's return replaces it entirely, so whatever the handler returns is what the
    /// caller sees.
    /// </summary>
    public List<SaveMeta> getSaveSlotMetas()
    {
        List<SaveMeta> result = new List<SaveMeta>();

        if(GetSaveMetaEvent != null)
        {
            result = GetSaveMetaEvent();
        }
        else
        {
            Debug.Log("GetSaveMetaEvent has no listener yet, nothing will happen");
        }

        return result;
    }

    /// <summary>
    /// Unlike getSaveSlotMetas, this falls back to null when no listener is attached. Callers that
    /// read fields off the result need a listener in place first.
    /// </summary>
    public SettingsRep getSettings() 
    {
        SettingsRep result = null;

        if(GetSettingsEvent != null)
        {
            result = GetSettingsEvent();
        }
        else
        {
            Debug.Log("GetSettingsEvent has no listener yet, nothing will happen");
        }

        return result;
    }
            
    // do NOT touch this
    //-------------------------
    private static InteropEventDispatcher instance;

    /// <summary>
    /// The constructor registers itself as the static instance, so every construction, including
    /// the one in reset, replaces the instance that was there.
    /// </summary>
    private InteropEventDispatcher() 
    {
        instance = this;
    }

    /// <summary>
    /// Creates the instance lazily on first access. The constructor's side effect fills the static
    /// field, which is why the result of the new expression is not stored.
    /// </summary>
    public static InteropEventDispatcher getInstance()
    {
        if(instance == null)
            new InteropEventDispatcher();

        return instance;
    }

    /// <summary>
    /// Swaps in a fresh instance with no subscribers. Handlers attached to the old instance stay
    /// there and no longer receive events dispatched through getInstance.
    /// </summary>
    public static void reset()
    {
        new InteropEventDispatcher();
    }
    //-------------------------
}
