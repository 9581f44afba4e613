/*
 * Fades an AudioSource's volume linearly between 0 and 1 in a coroutine, on Start as set by
 * startFade or when FadeIn or FadeOut is called; starting a fade stops the running one so two
 * never fight over the volume.
 */
using System.Collections;
using UnityEngine;

public class s_FadeAudio : MonoBehaviour
{
	public TFadeKind startFade;
	public AudioSource sound;
	public float speed = 0.3f;
	public bool destroyOnFadeOut = true;

	Coroutine fadeCoroutine;


	void Start ()
	{
		switch (startFade) {
		case TFadeKind.FadeIn:
			FadeIn();
			break;
		case TFadeKind.FadeOut:
			FadeOut();
			break;
		}
	}

	public void FadeIn ()
	{
		sound.volume = 0f;
		sound.Play();

		if (fadeCoroutine != null)
			StopCoroutine(fadeCoroutine);

		fadeCoroutine = StartCoroutine(IFadeIn());
	}

	public void FadeOut ()
	{
		if (fadeCoroutine != null)
			StopCoroutine(fadeCoroutine);

		fadeCoroutine = StartCoroutine(IFadeOut());
	}

	IEnumerator IFadeIn ()
	{
		float t = 0f;

		while (t < 1f) {
			// At the default speed 0.3 a full fade takes about 3.3 s of scaled time.
			t += Time.deltaTime * speed;
			if (t > 1f) t = 1f;

			sound.volume = t;
			
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator IFadeOut ()
	{
		float t = sound.volume;

		while (t > 0f) {
			t -= Time.deltaTime * speed;
			if (t < 0f) t = 0f;

			sound.volume = t;
			
			yield return new WaitForEndOfFrame ();
		}

		if (destroyOnFadeOut)
			Destroy (gameObject);
	}
}
