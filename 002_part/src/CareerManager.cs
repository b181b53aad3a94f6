/*
 * Career state lives in one component that survives level loads. Awake keeps the first instance,
 * builds a fresh career, applies the stored settings and wires the dispatcher's events to private
 * handlers. Every later level load resets the dispatcher, wires the events again and clears the
 * per-level race state. Menu panels reach the career only through those events. Slots go to and
 * from SaveFile under fixed keys, and settings go to PlayerPrefs. Each frame of a race, Update
 * reads the player's Car and Game and sends the HUD figures back out through the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game side of InteropEventDispatcher: keeps the career (name, nick, money, races done,
/// upgrade levels, owned and selected car, colour), answers and raises the menu events, saves and
/// loads the slots through SaveFile, keeps and applies the settings, and feeds ProcEvent from the
/// player's Car while a race runs. One lives across levels; a copy in a later level removes itself.
/// </summary>
public class CareerManager : MonoBehaviour
{
    /// <summary>
    /// Its length is also the number of cars: newCareer sizes ownedCars from it, and car selection
    /// wraps around it.
    /// </summary>
    public int[] carPrices = new int[] { 0, 500, 1000 }; // price of each car; the first is owned from the start
    public int startMoney = 1000;
    public string garageLevel = "Garage";
    /// <summary>
    /// getSaveMetas lists slots 0 up to saveSlots - 1, so 4 gives the saves named slot0 to slot3.
    /// </summary>
    public int saveSlots = 4; // slot 0 is the one Continue loads: every save also writes it

    /// <summary>
    /// The first CareerManager to wake. Any later copy destroys itself in Awake, and
    /// OnLevelWasLoaded and Update do nothing unless they run on this one.
    /// </summary>
    private static CareerManager instance;

    private string playerName = string.Empty, nick = string.Empty, color = string.Empty;
    private int money, racesDone, selectedCar;
    /// <summary>
    /// -1 means not bought. The prices sent are for level + 1, and Update hands the car level + 1,
    /// so an unbought upgrade reaches the car as 0.
    /// </summary>
    private int[] upgradeLevels = new int[] { -1, -1, -1, -1, -1 };
    private bool[] ownedCars;
    private Game g;
    /// <summary>
    /// raceCounted lets a finish add a race only once per level. upgradesApplied lets Update hand
    /// the upgrades to the player's car once per level.
    /// </summary>
    private bool raceCounted, upgradesApplied;

    private string[] upgradeNames = new string[] { UpgradeNames.UPGRADE1, UpgradeNames.UPGRADE2, UpgradeNames.UPGRADE3, UpgradeNames.UPGRADE4, UpgradeNames.UPGRADE5 };

    void Awake()
    {
        // A level that builds its own CareerManager meets the running one here: the newcomer goes
        // and the career stays.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        // The dispatcher is reset before anything subscribes, here and on every level load, so
        // each handler is wired once.
        InteropEventDispatcher.reset();
        newCareer();
        // initial is true only here; it travels on with the resolution event.
        applySettings(getSettings(), true);
        subscribe();
        StartCoroutine(showCarPrice());
    }

    void OnLevelWasLoaded(int level)
    {
        // A copy brought in by the new level does nothing here.
        if (instance != this) return;
        // Panels of the old level are gone: their subscriptions go with them.
        InteropEventDispatcher.reset();
        subscribe();
        // The old Game went with its level, so findGame will look for the new one.
        g = null;
        // Both flags start over, so the next finish is counted and the next player car gets its
        // upgrades.
        raceCounted = false;
        upgradesApplied = false;
        // Only the volumes are applied again, to the new level's Game; resolution and quality
        // carry over.
        applyVolumes(getSettings());
        StartCoroutine(showCarPrice());
    }

    private void subscribe()
    {
        InteropEventDispatcher d = InteropEventDispatcher.getInstance();
        d.NewGameClickEvent += startNewGame;
        d.NameInputDoneEvent += (n, k) => { playerName = n; nick = k; };
        d.LoadGameEvent += loadGame;
        d.GetSaveMetaEvent += getSaveMetas;
        d.SaveToSlotEvent += saveToSlot;
        d.GetSettingsEvent += getSettings;
        d.SettingsChangedByUserEvent += settings => applySettings(settings, false);
        d.InvalidResolutionEvent += invalidResolution;
        d.GamePauseRequestedEvent += pause => { if (findGame()) g.setPause(pause); };
        d.GoBackToGarageEvent += () => Application.LoadLevel(garageLevel);
        d.UpgradelevelRequestedEvent += sendUpgradeLevels;
        d.GetMoneyRequestedEvent += () => money;
        d.MoneyChangedEvent += value => money = value;
        d.UpgradePurchasedEvent += upgradePurchased;
        d.ColorSelectedEvent += c => color = c;
        d.CarSelectionChangedEvent += direction =>
        {
            // Adding the length keeps the sum non-negative before the modulo. With three cars, car
            // 0 and direction -1 give (0 - 1 + 3) % 3 = 2, and car 2 with +1 gives 0.
            selectedCar = (selectedCar + direction + carPrices.Length) % carPrices.Length;
            sendCarPrice();
        };
        d.SelectedCarPurchasedEvent += () =>
        {
            ownedCars[selectedCar] = true;
            sendCarPrice();
        };
    }

    // ---- career ----
    private void newCareer()
    {
        // Name and nick are left as they are; everything else returns to its starting value.
        money = startMoney;
        racesDone = 0;
        selectedCar = 0;
        color = string.Empty;
        upgradeLevels = new int[] { -1, -1, -1, -1, -1 };
        ownedCars = new bool[carPrices.Length];
        ownedCars[0] = true;
    }

    private void startNewGame()
    {
        newCareer();
        Application.LoadLevel(garageLevel);
    }

    private void upgradePurchased(string upgrade, int level)
    {
        upgradeLevels[Array.IndexOf(upgradeNames, upgrade)] = level;
        sendUpgradeLevels();
    }

    private void sendUpgradeLevels()
    {
        int[] prices = new int[upgradeLevels.Length];
        // Each price is for the next level: level -1 asks costForUpgrade(0), and level 2 asks
        // costForUpgrade(3).
        for (int i = 0; i < prices.Length; i++) prices[i] = Game.costForUpgrade(upgradeLevels[i] + 1);
        // A clone goes out, so a receiver that changes the array leaves the career's levels as
        // they are.
        InteropEventDispatcher.getInstance().dispatchUpgradeLevelChangeEvent((int[])upgradeLevels.Clone(), prices);
    }

    private void sendCarPrice()
    {
        // An owned car shows price 0; an unowned one shows its carPrices entry, so an unowned car
        // 1 at the default prices shows 500.
        InteropEventDispatcher.getInstance().dispatchCarPriceChangedEvent(ownedCars[selectedCar] ? 0 : carPrices[selectedCar]);
    }

    // The garage subscribes to the car price at the end of its Start, so the price follows a frame later.
    private IEnumerator showCarPrice()
    {
        yield return null;
        if (FindObjectOfType(typeof(GarageUIMain))) sendCarPrice();
    }

    // ---- slots ----
    private List<SaveMeta> getSaveMetas()
    {
        List<SaveMeta> metas = new List<SaveMeta>();
        for (int i = 0; i < saveSlots; i++)
        {
            // Opened the way writeSlot opens a slot, only to ask whether the save exists; it is
            // read through a second SaveFile opened the way loadGame opens one.
            SaveFile slot = new SaveFile("slot" + i, true);
            SaveMeta meta = new SaveMeta(0, string.Empty);
            if (slot.ExistSave)
            {
                try
                {
                    slot = new SaveFile("slot" + i, false);
                    meta = new SaveMeta(slot.getValueAsInt("racesDone"), slot.getValueAsText("date"));
                }
                catch (Exception e)
                {
                    // A slot that fails to read is logged and still listed, so the list always has
                    // saveSlots entries and its positions match the slot numbers.
                    Debug.LogWarning("Save slot " + i + " can't be read: " + e.Message);
                }
            }
            metas.Add(meta);
        }
        return metas;
    }

    private void saveToSlot(int index)
    {
        writeSlot(index);
        // Slot 0 is written again after any other slot; saving to slot 0 itself writes it once.
        if (index != 0) writeSlot(0);
    }

    private void writeSlot(int index)
    {
        SaveFile save = new SaveFile("slot" + index, true);
        save.addFlag("name", playerName);
        save.addFlag("nick", nick);
        save.addFlag("money", money);
        save.addFlag("racesDone", racesDone);
        save.addFlag("selectedCar", selectedCar);
        save.addFlag("color", color);
        save.addFlag("date", DateTime.Now.ToString("dd/MM/yyyy HH:mm"));
        // One key per index (upgrade0 to upgrade4, then ownedCar0 onward), the same keys loadGame
        // reads back.
        for (int i = 0; i < upgradeLevels.Length; i++) save.addFlag("upgrade" + i, upgradeLevels[i]);
        for (int i = 0; i < ownedCars.Length; i++) save.addFlag("ownedCar" + i, ownedCars[i]);
        save.write();
    }

    private void loadGame(int index)
    {
        SaveFile save = new SaveFile("slot" + index, false);
        playerName = save.getValueAsText("name");
        nick = save.getValueAsText("nick");
        money = save.getValueAsInt("money");
        racesDone = save.getValueAsInt("racesDone");
        selectedCar = save.getValueAsInt("selectedCar");
        color = save.getValueAsText("color");
        for (int i = 0; i < upgradeLevels.Length; i++) upgradeLevels[i] = save.getValueAsInt("upgrade" + i);
        // The number of cars comes from the current carPrices. An ownedCar key that the save lacks
        // reads as not owned.
        for (int i = 0; i < ownedCars.Length; i++) ownedCars[i] = save.hasFlag("ownedCar" + i) && save.getValueAsBoolean("ownedCar" + i);
        Application.LoadLevel(garageLevel);
    }

    // ---- settings: kept in PlayerPrefs ----
    private SettingsRep getSettings()
    {
        Resolution current = Screen.currentResolution;
        // Defaults when nothing is stored: both volumes 1, the screen's current resolution written
        // as widthxheight, and quality high.
        return new SettingsRep(PlayerPrefs.GetFloat("sfxVolume", 1f), PlayerPrefs.GetFloat("musicVolume", 1f),
            PlayerPrefs.GetString("resolution", current.width + "x" + current.height), PlayerPrefs.GetString("quality", "high"));
    }

    private void applySettings(SettingsRep settings, bool initial)
    {
        PlayerPrefs.SetFloat("sfxVolume", settings.sfxVolume);
        PlayerPrefs.SetFloat("musicVolume", settings.musicVolume);
        PlayerPrefs.SetString("resolution", settings.resolution);
        PlayerPrefs.SetString("quality", settings.quality);

        string[] size = settings.resolution.Split('x');
        // The stored text splits on x, so 1280x720 gives 1280 and 720; full-screen mode stays as
        // it is.
        Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), Screen.fullScreen);
        int levels = QualitySettings.names.Length - 1;
        // low gives level 0, medium the middle level, and anything else the highest. With six
        // quality names, levels is 5, so medium gives 5 / 2 = 2 and high gives 5.
        QualitySettings.SetQualityLevel(settings.quality == "low" ? 0 : settings.quality == "medium" ? levels / 2 : levels);
        applyVolumes(settings);
        Debug.Log("Settings: " + Screen.width + "x" + Screen.height + ", quality " + QualitySettings.names[QualitySettings.GetQualityLevel()]
            + ", sfx " + settings.sfxVolume + ", music " + settings.musicVolume);
        InteropEventDispatcher.getInstance().dispatchResolutionChangedEvent(Screen.currentResolution, initial, false);
    }

    private void applyVolumes(SettingsRep settings)
    {
        if (!findGame()) return;
        g.setSfxVol(settings.sfxVolume);
        g.setMusicVol(settings.musicVolume);
    }

    // The kept resolution is not one the screen offers: fall back to the lowest, or to the current one.
    private void invalidResolution(bool resetToMinimum)
    {
        Resolution r = resetToMinimum ? Screen.resolutions[0] : Screen.currentResolution;
        PlayerPrefs.SetString("resolution", r.width + "x" + r.height);
    }

    // ---- the race ----
    private bool findGame()
    {
        // Unity's null test also counts a destroyed Game as missing, so after a level change the
        // search runs again.
        if (!g) g = FindObjectOfType(typeof(Game)) as Game;
        return g;
    }

    void Update()
    {
        if (instance != this || !findGame() || !g.player) return;
        Car car = g.player;
        if (!upgradesApplied)
        {
            upgradesApplied = true;
            // The array is sized to Game.totalUpgrades. The five career upgrades go first, as
            // level + 1 (so -1 becomes 0), and any further entries stay 0.
            int[] upgrades = new int[Game.totalUpgrades];
            for (int i = 0; i < upgradeLevels.Length; i++) upgrades[i] = upgradeLevels[i] + 1;
            car.assignUpgrades(upgrades);
        }
        if (g.mode == "finish" && !raceCounted)
        {
            raceCounted = true;
            racesDone++;
        }
        if (g.mode != "race" || !car.rigidbody) return;

        InteropEventDispatcher d = InteropEventDispatcher.getInstance();
        float speed = car.rigidbody.velocity.magnitude;
        int place;
        // Trimming the letters s, t, n, d, r and h turns 3rd into 3 and 22nd into 22. Text that
        // still fails to parse sends no position.
        if (g.txt_rank && int.TryParse(g.txt_rank.text.TrimEnd('s', 't', 'n', 'd', 'r', 'h'), out place)) d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.POSITION, place);
        // Metres per second times 3.6 is kilometres per hour, so 20 m/s is sent as 72.
        d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.SPEED_NUMBER, speed * 3.6f);
        // Speed as a percent of topSpeed, clamped: 30 against a top speed of 40 gives 75, and
        // anything above top speed gives 100.
        d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.SPEED_PROC_OF_MAX, Mathf.Clamp(speed / car.topSpeed * 100f, 0f, 100f));
        d.dispatchProcEvent(InteropEventDispatcher.ProcEventType.HEALTH, Mathf.Clamp(car.health, 0f, 100f));
    }
}
