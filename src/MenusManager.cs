/*
 * Keeps the gallery menus and the ad and premium layout in step with the player's progress.
 * Rebuilding a category destroys the old copies of the gallery buttons, then clones from
 * listBtnGallery each button whose status or favourite flag matches. An alert is shown when the
 * category ends up empty. Category selection remembers the last animator and image so that picking
 * another one undoes the old highlight. Other methods route screen changes through UIManager's
 * "PixelUI" group and switch input, ads and the banner space through shared state on Global.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DoozyUI;
using UnityEngine.SocialPlatforms;
using EasyMobile;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI.Extensions;

public partial class MenusManager : MonoBehaviour {

	/// <summary>
	/// These static lists hold only the cloned buttons shown in each category, never the originals,
	/// so each rebuild can destroy exactly what the previous rebuild made.
	/// </summary>
	[HideInInspector]
	public static List<BtnGallery> listGalleryFinished = new List<BtnGallery>();
	[HideInInspector]
	public static List<BtnGallery> listGalleryStarted = new List<BtnGallery>();
	[HideInInspector]
	public static List<BtnGallery> listGalleryFavourites = new List<BtnGallery>();

	/// <summary>
	/// These are the original gallery buttons; premium setup, the first configuration and every
	/// category rebuild iterate this list.
	/// </summary>
	public List<BtnGallery> listBtnGallery;

	public Animator animFirstCategory;
	public Image imageFirstCategorySelected;
	public GameObject alertFinished;
	public GameObject alertStarted;
	public GameObject alertFavourites;

	public Transform holderFavourites;
	public Transform holderFinished;
	public Transform holderStarted;

	public RectTransform rectMenuBottomGame;
	public RectTransform rectGalleryOptions;

	public LayoutElement elementAdsMainMenu;

	public GameObject gameobjectsDailyOnlyPremium;

	public Color colorCategorySelected;
	public Color colorCategoryUnselected;

	/// <summary>
	/// Null until the first selection; after that they hold the current category's animator and
	/// image so that the next selection can play its exit state and restore its colour.
	/// </summary>
	Animator animatorCategorySelected;
	Image imageCategorySelected;

	private void Awake() {
		Global.menusManager = this;
	}

	/// <summary>
	/// Pressing the A key requests a store rating, the same call ShowRating makes.
	/// </summary>
	private void Update() {

		if (Input.GetKeyDown(KeyCode.A)) {
			EasyMobile.StoreReview.RequestRating();
		}

	}

	public void ShowRating() {
		EasyMobile.StoreReview.RequestRating();
	}

	/// <summary>
	/// Flags premium, shows the premium-only daily objects, removes all ads and the banner space,
	/// then re-runs each button's start configuration and rebuilds the three categories so they
	/// reflect premium status.
	/// </summary>
	public void GlobalPremium() {
		Global.isPremium = true;
		Global.menusManager.gameobjectsDailyOnlyPremium.SetActive(true);

		Global.adsManager.DestroyAllAds();

		Global.menusManager.PrepareUIToNoBannerAd();



		for (int i = 0; i < Global.menusManager.listBtnGallery.Count; i++) {
			Global.menusManager.listBtnGallery[i].ConfigureButtonGalleryStart();
		}

		Global.menusManager.UpdateAllCategories();

	}

	/// <summary>
	/// Premium players go straight to the challenge screen; others get a product price request
	/// before the subscription info screen is shown.
	/// </summary>
	public void ButtonPlayDailyChallengeMainMenu() {

		if (Global.isPremium) {
			UIManager.ShowUiElement("Screen_Challenge", "PixelUI");
		} else {
			Global.purchaseManager.ObtainPriceProducts();
			UIManager.ShowUiElement("Screen_Subscription_Info", "PixelUI");
		}

	}

	public void ShowScreen(string screenName) {
		UIManager.ShowUiElement(screenName, "PixelUI");
	}

	public void HideScreen(string screenName) {
		UIManager.HideUiElement(screenName, "PixelUI");
	}

	/// <summary>
	/// Swaps the game and win screens for the share screen, tells the back-button handler about the
	/// new scene, and blocks rotating, painting and 2D moving. It then resets the view: 3D levels
	/// retarget the orbit camera to target 1 and 2D levels restart their camera.
	/// </summary>
	public void ButtonShare() {
		HideScreen("Screen_Game");
		HideScreen("Screen_WinGame");

		ShowScreen("Screen_GameShare");
		Global.backButtonManager.ChangeStatusSceneName("GameShare");

		Global.canRotate = false;
		Global.canPaint = false;
		Global.canMove2D = false;

		if (!Global.btnGallerySelected.is2DLevel) {
			Global.rotateWithMouse.ChangeTarget(Global.rotateWithMouse.listTargets[1]);
		} else {
			Global.game2DControl.RestartCamera();
		}
	}

	/// <summary>
	/// Configures every original button, then selects the first category both by animation and by
	/// colour.
	/// </summary>
	public void StartConfigureButtonsGallery() {

		for (int i = 0; i < listBtnGallery.Count; i++) {
			listBtnGallery[i].ConfigureButtonGalleryStart();
		}

		EnterCategory(animFirstCategory);
		ChangeCategoryColorSelected(imageFirstCategorySelected);

	}



	/// <summary>
	/// Choosing the already selected animator returns early so its enter state isn't replayed.
	/// Otherwise the old one plays "ScrollCategory_Exit" before the new one plays
	/// "ScrollCategory_Enter".
	/// </summary>
	public void EnterCategory(Animator anim) {

		if (animatorCategorySelected != null) {
			if (animatorCategorySelected == anim) { return; }
			animatorCategorySelected.Play("ScrollCategory_Exit");
		}

		animatorCategorySelected = anim;
		animatorCategorySelected.Play("ScrollCategory_Enter");

	}

	/// <summary>
	/// Reselecting the same image is a no-op; otherwise the previous image returns to the
	/// unselected colour.
	/// </summary>
	public void ChangeCategoryColorSelected(Image newImageSelected) {

		if (imageCategorySelected != null) {
			if (newImageSelected == imageCategorySelected) { return; }

			imageCategorySelected.color = colorCategoryUnselected;
		}

		imageCategorySelected = newImageSelected;
		imageCategorySelected.color = colorCategorySelected;

	}

	/// <summary>
	/// Each call rebuilds all three lists from scratch.
	/// </summary>
	public void UpdateAllCategories() {
		UpdateListStarted();
		UpdateListFavourites();
		UpdateListFinished();
	}

	/// <summary>
	/// Old copies are destroyed and the list cleared before cloning, so no button shows twice. Each
	/// clone is parented under holderFavourites and flagged isACopy. With no favourites the list
	/// stays empty and the alert is turned on.
	/// </summary>
	public void UpdateListFavourites() {
		for (int i = 0; i < listGalleryFavourites.Count; i++) {
			Destroy(listGalleryFavourites[i].gameObject);
		}

		listGalleryFavourites.Clear();

		for (int i = 0; i < listBtnGallery.Count; i++) {
			if (listBtnGallery[i].isFavourite) {

				BtnGallery newbtnGal = Instantiate(listBtnGallery[i], holderFavourites);
				newbtnGal.isACopy = true;

				listGalleryFavourites.Add(newbtnGal);
			}
		}

		if (listGalleryFavourites.Count > 0) {
			alertFavourites.SetActive(false);
		} else {
			alertFavourites.SetActive(true);
		}

	}

	/// <summary>
	/// Same rebuild as favourites, filtered on Completed status and parented under holderFinished.
	/// </summary>
	public void UpdateListFinished() {
		for (int i = 0; i < listGalleryFinished.Count; i++) {
			Destroy(listGalleryFinished[i].gameObject);
		}

		listGalleryFinished.Clear();

		for (int i = 0; i < listBtnGallery.Count; i++) {
			if (listBtnGallery[i].statusButton == BtnGallery.ButtonGalleryStatus.Completed) {

				BtnGallery newbtnGal = Instantiate(listBtnGallery[i], holderFinished);
				newbtnGal.isACopy = true;

				listGalleryFinished.Add(newbtnGal);
			}
		}

		if (listGalleryFinished.Count > 0) {
			alertFinished.SetActive(false);
		} else {
			alertFinished.SetActive(true);
		}

	}

	/// <summary>
	/// Same rebuild, filtered on InProgress status and parented under holderStarted.
	/// </summary>
	public void UpdateListStarted() {
		for (int i = 0; i < listGalleryStarted.Count; i++) {
			Destroy(listGalleryStarted[i].gameObject);
		}

		listGalleryStarted.Clear();

		for (int i = 0; i < listBtnGallery.Count; i++) {
			if (listBtnGallery[i].statusButton == BtnGallery.ButtonGalleryStatus.InProgress) {

				BtnGallery newbtnGal = Instantiate(listBtnGallery[i], holderStarted);
				newbtnGal.isACopy = true;

				listGalleryStarted.Add(newbtnGal);
			}
		}

		if (listGalleryStarted.Count > 0) {
			alertStarted.SetActive(false);
		} else {
			alertStarted.SetActive(true);
		}
	}

	/// <summary>
	/// Blocks clicks and has MyTimer restore them; a call at Time.time 20 re-enables clicks on the
	/// first frame after 21.
	/// </summary>
	public void DisableGlobalCanClick1Second() {
		Global.canClick = false;
		Global.myTimer.DoActionInXSeconds(1f, EnableGlobalCanClick);
	}

	void EnableGlobalCanClick() {
		Global.canClick = true;
	}

	/// <summary>
	/// Premium players are skipped. The stored counter climbs 0→1→2→3 on successive calls, and the
	/// call that finds 3 shows an interstitial and resets it to 0, giving one ad per four calls.
	/// The count survives restarts through PlayerPrefs.
	/// </summary>
	public void DetectIfShowInterstitial() {

		if (Global.isPremium) { return; }

		int counter = PlayerPrefs.GetInt("Actions", 0);
		if (counter >= 3) {
			Global.adsManager.ShowInterstitial();
			PlayerPrefs.SetInt("Actions", 0);
		} else {
			counter++;
			PlayerPrefs.SetInt("Actions", counter);
		}
	}

	public void PrepareUIToBannerAd() {
		SetBannerRoom(CalculateBannerHeight());
	}

	public void PrepareUIToNoBannerAd() {
		SetBannerRoom(0);
	}

	/// <summary>
	/// Room under the main menu's list for the banner; the game's bottom menu and the gallery options
	/// are lifted by as much.
	/// </summary>
	void SetBannerRoom(int height) {
		// With the banner height of 145, the layout element asks for 145 units and both rects move
		// to y = 145 with x unchanged; passing 0 puts everything back at the bottom.
		elementAdsMainMenu.preferredHeight = height;
		rectMenuBottomGame.anchoredPosition = new Vector2(rectMenuBottomGame.anchoredPosition.x, height);
		rectGalleryOptions.anchoredPosition = new Vector2(rectGalleryOptions.anchoredPosition.x, height);
	}

	/// <summary>
	/// The banner height is a fixed value, not measured from the ad.
	/// </summary>
	int CalculateBannerHeight() {
		return 145; 
	}

	/// <summary>
	/// The flag marks the coming rewarded video as a power-up reward.
	/// </summary>
	public void ButtonVideoPopup() {
		Global.isVideoPowerUp = true;
		Global.adsManager.ShowVideo();
	}

}
