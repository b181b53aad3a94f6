/*
 * Runs the multiplayer login screen. OnGUI draws login, new-account and guest forms, and the Login
 * coroutine posts the form to a web script, reads the reply and sets the static login state. Most
 * state is static, so other code reads logged, isGuest, formLogin and the XP and bucks figures
 * directly, and updateXPstats derives level, bucks and rank from honorPoints. Once logged is true,
 * OnGUI stops drawing and only keeps the Photon connection going. Bought upgrade levels live in
 * PlayerPrefs under keys built from login, car number and upgrade index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


public class phpLogin : MonoBehaviour
{
	public GUISkin customSkin;
	public int width = 250;
	public int formTextWidth = 300;
	public int height = 170;
	private Game g;
	public float yposCoef = 0.5f;
	/// <summary>
	/// Set by single player, guest play or a successful reply; while true OnGUI draws no form.
	/// </summary>
	public static bool logged = false;
	/// <summary>
	/// Identifier from the first reply field for a guest; when non-empty it becomes the login and
	/// password of a follow-up Login and the login sent with the country code.
	/// </summary>
	public static string loggedWithIP = "";
	public static bool isGuest = false;
	public static bool lockForms = false;
	public static int honorPoints = 0;
	public static int initXP = 0;
	/// <summary>
	/// honorPoints as seen by the last updateXPstats call; -1 means none yet, so the next call
	/// requests the rank.
	/// </summary>
	public static int updateXPstats_prevXP = -1;
	private string guiMode = "login";
	[HideInInspector]
	public string formText = "";
	public static string formLogin = "";
	public static string formPassword = "";
	
	
	private GUIStyle bigStyle;
	private WWW www;
	/// <summary>
	/// Time.time of the last posted attempt; it is zero before the first, so the first attempt
	/// never waits.
	/// </summary>
	private float timeOfLastLoginAttempt;
	/// <summary>
	/// Built once from Game.title when the class is initialised; the other URLs append script names
	/// to it.
	/// </summary>
	public static string phpPath = "http://games.example/games/"+Game.title+"/php/";
	public static string phpChatPath = "http://games.example/games/"+Game.title+"/php/";
	public static string URL_reportPlayer = phpPath+"reportPlayer.php";
	public static string URL_playerUpdate = phpPath+"playerUpdate.php";
	public static string URL_getLeaders = phpPath+"getLeaders2.php";
	public static string URL_getRank = phpPath+"getRank.php";
	public static string URL_playerSetCountryCode = phpPath+"playerSetCountryCode.php";
	public static string hash = "HASH_PLACEHOLDER";
	public static string savedLogin = "";
	
	public static int curLevel = 0;
	public static int curRank = 0;
	public static int xp = 0;
	public static int xpNeeded = 0;
	public static int curMotorBucks = 0; // for custom car upgrades    
	public static int totalMotorBucks = 0; // for custom car upgrades
	
	private int minPasswordLength = 5;

	
	void Awake()
	{
		g = GameObject.FindObjectOfType(typeof(Game)) as Game;
		guiMode = "login";
		
		// customSkin must be assigned and contain a style named bigStyle, which the guest button
		// uses for one sponsor value.
		bigStyle = customSkin.GetStyle("bigStyle");
	}
	
	
	
	void Start ()
	{
		// Single player skips the server: the player counts as a logged-in guest and no form is
		// shown.
		if( Game.isSinglePlayer )
		{
			logged = true;
			isGuest = true;
		} else
		{
			showWelcome();
		}
	}
	
	void showWelcome()
	{
		if( PlayerPrefs.GetString("savedLogin").Length > 0 )
		{
			formText = "\nWelcome back, "+PlayerPrefs.GetString("savedLogin")+"!";
		} else
		{
			formText = "\nWelcome to "+Game.title+" !";
		}
		formText += "\nPlease Login or Create a New Account";
	}

	void OnGUI()
	{
		// For single player and one sponsor value nothing is drawn here.
		if( Game.isSinglePlayer || Game.sponsor == "beldatro" ) return;
		
		if( logged == true ) 
		{
			// After login the form is gone; this only reconnects Photon if the link drops, unless
			// a connect is already in progress.
			if( !PhotonNetwork.connected && PhotonNetwork.connectionState != ConnectionState.Connecting )
			{
				PhotonNetwork.ConnectUsingSettings(Game.gameVersion);
			}
			return;
		}

		//	if the user pressed "Return" key...
		bool TryLoginWithReturnKey = false;
		// Read from the current event, so Return counts only on the pass that handles the key
		// press.
		if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
		{
			TryLoginWithReturnKey = true;
		}

		GUI.skin = customSkin;
		
		// The message box sits right below the form: with a 600-pixel screen, yposCoef 0.5 and
		// height 170, the form spans 300 to 470 and the box 470 to 526.
		GUILayout.BeginArea(new Rect((Screen.width - formTextWidth)/2, Screen.height*yposCoef+height, formTextWidth, height/3));
		GUI.skin.textArea.alignment = TextAnchor.UpperCenter;
		GUILayout.TextArea(formText,GUILayout.Width(formTextWidth),GUILayout.Height((height/3)));
		GUILayout.EndArea();
		
		// Until Photon is connected only the message box is shown, and a connect call is made on
		// every GUI pass.
		if( !PhotonNetwork.connected )
		{
			formText = "...Connecting...";
			PhotonNetwork.ConnectUsingSettings(Game.gameVersion);	
			return;
		} else
		{
			// Only this exact text is replaced; the newline-prefixed connecting text set by Login
			// stays.
			if( formText == "...Connecting..." ) showWelcome();
		}
		
		// While a request runs, or after a ban, only the message box is drawn.
		if( lockForms ) return;
		
		brasalor_signnature();

		GUI.skin.textArea.alignment = TextAnchor.UpperLeft;
		GUILayout.BeginArea(new Rect((Screen.width - width)/2, Screen.height*yposCoef, width, height));
		
		GUILayout.BeginVertical();
		switch(guiMode)
		{
		case "login":
			GUILayout.Space(20);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Login:", GUILayout.Width(width/2));
			formLogin = GUILayout.TextArea(formLogin, 24);
			// Keeps letters, digits and spaces; TextArea already caps the field at 24 characters.
			formLogin = Regex.Replace (formLogin, "[^a-zA-Z0-9 ]", "");
			// An emptied field is refilled from the saved login, so it cannot stay blank while one
			// is saved.
			if( formLogin.Length == 0 ) formLogin = PlayerPrefs.GetString("savedLogin");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Pass:", GUILayout.Width(width/2));
			formPassword = GUILayout.TextArea(formPassword, 24);
			formPassword = Regex.Replace (formPassword, "[^a-zA-Z0-9 ]", "");
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("New Account",GUILayout.Width((width/2))))
			{
				guiMode = "newAccount";
				formText = "\nEnter a new Login and Password.";
			}
			// Sign In needs at least four password characters, one fewer than account creation
			// requires.
			if( TryLoginWithReturnKey || GUILayout.Button("Sign In"))
			{
				if( formPassword.ToCharArray().Length > 3 ) 
				{
					StartCoroutine(Login());
				} else
				{
					formText = "\nPlease enter your Password!";
				}
			}
			GUILayout.EndHorizontal();	
			
			// Guest play is offered only while the password field is empty.
			if( formPassword.ToCharArray().Length == 0 )
			{
				GUILayout.Space(20);
				
				GUIStyle curStyle = GUI.skin.button;
				if( Game.sponsor == "tallezo.com" )
				{
					curStyle = bigStyle;
				}
				
				if (GUILayout.Button("Play as Guest", curStyle))
				{
					// logged is set before Login runs; the guest flag keeps Login's early exit
					// from firing, and OnGUI hides the form from the next pass.
					honorPoints = 0;
					formLogin = "";
					lockForms = true;
					isGuest = true;
					logged = true;
					StartCoroutine(Login());
				}
			}
			
			break;	
		case "newAccount":
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.Label("Login:", GUILayout.Width(width/3));
			formLogin = GUILayout.TextArea(formLogin, 24);
			formLogin = Regex.Replace (formLogin, "[^a-zA-Z0-9 ]", "");
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("Pass:", GUILayout.Width(width/3));
			formPassword = GUILayout.TextArea(formPassword, 24);
			formPassword = Regex.Replace (formPassword, "[^a-zA-Z0-9 ]", "");
			GUILayout.EndHorizontal();
			GUILayout.Space(20);
			
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Cancel"))
			{
				formText = "\nPlease Login or Create an Account";
				guiMode = "login";
			}
			if( GUILayout.Button("Create Account"))
			{
				if( formPassword.ToCharArray().Length >= minPasswordLength ) 
				{
					// Login posts guiMode, so the same coroutine creates the account when started
					// from this mode.
					StartCoroutine(Login());
				} else
				{
					formText = "PROBLEM!\nPassword must be at least "+minPasswordLength+" characters!";
				}
			}
			GUILayout.EndHorizontal();
			
			break;
		}
		GUILayout.EndVertical();
		
		
		
		GUILayout.EndArea();
	}
	
	IEnumerator Login() 
	{
		// A sign-in that already succeeded with a real account, not through a guest identifier,
		// ends here without a request.
		if( logged && !isGuest && loggedWithIP.Length == 0 )
		{
			yield return true;
			yield break;
		}
		
		lockForms = true;
		
		// wait for 8 seconds before allowing another login attempt	(pausing coroutine)
		while( timeOfLastLoginAttempt > 0 && Time.time - timeOfLastLoginAttempt < 8.0f )
		{
			print ("WAITING FOR 8 SECONDS BEFORE CALLING ANOTHER LOGIN()...");
			formText = "\n...Connecting...";
			yield return new WaitForSeconds(1);	
		}
		// Stamped before posting, so a follow-up Login started after the reply waits until 8
		// seconds after this point.
		timeOfLastLoginAttempt = Time.time;

		formText = "\n...Connecting...";
		
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		
		// Guests send a fixed placeholder login; the reply's first field then supplies their
		// identifier.
		if( isGuest == true ) 
		{
			form.AddField("formLogin", "Guest");
			form.AddField("formPassword", "Guest");
		} else
		{
			form.AddField("formLogin", formLogin);
			form.AddField("formPassword", formPassword);
		}
		form.AddField("guiMode", guiMode);
		
		www = new WWW(phpPath+"playerLogin2.php", form);
		while( !www.isDone && www.error == null ) yield return null;
		
		lockForms = false;
		// A transport error or the dberror reply shows a support message and leaves the form
		// usable again.
		if (www.error != null || www.text.Equals("dberror")) 
		{		
			print("www.error:"+www.error);
			formText = "Cannot Connect! (Sorry)\n"+"Email support at: support@games.example\n";
			www.Dispose();
		} else 
		{
			// readSavedPlayerData accepts only replies containing a tilde, such as "abc~120";
			// plain status words go to the switch below.
			if( readSavedPlayerData(www.text) )
			{
				if( alreadyLoggedIn() == false )
				{
					// A guest identifier is never saved as the login.
					if( loggedWithIP.Length == 0 ) PlayerPrefs.SetString("savedLogin",formLogin);
					formText = "Welcome Back, "+PlayerPrefs.GetString("nickname")+"!";
					formText += "\n\nConnecting...";
					lockForms = true;
					yield return new WaitForSeconds(1);
					
					if( isGuest == true ) 
					{ 
						// For a guest reply like "abc~120" the length test passes and Login
						// restarts as account abc with isGuest false; that second call gets past
						// the early exit because loggedWithIP is set, and it waits out the
						// 8-second throttle.
						if( www.text.Length >= 7 )	// 'banned' is 6 chars long
						{
							formLogin = loggedWithIP;
							formPassword = loggedWithIP;
							Game.login = loggedWithIP;
							logged = true;
							isGuest = false;
							www.Dispose();
							StartCoroutine(Login());
							yield return true;
							yield break;
						} else if( www.text.Equals("banned") )
						{
							formText = "PROBLEM!\nYou have been banned!\nContact: support@games.example";
							isGuest = false;
							logged = false;
							loggedWithIP = "";
							lockForms = true;
							www.Dispose();
							yield return false;
							yield break;
						} else
						{
							print ("WARNING: www.text=="+www.text);
							loggedWithIP = "";
						} 
					} else
					{
						logged = true;
						isGuest = false;
						Game.login = formLogin;
					}
					
					// Account path: derive level and bucks from the XP just read, then post the
					// country code in the background.
					updateXPstats();

					StartCoroutine(savePlayerCountryCode());
					www.Dispose();
					yield return true;
					yield break;
				} else
				{
					formText = "PROBLEM!\nYou are already logged in!\nIf this seems to be an error, contact:\nsupport@games.example";
					www.Dispose();
					yield return false;
					yield break;
				}
			} else
			{
				print ("www.text="+www.text);
				// Status replies without a tilde; an unknown reply leaves the connecting text in
				// the message box.
				switch(www.text)
				{
					case "banned":
						formText = "PROBLEM!\nYou have been banned!\nContact: support@games.example";
						isGuest = false;
						logged = false;
						loggedWithIP = "";
						lockForms = true;
						www.Dispose();
						yield return false;
						yield break;
				case "missingLoginOrPass":
					formText = "PROBLEM!\nYou must enter your Login and Password!";
					break;
				case "wrongPassword":
					formText = "PROBLEM!\nYour Login or Password is wrong!";
					break;
				case "noAccount":
					formText = "PROBLEM!\nWe cannot find that Login.\nHave you created an account?";
					break;
				// Login reruns in login mode as a non-guest to sign in to the account just
				// created.
				case "createdIPAccount":
					guiMode = "login";
					isGuest = false;
					www.Dispose();
					StartCoroutine(Login());
					yield return true;
					yield break;
				// A new account is logged in straight away; its login becomes the saved login and,
				// when non-empty, the nickname and Photon name.
				case "createdAccount":
					formText = "\nWelcome To "+Game.title+"!";
					PlayerPrefs.SetString("savedLogin",formLogin);
					honorPoints = 0;
					if( formLogin != null ) 
					if( formLogin.Length > 0 ) 
					{
						PlayerPrefs.SetString("nickname", formLogin);
						PhotonNetwork.playerName = formLogin;
					}
					lockForms = true;
					yield return new WaitForSeconds(1);
					logged = true;
					isGuest = false;
				
					updateXPstats();
				
					StartCoroutine(savePlayerCountryCode());
					break;
				case "accountAlreadyExists":
					formText = "PROBLEM!\nThat Login ID already exists!\n(Please choose another)";
					break;
				}		
			}
			www.Dispose();
		}
		
		// Each path that reaches this point clears the password; the early exits above leave it as
		// typed.
		formPassword = "";
		
	}
	
	/// <summary>
	/// Resets the XP, rank and level figures, then splits the reply on tildes: field 0 is the
	/// identifier, kept as loggedWithIP for guests, and field 1 is the XP. For "abc~120" a guest
	/// gets loggedWithIP abc and initXP and honorPoints of 120. Returns false when there is no
	/// tilde, leaving every figure at zero.
	/// </summary>
	private bool readSavedPlayerData(string webdata)
	{
		// assign default values
		honorPoints = 0;
		xp = 0;
		xpNeeded = 0;
		initXP = 0;
		curRank = 0;
		Game.curRank = curRank;
		curLevel = 0;
		Game.curPlayerLevel = curLevel;
		updateXPstats_prevXP = -1;
		
		string [] values;
		values = webdata.Split(new string[] { "~" }, System.StringSplitOptions.None);
		if( values.Length > 1 )
		{
			if( values[0] != null )
			{
				if( values[0].Length > 0 ) 
				{
					if( isGuest ) loggedWithIP = values[0];
					
					// The nickname is set only when none is saved, from the typed login, and never
					// while a guest identifier is held.
					if( string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) ) 
					if( loggedWithIP.Length == 0 ) PlayerPrefs.SetString("nickname", formLogin);
					PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
				} else
				{
					if( formLogin != null )
					if( formLogin.Length > 0 ) 
					{
						if( string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) ) 
						if( loggedWithIP.Length == 0 ) PlayerPrefs.SetString("nickname", formLogin);
						PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
					}
					print ("nickname data is missing!");
				}
			} else
			{
				if( formLogin != null )
				if( formLogin.Length > 0 ) 
				{
					if( string.IsNullOrEmpty(PlayerPrefs.GetString("nickname")) ) 
					if( loggedWithIP.Length == 0 ) PlayerPrefs.SetString("nickname", formLogin);
					PhotonNetwork.playerName = PlayerPrefs.GetString("nickname");
				}
				print ("nickname data is missing!");
			}
			
			if( values.Length > 1 )
			if( values[1].Length > 0 )
			{
				// int.Parse throws if the field is not a whole number.
				initXP = int.Parse(values[1]); 
				honorPoints = initXP;
				updateXPstats();
			} else
			{
				initXP = 0;
				print ("honorPoints data is missing! RESET initXP="+initXP);
			}
			
			return true;
		}
		
		print ("No Values found for:"+loggedWithIP);
		print ("webdata="+webdata.ToString());
		print ("values.Length="+values.Length);
		return false;
	}
	
	public static bool alreadyLoggedIn()
	{
		if( !Application.isEditor ) return false;
		
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		foreach( RoomInfo pm in rooms)
		{
			string roomLogins = (pm.customProperties["roomLogins"] as string);
			if( roomLogins != null )
			{
				string [] logins;
				// Each room's roomLogins property is a comma-separated list; empty entries are
				// skipped.
				logins = roomLogins.Split(",".ToCharArray());
				foreach(string loginTxt in logins )
				{
					if( loginTxt == string.Empty ) continue;
					if( loginTxt == phpLogin.formLogin ) 
					{
						print ("alreadyLoggedIn!!!");
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Posts the typed login and stores the integer reply as the rank in both this class and Game;
	/// on an error the rank stays as it was.
	/// </summary>
	public IEnumerator UpdateRank() 
	{
		int rank = 0;
		
		WWWForm form = new WWWForm();
		
		form.AddField("loginName", formLogin);
		
		WWW www = new WWW(URL_getRank, form);
		while( !www.isDone && www.error == null ) yield return null;
		
		if (www.error != null || www.text.Equals("dberror")) 
		{
			print(www.error);
			www.Dispose();
		} else 
		{
			string webdata = www.text;
			rank = int.Parse(webdata);
			
			www.Dispose();
			
			curRank = rank;
			Game.curRank = curRank;
		}
	}
	
	
	
	/// <summary>
	/// Derives level, bucks and rank from honorPoints and passes the level to Game and to the
	/// player object. Called after each XP read and by getUpgradesTxt.
	/// </summary>
	public static void updateXPstats()
	{
		xp = phpLogin.honorPoints;
		xpNeeded = Game.calcXPNeededForNextLevel(xp);
		curLevel = Game.calcLevel(xp);
		
		if( phpLogin.honorPoints != updateXPstats_prevXP)  // if I've leveled up
		{
			// Needs a GameObject named Photon carrying this component to start the rank request.
			phpLogin phpScript = GameObject.Find("Photon").GetComponent<phpLogin>();
			if( phpScript != null ) phpScript.StartCoroutine(phpScript.UpdateRank());
		}

		updateXPstats_prevXP = xp;
		
		// Bucks grow with the triangular number of the level: at level 3 with bucksPerLevel 10 the
		// total is 100 + 6*10 = 160.
		totalMotorBucks = 100 + Mathf.FloorToInt(curLevel*(curLevel+1)/2f)*Game.bucksPerLevel;
		curMotorBucks = 0;
		// Spending counts only once a car is chosen. If the saved upgrades cost more than the
		// total, all of that car's upgrades are zeroed, but curMotorBucks keeps the negative value
		// until the next call.
		if( Game.chosenCarNum > 0 ) 
		{
			curMotorBucks = totalMotorBucks - getTotalBucksSpent();
			if( curMotorBucks < 0 ) 
			{
				resetCurUpgrades();
			}
		}
		
		Game.curPlayerLevel = curLevel;

		Game g = GameObject.FindObjectOfType(typeof(Game)) as Game;
		if( g != null )
		if( g.player != null )
		{
			g.player.assignLevel(xp);
		}
	}
	
	/// <summary>
	/// Sums the cost of each bought level above the car's base: with base 2 and 3 levels bought,
	/// costForUpgrade(4), (3) and (2) are added. Upgrades are numbered from 1, and keys read
	/// login.car.index.
	/// </summary>
	public static int getTotalBucksSpent()
	{
		int bucksSpent = 0;
		for( int i=1;i<=Game.totalUpgrades;i++)
		{
			string loginTxt = formLogin+"."+Game.chosenCarNum+"."+i;
			int baseUpgradeLevel = Game.getBaseCarUpgrade(Game.chosenCarNum,i);
			// This local curLevel hides the static field of the same name.
			int curLevel = PlayerPrefs.GetInt(loginTxt);
			for( int j=baseUpgradeLevel+curLevel;j>baseUpgradeLevel;j-- )
			{
				bucksSpent += Game.costForUpgrade(j-1);
			}
		}
		return bucksSpent;
	}
	
	/// <summary>
	/// Zeroes every bought level of the chosen car for the current login.
	/// </summary>
	public static void resetCurUpgrades()
	{
		for( int i=1;i<=Game.totalUpgrades;i++)
		{
			string loginTxt = formLogin+"."+Game.chosenCarNum+"."+i;
			PlayerPrefs.SetInt(loginTxt,0);
		}
	}
	
	/// <summary>
	/// Builds text like "1.0.2." with a trailing dot. updateXPstats runs first, so overspent
	/// upgrades are already zeroed.
	/// </summary>
	public static string getUpgradesTxt()
	{
		string upgradesTxt = "";
		updateXPstats();
		
		for( int i=1;i<=Game.totalUpgrades;i++)
		{
			string loginTxt = formLogin+"."+Game.chosenCarNum+"."+i;
			upgradesTxt += PlayerPrefs.GetInt(loginTxt) +".";
		}
		return upgradesTxt;
	}

	/// <summary>
	/// Reverses getUpgradesTxt: "1.0.2." with three upgrades gives [1,0,2], and the empty part
	/// after the trailing dot is ignored. The text needs at least totalUpgrades numeric parts, or
	/// the indexing or parsing throws.
	/// </summary>
	public static int[] getUpgradesList(string upgradesTxt)
	{
		int[] upgradesArr = new int[Game.totalUpgrades];
		for( int i=1;i<=Game.totalUpgrades;i++) 
		{
			string valTxt = upgradesTxt.Split(new string[] {"."}, System.StringSplitOptions.None)[i-1];
			upgradesArr[i-1] = int.Parse(valTxt);
		}
		return upgradesArr;
	}
	
	
	/// <summary>
	/// Guests without an identifier send nothing, and the saved code must be exactly two characters
	/// after trimming. The identifier is sent as the login when present, and any reply other than
	/// success is printed.
	/// </summary>
	private IEnumerator savePlayerCountryCode()
	{
		if( isGuest && loggedWithIP.Length == 0 )
		{
			yield return true;
			yield break;
		}
		
		string countryCodeTxt = PlayerPrefs.GetString("CountryCode").Trim();
		if( countryCodeTxt.Length != 2 ) 
		{
			print ("WARNING: countryCodeTxt:"+countryCodeTxt+" is missing.  (ABORT)");
			yield return false;
			yield break;
		}
		
		WWWForm form = new WWWForm();
		
		if( loggedWithIP.Length > 0 )
		{
			form.AddField("login", loggedWithIP);
		} else
		{
			form.AddField("login", formLogin);
		}

		form.AddField("countryCode", countryCodeTxt);
		
		WWW www = new WWW(URL_playerSetCountryCode, form);
		while( !www.isDone && www.error == null ) yield return new WaitForSeconds(.3f);
		
		if (www.error != null || !www.text.Equals("success")) 
		{
			print ("countryCode DB ERROR:"+www.error+":"+www.text);
		}
		www.Dispose();
		yield return true;
	}

	/// <summary>
	/// Draws a rich-text label in a band at the bottom of the screen, sized from width plus height:
	/// at 800x600 the band is 84 pixels tall from y 516 and the font size is 70. Rich text is
	/// switched off again so other labels show their tags literally.
	/// </summary>
	private void brasalor_signnature()
	{
		GUI.skin.label.richText = true;
		GUI.Label(new Rect(0, Screen.height-(Screen.height+Screen.width)*(0.12f/2f), Screen.width, (Screen.height+Screen.width)*(0.12f/2f)), "<size="+Math.Round(((float)Screen.height+(float)Screen.width)*(0.10f/2f)).ToString()+">"+"SampleAuthor"+"</size>");
		GUI.skin.label.richText = false;
	}
}
