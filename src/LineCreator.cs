/*
 * Builds and runs one level of a circle-shooting game. Start picks a Level from mapData using the
 * static mode and Units.LEVEL, applies its flag letters, and turns each shell's digit string into
 * a ring of Line segments under tfContainer, all starting at zero scale until LocalScaleCircle
 * grows them in. While Units.state is GAME_PLAY, a tap in the lower screen launches a player
 * object, or releases the orbiting one in go-round levels. listObjectShell and numberShell track
 * the shells still in play, and the public CheckTermination, CheckExpansion, GameOver and GameWin
 * methods move the level forward. showPopup decides what Escape does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LineCreator : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, after the other singletons have been called, so it points at the most
	/// recently started instance.
	/// </summary>
	public static LineCreator lineCreator = null;

	/// <summary>
	/// Index 0 is used for '0' segments, 1 for '2' segments, and 2 to 5 for '1' segments in
	/// Classic, Termination, Expansion and Go_round, so at least six entries are needed.
	/// </summary>
	public GameObject[] linePrefab;
	public GameObject playerPrefab;
	public GameObject shellPrefab;
	public Transform posStartPlayer;
	Line activeLine;
	public float timeRoate = 10;
	public Transform tfContainer;
	public MapData mapData;
	/// <summary>
	/// These statics outlive a scene reload, which is why Start clears every one of them.
	/// </summary>
	public static bool flagRotate = false;
	public static bool flagTermination = false;
	public static bool flagExpansion = false, flageGoRound = false;
	public static bool fire = false;
	/// <summary>
	/// Shells still in play, counted from the inner end of listObjectShell; numberShell - 1 is the
	/// outermost live shell, except in Expansion mode, where it marks the most recently revealed
	/// one.
	/// </summary>
	public int numberShell;
	public int level = 1;

	public List<ShellObject> listObjectShell = new List<ShellObject>();
	public GameObject objBallRotate;
	public float speedBallRotate = 0.5f;
	PlayerCircle playerGoRound;
	public GameObject objBg, objRotate;
	public TextMesh txtExpansion;

	/// <summary>
	/// Amount objBg shrinks per destroyed shell. CheckTermination halves it to 0.25 for the last
	/// shell, and it stays halved for the rest of this instance.
	/// </summary>
	Vector2 scaleIn = Vector2.one * 0.5f;

	/// <summary>
	/// Written to Time.timeScale in Start. WaitForSeconds and Time.deltaTime both run on scaled
	/// time, so every delay and tween below stretches with it: at 0.1, a 0.5 s wait lasts 5 real
	/// seconds.
	/// </summary>
	[Range(0.0f, 1.0f)]
	public float timeScale = 0.1f;
	public float timeAlpha = 0.5f, timeScaleCircle = 0.2f, timeMove = 1f;

	public GameObject objButtonPlay;
	public SpriteRenderer renderCircleMidle;

	public Text txtLevel;
	public Image panel, imgtop, btnHome, btnReplay, btnSound, imgPlay;
	public RectTransform rtGameOver;
	public GameObject objVideo, objNoVideo;
	public RectTransform rtPanelGameOver;
	public RectTransform rtRate;

	public float Speed = 15f;

	Level mapLevel;

	public Sprite[] sSound;
	public Image imgSound;
	bool isSound;

	bool isClick, gameOverTimeOne;
	public float timeScaleBgMidle = 0.125f, timeShow = 0.25f;

	public GameObject[] objEffectLine, objEffectMidle;

	Color colorLineWall;

	public GameObject objNext;

	GameObject lineGO;

	GameObject objLineMode;

	public GameObject objHelp;
	public Text txtRow_2, txtRow_3;
	public ShowPopup showPopup;
	bool isHelp;

	// Use this for initialization
	void Start() {

		PoolArmorCircle.poolArmorCircle.SetActiveBGGamePlay(true);
		BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowBanner();
		LoadingHandle.loadingHandle.SetActiveLoading();
		lineCreator = this;
		// Clears the static flags left over from the previous level before CreateMap sets them
		// again from the new level's flag string.
		fire = flageGoRound = flagExpansion = flagTermination = flagRotate = false;
		Units.isRotate = false;
		txtLevel.text = "  " + GameManager.modeGameCircle.ToString() + " - " + Units.LEVEL.ToString();

		// Must run before StartGame, because LocalScaleCircle indexes listObjectShell, which
		// CreateMap fills.
		CreateMap(Units.LEVEL);
		StartCoroutine(StartGame());
		SetSpriteSound();

		Time.timeScale = timeScale;

		if (Units.LEVEL == 1)
		{
			objHelp.SetActive(true);
			ShowHelp();
			isHelp = true;
		}

		// The exact float comparison means only a 2:3 camera skips rescaling.
		if (Camera.main.aspect != 2f / 3)
			MultiScene();

		BRIRARA_Lib.brirara_Lib.fbEvent.LogNameScene(GameManager.modeGameCircle.ToString(), "Level_" + Units.LEVEL.ToString());

	}

	/// <summary>
	/// Holds GAME_START for half a scaled second; Update ignores taps and ButtonPause refuses to
	/// pause during that time. It then switches to play and grows the shells in.
	/// </summary>
	IEnumerator StartGame() {

		Units.state = Units.StateGame.GAME_START;
		yield return new WaitForSeconds(0.5f);
		Units.state = Units.StateGame.GAME_PLAY;
		LocalScaleCircle();
	}

	/// <summary>
	/// Scales the playfield by how far the screen ratio differs from 9:16. For example, 1080x2340
	/// gives 0.4615 / 0.5625 ≈ 0.82, shrinking tfContainer on taller screens.
	/// </summary>
	public void MultiScene() {

		float ratioDesigned = 9f / 16;
		float ratioDevice = (float)Screen.width / Screen.height;
		float factorResolution = ratioDevice / ratioDesigned;
		tfContainer.localScale = Vector3.one * factorResolution;

	}

	// Update is called once per frame
	void Update() {

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes whichever popup is fully shown; with none, it toggles pause.
			switch (showPopup)
			{
				case ShowPopup.gameover:
					ButtonBackGameOver(true);
					break;
				case ShowPopup.gamewin:
					Button_Home();
					break;
				case ShowPopup.rate:
					Button_MaybeLater();
					break;
				default:
					ButtonPause();
					break;
			}
		}

		if (Units.state != Units.StateGame.GAME_PLAY) return;
		// Nothing in this class clears fire after Start, and only go-round levels set it, so in
		// those levels a single tap is accepted.
		if (Input.GetMouseButtonDown(0) && !fire)
		{
			// Taps above world y 5 are ignored.
			if (Camera.main.ScreenToWorldPoint(Input.mousePosition).y <= 5)
			{
				if (flageGoRound)
					fire = true;
				MoveTargetForce();
				if (isHelp && Units.LEVEL == 1)
				{
					objHelp.SetActive(false);
					isHelp = false;
				}
			}
		}
		else if (Input.GetKeyDown(KeyCode.O) && GameManager.modeGameCircle == GameManager.MODEGAME_CIRCLE.Termination)
		{
			if (listObjectShell.Count > 1)
			{
				objBg.transform.localScale = (Vector2)objBg.transform.localScale - Vector2.one * 0.5f;
				Destroy(listObjectShell[listObjectShell.Count - 1].gameObject);
				listObjectShell.RemoveAt(listObjectShell.Count - 1);
				numberShell--;
			}
			else if (listObjectShell.Count == 1)
			{
				objBg.transform.localScale = (Vector2)objBg.transform.localScale - Vector2.one * 0.25f;
				Destroy(listObjectShell[0].gameObject);
				listObjectShell.RemoveAt(0);
				numberShell--;
			}
		}

	}

	public void ButtonPause() {
		// isClick blocks repeat presses for the 0.5 scaled seconds ClickButton waits.
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
		// The interstitial request above has already been made even when this check returns.
		if (Units.state == Units.StateGame.GAME_LOSE ||
			Units.state == Units.StateGame.GAME_WIN ||
			Units.state == Units.StateGame.GAME_START) return;
		if (Units.state != Units.StateGame.GAME_PAUSE)
		{
			panel.gameObject.SetActive(true);
			imgtop.gameObject.SetActive(true);
			StartCoroutine(AlphaImage(panel, 0, 0.4f, timeAlpha));
			StartCoroutine(AlphaImage(imgPlay, 0, 1, timeAlpha));
			StartCoroutine(AlphaImage(imgtop, 0, 1, timeAlpha));
			StartCoroutine(AlphaImage(btnHome, 0, 1, timeAlpha));
			StartCoroutine(AlphaImage(btnReplay, 0, 1, timeAlpha));
			StartCoroutine(AlphaImage(btnSound, 0, 1, timeAlpha));
			Units.state = Units.StateGame.GAME_PAUSE;
		}
		else
		{
			Units.state = Units.StateGame.GAME_PLAY;
			// Only panel and imgtop pass finish = false, so only they are deactivated after
			// fading; the buttons stay active at zero alpha.
			StartCoroutine(AlphaImage(panel, 0.4f, 0, timeAlpha, false));
			StartCoroutine(AlphaImage(imgPlay, 1f, 0, timeAlpha));
			StartCoroutine(AlphaImage(imgtop, 1, 0, timeAlpha, false));
			StartCoroutine(AlphaImage(btnHome, 1f, 0, timeAlpha));
			StartCoroutine(AlphaImage(btnReplay, 1f, 0, timeAlpha));
			StartCoroutine(AlphaImage(btnSound, 1, 0, timeAlpha));
		}
	}

	/// <summary>
	/// _level is 1-based; level n reads entry n - 1 of the list for the current mode.
	/// </summary>
	public void CreateMap(int _level = 1) {
		switch (GameManager.modeGameCircle)
		{
			case GameManager.MODEGAME_CIRCLE.Classic:
				mapLevel = mapData.classic[_level - 1];
				break;
			case GameManager.MODEGAME_CIRCLE.Termination:
				mapLevel = mapData.termination[_level - 1];
				// Sizes the background so each destroyed shell can take 0.5 off it and the last
				// 0.25. With three shells: 1.75, then 1.25, 0.75 and finally 0.5, which is the
				// start scale of ScaleButtonBG.
				objBg.transform.localScale = Vector2.one * 0.75f + Vector2.one * (0.5f * (mapLevel.listShell.Count - 1));
				break;
			case GameManager.MODEGAME_CIRCLE.Expansion:
				mapLevel = mapData.expansion[_level - 1];
				break;
			case GameManager.MODEGAME_CIRCLE.Go_round:
				mapLevel = mapData.goRound[_level - 1];
				break;
		}

		// Each character of flags switches on one feature: r rotates the orbit the other way, t, e
		// shows the expansion counter, and a enables go-round. Any other character is ignored.
		for (int i = 0; i < mapLevel.flags.Length; ++i)
			switch (mapLevel.flags[i].ToString())
			{
				case "r":
					{
						flagRotate = true;
						objRotate.SetActive(true);
					}
					break;
				case "t":
					{
						flagTermination = true;
					}
					break;
				case "e":
					{
						flagExpansion = true;
						txtExpansion.gameObject.SetActive(true);
					}
					break;
				case "a":
					flageGoRound = true;
					break;
			}

		for (int i = 0; i < mapLevel.listShell.Count; ++i)
		{

			GameObject g = Instantiate(shellPrefab);
			g.transform.SetParent(tfContainer);
			string shell = mapLevel.listShell[i].bin;
			List<GameObject> listObjShell = new List<GameObject>();
			// DrawCircle builds every ring with unit-length directions, so the ring's on-screen
			// size comes from the scale that LocalScaleCircle or CheckExpansion later gives this
			// shell.
			DrawCircle((i + 1) - (i * 0.5f), shell, g.transform, ref listObjShell);
			g.transform.localPosition = Vector3.zero;
			ShellObject sp = g.GetComponent<ShellObject>();
			// Each shell spins in its own coroutine at the speed stored for it in the level data.
			StartCoroutine(sp.Rotate(mapLevel.listShell[i].speed));
			sp.SetListShell(listObjShell);

			listObjectShell.Add(sp);
		}

		numberShell = listObjectShell.Count;

		// Every shell is hidden at zero scale here and only appears when LocalScaleCircle tweens
		// it up.
		for (int i = 0; i < numberShell; ++i)
			listObjectShell[i].transform.localScale = Vector2.zero;

		if (flagExpansion)
			txtExpansion.text = numberShell.ToString();

		if (flageGoRound)
		{
			GameObject g = Instantiate(playerPrefab);
			g.transform.SetParent(objBallRotate.transform);
			playerGoRound = g.GetComponent<PlayerCircle>();
			// The go-round player orbits 3.75 units from objBallRotate's centre. Rotate turns it
			// by 3 / speedRotate * speedBallRotate degrees per frame; for example, speedRotate 6
			// with 0.5 gives 0.25 degrees.
			g.transform.localPosition = new Vector2(3.75f, 0);
			StartCoroutine(Rotate(objBallRotate.transform, 3f / mapLevel.speedRotate * speedBallRotate));
		}

	}

	/// <summary>
	/// Each character of shell becomes one arc with a 5-degree gap after it. For "0120": 360 - 20 =
	/// 340, so each arc gets 85 one-degree steps, and arcs start at 0, 90, 180 and 270.
	/// </summary>
	public void DrawCircle(float ring, string shell, Transform tfParent, ref List<GameObject> listObjShell) {
		float i = 0;
		// The mode picks both the prefab used for '1' arcs and the middle circle's colour; these
		// colours match the ones in ShowHelp's text.
		switch (GameManager.modeGameCircle)
		{
			case GameManager.MODEGAME_CIRCLE.Classic:
				objLineMode = linePrefab[2];
				renderCircleMidle.color = new Color32(245, 0, 75, 255);
				break;
			case GameManager.MODEGAME_CIRCLE.Termination:
				objLineMode = linePrefab[3];
				renderCircleMidle.color = new Color32(0, 169, 246, 255);
				break;
			case GameManager.MODEGAME_CIRCLE.Expansion:
				objLineMode = linePrefab[4];
				renderCircleMidle.color = new Color32(0, 245, 6, 255);
				break;
			case GameManager.MODEGAME_CIRCLE.Go_round:
				objLineMode = linePrefab[5];
				renderCircleMidle.color = new Color32(254, 153, 0, 255);
				break;
		}

		Vector2 v2 = new Vector2(1, 0);
		// When 360 - 5n is not divisible by n, the t loop rounds up. For seven arcs, 46.43 becomes
		// 47 steps, so each arc advances 52 degrees and the last one ends past 360.
		float lngtCircle = 360 - (shell.Length * 5);
		float lngtLine = lngtCircle / shell.Length;

		for (int j = 0; j < shell.Length; ++j)
		{
			// '0', '2' and '1' go on layers 11, 13 and 12 respectively; only '1' arcs use the
			// mode-specific prefab.
			if (shell[j].ToString().Equals("0"))
			{
				lineGO = Instantiate(linePrefab[0]);
				lineGO.transform.SetParent(tfParent);
				lineGO.layer = 11;
				activeLine = lineGO.GetComponent<Line>();
			}
			else if (shell[j].ToString().Equals("2"))
			{
				lineGO = Instantiate(linePrefab[1]);
				lineGO.transform.SetParent(tfParent);
				lineGO.layer = 13;
				activeLine = lineGO.GetComponent<Line>();
			}
			else if (shell[j].ToString().Equals("1"))
			{
				lineGO = Instantiate(objLineMode);
				lineGO.transform.SetParent(tfParent);
				activeLine = lineGO.GetComponent<Line>();
				lineGO.layer = 12;
			}
			else
			{
				Debug.Log("-------------Line New----------     " + shell[j].ToString());
			}

			lineGO.name = shell[j].ToString();
			listObjShell.Add(lineGO);

			for (int t = 0; t < lngtLine; ++t)
			{
				Vector2 dir = Quaternion.Euler(0, 0, i) * (Vector3)v2;
				activeLine.UpdateLine(dir);
				i += 1;
			}
			i += 5;
		}
	}

	/// <summary>
	/// Most modes grow every shell in, outermost first, to scale 1 + 0.5i, each 0.15 s after the
	/// previous. With three shells: index 2 to 2 at 0 s, index 1 to 1.5 at 0.15 s, and index 0 to 1
	/// at 0.3 s.
	/// </summary>
	public void LocalScaleCircle() {

		switch (GameManager.modeGameCircle)
		{
			case GameManager.MODEGAME_CIRCLE.Classic:
				{
					float M = 0;
					for (int i = numberShell - 1; i >= 0; --i)
					{
						float k = (i + 1) - (i * 0.5f);
						StartCoroutine(ScaleCircle(listObjectShell[i].gameObject, Vector2.zero, new Vector2(k, k), M * 0.15f));
						M += 1;
					}
				}
				break;
			case GameManager.MODEGAME_CIRCLE.Termination:
				{
					float M = 0;
					for (int i = numberShell - 1; i >= 0; --i)
					{
						float k = (i + 1) - (i * 0.5f);
						StartCoroutine(ScaleCircle(listObjectShell[i].gameObject, Vector2.zero, new Vector2(k, k), M * 0.15f));
						M += 1;
					}
				}
				break;
			case GameManager.MODEGAME_CIRCLE.Expansion:
				{
					// Expansion reveals only the last shell, at scale one; the decrement makes
					// numberShell point at it.
					numberShell--;
					StartCoroutine(ScaleCircle(listObjectShell[numberShell].gameObject, Vector2.zero, Vector2.one, 0));
				}
				break;
			case GameManager.MODEGAME_CIRCLE.Go_round:
				{
					if (flagExpansion)
					{
						numberShell--;
						StartCoroutine(ScaleCircle(listObjectShell[numberShell].gameObject, Vector2.zero, Vector2.one, 0));
					}
					else
					{
						float M = 0;
						for (int i = numberShell - 1; i >= 0; --i)
						{
							float k = (i + 1) - (i * 0.5f);
							StartCoroutine(ScaleCircle(listObjectShell[i].gameObject, Vector2.zero, new Vector2(k, k), M * 0.15f));
							M += 1;
						}
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Vector2.Lerp clamps t at 1, so the final frame lands exactly on end, even when the last
	/// deltaTime overshoots.
	/// </summary>
	public IEnumerator ScaleCircle(GameObject obj, Vector2 start, Vector2 end, float timeDelay = 0) {
		yield return new WaitForSeconds(timeDelay);
		float time = 0;
		while (time < timeScaleCircle)
		{
			time += Time.deltaTime;
			obj.transform.localScale = Vector2.Lerp(start, end, time / timeScaleCircle);
			yield return null;
		}
	}

	IEnumerator Rotate(Transform tfParent, float speed) {
		while (true)
		{
			// The flag is read every frame, so changing flagRotate flips the orbit direction
			// immediately.
			if (flagRotate)
				tfParent.eulerAngles += Vector3.forward * speed;
			else
				tfParent.eulerAngles -= Vector3.forward * speed;
			yield return null;
		}
	}

	/// <summary>
	/// Glides a new player from posStartPlayer to the playfield centre over timeMove, and stops
	/// early if the player is destroyed on the way.
	/// </summary>
	IEnumerator MoveTarget() {
		GameObject player = Instantiate(playerPrefab, posStartPlayer.position, Quaternion.identity);
		float time = 0;
		bool isDestroy = false;
		while (time < timeMove)
		{
			time += Time.deltaTime;
			if (player != null)
			{
				player.transform.position = Vector2.Lerp(posStartPlayer.position, tfContainer.position, time / timeMove);
				yield return null;
			}
			else
			{
				isDestroy = true;
				break;
			}
		}
		if (!isDestroy)
		{
			Debug.Log("---------------You Win-----------------");
		}
	}

	public void MoveTargetForce() {
		if (flageGoRound)
		{
			// Aims from the player toward the orbit centre. Unparenting first stops the orbit from
			// carrying the player along while the force acts.
			Vector2 dir = (Vector2)objBallRotate.transform.position - (Vector2)playerGoRound.transform.position;
			playerGoRound.transform.SetParent(null);
			playerGoRound.AddForce(dir);
		}
		else
		{
			GameObject g = Instantiate(playerPrefab, posStartPlayer.position, Quaternion.identity);
			Rigidbody2D rd = g.GetComponent<Rigidbody2D>();
			// A single AddForce call with the default force mode, so the resulting launch speed
			// depends on the prefab's Rigidbody2D mass.
			rd.AddForce(new Vector2(0, Speed));
		}
	}


	public void StartCheckTermination() {
		StartCoroutine(CheckTermination());
	}

	/// <summary>
	/// Waits one frame before asking the outermost live shell whether it is finished, then removes
	/// it from both the scene and the list.
	/// </summary>
	public IEnumerator CheckTermination() {
		if (numberShell <= 0)
			yield break;
		yield return null;
		if (listObjectShell[numberShell - 1].CheckTermination())
		{
			numberShell--;
			listObjectShell[numberShell].isRotate = false;
			listObjectShell[numberShell].DestroyGameObject();
			listObjectShell.RemoveAt(numberShell);
			if (numberShell > 0)
				StartCoroutine(ScaleBgMidle());
			else
			{
				// The last shell shrinks the background by half the usual step: 0.75 becomes 0.5.
				scaleIn /= 2;
				StartCoroutine(ScaleBgMidle());
			}
		}
	}

	public IEnumerator ScaleBgMidle() {
		float time = 0;
		// The start scale is captured when the coroutine is called, so two overlapping calls each
		// subtract scaleIn from whatever scale they saw.
		Vector2 start = objBg.transform.localScale, end = (Vector2)objBg.transform.localScale - scaleIn;
		while (time < timeScaleBgMidle)
		{
			time += Time.deltaTime;
			objBg.transform.localScale = Vector2.Lerp(start, end, time / timeScaleBgMidle);
			yield return null;
		}
	}

	/// <summary>
	/// Reveals the next inner shell at scale one and pushes every shell already revealed out by
	/// 0.5. With three shells: [2] is at 1; the first call shows [1] and moves [2] to 1.5; the next
	/// shows [0] and moves [1] and [2] to 1.5 and 2.
	/// </summary>
	public void CheckExpansion() {
		--numberShell;
		for (int i = numberShell; i < listObjectShell.Count; ++i)
		{
			if (i == numberShell)
				StartCoroutine(ScaleCircle(listObjectShell[i].gameObject, Vector2.zero, Vector2.one, 0));
			else
				StartCoroutine(ScaleCircle(listObjectShell[i].gameObject, listObjectShell[i].transform.localScale, (Vector2)listObjectShell[i].transform.localScale + Vector2.one * 0.5f, 0));
		}
		// Shows the count of shells not yet revealed plus the current one: 3, then 2, then 1 in
		// the trace above.
		txtExpansion.text = (numberShell + 1).ToString();
	}

	/// <summary>
	/// Only alpha changes; the image's RGB is kept. Passing finish = false deactivates the image
	/// once the fade ends.
	/// </summary>
	public IEnumerator AlphaImage(Image img, float start, float end, float timeAlpha, bool finish = true) {
		Color colorImg = img.color;
		float time = 0;
		while (time < timeAlpha)
		{
			time += Time.deltaTime;
			colorImg.a = Mathf.Lerp(start, end, time / timeAlpha);
			img.color = colorImg;
			yield return null;
		}
		if (!finish)
			img.gameObject.SetActive(false);
	}

	public void Button_Home() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		SceneManager.LoadSceneAsync("Home");
	}

	public void Button_Replay() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		SceneManager.LoadSceneAsync("MainLevel");
	}

	public void Button_Sound() {
		SoundController.soundController.ButtonClick_1();
		// Sound and music are toggled together and saved under both preference keys.
		if (isSound)
		{
			isSound = false;
			imgSound.sprite = sSound[1];
			PlayerPrefs.SetString("SOUND", "OFF");
			PlayerPrefs.SetString("MUSIC", "OFF");
			SoundController.soundController._audio.mute = true;
			MusicController.musicController._audio.mute = true;
		}
		else
		{
			isSound = true;
			imgSound.sprite = sSound[0];
			PlayerPrefs.SetString("SOUND", "ON");
			PlayerPrefs.SetString("MUSIC", "ON");
			SoundController.soundController._audio.mute = false;
			MusicController.musicController._audio.mute = false;
		}
	}

	public void SetSpriteSound() {
		// Sound counts as off only when both keys read OFF; unset keys return an empty string, so
		// a first run starts with sound on.
		if (PlayerPrefs.GetString("SOUND").Equals("OFF") && PlayerPrefs.GetString("MUSIC").Equals("OFF"))
		{
			imgSound.sprite = sSound[1];
			isSound = false;
		}
		else
		{
			imgSound.sprite = sSound[0];
			isSound = true;
		}
	}

	public void Button_Restart() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
		SceneManager.LoadSceneAsync("MainLevel");
	}

	public void Button_Continue() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowRewardVideo();
	}

	public void Button_Menu() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
		SoundController.soundController.ButtonClick_1();
		ButtonBackGameOver();
	}

	public void RewardVideo() {
		ButtonBackGameOver(false);
	}

	/// <summary>
	/// Slides the game-over panel off the bottom, then parks it at y 1280 so the next ShowGameOver
	/// slides it in from the top. exit = true goes Home after an interstitial; false resumes play,
	/// as RewardVideo does.
	/// </summary>
	public void ButtonBackGameOver(bool exit = true) {
		LeanTween.moveY(rtGameOver, -1280f, 0.5f).setEase(LeanTweenType.easeInCirc).setOnComplete(() => {
			rtGameOver.gameObject.SetActive(false);
			rtGameOver.anchoredPosition = new Vector3(0, 1280, 0);
			panel.gameObject.SetActive(false);
			if (exit)
			{
				BRIRARA_Lib.brirara_Lib.googleMobileAdsController.ShowInterstitialAd();
				SceneManager.LoadSceneAsync("Home");
			}
			else
			{
				Units.state = Units.StateGame.GAME_PLAY;
				showPopup = ShowPopup.none;
			}
		});
	}

	/// <summary>
	/// Uses scaled time, so the lock lasts longer in real time whenever Time.timeScale is below
	/// one.
	/// </summary>
	IEnumerator ClickButton() {
		isClick = true;
		yield return new WaitForSeconds(0.5f);
		isClick = false;
	}

	public void GameOver() {
		// Only the first game over in this scene offers the video option, and only if a rewarded
		// video is loaded; later ones show the no-video option.
		if (!gameOverTimeOne)
		{
			gameOverTimeOne = true;
			if (BRIRARA_Lib.brirara_Lib.googleMobileAdsController.rewardBasedVideo.IsLoaded())
			{
				objVideo.SetActive(true);
			}
			else
			{
				objNoVideo.SetActive(true);
			}
		}
		else
		{
			objVideo.SetActive(false);
			objNoVideo.SetActive(true);
		}
		SoundController.soundController.SoundLose();
		ShowGameOver();
	}

	public void ShowGameOver() {
		panel.color = new Color32(0, 0, 0, 100);
		rtGameOver.gameObject.SetActive(true);
		rtPanelGameOver.gameObject.SetActive(true);
		// The panel blinks twice before the slide-in. showPopup is set only after the slide
		// finishes, so until then Escape takes the default branch.
		LeanTween.alpha(rtPanelGameOver, 0.25f, 0.2f).setLoopPingPong().setRepeat(2).setOnComplete(() => {
			panel.gameObject.SetActive(true);
			LeanTween.moveY(rtGameOver, 0, 0.5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => {
				showPopup = ShowPopup.gameover;
				BRIRARA_Lib.brirara_Lib.fbEvent.LogLevelLose(GameManager.modeGameCircle.ToString(), "Level_" + Units.LEVEL.ToString());
			});
		});
	}

	public void GameWin() {
		SoundController.soundController.SoundWin();
		// The best level is only ever raised, never lowered.
		if (GameManager.GetBestLevel(GameManager.modeGameCircle) < Units.LEVEL)
			GameManager.SaveBestLevel(GameManager.modeGameCircle, Units.LEVEL);
		objRotate.SetActive(false);
		txtExpansion.gameObject.SetActive(false);
		StartCoroutine(ScaleButtonBG());
		StartCoroutine(ScaleButtonPlay());
	}

	public IEnumerator ScaleButtonPlay() {
		yield return new WaitForSeconds(0.125f);
		objButtonPlay.SetActive(true);
		float time = 0;
		while (time < timeShow)
		{
			time += Time.deltaTime;
			objButtonPlay.transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one, time / timeShow);
			yield return null;
		}
		objNext.SetActive(true);
		// The rating prompt appears once: isRate is cleared when it opens. Otherwise countRate
		// counts toward the level count that triggers it.
		if (BRIRARA_Lib.brirara_Lib.isRate && Units.countRate == BRIRARA_Lib.brirara_Lib.countLevelRate && BRIRARA_Lib.brirara_Lib.isConnectedToInternet)
		{
			BRIRARA_Lib.brirara_Lib.isRate = false;
			ShowRate();
		}
		else
		{
			Units.countRate++;
			showPopup = ShowPopup.gamewin;
		}
		BRIRARA_Lib.brirara_Lib.fbEvent.LogLevelWin(GameManager.modeGameCircle.ToString(), "Level_" + Units.LEVEL.ToString());
	}

	public IEnumerator ScaleButtonBG() {
		yield return new WaitForSeconds(0.125f);
		CreateEffectMidle();
		float time = 0;
		// Hides the shells through CreateEffectMidle, then grows the background from 0.5, where
		// the termination shrinking ends, up to 0.75.
		Vector2 start = Vector2.one * 0.5f, end = Vector2.one * 0.75f;
		while (time < timeShow)
		{
			time += Time.deltaTime;
			objBg.transform.localScale = Vector2.Lerp(start, end, time / timeShow);
			yield return null;
		}
	}

	public void CreateEffectBall(GameObject objBall) {
		PoolArmorCircle.poolArmorCircle.GetEffectBallToPool(objBall.transform.position);
		Destroy(objBall);
	}

	public void CreateEffectLine(int index, Vector3 postion) {
		GameObject g = Instantiate(objEffectLine[index], postion, Quaternion.identity);
		// Each line effect removes itself after one second.
		Destroy(g, 1);
	}

	public void CreateEffectMidle() {
		for (int i = 0; i < listObjectShell.Count; ++i)
			listObjectShell[i].gameObject.SetActive(false);
		// The mode enum's underlying integer selects the effect.
		StartCoroutine(PoolArmorCircle.poolArmorCircle.GetEffectMiddel((int)GameManager.modeGameCircle, objBg.transform.position));
	}

	public void ShowHelp() {
		switch (GameManager.modeGameCircle)
		{
			case GameManager.MODEGAME_CIRCLE.Classic:
				txtRow_2.text = "DON'T TOUCH <color=#f5004b>COLORED</color> SHELLS";
				txtRow_3.text = "SUCCEED BY SHOOTING AT THE <color=#f5004b>MIDDLE</color>";
				break;
			case GameManager.MODEGAME_CIRCLE.Termination:
				txtRow_2.text = "DON'T TOUCH <color=#00a9f6>COLORED</color> SHELLS";
				txtRow_3.text =  "DESTROY ALL SHELLS TO ADVANCE";
				break;
			case GameManager.MODEGAME_CIRCLE.Expansion:
				txtRow_2.text = "DON'T TOUCH <color=#00f506>COLORED</color> SHELLS";
				txtRow_3.text = "SUCCEED BY SHOOTING AT THE <color=#00f506>MIDDLE</color>";
				break;
			case GameManager.MODEGAME_CIRCLE.Go_round:
				txtRow_2.text = "DON'T TOUCH <color=#fe9900>COLORED</color> SHELLS";
				txtRow_3.text = "SUCCEED BY SHOOTING AT THE <color=#fe9900>MIDDLE</color>";
				break;
		}
	}

	/// <summary>
	/// Tracks which popup is fully open, for the Escape handling in Update.
	/// </summary>
	public enum ShowPopup { none, gameover, gamewin, rate }

	public void ShowRate() {
		panel.color = new Color32(0, 0, 0, 100);
		panel.gameObject.SetActive(true);
		rtRate.gameObject.SetActive(true);
		LeanTween.moveY(rtRate, 0, 0.5f).setDelay(0.015f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() => {
			showPopup = ShowPopup.rate;
		});
	}

	public void Button_RateNow() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		BRIRARA_Lib.brirara_Lib.Rate();
		// Closing the rating popup by either button leaves showPopup at gamewin, so Escape then
		// goes Home.
		LeanTween.moveY(rtRate, -1280f, 0.5f).setEase(LeanTweenType.easeInCirc).setOnComplete(() => {
			rtRate.gameObject.SetActive(false);
			panel.gameObject.SetActive(false);
			showPopup = ShowPopup.gamewin;
		});
	}

	public void Button_MaybeLater() {
		if (isClick) return;
		StartCoroutine(ClickButton());
		SoundController.soundController.ButtonClick_1();
		LeanTween.moveY(rtRate, -1280f, 0.5f).setEase(LeanTweenType.easeInCirc).setOnComplete(() => {
			rtRate.gameObject.SetActive(false);
			panel.gameObject.SetActive(false);
			showPopup = ShowPopup.gamewin;
		});
	}
}
