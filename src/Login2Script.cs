/*
 * Login screen that checks a user name and password against a web service and, on success, records
 * which monsters the user may use. Start restores saved credentials and finds the
 * availableMonsters object, keeping it alive across scene loads. OnGUI shows the fields and
 * buttons, and the Enter button starts LoadUserAvailableMonsters. That coroutine leaves
 * connectionStatus empty only on success, then either saves the credentials and loads the menu or
 * turns on the error panel, which Update or a tap dismisses.
 */
using System;
using JsonFx.Json;
using UnityEngine;
using System.Collections;

public class Login2Script : MonoBehaviour
{
	private const string WEB_LOGIN = "http://www.service-host.example/index.php/services/userLoginListMonsters?";
	private const string CONNECTION_ERROR = "CONNECTION ERROR";
	private const string LOGIN_ERROR = "WRONG USER/PASSWORD";

	public GUISkin customSkin;
	/// <summary>
	/// Empty means the last attempt succeeded; otherwise it holds the text shown on the error
	/// panel.
	/// </summary>
	private string connectionStatus;	
	
	private string user;
	private string pass;
	
	private GameObject availableMonsters;
	private AvailableMonstersScript availableMonstersScript;
	
	public Font smallFont;
	public Font bigFont;
	
	private Font customFont;
	
	public GameObject errorPanel;
	
	private bool bErrorLogin;
	
	private bool bEnter;

	public Texture texBtnEnter;
	public Texture texBtnCross;
	
	void Start ()
	{
		connectionStatus = string.Empty;
		
		user = string.Empty;
		pass = string.Empty;
		bErrorLogin = false;
		
		loadUser();		
		// Requires a scene object named "availableMonsters" that carries an
		// AvailableMonstersScript; DontDestroyOnLoad lets its data reach the menu scene.
		availableMonsters = GameObject.Find("availableMonsters");		
		availableMonstersScript = availableMonsters.GetComponent("AvailableMonstersScript") as AvailableMonstersScript;		
		DontDestroyOnLoad(availableMonsters);
		
		if(Screen.height>320)
		{
			customFont = bigFont;
		}
		else
		{
			customFont=smallFont;
		}
		
		customSkin.label.font = customFont;
		customSkin.label.normal.textColor = new Color32(45, 68, 23, 255);
	}
	
	void Update ()
	{
		if(bErrorLogin)
		{
			if(Input.anyKeyDown)
			{
				bErrorLogin=false;
				errorPanel.active=false;
				connectionStatus=string.Empty;
			}
		}			
	}

	void OnGUI()
	{	
		// Recomputed on every GUI pass, so the Enter button appears only while both fields are
		// non-empty.
		if(user.Length>0 && pass.Length>0)
		{
			bEnter = true;
		}
		else
		{
			bEnter = false;	
		}
		if(bErrorLogin)
		{
			GUI.Label(new Rect(Screen.width*0.3f ,Screen.height*0.5f,Screen.width*0.4f,Screen.height*0.08f), connectionStatus,customSkin.label);
			// A large invisible button over the panel lets a tap dismiss the error, matching the
			// key handling in Update.
			if(GUI.Button(new Rect(Screen.width*0.15f,Screen.height*0.32f,Screen.width*0.7f,Screen.height*0.4f),string.Empty,customSkin.label))
			{
				bErrorLogin=false;
				errorPanel.active=false;
				connectionStatus=string.Empty;
			}
		}
		else
		{
		
			
			user = GUI.TextField(new Rect(Screen.width*0.44f ,Screen.height*0.43f,Screen.width*0.3f,Screen.height*0.08f), user,customSkin.label);
			pass = GUI.TextField(new Rect(Screen.width*0.44f ,Screen.height*0.55f,Screen.width*0.3f,Screen.height*0.08f), pass,customSkin.label);
			if(GUI.Button(new Rect(Screen.width*0.84f,Screen.height*0.30f,Screen.width*0.058f ,Screen.height*0.088f),texBtnCross,customSkin.button))
			{
				user = string.Empty;
				pass = string.Empty;
			}
		}
		if(bEnter && !bErrorLogin)
		{	
						
			if(GUI.Button(new Rect(Screen.width*0.347f ,Screen.height*0.75f,Screen.width*0.306f,Screen.height*0.235f),texBtnEnter, customSkin.button))
			{
				StartCoroutine(LoadUserAvailableMonsters());
			}	
		}		
		
		// Drawn in every state, so the player can go back to the menu even while an error is
		// showing.
		if(GUI.Button(new Rect(Screen.width*0.02f,Screen.height*0.05f,Screen.width*0.16f,Screen.height*0.12f), string.Empty,customSkin.button))
		{
			Application.LoadLevel("menu");
		}
	}
	
