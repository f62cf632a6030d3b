// Stand-in for the rate-this-app plug-in: OpenRatePanel shows its panel (its own
// object) and logs; no store page is opened.
using UnityEngine;

namespace Tedrasoft_Rate {
	public class RatePlugin : MonoBehaviour {
		public void OpenRatePanel() {
			gameObject.SetActive(true);
			Debug.Log("Rate: rate panel shown");
		}
	}
}
