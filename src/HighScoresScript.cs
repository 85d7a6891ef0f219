/*
 * Shows a ten-row high-score table with a return button. Start picks a font by screen height,
 * styles the skin's labels and loads the ranking through RankingScript, remembering which row to
 * highlight. OnGUI then redraws the title, the button and every row on each GUI pass.
 */
using UnityEngine;

public class HighScoresScript : MonoBehaviour
{
	public GameObject ranking;
	private RankingScript rankingScript;	
	public GUISkin customSkin;
	public Texture textureRankingTitle;
	public Texture textureExit;
	public Texture textureReturn;
	public Texture textureWin;
	private int markedPosition;

	public Font smallFont;
	public Font bigFont;
	
	private Font customFont;
	
	// Use this for initialization
	void Start ()
	{
		//Device Width Settings
		if(Screen.height>320)
		{
			// Heights above 320 pixels get bigFont; a height of exactly 320 or less gets
			// smallFont.
			customFont = bigFont;
		}
		else
		{
			customFont=smallFont;
		}
		
		customSkin.label.normal.textColor = Color.white;
		customSkin.label.font = customFont;		
		
		rankingScript = ranking.GetComponent("RankingScript") as RankingScript;
		rankingScript.LoadRanking();		
		markedPosition = rankingScript.GetMarkedPosition();
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		
	}
	
	void OnGUI()
	{		
		GUI.Label(new Rect(Screen.width/2-300,Screen.height*0.01f,960,Screen.height*0.17f),textureRankingTitle,customSkin.label);
		if(GUI.Button(new Rect(0*Screen.width,0.02f*Screen.height,0.18f*Screen.width,Screen.height*0.14f), textureReturn,customSkin.button))
		{
			// The highlight mark is cleared before leaving for the menu.
			rankingScript.DeleteMarkedPosition();
			Application.LoadLevel("menu");
		}
		
		
		// Rows start at 20% of the screen height, each 7% tall and spaced 7.5% apart; on a
		// 480-pixel screen, row 0 starts at y 96 and row 9 at y 420.
		float fromY = Screen.height * 0.20f;	
		
		for(int i=0;i<10;i++)
		{
			// A markedPosition outside 0 to 9 highlights no row, and the win texture shows only
			// when the "win" preference is 1.
			if(i==markedPosition)
			{
				GUI.Box(new Rect(0.45f*Screen.width,Screen.height*0.075f*i+fromY,0.5f*Screen.width,Screen.height*0.07f),string.Empty);	
				
				if(PlayerPrefs.GetInt("win")==1)
				{
					GUI.Label(new Rect(0.7f*Screen.width,Screen.height*0.075f*i+fromY,0.3f*Screen.width,Screen.height*0.07f),textureWin,customSkin.label);	
				}
			}
			GUI.Label(new Rect(0.4f*Screen.width,Screen.height*0.075f*i+fromY,0.1f*Screen.width,Screen.height*0.07f),(i+1).ToString()+".",customSkin.customStyles[1]);	
			GUI.Label(new Rect(0.5f*Screen.width,Screen.height*0.075f*i+fromY,0.2f*Screen.width,Screen.height*0.07f),rankingScript.GetScore(i).ToString(),customSkin.customStyles[1]);		
			
		}
	}
	
	private void ResetRanking()
	{
		// Removes every PlayerPrefs key, including the "win" flag read above and the MBUser and
		// MBPass keys that Login2Script saves.
		PlayerPrefs.DeleteAll();
		
	}
	
	
	
	
}
