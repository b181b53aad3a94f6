/*
 * Fills the save-slot buttons from dispatcher metadata and saves into a clicked slot. A slot
 * labelled Gol saves at once; for any other slot the index is kept in tempIndex and a yes/no
 * message box asks first, and msgBoxOptionSelected saves only on YES. Slot numbers sent to the
 * dispatcher are the button index plus one.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SavePanel : MenuPanelBase {

	public Button[] saveSlots;
	public Button backButton;

	int tempIndex;

	public void Start() {

		foreach (Button btn in saveSlots) {
			// A copy made on each pass gives each listener its own button.
			Button slot = btn;
			slot.onClick.AddListener(delegate() {
				doSlotClick(Array.IndexOf(saveSlots, slot));
			});
		}

	}

	public void doSlotClick(int index) {

		Button btn = saveSlots [index];

		if (btn.transform.FindChild ("raceField").GetComponent<Text> ().text == "Gol") {
			InteropEventDispatcher.getInstance ().dispatchSaveToSlotEvent (index + 1);
		} else {
			tempIndex = index;

			MessageBoxPanel.getInstance ().OnClick += new MessageBoxPanel.MessageBoxClickedDelegate (msgBoxOptionSelected);

			MessageBoxPanel.getInstance ().Init ("Vrei sa suprascrii aceasta salvare?", MessageBoxPanel.MessageBoxButtons.YES_NO, this);
		}
	}

	void msgBoxOptionSelected(int button) {
		if (button == (int)DialogResult.YES) {
			InteropEventDispatcher.getInstance ().dispatchSaveToSlotEvent (tempIndex + 1);
		}
	}

	public override void Init() {
		List<SaveMeta> metaSaves = InteropEventDispatcher.getInstance ().getSaveSlotMetas ();

		// Entry 0 is skipped, so button 0 shows entry 1, which matches saved slot 1.
		for (int i = 1; i < metaSaves.Count; i++) {
			Button btn = saveSlots [i - 1];

			SaveMeta meta = metaSaves [i];

			// A slot whose save date is empty is labelled Gol.
			btn.transform.FindChild ("raceField").GetComponent<Text> ().text = meta.saveDate != String.Empty ? ("Cursa " + meta.numberOfRacesDone) : "Gol";

			btn.transform.FindChild ("dateField").GetComponent<Text> ().text = meta.saveDate != String.Empty ? meta.saveDate : String.Empty;
		}
	}
}
