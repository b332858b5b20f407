/*
 * Runs an interactive stage scene from one component: a title screen, a bottom control bar with
 * sound, light and stage pages, a pause menu, a help panel and a list of connected users. OnGUI
 * draws the panels that the boolean flags select and flips those flags from buttons. Update reads
 * the mouse and keys to aim a spotlight and toggle the same flags. FixedUpdate advances the camera
 * move and the curtain animation. The methods share state only through fields, so a change made in
 * one takes effect the next time another runs.
 */
using UnityEngine;

public class StageControls : MonoBehaviour
{
	
	public GUIStyle userListItemStyle;
	public GUIStyle userListHeadStyle;
	public GUIStyle userListBGStyle;
	
	public GUIStyle menuButtonStyle; 
	public GUIStyle menuBGStyle;
	
	public GUIStyle mainTitleStyle;
	
	public GUIStyle helpBGStyle;
	
	public GUIStyle controlBarBGStyle;
	public GUIStyle barMenuButtonStyle;
	public GUIStyle upArrowButtonStyle;
	public GUIStyle downArrowButtonStyle;
	
	public GUIStyle categoryLabel;
	public GUIStyle controlButtonStyle;
	
	public GUIStyle curtainButton;
	public GUIStyle frontLights;
	public GUIStyle backLights;
	public GUIStyle leftLights;
	public GUIStyle rightLights;
	public GUIStyle backgroundLights;
	public GUIStyle frontLightsColor;
	public GUIStyle backLightsColor;
	public GUIStyle leftLightsColor;
	public GUIStyle rightLightsColor;
	public GUIStyle backgroundLightsColor;
	
	public GUIStyle applauseStyle;
	public GUIStyle laughterStyle;
	public GUIStyle gaspStyle;
	public GUIStyle boingStyle;
	public GUIStyle dramaticBumStyle;
	public GUIStyle rimShotStyle;
	public GUIStyle sadTromboneStyle;
	public GUIStyle thudStyle;
	public GUIStyle churchBellStyle;
	public GUIStyle cheerStyle;
	
	public AudioClip applause;
	public AudioClip laughter;
	public AudioClip gasp;
	public AudioClip boing;
	public AudioClip dramaticBum;
	public AudioClip rimShot;
	public AudioClip sadTrombone;
	public AudioClip thud;
	public AudioClip churchBell;
	public AudioClip cheer;
	
	/// <summary>
	/// Light group roots and the two curtain objects; each light group's root must carry a Light
	/// component for the color buttons to work.
	/// </summary>
	public GameObject FrontLights, BackLights, LeftLights, RightLights, BackgroundLights, Curtain_L, Curtain_R;
	
	public Light spotlight;
	public Camera myCamera;
	
	public Transform camStart;
	public Transform camStop;
	/// <summary>
	/// Interpolation factor for the camera move, starting at 0; it grows by 0.005 per fixed step,
	/// so the move takes about 200 fixed steps.
	/// </summary>
	private float camSlerp;
	
	/// <summary>
	/// Source of the client count, host IP and usernames shown in the user list.
	/// </summary>
	public UDPServer network;
	
	/// <summary>
	/// Progress of the current curtain phase, reset to 0 when a phase begins and passed to
	/// Vector3.Lerp, which clamps it to 0..1.
	/// </summary>
	private float counter;
	/// <summary>
	/// Stays 0 until the current curtain phase has started, so the first fixed step of each phase
	/// resets counter; it returns to 0 when the phase reaches its end scale.
	/// </summary>
	private int moving = 0;
	
	private bool spotOn = false;
	private bool menuOn = false;
	private bool userListOn = false;
	private bool helpOn = false;
	/// <summary>
	/// Copied from the network each fixed step so OnGUI can size and fill the user list from a
	/// stored value.
	/// </summary>
	private int numClients;
	
	/// <summary>
	/// Seven light colors with indices 0..6, which is why the color buttons wrap after 6.
	/// </summary>
	Color[] colors = new Color[] { Color.white, Color.red, Color.blue, Color.green, Color.cyan, Color.magenta, Color.yellow};
	/// <summary>
	/// Color index per light group: 0 front, 1 back, 2 left, 3 right, 4 background. All start at 0
	/// (white), so the first press on a group gives red.
	/// </summary>
	int[] currentColor = new int[5];
	
