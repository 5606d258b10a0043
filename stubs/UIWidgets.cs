// Replacement for the outside UI widget library, written from its callers: a sprite from an atlas, drawn as a
// label on the host's screen line at its place.
using UnityEngine;

public class UIAtlas : MonoBehaviour { }

public class UISprite : MonoBehaviour
{
	public UIAtlas atlas;
	public string spriteName;
	public int depth;
	public int width = 16;
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public void MakePixelPerfect() { Vector3 p = transform.localPosition; transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), p.z); }

	void OnGUI() { GUI.Label(new Rect(transform.position.x, transform.position.y, width, width), spriteName + " " + color); }
}
