/*
 * Shakes the camera, flashes, then sends one smoke puff per entry in targets along curved paths.
 * After one second it calms enemies, releases player movement and destroys itself two seconds
 * later.
 */
using System.Collections;
using UnityEngine;

public class s_booster_calmDown : MonoBehaviour
{

	public GameObject calmDownSmoke_obj;
	public s_Flashlight flashLight;

	public Vector3[] targets;
	Vector3[] A;
	Vector3[] B;
	Vector3[] C;

	Transform[] calmDownSmoke_tRs;
	int count = 0;

    //------------------------------
    public void DoSmokeAnimation ()
    {
        s_Game.GetInstance().sShake.DoShake(0.55f, 35f, 5f, 1.25f * 100f, 1.5f);
        flashLight.DoFlashlight();

        // With no targets, nothing else runs: no coroutine starts and the object is not destroyed
        // here.
        count = targets.Length;
		A = new Vector3[count];
		B = new Vector3[count];
		C = new Vector3[count];
		
		if (count > 0)
		{
			calmDownSmoke_tRs = new Transform[count];
			// The existing smoke object is reused as the first puff. The extra puffs are clones
			// under the same parent.
			calmDownSmoke_tRs[0] = calmDownSmoke_obj.transform;
			
			for (int i = 1; i < count; i++)
			{
				GameObject calmDownSmoke_obj_0 = GameObject.Instantiate(calmDownSmoke_obj, calmDownSmoke_obj.transform.position, Quaternion.identity);
				calmDownSmoke_tRs[i] = calmDownSmoke_obj_0.transform;
				calmDownSmoke_tRs[i].parent = calmDownSmoke_tRs[0].parent;
			}

			for (int i = 0; i < count; i++)
			{
				A[i] = calmDownSmoke_tRs[i].position;
				C[i] = targets[i];
				// Each path's middle point is the midpoint of start and target, moved up to 2
				// units on x and y, so repeated runs curve differently.
				B[i] = (A[i] + C[i])/2f + new Vector3(Random.Range(-2f, 2f), Random.Range(-2f, 2f), 0f);
			}

			StartCoroutine(ICalmdown());
		}
    }


	IEnumerator ICalmdown()
	{
		float t = 0f;
		while (t < 1f)
		{
			t += Time.deltaTime * 1.0f;
			// t is clamped so the last frame places every puff exactly at the position given for t
			// = 1.
			if (t > 1.0f) t = 1.0f;

			for (int i = 0; i < count; i++)
			{
				calmDownSmoke_tRs[i].position = F.AS_BezierCurve(A[i], B[i], C[i], t);
			}

			yield return new WaitForEndOfFrame();
		}

		s_Level.GetInstance().CalmdownEnemies(true);
		s_Level.GetInstance().sPlayer.isMoving = false;
		
		t = 0;
		while (t < 2f)
		{
			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		Destroy(gameObject);
	}

}
