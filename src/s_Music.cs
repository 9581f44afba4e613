/*
 * Detaches each fading child and keeps it across scene loads so its fade-out, about 1.4 s at speed
 * 0.7, finishes and then destroys it.
 */
using UnityEngine;

public class s_Music : MonoBehaviour
{
	public void FadeOutAndDestroy ()
	{
		s_FadeAudio[] _audios = transform.GetComponentsInChildren<s_FadeAudio>();
		if (_audios != null) {
			int _length = _audios.Length;
			for (int i = 0; i < _length; i++) {
				_audios[i].transform.parent = null;
				DontDestroyOnLoad(_audios[i].gameObject);
				_audios[i].speed = 0.7f;
				_audios[i].destroyOnFadeOut = true;
				_audios[i].FadeOut();
			}
		}
	}
}
