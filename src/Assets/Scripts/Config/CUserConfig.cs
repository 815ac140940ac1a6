/*
 * Holds build, store and service settings and moves them through a binary stream. saveToStream and
 * loadFromStream handle the fields in the same fixed order, so a change to one method must be
 * mirrored in the other. The language list and the purchase list are each written as a count
 * followed by their entries. SPurchase describes one purchase entry. The static AUTOUNLOCK_ENABLED
 * flag is not part of the stream; CStore reads it to decide whether towers and bonuses unlock by
 * level.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;

public class CUserConfig : IUserConfig
{
	public struct SPurchase
	{
		/// <summary>
		/// The shorter constructors fill currency with "$" or the given value and popup with an
		/// empty string, so every field is always assigned.
		/// </summary>
		public SPurchase(string _id, float _dollars, int _specs)
		{
			this.dollars = _dollars;
			this.specs = _specs;
			this.id = _id;
            this.currency = "$";
            this.popup = string.Empty;
		}

        public SPurchase(string _id, float _dollars, int _specs, string _currency, string _popup)
        {
            this.dollars = _dollars;
            this.specs = _specs;
            this.id = _id;
            this.currency = _currency;
            this.popup = _popup;
        }

        /// <summary>
        /// Callers that give a currency but no popup text use this constructor.
        /// </summary>
        public SPurchase(string _id, float _dollars, int _specs, string _currency)
        {
            this.dollars = _dollars;
            this.specs = _specs;
            this.id = _id;
            this.currency = _currency;
            this.popup = string.Empty;
        }


		public float dollars;
		public int		  specs;
		public string     id;
        public string     currency;
        public string popup;
	}
	public System.DateTime		buildDate;
	public bool					editorEnabled;
	public string[]				languages;
	public SPurchase[]          purchases;

	public string tapjoyAppId;
	public string tapjoySecretKey;
	public string ratemeUrl;

	public string storeCryptKey;
	public string storeCryptIV;

	public string downloadUrl;
	public string downloadUrlAndroid;
	public string downloadUrlIOS;
	public string youtubeUrl;
	public string facebookUrl;
	public string twitterUrl;
	public string socialBossLink;
	public string socialStarsLink;

	public string tryAndBuyPurchase;
	public string tryAndBuyPrice;

	public string chartboostAppId;
	public string chartboostAppSignature;
	public string bannerRequestAddress;
	public string admobAppId;
    /// <summary>
    /// This flag is static and is never written to the stream, so its value is always the one set
    /// in code at startup.
    /// </summary>
    public static bool AUTOUNLOCK_ENABLED = true;

	/// <summary>
	/// BinaryWriter.Write(string) throws ArgumentNullException on null, so every string field
	/// written here, and every purchase's id, currency and popup, must be non-null before saving.
	/// </summary>
	public void saveToStream(BinaryWriter bin)
	{
		// The build date is stored as a 64-bit tick count. Loading adds these ticks to a default
		// DateTime, so the Kind comes back as Unspecified.
		bin.Write(buildDate.Ticks);
		bin.Write(editorEnabled);

		// The count prefix tells the loader how many entries to read. An empty array writes only
		// 0.
		bin.Write(languages.Length);
		for (int i = 0; i < languages.Length; ++i)
		{
            bin.Write(languages[i]);
		}

		bin.Write(purchases.Length);
		for (int i = 0; i < purchases.Length; ++i)
		{
            // Each purchase is written as id, dollars, specs, currency, popup. The loader's
            // five-argument constructor call takes them in that order.
            bin.Write(purchases[i].id);
			bin.Write(purchases[i].dollars);
			bin.Write(purchases[i].specs);
            bin.Write(purchases[i].currency);
            bin.Write(purchases[i].popup);
		}

		bin.Write(tapjoyAppId);
		bin.Write(tapjoySecretKey);
		bin.Write(ratemeUrl);
		bin.Write(storeCryptKey);
		bin.Write(storeCryptIV);
		bin.Write(downloadUrl);
		bin.Write(youtubeUrl);
		bin.Write(facebookUrl);
		bin.Write(twitterUrl);
		bin.Write(socialBossLink);
		bin.Write(socialStarsLink);
		bin.Write(tryAndBuyPurchase);
		bin.Write(tryAndBuyPrice);
		bin.Write(chartboostAppId);
		bin.Write(chartboostAppSignature);
		bin.Write(bannerRequestAddress);
		bin.Write(admobAppId);
	}

	public void loadFromStream(BinaryReader bin)
	{
		// Rebuilds the date from ticks counted from DateTime's zero point, which is how Ticks was
		// produced on save.
		buildDate = new DateTime().AddTicks(bin.ReadInt64());
		editorEnabled = bin.ReadBoolean();

		// The array is sized from the count prefix before its entries are read.
		languages = new string[bin.ReadInt32()];
		for (int i = 0; i < languages.Length; ++i)
		{
            languages[i] = bin.ReadString();
		}
		
		purchases = new SPurchase[bin.ReadInt32()];
		for (int i = 0; i < purchases.Length; ++i)
		{
			// C# evaluates arguments left to right, so the reads run in stream order: id, dollars,
			// specs, currency, popup.
			purchases[i] = new SPurchase(bin.ReadString(), bin.ReadSingle(), bin.ReadInt32(), bin.ReadString(), bin.ReadString());
		}

		// The remaining strings are read in exactly the order saveToStream wrote them. A mismatch
		// would shift every later field.
		tapjoyAppId = bin.ReadString();
		tapjoySecretKey = bin.ReadString();
		ratemeUrl = bin.ReadString();
		storeCryptKey = bin.ReadString();
		storeCryptIV = bin.ReadString();
		downloadUrl = bin.ReadString();
		youtubeUrl = bin.ReadString();
		facebookUrl = bin.ReadString();
		twitterUrl = bin.ReadString();
		socialBossLink = bin.ReadString();
		socialStarsLink = bin.ReadString();
		tryAndBuyPurchase = bin.ReadString();
		tryAndBuyPrice = bin.ReadString();
		chartboostAppId = bin.ReadString();
		chartboostAppSignature = bin.ReadString();
		bannerRequestAddress = bin.ReadString();
		admobAppId = bin.ReadString();
	}
}
