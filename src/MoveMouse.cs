/*
 * Turns pointer input into painting for both 3D cube levels and 2D pixel levels, moving and
 * tilting a cursor object to the hit point. A press raycasts against the "Pixels" layer and
 * reveals one colourable cube or pixel. Holding still for over half a second after such a press
 * starts super paint, which reveals whatever passes under the pointer each frame until release.
 * The bomb and cube-paint power-ups spend counters stored in PlayerPrefs and share the powerUpBomb
 * flag as a lock. The 3D bomb counts down in a coroutine and clears a sphere around the cursor;
 * the 2D bomb goes off at the next pixel held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public partial class MoveMouse : MonoBehaviour {

	public Camera cam;

	public GameObject mouseParent;

	public GameObject mouseHammer;
	public GameObject mouseBomb;
	public GameObject fxRock;

	public Animator mouseAnim;

	public Animator animBackgroundPowerUpBomb;
	public Animator animBackgroundPowerUpBombCounter;
	public Animator animBomb;

	public TextMeshProUGUI txtCounter;
	public TextMeshProUGUI txtBomb;
	public TextMeshProUGUI txtCubePaint;

	public GameObject txtAlertBomb2D;

	/// <summary>
	/// The ray, hit and target point are fields reused by the press, hold and super-paint branches.
	/// </summary>
	Ray ray;
	RaycastHit hit;

	Vector3 worldPoint;
	Vector3 clickPosition;

	Quaternion rotTo;

	Material matChanged;

	/// <summary>
	/// Cube paint also sets powerUpBomb, so while either power-up runs, plain clicks don't paint
	/// and neither button can start another power-up.
	/// </summary>
	bool powerUpBomb = false;
	bool superPaint = false;

	public float mouseSpeed = 4;
	public float rotSpeed = 4;

	/// <summary>
	/// Set when a hit gives a new target point, and cleared once the cursor has been moved toward
	/// it, so a missed raycast leaves the cursor where it is.
	/// </summary>
	bool moveUpdated = true;

	/// <summary>
	/// A huge start time means no press is pending: Time.time minus 1e10 is negative, so the
	/// half-second super-paint check can't pass. Only presses on colourable cubes or pixels store a
	/// real time.
	/// </summary>
	float clickTime = 1e+10f;

	void Awake() {
		Global.moveMouse = this;
	}

	void Update() {	

		if (Global.canPaint) 
		{

			// Presses over UI elements are ignored so that buttons don't paint the picture beneath
			// them.
			if (EventSystem.current.IsPointerOverGameObject()) 
				return;

			// On the press frame GetMouseButton is also true, so the hold branch below runs in the
			// same frame.
			if (Input.GetMouseButtonDown(0)) 
			{
				Vector3 mousePoint = Input.mousePosition;
				// Ten units in front of the camera is the fallback cursor point used when the ray
				// hits nothing.
				mousePoint.z = 10.0f;

				ray = cam.ScreenPointToRay(Input.mousePosition);
				worldPoint = cam.ScreenToWorldPoint(mousePoint);

				// The mask 1 << layer limits the raycast to colliders on the "Pixels" layer.
				if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Pixels"))) 
				{

					switch (hit.collider.tag) {
					case "CubePixelColor":
						worldPoint = hit.point;

						if (!powerUpBomb)
							CheckCubeClicked(hit.collider.gameObject);

						moveUpdated = true;

						clickPosition = Input.mousePosition;
						// Stores the press position and time that super paint measures against.
						clickTime = Time.time;

						break;
					case "CubePixel":
						worldPoint = hit.point;
						moveUpdated = true;

						if (Global.optionsManager.isVibrationError)
							Handheld.Vibrate ();

						break;
					case "PixelColor":
						worldPoint = hit.point;

						if (!powerUpBomb)
							CheckPixelClicked(hit.collider.gameObject);
						
						moveUpdated = true;

						clickPosition = Input.mousePosition;
						clickTime = Time.time;
						
						break;
					case "PixelNoColor":
						worldPoint = hit.point;
						moveUpdated = true;

						if (Global.optionsManager.isVibrationError)
							Handheld.Vibrate ();

						break;
					}

					// The cursor faces into the surface that was hit; on a miss it faces along the
					// camera.
					rotTo = Quaternion.LookRotation(-hit.normal);

				} 
				else 
				{
					rotTo = Quaternion.LookRotation(cam.transform.forward);

				}

				if (moveUpdated) 
				{
					// With a bomb active the cursor glides: at mouseSpeed 4 and a 0.016 s frame it
					// covers about 6.4% of the remaining distance per frame. Otherwise it snaps to
					// the hit point.
					if (powerUpBomb) 
						mouseParent.transform.position = Vector3.Lerp(mouseParent.transform.position, worldPoint, mouseSpeed * Time.deltaTime);
					else 
						mouseParent.transform.position = worldPoint;

					mouseParent.transform.rotation = Quaternion.Lerp (mouseParent.transform.rotation, rotTo, rotSpeed * Time.deltaTime);
					
					moveUpdated = false;
				}
			}

			// This branch runs on every frame the button is held.
			if (Input.GetMouseButton(0)) {

				if (powerUpBomb) 
				{

					Vector3 mousePoint = Input.mousePosition;
					mousePoint.z = 10.0f;

					ray = cam.ScreenPointToRay(Input.mousePosition);
					worldPoint = cam.ScreenToWorldPoint(mousePoint);

					if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Pixels"))) {

						switch (hit.collider.tag) {
						case "CubePixelColor":
							worldPoint = hit.point;
							moveUpdated = true;
							break;
						case "CubePixel":
							worldPoint = hit.point;
							moveUpdated = true;
							break;
						case "PixelColor":
							// In 2D the bomb goes off at the first pixel held, whether or not that
							// pixel takes colour.
							PixelBombClicked(hit.transform.gameObject);
							break;
						case "PixelNoColor":
							PixelBombClicked(hit.transform.gameObject);
							break;
						}

						rotTo = Quaternion.LookRotation(-hit.normal);

					} else {
						rotTo = Quaternion.LookRotation(cam.transform.forward);

					}

					if (moveUpdated) {
						mouseParent.transform.position = Vector3.Lerp(mouseParent.transform.position, worldPoint, mouseSpeed * Time.deltaTime);
						mouseParent.transform.rotation = Quaternion.Lerp (mouseParent.transform.rotation, rotTo, rotSpeed * Time.deltaTime);

						moveUpdated = false;
					}



				} 
				else 
				{
					// After more than 0.5 s since a press on a colourable cell, a pointer still
					// within 30 pixels of the press point turns on super paint once. It also locks
					// rotation and 2D moving, so that dragging paints instead of turning the view.
					if (Time.time - clickTime > .5f)
					{
					
						float distance = Vector3.Distance(clickPosition, Input.mousePosition);

						if (distance < 30 && !superPaint)
						{
							superPaint = true;
							Global.soundManager.PlaySoundSuperPaint();

							Global.canRotate = false;
							Global.canMove2D = false;
						}

						// Once on, super paint stays on while the button is held, even if the
						// pointer later moves far away, and paints whatever is under it each
						// frame.
						if (superPaint)
						{
							Vector3 mousePoint = Input.mousePosition;
							mousePoint.z = 10.0f;

							ray = cam.ScreenPointToRay(Input.mousePosition);
							worldPoint = cam.ScreenToWorldPoint(mousePoint);

							if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Pixels"))) 
							{

								switch (hit.collider.tag) {
								case "CubePixelColor":
									worldPoint = hit.point;

									if (!powerUpBomb)
										CheckCubeClicked(hit.collider.gameObject);

									moveUpdated = true;

									break;
								case "CubePixel":
									worldPoint = hit.point;
									moveUpdated = true;

									if (Global.optionsManager.isVibrationError) {
										if (!powerUpBomb) {
											Handheld.Vibrate();
										}
									}

									break;
								case "PixelColor":
									worldPoint = hit.point;

									if (!powerUpBomb)
										CheckPixelClicked(hit.collider.gameObject);

									moveUpdated = true;

									break;
								case "PixelNoColor":
									worldPoint = hit.point;
									moveUpdated = true;

									if (Global.optionsManager.isVibrationError) {
										if (!powerUpBomb) {
											Handheld.Vibrate();
										}
									}

									break;
								}

								rotTo = Quaternion.LookRotation(-hit.normal);
							}
							else 
							{
								rotTo = Quaternion.LookRotation(cam.transform.forward);
							}
						}
					}

					if (moveUpdated) 
					{
						mouseParent.transform.position = Vector3.Lerp (mouseParent.transform.position, worldPoint, mouseSpeed * Time.deltaTime);

						mouseParent.transform.rotation = Quaternion.Lerp (mouseParent.transform.rotation, rotTo, rotSpeed * Time.deltaTime);

						moveUpdated = false;
					}
				}
			}

			// Release clears the pending press and super paint, and gives back 2D moving or 3D
			// rotation according to the selected level.
			if (Input.GetMouseButtonUp(0)) 
			{
				clickTime = 1e+10f;

				if (Global.btnGallerySelected != null) {
					if (Global.btnGallerySelected.is2DLevel) {
						Global.canMove2D = true;
					} else {
						Global.canRotate = true;
					}
				}

				superPaint = false;
			}
		}

	}

	/// <summary>
	/// Each cube is revealed only once; the materialChanged flag stops a repeat click from playing
	/// the animation, effect, sound or CubeCleared again.
	/// </summary>
	void CheckCubeClicked(GameObject cube) {
		CubeNode cNode = cube.GetComponent<CubeNode>();

		if (!cNode.materialChanged) 
		{
			cNode.meshRendererCube.material = cNode.matColor;
			mouseAnim.Play ("CincelMove");
			CFX_SpawnSystem.GetNextObject (fxRock, true);
			cNode.materialChanged = true;
			Global.soundManager.PlaySoundBreakCube();

			Global.gameControl.CubeCleared();
		}

	}

	/// <summary>
	/// A pixel is revealed by showing spritesNumbers[0] in the pixel's own colour; the flag makes
	/// repeat hits do nothing.
	/// </summary>
	void CheckPixelClicked(GameObject pixel) {
		PixelNode pNode = pixel.GetComponent<PixelNode>();

		if (!pNode.materialChanged) 
		{
			pNode.spr.sprite = Global.game2DControl.spritesNumbers[0];
			pNode.spr.color = pNode.colorPixel;
			pNode.materialChanged = true;

			Global.soundManager.PlaySoundBreakCube();

			Global.game2DControl.PixelCleared(pNode);
		}

	}

	/// <summary>
	/// Spends one stored bomb and refreshes its label. With none left it sets reward type 0 and
	/// opens the video screen.
	/// </summary>
	public void ButtonBomb() {
		if (!powerUpBomb) {
			int counter = PlayerPrefs.GetInt("Bombs", 0);

			if (counter > 0) {
				powerUpBomb = true;

				counter--;

				PlayerPrefs.SetInt("Bombs", counter);

				txtBomb.text = counter.ToString();

				ActivateBomb();
			} else {
				Global.typeOfRewardPowerUp = 0;
				Global.menusManager.ShowScreen("Screen_Video");
			}


		}
	}

	/// <summary>
	/// In 3D, the selected group is cleared, the cursor becomes the bomb, and the countdown starts.
	/// In 2D only the alert and music change, and the hold branch of Update waits for the pixel to
	/// target.
	/// </summary>
	void ActivateBomb() {

		if (!Global.btnGallerySelected.is2DLevel) {
			Global.gameControl.UnselectGroupSelected();

			mouseHammer.SetActive(false);
			mouseBomb.SetActive(true);

			animBackgroundPowerUpBomb.Play("BackgroundPowerUpBomb");
			animBackgroundPowerUpBombCounter.gameObject.SetActive(true);
			animBackgroundPowerUpBombCounter.Play("BackgroundPowerUpBombCounter");

			Global.soundManager.PlayMusicBackgroundPowerUp();

			StartCoroutine(CounterStart());

		} else {
			txtAlertBomb2D.SetActive(true);
			Global.soundManager.PlayMusicBackgroundPowerUp();
		}

	}

	void PixelBombClicked(GameObject goPix) {
		powerUpBomb = false;
		Global.canPaint = false;
		Global.canMove2D = false;

		Debug.Log("Clicked Pixel Bomb");

		txtAlertBomb2D.SetActive(false);
		LaunchBomb2D(goPix.transform.position);
	}

	void DeactivateBomb() {
		mouseHammer.SetActive(true);
		mouseBomb.SetActive(false);

		powerUpBomb = false;

		Global.gameControl.SelectLastGroupSelected();

		Global.soundManager.PlayMusicBackgroundPlay();
	}
		
	/// <summary>
	/// The countdown runs 4→0 over 1.5 + 1 + 1 + 1 = 4.5 s, then the shoot animation plays and the
	/// bomb goes off 0.5 s later at wherever the cursor has moved.
	/// </summary>
	IEnumerator CounterStart () {
		txtCounter.text = "4";
		yield return new WaitForSeconds(1.5f);
		txtCounter.text = "3";
		yield return new WaitForSeconds(1f);
		txtCounter.text = "2";
		yield return new WaitForSeconds(1f);
		txtCounter.text = "1";
		yield return new WaitForSeconds(1f);
		txtCounter.text = "0";
		animBackgroundPowerUpBombCounter.gameObject.SetActive(false);

		animBomb.Play("BombShootAnimation");

		yield return new WaitForSeconds(0.5f);
		LaunchBomb (mouseBomb.transform.position);
	}

	/// <summary>
	/// Every collider within 6 units is read as a CubeNode; each one not yet revealed takes its
	/// colour and reports its group. The cursor and music are then restored, and the colour buttons
	/// rechecked.
	/// </summary>
	void LaunchBomb(Vector3 pos) {
		float radius = 6;

		Collider[] hitColliders = Physics.OverlapSphere(pos, radius);
		for (int c = 0; c < hitColliders.Length; c++) {
			CubeNode currentCube = hitColliders[c].GetComponent<CubeNode>();

			if (!currentCube.materialChanged) {
				
				currentCube.meshRendererCube.material = currentCube.matColor;
				currentCube.materialChanged = true;
				Global.gameControl.CubeClearedMultiple(currentCube.groupId);
			}
		}


		DeactivateBomb();
		Global.gameControl.CheckBtnColorsAfterBomb();
	}

	/// <summary>
	/// The 2D radius is 21 units, and colliders without a PixelNode are skipped. Pixels are
	/// revealed without per-pixel callbacks, so the counts are rebuilt afterwards.
	/// </summary>
	void LaunchBomb2D(Vector3 pos) {
		float radius = 21;

		Collider[] hitColliders = Physics.OverlapSphere(pos, radius);
		for (int c = 0; c < hitColliders.Length; c++) {
			PixelNode currentPixel = hitColliders[c].GetComponent<PixelNode>();

			if (currentPixel != null) {
				if (!currentPixel.materialChanged) {
					currentPixel.spr.sprite = Global.game2DControl.spritesNumbers [0];
					currentPixel.spr.color = currentPixel.colorPixel;
					currentPixel.materialChanged = true;
				}
			}
		}

		Global.soundManager.PlaySoundBomb();
		Global.game2DControl.CountCubesFirstTime2D();

		Global.game2DControl.ChangeCubesLeftColorAndInfo();

		Global.soundManager.PlayMusicBackgroundPlay();

		Global.canPaint = true;
		Global.canMove2D = true;

	}

	/// <summary>
	/// Adds one stored bomb and refreshes its label.
	/// </summary>
	public void AddBomb() {

		int counter = PlayerPrefs.GetInt("Bombs", 0);

		counter++;

		PlayerPrefs.SetInt("Bombs", counter);

		txtBomb.text = counter.ToString();

	}

	public void AddCubePaint() {
		
		int counter = PlayerPrefs.GetInt("CubePaint", 0);

		counter++;

		PlayerPrefs.SetInt("CubePaint", counter);

		txtCubePaint.text = counter.ToString();
	}

	/// <summary>
	/// Spends one cube paint and sets powerUpBomb as the lock. In 3D the lock holds until
	/// DeactivateCubePaint; the 2D path releases it at once. With none left it sets reward type 1
	/// and opens the video screen.
	/// </summary>
	public void ButtonCubePaint() {
		if (!powerUpBomb) {
			int counter = PlayerPrefs.GetInt("CubePaint", 0);

			if (counter > 0) {
				powerUpBomb = true;

				counter--;

				PlayerPrefs.SetInt("CubePaint", counter);

				txtCubePaint.text = counter.ToString();

				if (!Global.btnGallerySelected.is2DLevel) {

					ActivateCubePaint();
				} else {

					ActivateCubePaint2D();
				}
			} else {
				Global.typeOfRewardPowerUp = 1;
				Global.menusManager.ShowScreen("Screen_Video");
			}
		}
	}

	//First method to reveal cubes, 3D
	void ActivateCubePaint() {
		Global.canPaint = false;
		mouseHammer.SetActive(false);
		mouseBomb.SetActive(false);

		animBackgroundPowerUpBomb.Play("BackgroundPowerUpCuboPintura");

		Global.gameControl.StartPowerUpCubePaint();

		Global.soundManager.PlayMusicBackgroundPowerUp();		 
	}

	/// <summary>
	/// Undoes ActivateCubePaint: restores the hammer cursor, releases the lock and re-enables
	/// painting.
	/// </summary>
	public void DeactivateCubePaint() {
		mouseHammer.SetActive(true);
		mouseBomb.SetActive(false);

		powerUpBomb = false;
		Global.canPaint = true;

		Global.soundManager.PlayMusicBackgroundPlay();		
	}

	//Second method to reveal cubes, 2D
	void ActivateCubePaint2D() {
		// The camera is recentred before the 2D cube paint starts, and painting and moving stay
		// off until DeactivateCubePaint2D.
		ButtonCenterCamera();
		powerUpBomb = false;
		Global.canPaint = false;
		Global.canMove2D = false;

		Global.game2DControl.StartPowerUpCubePaint2D();

		Global.soundManager.PlayMusicBackgroundPowerUp();
	}

	public void DeactivateCubePaint2D() {
		powerUpBomb = false;
		Global.canPaint = true;
		Global.canMove2D = true;

		Global.soundManager.PlayMusicBackgroundPlay();
	}

	/// <summary>
	/// Leaving a picture ends a running power-up: the bomb's countdown, the cube paint or a super
	/// paint stops, and the cursor, the alerts and the power-up buttons are ready for the next picture.
	/// </summary>
	public void StopPowerUps() {
		// Stopping the coroutines cancels a running bomb countdown before LaunchBomb can fire.
		StopAllCoroutines();
		powerUpBomb = false;
		superPaint = false;
		clickTime = 1e+10f;
		mouseHammer.SetActive(true);
		mouseBomb.SetActive(false);
		txtAlertBomb2D.SetActive(false);
		animBackgroundPowerUpBombCounter.gameObject.SetActive(false);
	}

	/// <summary>
	/// 3D levels retarget the orbit camera to target 1; 2D levels restart their own camera.
	/// </summary>
	public void ButtonCenterCamera() {
		if (!Global.btnGallerySelected.is2DLevel) {
			Global.rotateWithMouse.ChangeTarget(Global.rotateWithMouse.listTargets[1]);
		} else {
			Global.game2DControl.RestartCamera();
		}
	}
}
