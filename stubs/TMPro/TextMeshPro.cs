// Stand-in for TextMeshPro (TMPro): text components holding their text and colour. Nothing is
// drawn; the start prints the visible ones.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text;
		public Color color = Color.white;
	}

	/// <summary>Text on a UI canvas.</summary>
	public class TextMeshProUGUI : TMP_Text
	{
	}

	/// <summary>Text in the world.</summary>
	public class TextMeshPro : TMP_Text
	{
	}
}
