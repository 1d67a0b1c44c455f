/*
 * Represents one picture in the gallery and keeps its favourite flag, progress status, unlock
 * type, completion percent and saved level progress in PlayerPrefs, under keys made of a prefix
 * plus nameLevel. ConfigureButtonGalleryStart loads each value and then refreshes the matching
 * icons, so nameLevel and the image references must be set before it runs. Buttons marked isACopy
 * pass their clicks on to the button at their index in Global.menusManager.listBtnGallery. Each
 * Change method updates the field, the icons and PlayerPrefs together.
 */
using TMPro;
using UnityEngine;

public class BtnGallery : MonoBehaviour
{
	[SerializeField]
	public enum ButtonGalleryStatus
	{
		WithoutStarting = 0,
		InProgress = 1,
		Completed = 2
	}

	[SerializeField]
	public enum ButtonGalleryType
	{
		Free = 0,
		Ad = 1,
		Premium = 2
	}

	public string nameLevel;

	public string category;

	public bool is2DLevel;

	public bool isFavourite;

	public bool isACopy;

	public int index;

	public GameObject imageColored;

	public GameObject imageUncoloured;

	public GameObject imagePremium;

	public GameObject imageAd;

	public GameObject imageHeartEmpty;

	public GameObject imageHeartActive;

	public GameObject imageTick;

	public TextMeshProUGUI txtPercent;

	public ButtonGalleryType typeButton;

	public ButtonGalleryStatus statusButton;

	public void ConfigureButtonGalleryStart()
	{
		LoadFavourite();
		LoadStatus();
		LoadType();
		LoadPercent();
		CheckFavouriteAndUpdate();
		CheckStatusAndUpdate();
		CheckTypeAndUpdate();
		index = Global.menusManager.listBtnGallery.IndexOf(this);
	}

	public void ButtonGalleryClicked()
	{
		// A copy sets Global.isACopy and re-runs the click on the list entry at index, so the
		// selected button becomes that entry.
		if (isACopy)
		{
			Global.isACopy = true;
			Global.menusManager.listBtnGallery[index].ButtonGalleryClicked();
		}
		else
		{
			Global.btnGallerySelected = this;
			Global.galleryOptions.ShowGalleryOptions();
		}
	}

	public void ButtonGalleryFavouriteClicked()
	{
		if (isACopy)
		{
			Global.menusManager.listBtnGallery[index].ButtonGalleryFavouriteClicked();
		}
		else if (Global.canClick)
		{
			// Toggling is skipped while Global.canClick is false. The menus manager blocks further
			// clicks before the toggle, and every category is refreshed afterwards.
			Global.menusManager.DisableGlobalCanClick1Second();
			ChangeFavourite();
			Global.menusManager.UpdateAllCategories();
		}
	}

	public void ChangeStatus(ButtonGalleryStatus _status)
	{
		// Setting the current status again does nothing, so no save or icon change happens.
		// Setting Completed also forces the label and the saved percent to 100.
		if (_status != statusButton)
		{
			if (_status == ButtonGalleryStatus.Completed)
			{
				txtPercent.text = "100%";
				SavePercent(100);
			}
			statusButton = _status;
			CheckStatusAndUpdate();
			SaveStatus();
		}
	}

	public void ChangeType(ButtonGalleryType _type)
	{
		if (_type != typeButton)
		{
			typeButton = _type;
			CheckTypeAndUpdate();
			SaveType();
		}
	}

	public void ChangeFavourite()
	{
		isFavourite = !isFavourite;
		CheckFavouriteAndUpdate();
		SaveFavourite();
	}

	private void LoadType()
	{
		// Stored codes 0–2 match the enum values. A missing key returns -1, which matches no case,
		// so typeButton keeps the value set in the inspector.
		switch (PlayerPrefs.GetInt("type_" + nameLevel, -1))
		{
		case 0:
			typeButton = ButtonGalleryType.Free;
			break;
		case 1:
			typeButton = ButtonGalleryType.Ad;
			break;
		case 2:
			typeButton = ButtonGalleryType.Premium;
			break;
		}
	}

