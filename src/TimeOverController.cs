/*
 * Once Display is called, draws a dark full-screen overlay with a centred retry button, using
 * immediate-mode GUI scaled by GameData.gui_scale. A click raises OnTryAgain and hides the overlay
 * until Display runs again.
 */
using UnityEngine;

public class TimeOverController : MonoBehaviour {
	[SerializeField	]private Texture buttonTexture;

	[SerializeField] private GUIStyle buttonStyle;
	private GUIStyle bgBoxStyle;

	// Delagatation.
	// To communicate with GameInterfaceContetManager in main owner where mainly be controlled for overall GUI contents.
	public delegate void TimeOverAction();
	public static event TimeOverAction OnTryAgain;

	private bool _isOn;

	void Start () {
	
	}
	
	// call it when the time is runned out from TtimeAttackCountManager
	public void Display() {
		_isOn = true;
	}

	void OnGUI() {

		if(!_isOn) {
			return;
		}
		
		if (bgBoxStyle==null) {
			// Created on the first draw and reused after that: a 2x2 black texture at 85% opacity,
			// stretched over the box.
			bgBoxStyle = new GUIStyle(GUI.skin.box);
			bgBoxStyle.normal.background = MakeTex(2, 2, new Color(0f, 0f, 0f, 0.85f));
		}
		
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3(GameData.gui_scale, GameData.gui_scale, 1f ) );
		GUI.Box (new Rect(0f, 0f, Screen.width / GameData.gui_scale, Screen.height / GameData.gui_scale), string.Empty, bgBoxStyle);
		
		int buttonW = 486; // button size
		int buttonH = 108;
		
		// Sizes are in unscaled units, since dividing by gui_scale cancels the matrix. At scale 1
		// on a 1080x1920 screen, x = ceil(594*0.5) = 297 and y = 960 - 54 = 906.
		int buttonX = Mathf.CeilToInt((Screen.width / GameData.gui_scale - buttonW) * 0.5f); // center of the screen
		int buttonY = Mathf.CeilToInt(Screen.height / GameData.gui_scale * 0.5f);
		buttonY-=Mathf.CeilToInt(buttonH*0.5f);
		
	
		if (GUI.Button(new Rect(buttonX, buttonY, buttonW, buttonH), buttonTexture, buttonStyle)) {
			OnTryAgain();
			_isOn = false;
		}
	}

	private Texture2D MakeTex(int width, int height, Color col ) {
		Color[] pix = new Color[width * height];
		
		for(int i = 0; i < pix.Length; i++ ) {
			pix[i] = col;
		}
		
		Texture2D result = new Texture2D(width, height);
		result.SetPixels(pix);
		result.Apply();
		
		return result;
	}
}
