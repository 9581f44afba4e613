/*
 * Hit and FinishAttack set public flags marking that an attack landed and ended.
 */
using UnityEngine;

public class s_enemyAttack : MonoBehaviour {

	public bool hitWasMade;
	public bool attackWasFinished;

	void Start () {
		hitWasMade = false;
	}

	public void Hit(){
		hitWasMade = true;
	}

	public void FinishAttack(){
		attackWasFinished = true;
	}

}