	private void LoadStatus()
	{
		// The same -1 default applies here. The tick set in this method is set again by
		// CheckStatusAndUpdate during start-up.
		switch (PlayerPrefs.GetInt("status_" + nameLevel, -1))
		{
		case 0:
			statusButton = ButtonGalleryStatus.WithoutStarting;
			imageTick.SetActive(false);
			break;
		case 1:
			statusButton = ButtonGalleryStatus.InProgress;
			imageTick.SetActive(false);
			break;
		case 2:
			statusButton = ButtonGalleryStatus.Completed;
			imageTick.SetActive(true);
			break;
		}
	}

	private void LoadFavourite()
	{
		switch (PlayerPrefs.GetInt("favourite_" + nameLevel, -1))
		{
		case 0:
			isFavourite = false;
			break;
		case 1:
			isFavourite = true;
			break;
		}
	}

	public void CheckStatusAndUpdate()
	{
		if (statusButton == ButtonGalleryStatus.Completed)
		{
			imageColored.SetActive(true);
			imageUncoloured.SetActive(false);
			imageTick.SetActive(true);
		}
		else
		{
			imageColored.SetActive(false);
			imageUncoloured.SetActive(true);
			imageTick.SetActive(false);
		}
		// With "Show images" off neither picture is shown, whatever the status.
		if (!Global.optionsManager.isShowImagesInCatalog)
		{
			imageColored.SetActive(false);
			imageUncoloured.SetActive(false);
		}
	}

	private void CheckTypeAndUpdate()
	{
		switch (typeButton)
		{
		case ButtonGalleryType.Free:
			imagePremium.SetActive(false);
			imageAd.SetActive(false);
			break;
		case ButtonGalleryType.Ad:
			imagePremium.SetActive(false);
			imageAd.SetActive(true);
			break;
		case ButtonGalleryType.Premium:
			imagePremium.SetActive(true);
			imageAd.SetActive(false);
			break;
		}
		// Premium users see neither the premium badge nor the ad badge, whatever the type.
		if (Global.isPremium)
		{
			imagePremium.SetActive(false);
			imageAd.SetActive(false);
		}
	}

	private void CheckFavouriteAndUpdate()
	{
		if (isFavourite)
		{
			imageHeartActive.SetActive(true);
			imageHeartEmpty.SetActive(false);
		}
		else
		{
			imageHeartActive.SetActive(false);
			imageHeartEmpty.SetActive(true);
		}
	}

	private void SaveType()
	{
		// Writes the same 0–2 codes that LoadType reads back.
		switch (typeButton)
		{
		case ButtonGalleryType.Free:
			PlayerPrefs.SetInt("type_" + nameLevel, 0);
			break;
		case ButtonGalleryType.Ad:
			PlayerPrefs.SetInt("type_" + nameLevel, 1);
			break;
		case ButtonGalleryType.Premium:
			PlayerPrefs.SetInt("type_" + nameLevel, 2);
			break;
		}
	}

	public void SaveStatus()
	{
		switch (statusButton)
		{
		case ButtonGalleryStatus.WithoutStarting:
			PlayerPrefs.SetInt("status_" + nameLevel, 0);
			break;
		case ButtonGalleryStatus.InProgress:
			PlayerPrefs.SetInt("status_" + nameLevel, 1);
			break;
		case ButtonGalleryStatus.Completed:
			PlayerPrefs.SetInt("status_" + nameLevel, 2);
			break;
		}
	}

	private void SaveFavourite()
	{
		if (isFavourite)
		{
			PlayerPrefs.SetInt("favourite_" + nameLevel, 1);
		}
		else
		{
			PlayerPrefs.SetInt("favourite_" + nameLevel, 0);
		}
	}

	private void LoadPercent()
	{
		// A missing percent key reads as 0, which is shown as "0%".
		UpdatePercent(PlayerPrefs.GetInt("percent_" + nameLevel, 0));
	}

	public void SavePercent(int percent)
	{
		PlayerPrefs.SetInt("percent_" + nameLevel, percent);
	}

	public void UpdatePercent(int percent)
	{
		txtPercent.text = percent + "%";
	}

	/// <summary>
	/// Stores the JSON text as given. ReturnLevelProgress gives back an empty string when nothing
	/// is saved under this level's key.
	/// </summary>
	public void SaveLevelProgress(string jsonToSave)
	{
		Debug.Log("Level To SAVE: " + jsonToSave);
		PlayerPrefs.SetString("levelSaved_" + nameLevel, jsonToSave);
	}

	public string ReturnLevelProgress()
	{
		return PlayerPrefs.GetString("levelSaved_" + nameLevel, string.Empty);
	}
}