	IEnumerator LoadUserAvailableMonsters()
	{
		// Each value is URL-escaped so that characters such as & in a password stay inside their
		// own parameter.
		string query = WEB_LOGIN +"user=" + WWW.EscapeURL(user) + "&pass=" + WWW.EscapeURL(pass);
		WWW web = new WWW(query);
		// Suspends the coroutine until the request finishes; a transport error skips parsing.
		yield return web;
		if(web.error == null)
		{
			try{
				UserListMonsters monstersRes = JsonReader.Deserialize<UserListMonsters>(web.text);

				if(monstersRes.status.Equals("error"))
				{
					connectionStatus = LOGIN_ERROR;
				}
				else
				{
					// SetAvailable is called once per available group, so a monster with two
					// available groups is set twice and one with none is not set at all.
					foreach(MonsterData monster in monstersRes.data)
					{
						foreach(MonsterGroup group in monster.groups)
						{
							if(group.available == true)
							{
								availableMonstersScript.SetAvailable(monster.idmonster);
							}
						}
					}
					availableMonstersScript.userName=user;
					connectionStatus = string.Empty;
						
				}
			}catch(Exception e) 
			{
				// Any exception, such as malformed JSON or a null status or groups field, leaves
				// LOGIN_ERROR as the shown message, because the next assignment replaces the
				// exception text.
				connectionStatus = e.ToString();
				connectionStatus = LOGIN_ERROR;
			}
		}
		else
		{
			connectionStatus = CONNECTION_ERROR;
		}
		
		web.Dispose();
		web=null;		
		if(connectionStatus.Equals(string.Empty)) // SI SE HA LOGUEADO CORRECTAMENTE EN EL SISTEMA
		{							
			saveUser();
			Application.LoadLevel("menu");			
		}
		else  
		{		
			errorPanel.active=true;
			bErrorLogin=true;
		}
		
	}
	
	private void loadUser()
	{		
		// Only the presence of MBUser is checked; a missing MBPass reads back as an empty string.
		if(PlayerPrefs.HasKey("MBUser"))
		{
			user = PlayerPrefs.GetString("MBUser");
			pass = PlayerPrefs.GetString("MBPass");
		}	
	}
	
	private void saveUser()
	{
		PlayerPrefs.SetString("MBUser",user);
		PlayerPrefs.SetString("MBPass",pass);
	}
	
	
	
	
	
	#region Data Structs
		public class UserData
		{
			public int iduser;
			public string user;
			public string name;
			public string surname;
			public string email;
			public string phone;
			public string birthday;
			public string created;
			public int is_activated;
			public string avatar;
		}
	
		public class LoginResult
		{
			public string status;
			public object[] data;
		}
		
		public class LoginResultSucces
		{
			public string status;
			public UserData[] data;
		}
	
		public class MonsterData{	
			public int idmonster;
			public string name;
			public string description;
			public MonsterGroup[] groups;
		}

		public class MonsterGroup{	
			public int idgroup;
			public string group_name;
			public string qr_code;
			public string date;
			public bool available;
		}
	
		/// <summary>
		/// Shape of the response parsed in LoadUserAvailableMonsters: a status string, which is
		/// "error" on failure, and the list of monsters with their groups.
		/// </summary>
		public class UserListMonsters
		{
			public string status;
			public MonsterData[] data;
		}

	#endregion	
}
