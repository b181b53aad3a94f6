/*
 * Runs the garage screen. It wires the upgrade, color, car-browse, buy and start buttons to the
 * shared InteropEventDispatcher, and it redraws money, upgrade levels and car price when that
 * dispatcher raises events. The money label's text doubles as the current balance, so purchases
 * parse it back and send the new total out. Start must run before any click, and OnDestroy removes
 * the three handlers that Start added.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageUIMain : MonoBehaviour
{


    public UpgradePanel[] upgradePanels; // array of upgrade panels

    public Button[] colorButtons;

    public Button prevButton;
    public Button nextButton;

    public Text moneyText;

    public Button startButton;

    public Button buyButton;
    public Text carPriceText;


    // Use this for initialization
    public void Start()
    {
        // Subscribing first means that if the dispatcher answers the level request within the
        // call, renderUpgradeChange already receives the reply.
        InteropEventDispatcher.getInstance().UpgradeLevelChangeEvent += renderUpgradeChange;
        InteropEventDispatcher.getInstance().dispatchUpgradelevelRequestedEvent();

        foreach (UpgradePanel panel in upgradePanels)
        {

            // A per-iteration copy keeps each listener bound to its own panel, whatever foreach
            // capture rules apply.
            UpgradePanel tempPanel = panel;
            panel.plusButton.onClick.AddListener(() => plusClick(tempPanel));
        }

        foreach (Button button in colorButtons)
        {
            Button tempButton = button;
            // The button's GameObject name is what gets sent as the color, so renaming a color
            // button changes the value sent.
            button.onClick.AddListener(() => InteropEventDispatcher.getInstance().dispatchColorSelectedEvent(tempButton.gameObject.name));
        }

        InteropEventDispatcher.getInstance().MoneyChangedEvent += moneyChanged;
        // The initial balance comes from the request's return value, and later changes arrive
        // through moneyChanged.
        moneyText.text = InteropEventDispatcher.getInstance().dispatchGetMoneyRequestedEvent().ToString();

        // Names are set by position, so upgradePanels needs at least five entries in this order;
        // renderUpgradeChange also fills levels and prices by the same index.
        upgradePanels[0].panelName = UpgradeNames.UPGRADE1;
        upgradePanels[1].panelName = UpgradeNames.UPGRADE2;
        upgradePanels[2].panelName = UpgradeNames.UPGRADE3;
        upgradePanels[3].panelName = UpgradeNames.UPGRADE4;
        upgradePanels[4].panelName = UpgradeNames.UPGRADE5;

        InteropEventDispatcher.getInstance().CarPriceChangedEvent += carPriceChanged;

        buyButton.onClick.AddListener(() => buyClick());
        startButton.onClick.AddListener(() => startClick());
        prevButton.onClick.AddListener(() => InteropEventDispatcher.getInstance().dispatchCarSelectionChangedEvent(-1));
        nextButton.onClick.AddListener(() => InteropEventDispatcher.getInstance().dispatchCarSelectionChangedEvent(1));
    }

    // The dispatcher outlives the garage, so its handlers go with the garage.
    void OnDestroy()
    {
        InteropEventDispatcher.getInstance().UpgradeLevelChangeEvent -= renderUpgradeChange;
        InteropEventDispatcher.getInstance().MoneyChangedEvent -= moneyChanged;
        InteropEventDispatcher.getInstance().CarPriceChangedEvent -= carPriceChanged;
    }

    /// <summary>
    /// The price comes from the label written by carPriceChanged: "1500$" splits to "1500", and
    /// with a balance of 2000 the new balance 500 is sent, then the purchase event.
    /// </summary>
    private void buyClick()
    {
        //the format for prize is the_price$ so we first need to cut the dollar sign

        int priceToPay = int.Parse(carPriceText.text.Split('$')[0]);

        //can we afford the car

        if (priceToPay <= int.Parse(moneyText.text))
        {
            //purchase was succesfull

            InteropEventDispatcher.getInstance().dispatchMoneyChangedEvent(int.Parse(moneyText.text) - priceToPay);
            InteropEventDispatcher.getInstance().dispatchSelectedCarPurchasedEvent();
        }else{
              // Stopping first restarts the blink on repeated failed clicks instead of running two
              // copies that fight over the color.
              StopCoroutine("moneyRedFlash");
              StartCoroutine("moneyRedFlash");
        }
       
    }

    /// <summary>
    /// Starts the race: the first play level comes right after the menus.
    /// </summary>
    private void startClick()
    {
        // LoadLevel takes a build index, so this opens the scene one past Game.offsetLevelNum.
        Application.LoadLevel(Game.offsetLevelNum + 1);
    }

    private void carPriceChanged(int value)
    {
        if (value == 0)
        {
            //we own the car, we have to enable all the buttons and disalbe the buy button

            foreach (UpgradePanel panel in upgradePanels)
            {

                panel.plusButton.interactable = true;
            }

            buyButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(true);
            carPriceText.gameObject.SetActive(false);

        }
        else
        {
            // An unowned car locks every upgrade button and shows the buy button and price in
            // place of start.
            foreach (UpgradePanel panel in upgradePanels)
            {

                panel.plusButton.interactable = false;
            }

            buyButton.gameObject.SetActive(true);
            startButton.gameObject.SetActive(false);

            carPriceText.gameObject.SetActive(true);
            carPriceText.text = value.ToString() + "$";
        }

    }

    private void moneyChanged(int newValue)
    {
        moneyText.text = newValue.ToString();
    }

    private void plusClick(UpgradePanel panel)
    {
        // Spending down to exactly zero is allowed: a balance of 300 and a price of 300 gives 0,
        // which passes.
        if (int.Parse(moneyText.text) - panel.price >= 0)
        {
        
            try
            {
                // The level is raised before dispatching, so the purchase event carries the new
                // level; for example, 2 becomes 3.
                panel.level++;
                InteropEventDispatcher.getInstance().dispatchMoneyChangedEvent(int.Parse(moneyText.text) - panel.price);
                InteropEventDispatcher.getInstance().dispatchUpgradePurchasedEvent(panel.panelName, panel.level);
            }
            catch
            {
            }
        }
        else
        {
            StopCoroutine("moneyRedFlash");
            StartCoroutine("moneyRedFlash");
        }
    }

    // Blinks the money to indicate that the player does not have enough money
    IEnumerator moneyRedFlash()
    {
        //1

        moneyText.color = new Color(255, 0, 0, 255); // red
        // Each color holds for 0.5 s, so the three red pulses take 2.5 s in all and end on white.
        yield return new WaitForSeconds(0.5f);

        moneyText.color = new Color(255, 255, 255, 255); // white
        yield return new WaitForSeconds(0.5f);

        //2

        moneyText.color = new Color(255, 0, 0, 255); // red
        yield return new WaitForSeconds(0.5f);

        moneyText.color = new Color(255, 255, 255, 255); // white
        yield return new WaitForSeconds(0.5f);



        //3
        moneyText.color = new Color(255, 0, 0, 255); // red
        yield return new WaitForSeconds(0.5f);

        moneyText.color = new Color(255, 255, 255, 255); // white
    }

    /// <summary>
    /// levels and prices are read by panel index and must have at least upgradePanels.Length
    /// entries.
    /// </summary>
    private void renderUpgradeChange(int[] levels,int[] prices)
    {
        for (int i = 0; i < upgradePanels.Length; i++)
        {

            upgradePanels[i].level = levels[i];
            upgradePanels[i].price = prices[i];
        }


    }


}
