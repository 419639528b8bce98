/*
 * Drives the game's menus and overlays: pause and resume, the game-over panel, settings, about,
 * sound toggles, ads, leaderboard, rating, the character picker and screenshot sharing. Awake
 * takes the beep source from Player, sets the sound buttons, preloads ads and fills the Strings
 * table, so every later Strings lookup depends on it having run. Most button handlers play a beep
 * and then switch GameObjects on or off. Purchases, unlocks and the chosen character go through
 * the shared SaveLoad.Numbers table and SaveLoad.Save. RetryGame, CloseGame and ChangeCharacter
 * reload the current scene, passing flags through ApplicationModel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.Example;
using GooglePlayGames;
using ChartboostSDK;
using System.IO;

public class PlayScreenScript : MonoBehaviour
{

		public GameObject PauseButton;
		public GameObject PlayButton;
		public GameObject PauseScreen;
		public GameObject DeadButton;
		public GameObject PlayScreenScore;
		public GameObject GameOverScreen;
		public GameObject CustomizationScreen;
		public GameObject SettingsScreen;
		public GameObject AboutScreen;		
		public GameObject AppleGameCenterButton;
		public GameObject GooglePlayGamesButton;
		public GameObject RemoveAdsButton;
		public GameObject AdsRemovedButton;
		public GameObject RestorePurchasesButton;
		public GameObject SoundOnButton;
		public GameObject SoundOffButton;
		public GameObject RateButton;
		public GameObject ShareIOSButton;
		public GameObject ShareAndroidButton;
		public AudioClip PressBeep;
		public AudioClip FailSound;
		public AudioClip UnlockSound;
		public GameObject Player;
		/// <summary>
		/// Taken from Player in Awake, so Player must carry an AudioSource before any handler that
		/// beeps can run.
		/// </summary>
		private AudioSource SoundSource;
		/// <summary>
		/// Read only by RateApp, which hands both values to the native rate dialog.
		/// </summary>
		private string appleId = "YOUR_APPLE_APP_ID";
		private string androidAppUrl = "market://details?id=com.salarycat.game";
		/// <summary>
		/// Set by ShareScreenshot to a timestamped PNG name under Application.persistentDataPath.
		/// </summary>
		private string screenshotFilename = string.Empty;
		private string screenshotPath = string.Empty;
		
		// Text
		public Text MeanWords;
		public Text GameByText;
		public Text SoundByText;
		public Text PrivacyPolicyText;
		public Text BuyText;
		public Text UnlockText;
		public Text PlayText;
		public Text MoreCatsText;
		/// <summary>
		/// Localised UI text keyed by id; LoadStrings fills it with Add, which throws on a repeated
		/// key, so it can run only once per instance.
		/// </summary>
		private Dictionary<string, string> Strings = new Dictionary<string, string>();
		/// <summary>
		/// Time.time of the last marquee step and the last bubble-hint blink; both are seeded in
		/// Awake so the first step waits a full interval.
		/// </summary>
		private float LastMarquee;
		private float LastBubbleHint;
		/// <summary>
		/// Set by EndGame when the bubble hint should blink; Update reads it.
		/// </summary>
		private bool ShowBubbleHint;
		
		// Customization Screen
		static string[] CharacterNames = new string[] { "Neko", "Koneko", "Hipster", "Dekora", "Hosuto", "Gyaru", "Tuxedo", "Calico" };
		/// <summary>
		/// Parallel to CharacterNames and indexed by CharacterNavIndex: index 0 costs 0, index 3
		/// costs 500, and so on; the unlock check needs "best" strictly above the cost.
		/// </summary>
		static int[] CharacterScoreCost = new int[] { 0, 50, 100, 500, 1000, 2000, 3000, 4000 };
		/// <summary>
		/// Store item ids per character, indexed like CharacterNames; entry 0 is empty, and
		/// BuyCharacter passes whichever entry matches the current index.
		/// </summary>
		public static string[] CharacterIAP = new string[] { string.Empty, "com.salarycat.game.iap.character.koneko", "com.salarycat.game.iap.character.hipster", "com.salarycat.game.iap.character.dekora", "com.salarycat.game.iap.character.hosuto", "com.salarycat.game.iap.character.gyaru", "com.salarycat.game.iap.character.tuxedo", "com.salarycat.game.iap.character.calico" };
		public GameObject CharacterPreview;
		public GameObject CharacterName;
		public GameObject CharacterPreviousButton;
		public GameObject CharacterNextButton;
		public GameObject CharacterBuyButton;
		public GameObject CharacterUnlockButton;
		public GameObject CharacterPlayButton;
		public GameObject CharacterHint;
		public GameObject CharactersBubbleHint;
		/// <summary>
		/// Both sprite arrays are indexed by CharacterNavIndex, so each needs at least as many
		/// entries as CharacterNames.
		/// </summary>
		public Sprite[] LockedCharacterSprites;
		public Sprite[] UnlockedCharacterSprites;
		/// <summary>
		/// Index of the character on show in the picker, from 0 to CharacterNames.Length - 1; it is
		/// seeded from the saved "character" value.
		/// </summary>
		private int CharacterNavIndex;
		
		/// <summary>
		/// True while ShareScreenshot is running, so a second tap cannot start another capture.
		/// </summary>
		private bool isProcessing = false;
		private Texture2D screenTexture;

		/// <summary>
		/// Activating the Play Games platform makes Social.Active point at it, which
		/// ShowLeaderBoard relies on when it casts Social.Active; the sign-in result is ignored
		/// here and is checked later through Social.localUser.authenticated.
		/// </summary>
		void Start ()
		{
				PlayGamesPlatform.Activate ();
				Social.localUser.Authenticate ((bool success) => {});
		}
		
		/// <summary>
		/// Unity calls Awake before Start; it sets up sound, timers, ads and text for a freshly
		/// loaded scene.
		/// </summary>
		void Awake ()
		{
				SoundSource = Player.GetComponent<AudioSource> ();

				// playbeep is set by RetryGame and CloseGame before the reload, so the beep for
				// that button is heard after the new scene loads.
				if (ApplicationModel.playbeep) {
						SoundSource.PlayOneShot (PressBeep, 0.25f);
				}

				// AudioListener.volume is global and survives scene reloads, so the buttons are
				// matched to its current value rather than a saved setting.
				if (AudioListener.volume > 0) {
						SoundOnButton.SetActive (true);
						SoundOffButton.SetActive (false);
				} else {
						SoundOnButton.SetActive (false);
						SoundOffButton.SetActive (true);
				}

				LastMarquee = Time.time;
				LastBubbleHint = Time.time;
			
				if (!IsAdsFree ()) {
						LoadAd ();
				}
				
				LoadStrings ();
		}

		/// <summary>
		/// Animations here run only while the game-over panel is showing.
		/// </summary>
		void Update ()
		{
				if (GameOverScreen.activeSelf) {
						if (LastMarquee < Time.time - 0.05f) {
								// Moves the first character to the end every 0.05 s, so "abcd"
								// becomes "bcda"; Substring(0, 1) needs MeanWords to hold at least
								// one character.
								MeanWords.text = MeanWords.text.Substring (1) + MeanWords.text.Substring (0, 1);
								LastMarquee = Time.time;
						}
						
						// Toggles the hint's visibility every 0.75 s, so it blinks with a 1.5 s
						// period.
						if (ShowBubbleHint && LastBubbleHint < Time.time - 0.75f) {
								if (CharactersBubbleHint.activeSelf) {
										CharactersBubbleHint.SetActive (false);
								} else {
										CharactersBubbleHint.SetActive (true);
								}

								LastBubbleHint = Time.time;
						}
				}
		}

		/// <summary>
		/// A missing "remove_ads" key or a value of 0 means ads are shown; any other value counts
		/// as ads-free.
		/// </summary>
		public bool IsAdsFree ()
		{
				if (SaveLoad.Numbers.ContainsKey ("remove_ads")) {
						if (SaveLoad.Numbers ["remove_ads"] == 0) {
								return false;
						}
						
						return true;
				}

				return false;
		}
		
		public void LoadRemoveAds ()
		{
				if (IsAdsFree ()) {
						RemoveAdsButton.SetActive (false);
						AdsRemovedButton.SetActive (true);
				} else {
						RemoveAdsButton.SetActive (true);
						AdsRemovedButton.SetActive (false);
				}
		}
		
		/// <summary>
		/// Caches ads ahead of time so ShowAd can play one at once; the AppLovin preload is skipped
		/// in the editor.
		/// </summary>
		public void LoadAd ()
		{
				Chartboost.cacheInterstitial (CBLocation.HomeScreen); // Chartboost
			
				if (!Application.isEditor) {
						AppLovin.PreloadInterstitial (); // AppLovin
				}
		}

		/// <summary>
		/// Builds English text first, then overwrites the same keys for Spanish systems; a key
		/// added only in the English block keeps its English value.
		/// </summary>
		public void LoadStrings ()
		{
				string gameNetwork = "Google Play Games";
				string soundUrl = "sounds.example";
				
				Strings.Add ("or_score_", "or score ");
				Strings.Add ("_pts", " pts");
				Strings.Add ("_pts_scored", " pts scored!");
				Strings.Add ("buy", "Buy");
				Strings.Add ("unlock", "Unlock");
				Strings.Add ("play", "Play");
				
				Strings.Add ("no_gamenet_title", "Not connected");
				Strings.Add ("no_gamenet_message", "Setup your account in " + gameNetwork + " to get in");
				Strings.Add ("privacy_policy", "Privacy Policy");
				Strings.Add ("game_by", "Game By");
				Strings.Add ("sound_by", "Sound By " + soundUrl);
				Strings.Add ("rate_title", "Like Salary Cat?");
				Strings.Add ("rate_message", "Please rate the game!");
				Strings.Add ("no_ads_title", "Thanks!");
				Strings.Add ("no_ads_message", "You own the Ads-Free version");
				Strings.Add ("scored_", "Scored ");
				Strings.Add ("_share_message", " in #SalaryCat! Can you beat it? http://game-site.example");

				Strings.Add ("more_cats", "More Cats!");
				
				if (Application.systemLanguage == SystemLanguage.Spanish) {
						Strings ["or_score_"] = "o haz ";
						Strings ["_pts"] = " pts";
						Strings ["_pts_scored"] = " pts alcanzados!";
						Strings ["buy"] = "Comprar";
						Strings ["unlock"] = "Desbloquear";
						Strings ["play"] = "Jugar";
						
						Strings ["no_gamenet_title"] = "No estas conectado";
						Strings ["no_gamenet_message"] = "Configura tu cuenta en " + gameNetwork + " para ingresar";
						Strings ["privacy_policy"] = "Politica de Privacidad";
						Strings ["game_by"] = "Juego por";
						Strings ["sound_by"] = "Sonido por " + soundUrl;
						Strings ["rate_title"] = "Te gusta Salary Cat?";
						Strings ["rate_message"] = "Por favor califica el juego!";
						Strings ["no_ads_title"] = "Gracias!";
						Strings ["no_ads_message"] = "Eres propietario de la version sin anuncios";
						Strings ["scored_"] = "Hice ";
						Strings ["_share_message"] = " puntos en #SalaryCat! Puedes hacer más? http://game-site.example";

						Strings ["more_cats"] = "Mas Gatos!";
				}
		}
		
		/// <summary>
		/// Tries AppLovin first (outside the editor), then falls back to the Chartboost
		/// interstitial cached by LoadAd; at most one ad plays.
		/// </summary>
		public void ShowAd ()
		{
				bool showAd = false;
			
				if (!Application.isEditor && AppLovin.HasPreloadedInterstitial ()) { // AppLovin
						AppLovin.ShowInterstitial ();
						showAd = true;
				} else if (Chartboost.hasInterstitial (CBLocation.HomeScreen)) { // Chartboost
						Chartboost.showInterstitial (CBLocation.HomeScreen);
						showAd = true;
				}
			
				// The "ads" counter is only incremented when the key already exists, but the save
				// happens whenever an ad was shown.
				if (showAd) {
						if (SaveLoad.Numbers.ContainsKey ("ads")) {
								SaveLoad.Numbers ["ads"]++;
						}
						
						SaveLoad.Save ();
				}
		}

		/// <summary>
		/// A time scale of 0 stops time-scaled movement and physics; PlayGame and the scene reloads
		/// set it back to 1.
		/// </summary>
		public void PauseGame ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				Time.timeScale = 0.0f;
				PlayScreenScore.SetActive (true);
				PauseButton.SetActive (false);
				PlayButton.SetActive (true);
				PauseScreen.SetActive (true);
				DeadButton.SetActive (false);
				GameOverScreen.SetActive (false);
		}

		public void PlayGame ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				Time.timeScale = 1.0f;
				PlayScreenScore.SetActive (true);
				PauseButton.SetActive (true);
				PlayButton.SetActive (false);
				PauseScreen.SetActive (false);
				DeadButton.SetActive (false);
				GameOverScreen.SetActive (false);
		}

		/// <summary>
		/// Time.timeScale is global and outlives Application.LoadLevel, so it is reset before
		/// reloading; autoplay true restarts the run, while CloseGame sets it false.
		/// </summary>
		public void RetryGame ()
		{
				Time.timeScale = 1.0f;
				ApplicationModel.autoplay = true;
				ApplicationModel.playbeep = true;
				Application.LoadLevel (Application.loadedLevel);
		}

		public void CloseGame ()
		{
				Time.timeScale = 1.0f;
				ApplicationModel.autoplay = false;
				ApplicationModel.playbeep = true;
				Application.LoadLevel (Application.loadedLevel);
		}

		/// <summary>
		/// Switches from the in-game HUD to the game-over panel and sets the Android variants of
		/// the leaderboard and share buttons.
		/// </summary>
		public void EndGame ()
		{
				PlayScreenScore.SetActive (false);
				PauseButton.SetActive (false);
				PlayButton.SetActive (false);
				DeadButton.SetActive (true);
				MoreCatsText.text = Strings ["more_cats"];
				GameOverScreen.SetActive (true);
				RateButton.SetActive (false);
			
				// The rate button appears only once the saved "games" count exceeds 10, so from
				// the eleventh game.
				if (SaveLoad.Numbers.ContainsKey ("games") && SaveLoad.Numbers ["games"] > 10) {
						RateButton.SetActive (true);
				}
			
				SoundSource.PlayOneShot (FailSound, 0.25f);

				AppleGameCenterButton.SetActive (false);
				GooglePlayGamesButton.SetActive (true);
				ShareIOSButton.SetActive (false);
				ShareAndroidButton.SetActive (true);

				// The interstitial is requested on every game over unless the player is ads-free.
				if (!IsAdsFree ()) {
						RemoveAdsButton.SetActive (true);
						AdsRemovedButton.SetActive (false);
						ShowAd ();
				} else {
						RemoveAdsButton.SetActive (false);
						AdsRemovedButton.SetActive (true);
				}
				
				CharactersBubbleHint.SetActive(false);
				ShowBubbleHint = false;
				
				// The hint blinks when the saved "owns1" value is 0, i.e. the second character is
				// still locked.
				if (SaveLoad.Numbers.ContainsKey ("owns1")) {
						if (SaveLoad.Numbers ["owns1"] == 0) {
								ShowBubbleHint = true;
						}
				} else if (SaveLoad.Numbers.ContainsKey ("owns1") && SaveLoad.Numbers.ContainsKey ("owns2") && SaveLoad.Numbers.ContainsKey ("owns3") && SaveLoad.Numbers.ContainsKey ("owns4") && SaveLoad.Numbers.ContainsKey ("owns5") && SaveLoad.Numbers.ContainsKey ("owns6") && SaveLoad.Numbers.ContainsKey ("owns7")) {
						if (SaveLoad.Numbers ["owns1"] == 0 ||
							SaveLoad.Numbers ["owns2"] == 0 ||
							SaveLoad.Numbers ["owns3"] == 0 ||
							SaveLoad.Numbers ["owns4"] == 0 ||
							SaveLoad.Numbers ["owns5"] == 0 ||
							SaveLoad.Numbers ["owns6"] == 0 ||
							SaveLoad.Numbers ["owns7"] == 0) {
								ShowBubbleHint = true;
						}
				}
		}
		
		public void ShowSettings ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				PrivacyPolicyText.text = Strings ["privacy_policy"];
				SettingsScreen.SetActive (true);
				RestorePurchasesButton.SetActive (false);
		}
		
		public void HideSettings ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				SettingsScreen.SetActive (false);
		}
		
		public void ShowCustomization ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				BuyText.text = Strings ["buy"];
				UnlockText.text = Strings ["unlock"];
				PlayText.text = Strings ["play"];
				CustomizationScreen.SetActive (true);

				LoadCustomizationScreen ();
		}
		
		public void HideCustomization ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				CustomizationScreen.SetActive (false);
		}
		
		/// <summary>
		/// Starts the picker on the saved character; if "character" is absent, the previous
		/// CharacterNavIndex is kept.
		/// </summary>
		public void LoadCustomizationScreen ()
		{
				if (SaveLoad.Numbers.ContainsKey ("character")) {
						CharacterNavIndex = SaveLoad.Numbers ["character"];
				}
				
				LoadCharacter ();
		}
		
		/// <summary>
		/// Refreshes the picker for CharacterNavIndex: the arrows hide at either end, and owned
		/// characters show Play while locked ones show Buy or Unlock.
		/// </summary>
		public void LoadCharacter ()
		{
				if (CharacterNavIndex == 0) {
						CharacterPreviousButton.SetActive (false);
				} else {
						CharacterPreviousButton.SetActive (true);
				}
				
				if (CharacterNavIndex == CharacterNames.Length - 1) {
						CharacterNextButton.SetActive (false);
				} else {
						CharacterNextButton.SetActive (true);
				}
			
				bool owns = false;
				// A character counts as owned only when its "owns" plus index entry exists and
				// equals 1.
				if (SaveLoad.Numbers.ContainsKey ("owns" + CharacterNavIndex) && SaveLoad.Numbers ["owns" + CharacterNavIndex] == 1) {
						owns = true;
				}
				
				CharacterName.GetComponent<Text> ().text = CharacterNames [CharacterNavIndex];
				CharacterHint.GetComponent<Text> ().text = string.Empty;
			
				if (owns) {
						CharacterPreview.GetComponent<Image> ().sprite = UnlockedCharacterSprites [CharacterNavIndex];
						CharacterPlayButton.SetActive (true);
						CharacterUnlockButton.SetActive (false);
						CharacterBuyButton.SetActive (false);
						CharacterHint.SetActive (false);
				} else {
						CharacterPreview.GetComponent<Image> ().sprite = LockedCharacterSprites [CharacterNavIndex];
						CharacterPlayButton.SetActive (false);
						CharacterUnlockButton.SetActive (false);
						CharacterBuyButton.SetActive (true);
						CharacterHint.SetActive (true);
						// "n0" adds digit grouping for the current culture, so 2000 reads "2,000"
						// in English: "or score 2,000 pts".
						CharacterHint.GetComponent<Text> ().text = Strings ["or_score_"] + CharacterScoreCost [CharacterNavIndex].ToString ("n0") + Strings ["_pts"];
						
						// Example: with cost 500, a best of 600 swaps Buy for Unlock and shows
						// "500 pts scored!", while a best of exactly 500 keeps Buy.
						if (SaveLoad.Numbers.ContainsKey ("best") && SaveLoad.Numbers ["best"] > CharacterScoreCost [CharacterNavIndex]) {
								CharacterUnlockButton.SetActive (true);
								CharacterBuyButton.SetActive (false);
								CharacterHint.GetComponent<Text> ().text = CharacterScoreCost [CharacterNavIndex].ToString ("n0") + Strings ["_pts_scored"];
						}
				}
		}
		
		/// <summary>
		/// The index is clamped at 0 here and at the last name in NextCharacter, so the arrays are
		/// never indexed out of range.
		/// </summary>
		public void PreviousCharacter ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				
				if (CharacterNavIndex > 0) {
						CharacterNavIndex--;
				}
				
				LoadCharacter ();
		}
		
		public void NextCharacter ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				
				if (CharacterNavIndex < CharacterNames.Length - 1) {
						CharacterNavIndex++;
				}
				
				LoadCharacter ();
		}
		
		public void ShowLeaderBoard ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);

				// Only a signed-in user gets the leaderboard UI; otherwise a native message
				// explains how to connect.
				if (Social.localUser.authenticated) {
						(Social.Active as PlayGamesPlatform).SetDefaultLeaderboardForUI("YOUR_LEADERBOARD_ID");
						Social.ShowLeaderboardUI ();
				} else {
						new MobileNativeMessage (Strings ["no_gamenet_title"], Strings ["no_gamenet_message"]);
				}
		}

		public void RemoveAds ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				InAppPurchaseScript.RemoveAds (this.gameObject);
		}
		
		public void AdsRemoved ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				new MobileNativeMessage (Strings ["no_ads_title"], Strings ["no_ads_message"]);
		}
		
		public void RestorePurchases ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				InAppPurchaseScript.RestorePurchases (this.gameObject);
		}
				
		public void RateApp ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);

				MobileNativeRateUs rateUs = new MobileNativeRateUs (Strings ["rate_title"], Strings ["rate_message"]);
				
				rateUs.SetAppleId (appleId);
				rateUs.SetAndroidAppUrl (androidAppUrl);
				rateUs.Start ();
		}

		public void EnableSound ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				AudioListener.volume = 1;
				SoundOnButton.SetActive (true);
				SoundOffButton.SetActive (false);
		}

		public void DisableSound ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				AudioListener.volume = 0;
				SoundOnButton.SetActive (false);
				SoundOffButton.SetActive (true);
		}

		public void ShowAbout ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				GameByText.text = Strings ["game_by"];
				SoundByText.text = Strings ["sound_by"];
				AboutScreen.SetActive (true);
		}

		public void HideAbout ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				AboutScreen.SetActive (false);
		}

		public void OpenURL (string url)
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				Application.OpenURL (url);
		}

		public void BuyCharacter ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				// Buys the store item for the character on show; the purchase handling passes this
				// GameObject along.
				InAppPurchaseScript.BuyItem (CharacterIAP [CharacterNavIndex], this.gameObject);
		}
		
		/// <summary>
		/// The unlock sound plays on every tap, even if the conditions below fail.
		/// </summary>
		public void UnlockCharacter ()
		{
				SoundSource.PlayOneShot (UnlockSound, 0.25f);
			
				// Repeats the strict score check from LoadCharacter and requires the "owns" key to
				// exist already; a missing key leaves the character locked.
				if (SaveLoad.Numbers.ContainsKey ("best") && SaveLoad.Numbers ["best"] > CharacterScoreCost [CharacterNavIndex] && SaveLoad.Numbers.ContainsKey ("owns" + CharacterNavIndex)) {
						SaveLoad.Numbers ["owns" + CharacterNavIndex] = 1;
						SaveLoad.Save ();
						LoadCharacter ();
				}
		}
		
		/// <summary>
		/// Saves the selection only for an owned character with an existing "character" key, but
		/// the scene reloads through CloseGame in every case.
		/// </summary>
		public void ChangeCharacter ()
		{
				SoundSource.PlayOneShot (PressBeep, 0.25f);
				
				if (SaveLoad.Numbers.ContainsKey ("owns" + CharacterNavIndex) && SaveLoad.Numbers ["owns" + CharacterNavIndex] == 1 && SaveLoad.Numbers.ContainsKey ("character")) {
						SaveLoad.Numbers ["character"] = CharacterNavIndex;
						SaveLoad.Save ();
				}
				
				CloseGame ();
		}
		
		/// <summary>
		/// The share button is disabled first and re-enabled only at the end of ShareScreenshot, so
		/// a tap during a capture leaves it disabled until that capture ends.
		/// </summary>
		public void ShareScore ()
		{
				ShareAndroidButton.GetComponent<Button> ().enabled = false;

				if (!isProcessing) {
						StartCoroutine (ShareScreenshot ());
				}
		}

		/// <summary>
		/// Captures the main camera to a PNG in persistent storage, then on Android sends it with a
		/// score message through a share intent.
		/// </summary>
		public IEnumerator ShareScreenshot ()
		{
				isProcessing = true;
				
				// The name has one-second resolution, e.g. 2024-05-01-134502.png, so two shares
				// within the same second use the same path.
				screenshotFilename = System.DateTime.Now.ToString ("yyyy-MM-dd-HHmmss") + ".png";
				screenshotPath = Application.persistentDataPath + "/" + screenshotFilename;
				
				int score = Player.GetComponent<PlayerScript> ().getScore ();
				string message = Strings ["scored_"] + score.ToString ("n0") + Strings ["_share_message"];

				// Waits until the frame has finished rendering before capturing.
				yield return new WaitForEndOfFrame();
				
				Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
				RenderTexture renderTex = new RenderTexture (Screen.width, Screen.height, 24);
		
				Camera screenshotCamera = Camera.main;
				// Renders Camera.main into a render texture and makes that texture active, because
				// ReadPixels reads from whichever render texture is active.
				screenshotCamera.targetTexture = renderTex;
				screenshotCamera.Render ();
				
				RenderTexture.active = renderTex;
				screenTexture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
				screenTexture.Apply (false);
				
				// Both resets put the camera back to drawing on screen; the render texture is
				// destroyed because it is created anew on each share.
				screenshotCamera.targetTexture = null;
				RenderTexture.active = null;
				Destroy (renderTex);
				
				byte[] bytes = screenTexture.EncodeToPNG ();
				// OpenOrCreate does not truncate, so the PNG bytes are written over the start of
				// any file already at that path.
				FileStream fs = new FileStream (screenshotPath, FileMode.OpenOrCreate);
				BinaryWriter w = new BinaryWriter (fs);
				
				w.Write (bytes);
				w.Close ();
				fs.Close ();

				// now we share..
				
				if (screenTexture != null && screenshotPath != null) {
						if (Application.platform == RuntimePlatform.Android) {
								AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
								AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
						
								intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));
						
								AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
								AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", ("file://" + screenshotPath));
						
								intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
						
								intentObject.Call<AndroidJavaObject> ("setType", "text/plain");
						intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), message);
								intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), message);
								// setType replaces the earlier type, so the intent goes out as
								// "image/png".
								intentObject.Call<AndroidJavaObject> ("setType", "image/png");
						
								// The intent is started from Unity's current activity, which is
								// needed because the plugin has no Android context of its own.
								AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
								AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
						
								currentActivity.Call ("startActivity", intentObject);
						} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
						}
				}
				// The texture is created on each share and freed here, after the PNG bytes have
				// been written.
				Destroy (screenTexture);
		
				// Clearing the flag and re-enabling the button lets the next share start.
				isProcessing = false;
				ShareAndroidButton.GetComponent<Button> ().enabled = true;
		}
}
