/*
 * Draws a bare splash screen with immediate-mode GUI: a stretched background, a centered logo and
 * a tip line at the bottom, which setTip replaces. Textures that are not set load from Resources.
 */
using UnityEngine;
using System.Text;

public class miniLoader : MonoBehaviour {
	public Texture logo;
	private Texture bg;

	private Rect rect;
	
	GUIStyle tipStyle ;
	Rect screenRect;

	StringBuilder tip;

	void Start () {
		tip = new StringBuilder(string.Empty);

		tipStyle = new GUIStyle ();
		tipStyle.alignment = TextAnchor.MiddleCenter;
		tipStyle.normal.textColor = Color.white;
		tipStyle.fontSize = 20;

		if (logo == null) {
			logo = Resources.Load ("splash") as Texture;
		}
		
		if (bg == null) {
			bg = Resources.Load ("black") as Texture;
		}

		// Integer division happens before the float conversion, so a 1281-wide screen and a
		// 400-wide logo give posX 440; the rect stays fixed at the screen size seen in Start.
		float posX = (Screen.width - logo.width)/2;
		float posY = (Screen.height - logo.height)/2;

		rect = new Rect (posX , posY , logo.width , logo.height);

		screenRect = new Rect (0 , 0 , Screen.width , Screen.height);
	}

	void OnDestroy () {
		GameObject.Destroy (logo);
		logo = null;
	}

	void OnGUI () {
		GUI.DrawTexture (screenRect, bg ,ScaleMode.StretchToFill);
		GUI.DrawTexture (rect,logo , ScaleMode.ScaleToFit , true);
		GUI.Label(new Rect(0,Screen.height - 30,Screen.width,30),tip.ToString(),tipStyle);
	}

	public void setTip(string tips){
		tip = new StringBuilder (tips);
	}
}
