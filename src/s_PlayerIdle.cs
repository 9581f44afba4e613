/*
 * Resets the animator to its initial state each time the object is enabled.
 */
using UnityEngine;

public class s_PlayerIdle : MonoBehaviour
{
	public Animator anim;


	private void OnEnable()
	{
		anim.Rebind();
		anim.Update(0f);
	}
}
