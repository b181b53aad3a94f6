/*
 * Draws a chat box with IMGUI and moves messages either through a web endpoint (the lobby, on the
 * Splash scene) or through Photon RPCs (inside rooms). In the lobby, Awake starts a loop that
 * resets the send counter every chatUpdateDelay seconds and fetches the whole chat text into
 * static messagesTxt. Outgoing lobby lines gather in myMessagesTxt, each prefixed with "~", and
 * sendLobbyChat posts them and then fetches again. In rooms, the SendChatMessage RPC appends to
 * the static messages list. Pressing Enter in the text field sends, after Game.badWords is
 * filtered out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Text.RegularExpressions; 

public class ChatVik : Photon.MonoBehaviour{
	public static ChatVik SP; 

	Game g; 

	public GUISkin customSkin;  
	public int xpos; 
	public int ypos; 
	public Texture2D bgImg;  // 275 x 200
	public Texture2D muteImg;  // 24 x 24

	public bool isEnabled = true; 
	public float chatUpdateDelay = 10f; 
	int chatHeight = 220; 
	int chatWidth = 270; 
    Vector2 scrollPos = Vector2.zero;
    private string chatInput = string.Empty;

	public static List<string> messages = new List<string>(); 

	public static string messagesTxt = string.Empty;
	public static string myMessagesTxt = string.Empty;
	
    private float lastUnfocusTime = 0;  

	public static bool connectedToLobby = false; 
	bool isLobbyChat = false;  
	int numSentSinceUpdate = 0; 


    void Awake()  {
		// With networking off, the object is destroyed before any state is set.
		if(Game.dbNetOff) {Destroy(gameObject);return;}

		messagesTxt = string.Empty; 
		connectedToLobby = false; 
		g = FindObjectOfType(typeof(Game)) as Game; 

		SP = this;  
		if(!isEnabled) { enabled = false; return;} 
		// Outside Splash the component starts disabled, and OnJoinedRoom or OnCreatedRoom switches
		// it on. SP is already assigned by this point.
		if(Application.loadedLevelName!="Splash") { enabled = false; return; }
		enabled = true;  
		if(Application.loadedLevelName=="Splash") {
			isLobbyChat = true; 
			connectedToLobby = true; 
			// The width is 21% of the screen: 1280 pixels gives 268.8, floored to 268.
			chatWidth = Mathf.FloorToInt((float)Screen.width*0.21f); 
			chatHeight = 255; 
			StartCoroutine(startLobbyChatUpdater());   
		}
    }

	IEnumerator startLobbyChatUpdater() {
		// Each pass starts a new fetch without waiting for the previous one to finish, and the
		// loop ends once connectedToLobby becomes false.
		while(connectedToLobby) {
			numSentSinceUpdate = 0; 
			StartCoroutine(getLobbyChat());   
			yield return new WaitForSeconds(chatUpdateDelay); 
		}
	}
 
	IEnumerator getLobbyChat() {
		// While chat is off, the shown text is cleared and no request is made.
		if(!Game.chatEnabled) {
			messagesTxt = string.Empty; 
			yield return true; 
			yield break; 
		}
		WWWForm form = new WWWForm();  						
		form.AddField("hash",phpLogin.hash);   
		form.AddField("callback","getLobbyChat");   
		string path = phpLogin.phpChatPath+"callback2.php"; 
		WWW www = new WWW (phpLogin.phpChatPath+"callback2.php", form);  		
	    while (! www.isDone && www.error == null)   {   
	        yield return null;  
	    }  
		// A "dberror" body is handled the same as a network error.
		if(www.error!=null || www.text.Equals("dberror")) {
			print (www.error+"\n(Sorry)\n Cannot connect at this time.\nPlease try again later."); 
			messagesTxt = "Cannot Connect"; 
			www.Dispose(); 
		} else {
			// "a~b" becomes "a", a blank line, then "b".
			string newTxt = Regex.Replace(www.text, "~", "\n\n"); 
			if(newTxt!=messagesTxt) { 
				messagesTxt = newTxt;  
				// The large y value scrolls to the bottom; this happens only when the text
				// changed, so the reader's scroll position is otherwise kept.
				scrollPos = new Vector2(0,999999);  
			}
			www.Dispose(); 
			yield return true; 
		}
	}

	IEnumerator sendLobbyChat() {
		// The counter increments before the test and is reset every update cycle, so the first two
		// sends in a cycle go out and the third is blocked.
		if (++numSentSinceUpdate >= 3) {
			messagesTxt += "\n\n[MESSAGE BLOCKED]";
			messagesTxt += "\n\nYou are sending too many messages!";
			// Drops only the latest "~" entry that SendChat appended and keeps any earlier unsent
			// ones.
			myMessagesTxt = myMessagesTxt.Substring(0, myMessagesTxt.LastIndexOf('~'));
			scrollPos = new Vector2(0, 999999);
			yield return true;
			yield break;
		}
		WWWForm form = new WWWForm();  	
		myMessagesTxt = Regex.Replace(myMessagesTxt, Game.badWords, "-", RegexOptions.IgnoreCase);  
		form.AddField("callback","sendLobbyChat"); 
		form.AddField("myMessagesTxt", myMessagesTxt); 
	
		WWW www = new WWW (phpLogin.phpChatPath+"callback2.php", form); 

	    while (! www.isDone && www.error == null)   {   
	        yield return new WaitForSeconds(0.3f); 
	    }  
		if(www.error!=null) {
			print ("myMessagesTxt DB ERROR:"+www.error+":"+www.text); 
		} else {
			// The buffer is cleared only on success, so failed lines are posted again with the
			// next send.
			myMessagesTxt = string.Empty; 
		}
		www.Dispose(); 
		StartCoroutine(getLobbyChat());   
		yield return true; 
	}

    void OnGUI()  {
		
		// for kizi banner ad, prevents tab key changing focus to chat field 
		if(Game.sponsor=="kizi.com") { return; } 
		// Tab key events end drawing for that event, so Tab never reaches the chat field.
		if(Event.current.keyCode==KeyCode.Tab || Event.current.character=='\t') {
			return; 
		}
		if(!phpLogin.logged) { return; }  
		
		
		if(Game.chatEnabled) {
			if(!g.isPlayLevel) {
				if(GUI.Button(new Rect(20,Screen.height-300,24,24), muteImg)) {
					Game.chatEnabled = false;
					// The mute choice is stored as 2 and "Show Chat" stores 1.
					PlayerPrefs.SetInt("chatEnabled",2); 
				}
			}
		} else { 
			if(!g.isPlayLevel) {
				if(GUI.Button(new Rect(20,Screen.height-30,90,20), "Show Chat")) {
					Game.chatEnabled = true; 
					PlayerPrefs.SetInt("chatEnabled",1); 
					StartCoroutine(getLobbyChat());  
				}
			}
			// While chat is off, only the Show Chat button is drawn.
			return; 			
		}
		
		GUI.skin.label.normal.textColor = Color.white;
		GUI.skin.label.richText = false; 
		GUI.SetNextControlName(string.Empty);  
		if(isLobbyChat) {
			GUILayout.BeginArea(new Rect(0, Screen.height-bgImg.height-ypos, bgImg.width, bgImg.height));
			GUILayout.Label(bgImg); 
			GUILayout.EndArea(); 
			// The scrollbar is 4 pixels wide in the lobby and hidden in rooms.
			GUI.skin.verticalScrollbar.fixedWidth = 4;  
		} else { 
			GUI.skin.verticalScrollbar.fixedWidth = 0;  
		}
	    GUILayout.BeginArea(new Rect(xpos, Screen.height-chatHeight-ypos, chatWidth, chatHeight)); 
		scrollPos = GUILayout.BeginScrollView(scrollPos); 
		GUI.skin.scrollView.normal.background = Resources.Load("darkWindow") as Texture2D;
		GUI.color = Color.white;  
		// The lobby shows the fetched text, while rooms list the messages newest first.
		if(connectedToLobby) {
			GUILayout.Label(messagesTxt); 
		} else {
		    for (int i = messages.Count - 1; 0 <= i; i--) {   
		        GUILayout.Label(messages[i]);  
		    }  
		}
		GUILayout.EndScrollView(); 
	  
	    GUILayout.BeginHorizontal();  

	    GUI.SetNextControlName("ChatField");  
	    chatInput = GUILayout.TextField(chatInput, 256, GUILayout.MinWidth(chatWidth*0.9f)); 
		// "~" separates entries in myMessagesTxt, so the user can't type it.
		chatInput = Regex.Replace(chatInput, "~", "-"); 

	    // Unity 3.5 doesn't seem to consume the Enter key when the GUI field is focused so we must check the key ourselves
	    // Unfortunately at this point the TextField has already consumed the key event hence the logic is not nice
	    if (Event.current.type == EventType.KeyDown && Event.current.character == '\n')  { 
	        if (GUI.GetNameOfFocusedControl() == "ChatField")	  {   
	            SendChat(PhotonTargets.All); 
				lastUnfocusTime = Time.time;  
	            GUI.FocusControl(string.Empty);  
	            GUI.UnfocusWindow();  
	        } else if (lastUnfocusTime < Time.time - 0.1f)   {  
	            GUI.FocusControl("ChatField");  
	        }
	    }
	    GUILayout.FlexibleSpace();   
	    GUILayout.EndHorizontal();    
	    GUILayout.EndArea();    
    }
    public static void AddMessage(string text)    {  
		messages.Add(text);   
        // The list holds at most 50 entries, and the oldest is dropped first.
        if (messages.Count > 50)    {   
            messages.RemoveAt(0);   
        }  
    } 

    [RPC]
    void SendChatMessage(string text, PhotonMessageInfo info)	  {  
        AddMessage("[" + info.sender + "] " + text);   
    } 

    void SendChat(PhotonTargets target)	  {  
		if(chatInput!=string.Empty) { 
			chatInput = Regex.Replace(chatInput, Game.badWords, "-", RegexOptions.IgnoreCase);  
			if(connectedToLobby) {
				// The "chatadmin" login is tagged [ADMIN] instead of with its level.
				if(phpLogin.formLogin=="chatadmin") {
					myMessagesTxt += "~" + "[ADMIN] [" + PhotonNetwork.playerName + "] " + chatInput;  
				} else {
					myMessagesTxt += "~" + "["+phpLogin.curLevel+"] [" +  PhotonNetwork.playerName + "] " + chatInput;   
				}
				StartCoroutine(sendLobbyChat());  
			} else {
				photonView.RPC("SendChatMessage", target, chatInput);     
			}
			chatInput = string.Empty;   
		}
    }	
	
	  void SendChat(PhotonPlayer target)   {    
		if(chatInput!=string.Empty) {   
			chatInput = "[PM] "+chatInput; 
			if(connectedToLobby) {
			} else {
				photonView.RPC("SendChatMessage", target, chatInput);     
			}
			chatInput = string.Empty;    
		}
    }	 
  
	void OnLeftRoom() {
		// On Splash, the chat stays enabled after leaving a room.
		if(Application.loadedLevelName!="Splash") {
			enabled = false; 
		} 
	}
	
	void OnJoinedRoom() {
		enabled = true; 
	}
	
	void OnCreatedRoom() {
		enabled = true; 
	}
}
