/*
 * Defines the store catalogue given to SoomlaStore.Initialize: seven goods bought through the
 * market, no currencies or currency packs, and one category. Each good pairs a display name and
 * description with a Soomla item id, which SoomlaManager's switch cases and lookups use, and with
 * a market product id priced at 0.99.
 */
using Soomla;
using Soomla.Store;
using System.Collections.Generic;

public class SubzoneAssets : IStoreAssets {

		public SubzoneAssets() {}

		/// <summary>
		/// Catalogue version number handed to the store along with the goods below.
		/// </summary>
		public int GetVersion() {
			return 1;
		}

		public VirtualCurrency[] GetCurrencies() {
			return new VirtualCurrency[]{};
		}
		
		/// <summary>
		/// A good must be listed here for the store to know it, and the item ids below must match
		/// the string cases in SoomlaManager.OnItemPurchased.
		/// </summary>
		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{SUB_BOREI, SUB_TYPHOON, SUB_SEAWOLF, SUBS_ALL_WITH_AMMO, NO_ADS_LTVG, TORPEDO_STANDARD_PACK, TORPEDO_HOMING_PACK};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[]{};
		}
		
		
		public VirtualCategory[] GetCategories() {
			return new VirtualCategory[]{GENERAL_CATEGORY};
		}
		

		/// <summary>
		/// A single-use good keeps a count, so each torpedo pack purchase adds to its balance and
		/// the pack can be bought again.
		/// </summary>
		public static VirtualGood TORPEDO_STANDARD_PACK = new SingleUseVG(
			"Standard Torpedo Pack", 
			"2000 Standard Torpedoes",
			"torpedo_standard_2000", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.torpedo_standard_2000", 0.99));

		public static VirtualGood TORPEDO_HOMING_PACK = new SingleUseVG(
			"Homing Torpedo Pack", 
			"1000 Homing Torpedoes",
			"torpedo_homing_1000", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.torpedo_homing_1000", 0.99));

		/// <summary>
		/// Lifetime goods stay owned once bought; SoomlaManager treats a positive balance as
		/// unlocked.
		/// </summary>
		public static VirtualGood SUB_BOREI = new LifetimeVG(
			"Borei Sub", 
			"Borei submarine available for play.",
			"subborei", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.subborei", 0.99));

		public static VirtualGood SUB_TYPHOON = new LifetimeVG(
			"Typhoon Sub", 
			"Typhoon submarine available for play.",
			"subtyphoon", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.subtyphoon", 0.99));

		public static VirtualGood SUB_SEAWOLF = new LifetimeVG(
			"Seawolf Sub", 
			"Seawolf submarine available for play.",
			"subseawolf", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.subseawolf", 0.99));

		public static VirtualGood SUBS_ALL_WITH_AMMO = new LifetimeVG(
			"All Subs With Ammo", 
			"All submarines now available, torpedoes included.",
			"allsubswithammo", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.allsubswithammo", 0.99));

		/// <summary>
		/// PurchaseNoAds reads this field. No case in OnItemPurchased handles its id, so buying it
		/// only triggers OnStoreChanges.
		/// </summary>
		public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
			"No Ads", 
			"No More Ads!",
			"no_ads_ID", 
			
			// the way this virtual good is purchased
			new PurchaseWithMarket("com.fennolio.subsim3d.noads", 0.99));
		
		
		/** Virtual Categories **/
		// MAKE SURE TO ADD YOUR CATEGORIES TO THE CATEGORIES ARRAY!
		public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
			"General", new List<string>(new string[]{
			})
			);
}
