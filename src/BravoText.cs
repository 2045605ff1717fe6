using UnityEngine;

/// <summary>
/// A text label: shows a literal text or the localized text of a key, on the EasyFont mesh of its
/// object when there is one.
/// </summary>
public class BravoText : MonoBehaviour
{
	/// <summary>
	/// Localization key shown on Start when set; empty for a literal text.
	/// </summary>
	public string key = string.Empty;
	public string text = string.Empty;
	public Color color = Color.white;

	void Start()
	{
		EasyFontTextMesh mesh = GetComponent<EasyFontTextMesh>();
		if(mesh != null)
		{
			mesh.FontColorTop = color;
			mesh.FontColorBottom = color;
		}
		if(!string.IsNullOrEmpty(key))
		{
			SetKey(key);
		}
	}

	public void SetKey(string _key)
	{
		key = _key;
		SetTextInternal(LocalizationManager.getInstance().GetText(_key));
	}

	public void SetText(string _text)
	{
		key = string.Empty;
		SetTextInternal(_text);
	}

	public void SetText(int _number)
	{
		SetText(_number.ToString());
	}

	protected virtual void SetTextInternal(string _text)
	{
		text = _text;
		EasyFontTextMesh mesh = GetComponent<EasyFontTextMesh>();
		if(mesh != null)
		{
			mesh.Text = _text;
		}
	}
}
