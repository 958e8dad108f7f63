using UnityEngine;

public class GameSystem : MonoBehaviour {
	public bool freezed;

	// Cup calls it both to freeze the dice and to free them again.
	public void freeze () {
		freezed = !freezed;
	}
}
