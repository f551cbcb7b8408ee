using UnityEngine;

public class BreakableBlockController : MonoBehaviour {

	public void BlockHit () { // the beam cannon breaks the block, which leaves the level
		Destroy(gameObject);
	}
}