	/// <summary>
	/// Curtain phases: 4 narrows the curtains from x scale 1 to 0.8 at startup, 0 rests at 0.8, 1
	/// narrows to 0.2, 2 rests at 0.2, and 3 widens back to 0.8. Only states 0 and 2 accept the
	/// curtain button.
	/// </summary>
	int curtainState = 4;
	
	private Vector3 spotTarget = new Vector3(0.0f,0.0f,0.0f);
	
	/// <summary>
	/// True while the title screen shows; clearing it starts the camera move and enables spotlight
	/// input and the in-scene panels.
	/// </summary>
	private bool mainOn = true;
	
	/// <summary>
	/// Control bar page: 0 sound, 1 light, 2 stage; it starts on the stage page.
	/// </summary>
	private int barPage = 2;
	
	void Start()
	{
		// Places the camera at the start of the path that FixedUpdate follows after Start is
		// pressed.
		myCamera.transform.position = camStart.position;
	}
	
	void FixedUpdate()
	{
		// Vector3.Slerp treats both positions as vectors from the world origin, so the camera
		// follows an arc rather than a straight line. Once camSlerp passes 1 the camera stops
		// being moved.
		if(camSlerp <= 1.0f && mainOn==false){
			myCamera.transform.position = Vector3.Slerp(camStart.position, camStop.position, camSlerp);
			camSlerp += 0.005f;
		}
		
		numClients = network.getNumClients();
		// This startup phase runs even while the title screen shows. At 0.01 per step the curtains
		// reach 0.8 in about 100 fixed steps, then rest in state 0.
		if(curtainState == 4)
		{
			if(moving == 0)
			{
				counter = 0;
				moving = 1;
			}
			
			counter += 0.01f;
			Curtain_L.transform.localScale = Vector3.Lerp(new Vector3(1,1,1), new Vector3(.8f,1,1), counter);
			Curtain_R.transform.localScale = Vector3.Lerp(new Vector3(1,1,1), new Vector3(.8f,1,1), counter);
			
			// Lerp clamps counter at 1, so once counter passes 1 the scale equals the target and
			// the phase ends. Only the left curtain is checked because both are driven by the same
			// values.
			if(Curtain_L.transform.localScale == new Vector3(.8f,1,1))
			{
				curtainState = 0;
				moving = 0;
			}
		}
		
		if(curtainState == 1)
		{
			if(moving == 0)
			{
				counter = 0;
				moving = 1;
			}
			
			// At 0.007 per step, going from 0.8 to 0.2 takes about 143 fixed steps.
			counter += 0.007f;
			Curtain_L.transform.localScale = Vector3.Lerp(new Vector3(.8f,1,1), new Vector3(.2f,1,1), counter);
			Curtain_R.transform.localScale = Vector3.Lerp(new Vector3(.8f,1,1), new Vector3(.2f,1,1), counter);
			
			if(Curtain_L.transform.localScale == new Vector3(.2f,1,1))
			{
				curtainState = 2;
				moving = 0;
			}
		}
		
		// Reverse of state 1 at the same speed; it ends in state 0 so the curtain button can start
		// state 1 again.
		if(curtainState == 3)
		{
			if(moving == 0)
			{
				counter = 0;
				moving = 1;
			}
			
			counter += 0.007f;
			Curtain_L.transform.localScale = Vector3.Lerp(new Vector3(.2f,1,1), new Vector3(.8f,1,1), counter);
			Curtain_R.transform.localScale = Vector3.Lerp(new Vector3(.2f,1,1), new Vector3(.8f,1,1), counter);
			
			if(Curtain_L.transform.localScale == new Vector3(.8f,1,1))
			{
				curtainState = 0;
				moving = 0;
			}
		}
	}
	
	void Update()
	{
		if(!mainOn){
			// Projects the mouse onto the camera's far clip plane to get a world point, so the
			// spotlight follows the cursor across the stage.
			spotTarget = myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, myCamera.farClipPlane));
			spotlight.transform.LookAt(spotTarget);
		
