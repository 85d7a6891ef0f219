using UnityEngine;

//Colección de monstruos del jugador, guardada entre niveles en el objeto "availableMonsters"
public class AvailableMonstersScript : MonoBehaviour {
	private const int NUMBER_MONSTER_BEADS = 78;

	public bool[] availableMonsters = new bool[NUMBER_MONSTER_BEADS];
	public string userName;

	public void SetAvailable(int idmonster){
		availableMonsters[idmonster-1] = true;
	}
}
