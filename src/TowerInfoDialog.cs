/*
 * Fills the dialog's two labels for a tower. The first gets the name with " Tower" appended; the
 * second gets what the tower attacks, then a fixed damage level and description chosen by tower
 * type.
 */
using UnityEngine;

[System.Serializable]
public class TowerInfoDialog : MonoBehaviour {
	public SpriteText 	m_towerName;
	public SpriteText 	m_towerInfo;
	
	public void SetTower( Tower tower ) {
		m_towerName.Text = tower.m_towerName + " Tower";
		
		string infoString = "Attacks: ";
		// Comm towers report "None" whatever their altitude, and every other type reports by
		// attack altitude. An altitude not listed appends nothing after "Attacks: ".
		switch( tower.m_towerType ) {
			case TowerType.Comm:
				infoString += "None\n";
				break;
			default:
				switch( tower.m_towerAttackAltitude ) {
					case TowerAttackAltitude.Ground:
						infoString += "Ground\n";
						break;
					case TowerAttackAltitude.Both:
						infoString += "Ground, Air\n";
						break;
					case TowerAttackAltitude.Air:
						infoString += "Air\n";
						break;
				}
				break;
		}
		
		//this is just a mess, for testing purposes only
		switch( tower.m_towerType ) {
			case TowerType.Comm:
				infoString += "Damage Level: 0\n\nGenerates additional\ncash when enemies\nare killed nearby.\n";
				break;
			case TowerType.Disruption:
				infoString += "Damage Level: 0\n\nSlows all nearby\nenemies.\n";
				break;
			case TowerType.Flame:
				infoString += "Damage Level: 4\n\nHits multiple enemies\nwith damage gradually\ninflicted over time.\n";
				break;
			case TowerType.Gun:
				infoString += "Damage Level: 3\n\nHits single enemies.\n";
				break;
			case TowerType.Holding:
				infoString += "Damage Level: 1\n\nSlows and hits a\nsingle enemy.\n";
				break;
			case TowerType.Mortar:
				infoString += "Damage Level: 2\n\nHits multiple enemies\nwith splash damage.\n";
				break;
			case TowerType.Reaping:
				infoString += "Damage Level: 3\n\nHits single enemies.\nBecomes more\npowerful by killing\nenemies.\n";
				break;
			case TowerType.Rocket:
				infoString += "Damage Level: 4\n\nHits single enemies.\n";
				break;
			case TowerType.Skywatch:
				infoString += "Damage Level: 4\n\nHits single enemies.\n";
				break;
		}
		
		// Example: a Gun tower attacking Ground gives "Attacks: Ground", then "Damage Level: 3", a
		// blank line and "Hits single enemies.".
		m_towerInfo.Text = infoString;
	}
}
