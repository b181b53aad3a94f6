/*
 * Pause menu panel exposing its continue, save and back-to-garage buttons.
 */
using UnityEngine.UI;
using UnityEngine;

public class PausePanel : MenuPanelBase {

	public Button continueBtn;

	public Button saveBtn;

	public Button backToGarage;

}
