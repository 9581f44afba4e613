using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using TMPro;

/// <summary>
/// Serializable text layout shared by buttons, dialogs, tutorials and messages.
/// </summary>
[Serializable]
public class txt_Text // text parameters
{
	public string text = "";

	public float fontSize = 12;
	public bool autoSize = false;

	public float spacing = 0;
	public float leading = 0;

	/// <summary>
	/// 1 is passed to s_TextData.Aligment as the centre or middle choice.
	/// </summary>
	public int alignmentX = 1; // center
	public int alignmentY = 1; // middle

	public Vector2 textOffSet;
	/// <summary>
	/// With no default this is zero, so the text is scaled to nothing unless data sets it;
	/// AssignTextTarget applies it directly.
	/// </summary>
	public Vector3 textScale;

	public bool wordWrap = true;
}

[Serializable]
public class txt_Button : txt_Text // text button
{
	public int template = 250;
	public Vector3 buttonScale = new Vector3(1, 1, 1);
}

[Serializable]
public class txt_Message : txt_Text // message
{
	public float height = .6f;
	/// <summary>
	/// Added to the spawn position of the message, not set as a position.
	/// </summary>
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);

	public bool fadeinText = false;
}

[Serializable]
public class txt_Tutorial : txt_Text // tutorial
{
	public int template = 2;
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);
}

[Serializable]
public class txt_DialogElement : txt_Text // dialog element
{
	public int template = 2;
	public Vector2 offSet = new Vector2(1f, 1f);
	public Vector3 scale = new Vector3(1, 1, 1);
}

[Serializable]
public class TDialog
{
	public string name;
	public List<txt_DialogElement> elements;

	/// <summary>
	/// Count is 0 when the list was never deserialized.
	/// </summary>
	public int Count
	{
		get 
		{
			if (elements != null) return elements.Count;
			return 0;
		}
	}
}

[Serializable]
public class TTutorial
{
	public string name;
	public List<txt_Tutorial> elements;

	public int Count
	{
		get 
		{
			if (elements != null) return elements.Count;
			return 0;
		}
	}
}

[Serializable]
public class txt_Credit // credit parameters
{
	public string title = "";
	public List<string> names;
}
