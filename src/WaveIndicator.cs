/*
 * Announces a wave. The coroutine sets the creep name and hides the boss and trophy icons when
 * they are not needed. It then fades the button, label and shown icons in over three seconds and
 * out over three more. Finally it deactivates the whole indicator. Because it yields once per
 * frame, it must be started as a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class WaveIndicator : MonoBehaviour {
	public SpriteText m_label;
	public UIButton m_titanIcon;
	public UIButton m_researchIcon;
	public WaveIndicator() {
	}
	public virtual IEnumerator AnnounceWave(string creepName, bool isBoss, bool isTrophyWave) {
		var button = (UIButton)GetComponent(typeof(UIButton));
		float elapsed = 0;
		var color = HUD.s_enabledColor;
		if (!isBoss) {
			// Icons are only ever switched off here, never on.
			m_titanIcon.gameObject.active = false;
		}
		if (!isTrophyWave) {
			m_researchIcon.gameObject.active = false;
		}
		m_label.Text = creepName;
		while (elapsed < 3) {
			elapsed += Time.deltaTime;
			// Alpha follows the elapsed fraction of the three seconds.
			button.SetColor(new Color(color.r, color.g, color.b, elapsed / 3));
			m_label.SetColor(new Color(color.r, color.g, color.b, elapsed / 3));
			if (isBoss) {
				m_titanIcon.SetColor(new Color(1, 1, 1, elapsed / 3));
			}
			if (isTrophyWave) {
				m_researchIcon.SetColor(new Color(1, 1, 1, elapsed / 3));
			}
			yield return null;
		}
		elapsed = 0;
		while (elapsed < 3) {
			elapsed += Time.deltaTime;
			// Alpha falls from 1 to 0 over the three seconds.
			button.SetColor(new Color(color.r, color.g, color.b, 1 - elapsed / 3));
			m_label.SetColor(new Color(color.r, color.g, color.b, 1 - elapsed / 3));
			if (isBoss) {
				m_titanIcon.SetColor(new Color(1, 1, 1, 1 - elapsed / 3));
			}
			if (isTrophyWave) {
				m_researchIcon.SetColor(new Color(1, 1, 1, 1 - elapsed / 3));
			}
			yield return null;
		}
		// Deactivating recursively also hides every child. A later announcement therefore needs
		// its shown objects reactivated elsewhere before it runs.
		gameObject.SetActiveRecursively(false);
	}
	public virtual void Main() {
	}
}
