/*
 * Holds static references to the scene managers and the shared game state, so any script can reach
 * them through Global. Each reference stays null until something assigns it. Flags such as
 * canClick, canRotate and canPaint gate input across scripts.
 */
using System.Collections;
using UnityEngine;

public static class Global
{
	public static MyTimer myTimer;

	public static TranslationManager translationManager;

	public static SplashManager splashManager;

	public static MenusManager menusManager;

	public static BackendManager backend;

	public static ChallengeManager challengeManager;

	public static GalleryOptionsManager galleryOptions;

	public static GameControlManager gameControl;

	public static Game2DControlManager game2DControl;

	public static SoundManager soundManager;

	public static MoveMouse moveMouse;

	public static RotateWithMouse rotateWithMouse;

	public static OptionsManager optionsManager;

	public static AdsManager adsManager;

	public static LeaderboardManager leaderBoardManager;

	public static TutorialManager tutorialManager;

	public static PurchaseManager purchaseManager;

	public static BackButtonManager backButtonManager;

	public static int scoreUser;

	public static bool isPremium;

	public static bool isVideoPowerUp;

	public static bool isACopy;

	public static int typeOfRewardPowerUp;

	public static bool needToUpdateChallenge;

	public static bool isInternetReady;

	public static bool isChallengeGame;

	public static bool canRotate;

	public static bool canPaint;

	public static bool canMove2D;

	/// <summary>
	/// canClick starts true, so clicks work before any coroutine has run. BtnGallery checks this
	/// flag before toggling favourites.
	/// </summary>
	public static bool canClick = true;

	public static string nickUser = string.Empty;

	public static string idUser = string.Empty;

	public static string urlServer = "http://203.0.113.10:3005/";

	public static string pathChallenges;

	public static string pathChallengesAndroid;

	public static bool firstTime;

	public static BtnGallery btnGallerySelected;

	/// <summary>
	/// Must be started as a coroutine. It clears canClick, waits one second, then sets it true
	/// again. WaitForSeconds counts scaled time, so while Time.timeScale is 0, clicks stay
	/// disabled.
	/// </summary>
	public static IEnumerator DisableCanClick1Second()
	{
		canClick = false;
		yield return new WaitForSeconds(1f);
		canClick = true;
	}
}
