/*
 * Shows one upgrade row with its name, price, level pips and a plus button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{

    public Text nameText;
    public Text priceText;
    public Image[] upgradeLevels;
    public Button plusButton;

    private int _level;

    public string panelName
    {
        get
        {
            return nameText.text;
        }
        set
        {
            nameText.text = value;
        }
    }

    public int level
    {
        get
        {
            return _level;
        }
        set
        {
            // -1 is accepted and lights no pip. 7 is the maximum and disables the plus button.
            // upgradeLevels needs at least level+1 images.
            if(value < -1 || value > 7)
            {
                throw new System.ArgumentOutOfRangeException("Upgrade Level must be between 0 and 7, got: " + value + "!");
            }

            this._level = value;

            if(_level == 7)
            {
                plusButton.interactable = false;
            }
            else
            {
                plusButton.interactable = true;
            }

            // All pips are made transparent, then pips 0.._level are made opaque, so level 2 shows
            // three pips.
            foreach(Image i in upgradeLevels)
            {
                i.color = new Color(255, 255, 255, 0);
            }

            for(int i = 0; i <= _level; i ++)
            {
                upgradeLevels[i].color = new Color(255, 255, 255, 255);
            }
        }
    }

    public int price
    {
        get
        {
            // Reads the number back from the label; non-numeric text makes int.Parse throw.
            return int.Parse(priceText.text);   
        }
        set
        {
            priceText.text = value.ToString();
        }
    }
}
