// The host's part of the engine: starts a scene on the engine stand-in, turns typed commands into input and
// frames, and prints what the screen shows. Program.cs paces it to the wall clock; tests drive it without sleeping.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Example
{
	public class Host
	{
		public const float Frame = 1f / 60f;
		/// <summary>Sleep so that game time keeps pace with the wall clock (the example); off for tests.</summary>
		public bool Pace;
		/// <summary>Set by `quit` or when the game calls Application.Quit.</summary>
		public bool Quit { get { return quit || Engine.QuitRequested; } }
		bool quit;
		readonly Stopwatch clock = new Stopwatch();
		double paced;
		static readonly CultureInfo C = CultureInfo.InvariantCulture;
		static readonly Type[] Movers = { typeof(Buoyancy), typeof(Floater), typeof(floater_multipoint), typeof(floater_raycast), typeof(SmoothFollowCS),
			typeof(SmoothFollow2), typeof(patrolSub), typeof(EllipticalPath), typeof(homer), typeof(testmissile), typeof(torpedoHoming), typeof(placeObject),
			typeof(crateSpawn), typeof(move7), typeof(shipMovement), typeof(ship_Cargo), typeof(ShipStabilzer) };

		/// <summary>Forgets every object, registers the scenes and templates, sets the platform and loads the scene.
		/// prefs names the PlayerPrefs file (null keeps Engine.PrefsPath).</summary>
		public static Host Start(string scene = "menu2", string platform = "editor", string prefs = null)
		{
			if (prefs != null) Engine.PrefsPath = prefs;
			Engine.Reset();
			switch (platform)
			{
				case "android": Application.platform = RuntimePlatform.Android; break;
				case "windows": Application.platform = RuntimePlatform.WindowsPlayer; break;
				default: Application.platform = RuntimePlatform.WindowsEditor; break;
			}
			Scenes.Register();
			Engine.LoadScene(scene);
			return new Host();
		}

		public bool Android { get { return Application.platform == RuntimePlatform.Android; } }

		/// <summary>Runs one command line and returns what was printed meanwhile.</summary>
		public string Do(string command)
		{
			int from = Engine.Lines.Count;
			string[] w = (command ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string arg = w.Length > 1 ? w[1].Trim() : "";
			switch (w.Length > 0 ? w[0] : "")
			{
				case "": break;
				case "wait": Wait(F(arg)); break;
				case "tap": Tap(arg); break;
				case "key": Key(arg, true); Step(); Key(arg, false); Step(); break;
				case "keydown": Key(arg, true); Step(); break;
				case "keyup": Key(arg, false); Step(); break;
				case "axis": { string[] a = arg.Split(' '); Input.SetAxis(a[0], F(a[1])); break; }
				case "mouse": { string[] a = arg.Split(' '); Mouse(new Vector3(F(a[0]), F(a[1]), 0f), a.Length > 2 ? a[2] : "drag"); Step(); break; }
				case "click": GUI.Click(arg.Replace("\\n", "\n")); Step(); break;	// a label's line breaks typed as \n
				case "type": GUI.Type(arg); Step(); break;
				case "show": Engine.Log(Show()); break;
				case "pause": Engine.Pause(arg == "on"); break;
				case "focus": Engine.Focus(arg == "on"); break;
				case "join": Join(arg); break;
				case "quit": quit = true; break;
				default: Engine.Log("unknown command: " + command); break;
			}
			return string.Join("\n", Engine.Lines.Skip(from));
		}

		static float F(string s) { return float.Parse(s, C); }

		/// <summary>`join ROOM`, for a scene that joins no room by itself (extra): multiplayer mode, connect to the server,
		/// then join or create ROOM, stepping frames (a bounded number) until each answer has come.</summary>
		public void Join(string room)
		{
			aa.instance.gameMode = "MultiPlayer";
			PhotonNetwork.ConnectUsingSettings(aa.instance.PUNgameVersion);
			for (int i = 0; i < 1000 && !PhotonNetwork.connectedAndReady; i++) { Step(); if (!Pace) Thread.Sleep(2); }
			PhotonNetwork.JoinOrCreateRoom(room, new RoomOptions { maxPlayers = 10 }, TypedLobby.Default);
			for (int i = 0; i < 1000 && !PhotonNetwork.inRoom; i++) { Step(); if (!Pace) Thread.Sleep(2); }
			Engine.Log(PhotonNetwork.inRoom ? "joined " + PhotonNetwork.room.name + " as player " + PhotonNetwork.player.ID : "join: no room");
		}

		public void Wait(float seconds)
		{
			for (float t = 0f; t < seconds - 1e-4f && !Engine.QuitRequested; t += Frame) Step();
		}

		/// <summary>One frame; touches then move on to Stationary, or go once ended.</summary>
		public void Step()
		{
			if (Pace)
			{
				if (!clock.IsRunning) clock.Start();
				paced += Frame;
				double ahead = paced - clock.Elapsed.TotalSeconds;
				if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
				else if (ahead < -0.25) paced = clock.Elapsed.TotalSeconds;
			}
			Engine.Step(Frame);
			Input.touches = Input.touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; return t; }).ToArray();
		}

		static void Key(string name, bool down) { Input.SetKey(Input.KeyFor(name), down); }

		/// <summary>down, drag or up at a screen point: the left mouse button, or finger 0 on android.</summary>
		public void Mouse(Vector3 p, string what)
		{
			Input.mousePosition = p;
			if (!Android)
			{
				if (what == "down") Input.SetMouseButton(0, true);
				if (what == "up") Input.SetMouseButton(0, false);
				return;
			}
			Touch old = Input.touches.FirstOrDefault(t => t.fingerId == 0);
			var touch = new Touch
			{
				fingerId = 0, position = p, tapCount = 1, deltaTime = Frame,
				deltaPosition = (Vector2)p - old.position,
				phase = what == "down" ? TouchPhase.Began : what == "up" ? TouchPhase.Ended : TouchPhase.Moved
			};
			Input.touches = Input.touches.Where(t => t.fingerId != 0).Append(touch).ToArray();
		}

		/// <summary>Mouse down and up (a touch on android) at the screen point of the active HUD object NAME, a frame each,
		/// then one more frame so the screen shows the tap's result (scripts redraw their buttons before reading taps).</summary>
		public void Tap(string name)
		{
			GameObject go = GameObject.Find(name);
			Camera hud = HudCamera();
			if (go == null || hud == null) { Engine.Log("tap: no " + name + " on screen"); return; }
			Vector3 p = hud.WorldToScreenPoint(go.transform.position);
			p.z = 0f;
			Mouse(p, "down"); Step();
			Mouse(p, "up"); Step();
			Step();
		}

		public static Camera HudCamera()
		{
			return Engine.Active<Camera>().FirstOrDefault(c => c.gameObject.layer == LayerMask.NameToLayer("hud"));
		}

		/// <summary>What the screen shows now, as text.</summary>
		public static string Show()
		{
			var s = new StringBuilder();
			var all = Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList();
			s.Append("scene ").Append(Engine.ActiveScene).Append(", time ").Append(Time.time.ToString("F1", C)).Append(" s\n");
			s.Append("screens: ").Append(string.Join(", ", all.Where(g => g.name.StartsWith("hudscreen")).Select(g => g.name))).Append('\n');
			s.Append("buttons: ").Append(string.Join(", ", all.Where(g => g.tag == "hudbtn" || g.tag == "hudradiobutton").Select(g => g.name)
				.Concat(all.Where(g => g.tag == "hudcheckbox").Select(g => g.name + (g.GetComponent<hudCheckbox>()?.isChecked == true ? " [x]" : " [ ]")))))
				.Append('\n');
			foreach (GameObject g in all)
			{
				TextMesh t = g.GetComponent<TextMesh>();
				if (t != null && t.text != "") s.Append("text ").Append(g.name).Append(": \"").Append(t.text).Append("\"\n");
				GUIText gt = g.GetComponent<GUIText>();
				if (gt != null && gt.enabled && gt.text != "") s.Append("text ").Append(g.name).Append(": \"").Append(gt.text).Append("\"\n");
			}
			foreach (GUI.Item i in GUI.Drawn) if (i.Kind != "ScrollView") s.Append("gui ").Append(i).Append('\n');
			PlayerManager pm = UnityEngine.Object.FindObjectOfType<PlayerManager>();
			if (pm != null && pm.player != null)
			{
				Vector3 p = pm.player.transform.position;
				s.Append(string.Format(C, "player {0} ({9}) at ({1:F1}, {2:F1}, {3:F1}) heading {4:F0}, health {5}, torpedoes {6} / {7}{8}\n",
					pm.player.name, p.x, p.y, p.z, pm.player.transform.eulerAngles.y, pm.health, pm.torpedo1, pm.torpedo2,
					pm.player.activeInHierarchy ? "" : " (inactive)", pm.getModelName(pm.modelNumber)));
				// the round's view: salvage panel, cameras, weather and the one-shot sounds playing now
				GameObject salvaging = all.FirstOrDefault(g => g.name == "hudSalvage");
				if (salvaging != null)
					s.Append("salvage: ").Append(string.Join(", ", all.Where(g => g.transform.parent == salvaging.transform && g.name != "hudSalvageQty").Select(g => g.name))).Append('\n');
				Camera main = Camera.main;
				GameObject radar = all.FirstOrDefault(g => g.name == "cameraRadar");
				WeatherManager wm = UnityEngine.Object.FindObjectOfType<WeatherManager>();
				s.Append(string.Format(C, "view: camera fov {0:F0}", main != null ? main.fieldOfView : 0f));
				if (radar != null) s.Append(string.Format(C, ", radar above ({0:F1}, {1:F0}, {2:F1}) heading {3:F0}", radar.transform.position.x,
					radar.transform.position.y, radar.transform.position.z, radar.transform.eulerAngles.y));
				if (wm != null) s.Append(wm.dayTime ? ", day" : ", night").Append(", fog ").Append(wm.fogStyle);
				s.Append('\n');
				var sounds = all.Where(g => g.name == "TempAudio").Select(g => g.GetComponent<AudioSource>())
					.Where(a => a != null && a.clip != null && a.isPlaying).Select(a => a.clip.name).ToList();
				if (sounds.Count > 0) s.Append("sounds: ").Append(string.Join(", ", sounds)).Append('\n');
			}
			// the other players' subs as this game shows them (their network copies)
			foreach (NetworkRBplayer o in all.Select(g => g.GetComponent<NetworkRBplayer>()).Where(o => o != null && !o.photonView.isMine))
			{
				Vector3 p = o.transform.position;
				s.Append(string.Format(C, "other sub {0} at ({1:F1}, {2:F1}, {3:F1}) heading {4:F0}, {5}, fires {6}\n", o.name, p.x, p.y, p.z,
					o.transform.eulerAngles.y, o.state, new[] { o.fire1, o.fire2, o.fire3 }.Count(f => f.activeSelf)));
			}
			var ships = all.Select(g => g.GetComponent<networkShip>()).Where(n => n != null).ToList();
			if (ships.Count > 0) s.Append("ships: ").Append(string.Join(", ", ships.Select(n => string.Format(C, "{0} ({1:F0}, {2:F0}) {3}",
				n.name, n.transform.position.x, n.transform.position.z, n.state)))).Append('\n');
			foreach (networkDestroyed w in all.Select(g => g.GetComponent<networkDestroyed>()).Where(w => w != null))
				s.Append(string.Format(C, "wreck at ({0:F1}, {1:F1}, {2:F1})\n", w.transform.position.x, w.transform.position.y, w.transform.position.z));
			foreach (networkParent np in all.Select(g => g.GetComponent<networkParent>()).Where(n => n != null))	// the extra scene's network body
				s.Append(string.Format(C, "networkParent at ({0:F1}, {1:F1}, {2:F1})\n", np.transform.position.x, np.transform.position.y, np.transform.position.z));
			// the floaters, movers and follow or orbit cameras (the extra scene's, and the round's camera): where each is and heads
			foreach (GameObject g in all.Where(g => g.GetComponents<MonoBehaviour>().Any(m => Movers.Contains(m.GetType()))).Concat(all.Where(g =>
				Engine.Active<MoveCamera>().Any(m => m.camera == g))))
			{
				Vector3 p = g.transform.position;
				s.Append(string.Format(C, "{0} at ({1:F1}, {2:F1}, {3:F1}) heading {4:F0}, tilt {5:F0}", g.name, p.x, p.y, p.z, g.transform.eulerAngles.y,
					Vector3.Angle(g.transform.up, Vector3.up)));
				shipMovement sm = g.GetComponent<shipMovement>();
				if (sm != null) s.Append(string.Format(C, ", bow gun heading {0:F0}", sm.gunBow.eulerAngles.y));
				ship_Cargo sc = g.GetComponent<ship_Cargo>();
				if (sc != null) s.Append(", ").Append(sc.state).Append(", health ").Append(sc.health);
				s.Append('\n');
			}
			return s.ToString().TrimEnd('\n');
		}
	}
}
