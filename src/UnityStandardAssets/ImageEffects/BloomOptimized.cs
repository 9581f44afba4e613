/*
 * Option enums for the bloom and lens-flare effects; only BloomScreenBlendMode fixes its values
 * explicitly.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum LensflareStyle34
	{
		Ghosting,
		Anamorphic,
		Combined,
	}

	public enum TweakMode34
	{
		Basic,
		Complex,
	}

	public enum HDRBloomMode
	{
		Auto,
		On,
		Off,
	}


	public enum BloomScreenBlendMode
	{
		/// <summary>
		/// Screen and Add are pinned to 0 and 1, so code that casts the enum to an int always gets
		/// these numbers.
		/// </summary>
		Screen = 0,
		Add = 1,
	}
}
