// Scene "menu2": the profile (aa), the store (SoomlaManager), StaticVars, and the main menu with its intro art,
// sub models, sub screens, weapon panel and the HUD buttons named as mainMenu.tapbutton's cases.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>
		/// One array drives the six sub slots. Index i names menuSub(i+1), and the screen is
		/// hudscreenSub(i+1) followed by the model, so i 0 gives menuSub1 and hudscreenSub1Shang.
		/// mainMenu.subNames receives this same array.
		/// </summary>
		static readonly string[] Models = { "Shang", "Astute", "U212", "Typhoon", "Seawolf", "Borei" };

		static void Menu()
		{
			viewId = 0;
			Singleton<aa>("aa");
			Singleton<SoomlaManager>("SoomlaManager");
			Singleton<StaticVars>("StaticVars");
			GameObject cam = Make("Main Camera", null, "MainCamera", -1, typeof(Camera));
			cam.transform.position = V(0f, 1f, -30f);
			Transform hud = HudRig(out Camera hc);

			GameObject go = Make("mainMenu");
			Src(go, "menuWind", 4f, true); Src(go, "menuEngine", 4f, true); Src(go, "menuMorse", 2f);
			mainMenu m = go.AddComponent<mainMenu>();
			m.mySkin = new GUISkin();
			// A single chained assignment gives the HUD camera to both of mainMenu's HUD camera
			// fields.
			m.cameraHud = m.HUDcamera = hc;
			m.cameraMain = cam.GetComponent<Camera>(); m.cameraMainGO = cam;
			m.blackFader = Prop("blackFader", hud, V(0f, 0f, 2f));
			m.txtSubZone = Prop("txtTitle", null, V(0f, 2f, 0f));
			m.txtKamchatka = Prop("txtSubtitle", null, V(0f, 0.5f, 0f));
			m.txtCyclops = Prop("txtCredit", null, V(0f, -1f, 0f));
			m.sub = Prop("menuSub", null, V(0f, -3f, -16f));
			// Both arrays are sized to Models' six entries, and the loop below fills them by the
			// same index.
			m.subs = new GameObject[6]; m.subScreens = new GameObject[6];
			for (int i = 0; i < 6; i++)
			{
				// All six menu subs share one position, (0, 0.3, -16), 3.3 above menuSub at y -3.
				m.subs[i] = Off(Prop("menuSub" + (i + 1), null, V(0f, 0.3f, -16f)));
				m.subScreens[i] = Panel("hudscreenSub" + (i + 1) + Models[i], hud, false);
				Text("subName", m.subScreens[i].transform, Models[i]);
			}
			// The last three locks, for Typhoon, Seawolf and Borei, line up with the hudSub4Buy to
			// hudSub6Buy panels built below.
			m.subNames = Models; m.subLocks = new[] { false, false, false, true, true, true }; m.subsUnlocked = new GameObject[0];

			m.hudWeapons = Panel("hudWeapons", hud, false);
			Transform w = m.hudWeapons.transform;
			m.hudTextTorpedo1 = Text("hudTextTorpedo1", w); m.hudTextTorpedo2 = Text("hudTextTorpedo2", w); m.hudTextGold = Text("hudTextGold", w);
			m.hudWeaponExtra1 = Prop("hudWeaponExtra1", w, Vector3.zero); m.hudWeaponExtra2 = Prop("hudWeaponExtra2", w, Vector3.zero);
			// the buy panels, the free label and the special offer sit on the weapon panel, so they leave the screen with it
			m.hudSub4Buy = Panel("hudSub4Buy", w, false); m.hudSub5Buy = Panel("hudSub5Buy", w, false); m.hudSub6Buy = Panel("hudSub6Buy", w, false);
			m.hudFree123 = Panel("hudFree123", w, false);
			m.hudSpecialOffer = Panel("hudSpecialOffer", w, false);
			Button("hudbtnSpecial", m.hudSpecialOffer.transform);
			m.hudscreenSelectSub = Panel("hudscreenSelectSub", hud, false);
			// The two loading panels are built without the false argument that the other menu
			// panels pass.
			m.hudscreenLoading = Panel("hudscreenLoading", hud);
			m.hudscreenLoadingImg = Panel("hudscreenLoadingImg", hud);
			m.hudnetworkspinner = Panel("hudnetworkspinner", hud, false);
			m.hudscreenRate = Panel("hudscreenRate", hud, false);
			m.hudscreenRate.AddComponent<Tedrasoft_Rate.RatePlugin>();
			m.hudscreenMultiButtons = Panel("hudscreenMultiButtons", hud, false);
			foreach (string b in new[] { "hudbtnNewGame", "hudbtnJoinGame", "hudbtnViewGames" }) Button(b, m.hudscreenMultiButtons.transform);
			m.btnSelectSub = Button("hudbtnSelectSub", hud);
			m.btnMultiEnabled = Button("hudbtnMultiEnabled", hud);
			m.btnMultiDisabled = Button("hudbtnMultiDisabled", hud);
			m.btnSolo = Button("hudbtnSolo", hud);
			m.btnRate = Button("hudbtnRate", hud);
			m.btnRefreshPurchases = Button("hudbtnRefresh", hud);
			m.btnBack = Button("hudbtnBack", hud);
			m.btnFwd = Button("hudbtnFwd", hud);
			// The exit button is kept in no field, so only its name identifies it. The name has a
			// capital B, unlike the other hudbtn names.
			Button("hudBtnExit", hud);
		}
	}
}