			// Each frame that reports scroll input widens or narrows the cone by 5 degrees.
			if(Input.GetAxis("Mouse ScrollWheel") > 0)
		    {
		        spotlight.spotAngle = spotlight.spotAngle + 5.0f;
		    }
		    else if (Input.GetAxis("Mouse ScrollWheel") < 0)
		    {
		        spotlight.spotAngle = spotlight.spotAngle - 5.0f;
		    }
		
			// Applies spotOn as it stood when this frame began, so the toggles below show on the
			// next frame. The cursor is hidden while the spotlight stands in for it.
			if(spotOn == true)
			{
				spotlight.enabled = true;
				Screen.showCursor = false;
			}
			else
			{
				spotlight.enabled = false;
				Screen.showCursor = true;
			}
		
		
			// Right click toggles the spotlight only when no panel is open, so clicks meant for a
			// panel don't switch it.
			if(Input.GetMouseButtonDown(1))
			{
				if(!menuOn && !helpOn && !userListOn)
					spotOn = !spotOn;
			}
			
			
			// Left click can only turn the spotlight off, never on.
			if(Input.GetMouseButtonDown(0) && spotOn == true)
			{
				spotOn = false;
			}
			
			// Tab toggles the user list and closes the other panels and the spotlight, so only one
			// overlay shows at a time.
			if(Input.GetKeyDown(KeyCode.Tab))
			{
				userListOn = !userListOn;
				menuOn = false;
				helpOn = false;
				spotOn = false;
			}
			// Escape first closes an open user list; it toggles the menu only when the list is
			// already closed.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(userListOn == false)
				{
					menuOn = !menuOn;
					helpOn = false;
					spotOn = false;
				}
				else
				{
					userListOn = false;
				}
			}
		}
	}
	
	void OnGUI()
	{
		if(mainOn == false){
			// The control bar is drawn first on each pass, so panels drawn after it appear on top
			// of it.
			controlBar(new Rect(Screen.width/2-300, Screen.height-50, 600, 50));
			
			// The list's top sits 62 px plus one pixel per client above screen center; with 3
			// clients it starts 65 px above the middle.
			if(userListOn == true)
				userList(new Rect(Screen.width/2-100, Screen.height/2-(50+(numClients+12)), 200, 25));
			
			if(menuOn == true)
				menu(new Rect(Screen.width/2-225, Screen.height/2-230, 450, 370));
			
			if(helpOn == true)
				help(new Rect(Screen.width/2-175, Screen.height/2-230, 350, 400));
		}
		
		else{
			main(new Rect(Screen.width/2-400, 40, 800, 300));
		}
		
		// Shows the hovered control's tooltip in a box just above the left end of the control bar.
		if (GUI.tooltip != string.Empty)	{
			GUI.Box(new Rect(Screen.width/2-300, Screen.height-50-42, 100, 40), string.Empty);
			GUI.Label(new Rect(Screen.width/2-300, Screen.height-50-36, 100, 40), GUI.tooltip);
		}
	}
	
	/// <summary>
	/// Title screen: clicking Start clears mainOn, which hides this screen on the next GUI pass and
	/// hands control to the camera move, Update and the in-scene panels.
	/// </summary>
	void main(Rect bg)
	{
		GUI.Box(bg, string.Empty, mainTitleStyle);
		if (GUI.Button(new Rect(Screen.width/2-200, Screen.height-190, 420, 100), "Start", menuButtonStyle))
			mainOn = false;
	}
	
	/// <summary>
	/// Help panel; Back returns to the menu instead of closing all overlays.
	/// </summary>
	void help(Rect bg)
	{
		GUI.Box(bg, string.Empty, helpBGStyle);
		GUI.Label(new Rect(), string.Empty);
		
		if (GUI.Button(new Rect(bg.x+50, bg.y+320, 250, 60), "Back", menuButtonStyle))
		{
			helpOn = false;
			menuOn = true;
		}
	}
	
	/// <summary>
	/// Pause menu: Resume closes it, Help swaps it for the help panel, and Quit calls
	/// Application.Quit, which has no effect in the editor.
	/// </summary>
	void menu(Rect bg)
	{
		GUI.Box(bg, string.Empty, menuBGStyle);
		
		if (GUI.Button(new Rect(bg.x+50, bg.y+100, 350, 70), "Resume", menuButtonStyle))
			menuOn = false;
		
		if (GUI.Button(new Rect(bg.x+50, bg.y+190, 350, 70), "Help", menuButtonStyle))
		{
			helpOn = true;
			menuOn = false;
		}
		
		if (GUI.Button(new Rect(bg.x+50, bg.y+280, 350, 70), "Quit", menuButtonStyle))
			Application.Quit();
		
	}
	
	/// <summary>
	/// Draws the host IP as a header, then one 25 px row per client, up to ten; clients past the
	/// tenth are not listed. Each nested check adds the next row only when the count reaches it.
	/// </summary>
	void userList(Rect bg)
	{
		// Label offset: each name sits 8 px below the top of its row box, e.g. the first row's box
		// is at y+25 and its label at y+33.
		int yPos = 33;
		
		GUI.Box(bg, string.Empty, userListBGStyle);
		GUI.Label(new Rect(bg.x, bg.y+2, bg.width, 30), network.getIP(), userListHeadStyle);
		
		if(numClients >= 1)
		{
			GUI.Box(new Rect(bg.x, bg.y+25, 200, 25), string.Empty, userListBGStyle);
			GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(0), userListItemStyle);
			yPos += 25;
			if(numClients >= 2)
			{
				GUI.Box(new Rect(bg.x, bg.y+50, 200, 25), string.Empty, userListBGStyle);
				GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(1), userListItemStyle);
				yPos += 25;
					if(numClients >= 3)
					{
						GUI.Box(new Rect(bg.x, bg.y+75, 200, 25), string.Empty, userListBGStyle);
						GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(2), userListItemStyle);
						yPos += 25;
							if(numClients >= 4)
							{
								GUI.Box(new Rect(bg.x, bg.y+100, 200, 25), string.Empty, userListBGStyle);
								GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(3), userListItemStyle);
								yPos += 25;
									if(numClients >= 5)
									{
										GUI.Box(new Rect(bg.x, bg.y+125, 200, 25), string.Empty, userListBGStyle);
										GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(4), userListItemStyle);
										yPos += 25;
											if(numClients >= 6)
											{
												GUI.Box(new Rect(bg.x, bg.y+150, 200, 25), string.Empty, userListBGStyle);
												GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(5), userListItemStyle);
												yPos += 25;
												if(numClients >= 7)
												{
													GUI.Box(new Rect(bg.x, bg.y+175, 200, 25), string.Empty, userListBGStyle);
													GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(6), userListItemStyle);
													yPos += 25;
														if(numClients >= 8)
														{
															GUI.Box(new Rect(bg.x, bg.y+200, 200, 25), string.Empty, userListBGStyle);
															GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(7), userListItemStyle);
															yPos += 25;
															if(numClients >= 9)
															{
																GUI.Box(new Rect(bg.x, bg.y+225, 200, 25), string.Empty, userListBGStyle);
																GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(8), userListItemStyle);
																yPos += 25;
																if(numClients >= 10)
																{
																	GUI.Box(new Rect(bg.x, bg.y+250, 200, 25), string.Empty, userListBGStyle);
																	GUI.Label(new Rect(bg.x+15, bg.y+yPos, bg.width, 25), network.getUsername(9), userListItemStyle);
																}
															}
														}
												}
											}
									}
							}
					}
			}
		}
	}
	
	void controlBar(Rect bg)
	{
		GUI.Box(bg, string.Empty, controlBarBGStyle);
		
		// The Up button or a released Up arrow cycles pages 2, 0, 1, 2. Checking for KeyUp on
		// Event.current fires once per release even though OnGUI runs several times per frame.
		if (GUI.Button(new Rect(bg.x+65, bg.y, 20, 25), string.Empty, upArrowButtonStyle) ||
			( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.UpArrow) )
		{
			if(barPage == 2){
				barPage = 0;
			}else{
				barPage += 1;
			}
		}
		
		// Down cycles the other way, with 0 wrapping to 2.
		if (GUI.Button(new Rect(bg.x+65, bg.y+25, 20, 25), string.Empty, downArrowButtonStyle) ||
			( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.DownArrow) ) 
		{
			if(barPage == 0){
				barPage = 2;
			}else{
				barPage -= 1;
			}
		}
		// Toggles the menu like Escape, but also works while the user list is open and closes it.
		if (GUI.Button(new Rect(bg.x+5, bg.y+5, 55, 40), string.Empty, barMenuButtonStyle))
		{
			menuOn = !menuOn;
			userListOn = false;
			helpOn = false;
		}
		
		//soundboard
		if(barPage == 0){
		
			GUI.Label(new Rect(bg.x+85, bg.y+5, 60, 40), "Sound", categoryLabel);
			// Buttons 1 to 9 map to keys 1 to 9 and button 10 to key 0; the same keys act on
			// whichever page is shown. PlayOneShot on this object's AudioSource lets sounds
			// overlap instead of cutting each other off.
			if (GUI.Button(new Rect(bg.x+150, bg.y+bg.height-45, 40, 40), "1", cheerStyle) || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha1) )
			{
				audio.PlayOneShot(cheer);
			}
			if (GUI.Button(new Rect(bg.x+195, bg.y+bg.height-45, 40, 40), "2", applauseStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha2) )
			{
				audio.PlayOneShot(applause);
			}
			if (GUI.Button(new Rect(bg.x+240, bg.y+bg.height-45, 40, 40), "3", laughterStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha3) )
			{
				audio.PlayOneShot(laughter);
			}
			if (GUI.Button(new Rect(bg.x+285, bg.y+bg.height-45, 40, 40), "4", gaspStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha4) )
			{
				audio.PlayOneShot(gasp);
			}
			if (GUI.Button(new Rect(bg.x+330, bg.y+bg.height-45, 40, 40), "5", boingStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha5) )
			{
				audio.PlayOneShot(boing);
			}
			if (GUI.Button(new Rect(bg.x+375, bg.y+bg.height-45, 40, 40), "6", dramaticBumStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha6) )
			{
				audio.PlayOneShot(dramaticBum);
			}
			if (GUI.Button(new Rect(bg.x+420, bg.y+bg.height-45, 40, 40), "7", rimShotStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha7) )
			{
				audio.PlayOneShot(rimShot);
			}
			if (GUI.Button(new Rect(bg.x+465, bg.y+bg.height-45, 40, 40), "8", sadTromboneStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha8) )
			{
				audio.PlayOneShot(sadTrombone);
			}
			if (GUI.Button(new Rect(bg.x+510, bg.y+bg.height-45, 40, 40), "9", thudStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha9) )
			{
				audio.PlayOneShot(thud);
			}
			if (GUI.Button(new Rect(bg.x+555, bg.y+bg.height-45, 40, 40), "10", churchBellStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha0) )
			{
				audio.PlayOneShot(churchBell);
			}
		}
		//Light buttons
		if(barPage == 1){
		
			GUI.Label(new Rect(bg.x+85, bg.y+5, 60, 40), "Light", categoryLabel);
			
			if (GUI.Button(new Rect(bg.x+150, bg.y+bg.height-45, 40, 40), "1", frontLights)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha1) )
			{	
				// SetActiveRecursively switches the group root and all its children to the inverse
				// of the root's current active flag.
				FrontLights.SetActiveRecursively(!FrontLights.active);
			}
			
			if (GUI.Button(new Rect(bg.x+195, bg.y+bg.height-45, 40, 40), "2", backLights)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha2) )
			{
				BackLights.SetActiveRecursively(!BackLights.active);
			}
			
			if (GUI.Button(new Rect(bg.x+240, bg.y+bg.height-45, 40, 40), "3", leftLights)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha3) )
			{
				LeftLights.SetActiveRecursively(!LeftLights.active);
			}
			
			if (GUI.Button(new Rect(bg.x+285, bg.y+bg.height-45, 40, 40), "4", rightLights)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha4) )
			{
				RightLights.SetActiveRecursively(!RightLights.active);
			}
			
			if (GUI.Button(new Rect(bg.x+330, bg.y+bg.height-45, 40, 40), "5", backgroundLights)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha5) )
			{
				BackgroundLights.SetActiveRecursively(!BackgroundLights.active);
			}
			
			if (GUI.Button(new Rect(bg.x+375, bg.y+bg.height-45, 40, 40), "6", frontLightsColor)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha6))
			{
				// Advances the front group's color index, wrapping from 6 to 0, and applies the
				// color to the Light on the group's root object; the next four buttons do the same
				// for their own groups.
				if (currentColor[0] == 6) {
					currentColor[0] = 0;
				} else {
					currentColor[0] += 1;
				}
				
				FrontLights.light.color = colors[currentColor[0]];
			}
			
			if (GUI.Button(new Rect(bg.x+420, bg.y+bg.height-45, 40, 40), "7", backLightsColor)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha7) )
			{
				if (currentColor[1] == 6) {
					currentColor[1] = 0;
				} else {
					currentColor[1] += 1;
				}
				
				BackLights.light.color = colors[currentColor[1]];
			}
			
			if (GUI.Button(new Rect(bg.x+465, bg.y+bg.height-45, 40, 40), "8", leftLightsColor)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha8) )
			{
				if (currentColor[2] == 6) {
					currentColor[2] = 0;
				} else {
					currentColor[2] += 1;
				}
				
				LeftLights.light.color = colors[currentColor[2]];
			}
			
			if (GUI.Button(new Rect(bg.x+510, bg.y+bg.height-45, 40, 40), "9", rightLightsColor)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha9) )
			{
				if (currentColor[3] == 6) {
					currentColor[3] = 0;
				} else {
					currentColor[3] += 1;
				}
				
				RightLights.light.color = colors[currentColor[3]];
			}
			
			if (GUI.Button(new Rect(bg.x+555, bg.y+bg.height-45, 40, 40), "10", backgroundLightsColor)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha0) )
			{
				if (currentColor[4] == 6) {
					currentColor[4] = 0;
				} else {
					currentColor[4] += 1;
				}
				
				BackgroundLights.light.color = colors[currentColor[4]];
			}
			
		}
		//Stage Controls
		if(barPage == 2){
			GUI.Label(new Rect(bg.x+85, bg.y+5, 60, 40), "Stage", categoryLabel);
			
			if (GUI.Button(new Rect(bg.x+150, bg.y+bg.height-45, 40, 40), "1", curtainButton)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha1) )
			{
				// Only a resting curtain responds: state 0 starts opening and state 2 starts
				// closing. The second check sees the value set by the first, but 1 is not 2, so
				// one press never triggers both.
				if(curtainState == 0)
					curtainState = 1;
					
				if(curtainState == 2)
					curtainState = 3;

			}
			
			if (GUI.Button(new Rect(bg.x+195, bg.y+bg.height-45, 40, 40), "2", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha2) )
			{
				
 			}
			
			if (GUI.Button(new Rect(bg.x+240, bg.y+bg.height-45, 40, 40), "3", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha3) )
			{
				
			}
				
			if (GUI.Button(new Rect(bg.x+285, bg.y+bg.height-45, 40, 40), "4", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha4) )
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+330, bg.y+bg.height-45, 40, 40), "5", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha5) )
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+375, bg.y+bg.height-45, 40, 40), "6", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha6))
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+420, bg.y+bg.height-45, 40, 40), "7", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha7) )
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+465, bg.y+bg.height-45, 40, 40), "8", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha8) )
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+510, bg.y+bg.height-45, 40, 40), "9", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha9) )
			{
				
			}
			
			if (GUI.Button(new Rect(bg.x+555, bg.y+bg.height-45, 40, 40), "10", controlButtonStyle)  || ( Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Alpha0) )
			{
				
			}
		}
	}
}
