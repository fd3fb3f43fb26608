/*
 * On click, shows the gate's dialog only when the number of recorded levels equals the gate's last
 * level number.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OpenStageButton : MonoBehaviour, IPointerClickHandler {

	public GatesScript gate;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (LevelPrefs.LevelList.Count == gate.lastLevelNumber)
		{
			gate.openGateDialog.Show(gate);
		}
	}
}
