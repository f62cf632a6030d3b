// Stand-in for the rate-this-app plug-in: OpenRatePanel shows its panel (the panel
// object when one is set, else its own object) and logs; no store page is opened.
using UnityEngine;

namespace Tedrasoft_Rate {
	public class RatePlugin : MonoBehaviour {
		public GameObject panel;

		public void OpenRatePanel() {
			GameObject go = panel != null ? panel : gameObject;
			go.SetActive(true);
			Debug.Log("Rate: rate panel shown");
		}
	}
}
