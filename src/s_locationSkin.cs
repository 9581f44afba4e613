/*
 * Initialize unparents the optional front shadow, moving it to the scene root.
 */
using UnityEngine;

public class s_locationSkin : MonoBehaviour{

	public Transform frontShadowTr;

	public void Initialize(){
		if(frontShadowTr != null){
			frontShadowTr.parent = null;
		}
	}


}
