using UnityEngine;
using System.Text;

public class miniLoader : MonoBehaviour {
	public Texture logo;
	private Texture bg;

	private Rect rect;
	
	GUIStyle sk ;
	Rect screenRect;

	StringBuilder tip;

	void Start () {
		tip = new StringBuilder(string.Empty);

		sk = new GUIStyle ();
		sk.alignment = TextAnchor.MiddleCenter;
		sk.normal.textColor = Color.white;
		sk.fontSize = 20;

		if (logo == null) {
			logo = Resources.Load ("splash") as Texture;
		}
		
		if (bg == null) {
			bg = Resources.Load ("black") as Texture;
		}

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
		GUI.Label(new Rect(0,Screen.height - 30,Screen.width,30),tip.ToString(),sk);
	}

	public void setTip(string tips){
		tip = new StringBuilder (tips);
	}
}
