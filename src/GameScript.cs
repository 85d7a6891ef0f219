/*
 * Runs one round of a falling-item catch game: it counts down, spawns tagged items at intervals,
 * scores the catches that item scripts report, and shows the game-over screen. Start loads the
 * player's collection flags, the monster textures and the shuffled queue of ids still to catch,
 * then starts the 3-2-1-GO countdown that Update steps through by frame count. The item's
 * MonsterScript calls back into AddTrappedMonster, AddBonus, AddMalus, AddOpport and
 * QuitOpportunity, which change the score, lives and queue. maxReachedScore drives the difficulty
 * steps, and GameOver hands off to Update, which waits for a key before saving to the ranking and
 * loading another scene.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameScript : MonoBehaviour {

	private const float INIT_TIME_BETWEEN_OBJECTS = 0.75f;
	private const float INIT_VARIABLE_TIME_BETWEEN_OBJECTS = 1f;
	private const float REDUCE_TIME_BETWEEN_OBJECTS = 0.9f;
	/// <summary>
	/// Half-width of the horizontal spawn range: items appear at an x between -1.3 and 1.3.
	/// </summary>
	private const  float LIMIT = 1.3f;
	private const float ROTATION_LIMIT = 90;
	private const int BONUS = 20000;
	private const int MALUS = -20000;
	private const  int MAX_OPPORTUNITIES = 3;
	private const int COLLECTED_POINTS = 5000;
	private const   int NOT_COLLECTED_POINTS = 3000;
	private const float REDUCTION_TIME = 0.9f;
	private const float INITIAL_ITEM_SPEED = 1f;
	private const float INCREMENT_SPEED = 1.1f;
	/// <summary>
	/// Each time the best score reached passes another multiple of this, the game speeds up one
	/// step: 50000, 100000, 150000 and so on.
	/// </summary>
	private const int POINTS_TO_INCREMENT_DIFFICULTY = 50000;
	private const int NUMBER_MONSTER_BEADS = 78;
	private const float INITIAL_GOOD_ITEM_PROBABILITY = 25f;
	private const float REDUCE_GOOD_ITEM_PROBABILITY = 0.9f;
	private const float PROBABILITY_BONUS_MALUS = 20f;
	/// <summary>
	/// The poison threshold starts at 80 and falls by 4 per difficulty step while above 40, so it
	/// bottoms out at 40 after ten steps.
	/// </summary>
	private const float INITIAL_POISON_PROBABILITY = 80f;
	private const float LIMIT_POISON_PROBABILITY = 40f;
	private const float POISON_PROBABILITY_STEP = 4f;
	private const int NUM_MINIS = 8;
	/// <summary>
	/// Each countdown image stays on screen for this many rendered frames.
	/// </summary>
	private const int FRAMES_PAUSE = 40;
	private const string MSG_CONGRATULATIONS = "CONGRATULATIONS!\nCatched monsters: ";

	private float currentTimeBetweenObjects;
	private float timeBetweenObjects;
	private float variableTimeBetweenObjects;
	/// <summary>
	/// Absolute time on the spawn clock, compared with currentTimeBetweenObjects; the first item
	/// falls 3 seconds of scaled time after play starts.
	/// </summary>
	private float timeNextObject;
	private int numOpportunities;
	private int score = 0;
	private int numTrappedMonsters = 0;
	private float itemSpeed;
	/// <summary>
	/// Highest score seen so far, kept apart from score so that a malus cannot set off the same
	/// difficulty step twice.
	/// </summary>
	private float maxReachedScore = 0;
	private int scoreNextDifficultyIncrement;
	/// <summary>
	/// Catch count at which the next monster is shown with the surprise texture instead of its own.
	/// </summary>
	private int catchedMonstersToNextSurprise;

	private float goodItemProbability;
	private float poisonProbability;

	/// <summary>
	/// Raised at a difficulty step when a life is missing; the next spawned item becomes an
	/// opportunity and clears it.
	/// </summary>
	private bool bGetOpportunity = false;
	/// <summary>
	/// Set once the to-catch queue has been emptied, which picks the winner banner at game over and
	/// is stored with a ranking entry.
	/// </summary>
	private bool bCollectionCompleted = false;

	//GAMEOBJECT PREFABS
	public GameObject itemPrefab;

	//MATERIALS FOR GAME OBJECTS
	public Material poisonMaterial;
	public Material monsterMaterial0;
	public Material monsterMaterial1;
	public Material bonusMaterial;
	public Material malusMaterial;
	public Material opportunityMaterial;
	public Material fryingPanMaterial;
	public Material canMaterial;
	public Material bootMaterial;
	public Texture textureSurprise;

	//GUI TEXT
	public GameObject ranking;
	public Texture greenTick;
	public Texture redCross;
	public Texture pauseTexture;
	public GameObject opportunity_1;
	public GameObject opportunity_2;
	public GameObject opportunity_3;
	public GameObject guiText2;
	public GameObject numScore;
	public GUISkin customSkin;
	public Texture texturePauseTitle;
	public Texture textureResumeButton;
	public Texture textureExitButton;
	public GameObject guiCountBack;
	public Texture texture_3;
	public Texture texture_2;
	public Texture texture_1;
	public Texture texture_GO;
	public GameObject arrowLeft;
	public GameObject arrowRight;
	public GameObject peanaMonsters;
	public GameObject scoreLabel;
	public GameObject pergamino;
	public GameObject tituloScore;
	public GameObject tituloMBCatched;
	public GameObject darkFilter;
	public Font smallFont;
	public Font bigFont;
	public Font smallMBCatchedFont;
	public Font bigMBCatchedFont;
	private Font customFont;
	private Font customMBCatchedFont;
	private GUIStyle styleMBCatchedFont;
	private GUIStyle styleScoreFont;
	
	public GameObject cartelGanador;
	public GameObject cartelPerdedor;

	//VARIABLES
	public bool bGameOver = false;
	private bool bPause = false;
	private GameStatus gameStatus;
	private float elapsedTime = 0;
	private int frameCount;
	private ArrayList minis;
	private GameObject[] minisGui;

	private Texture[] monsterTexturesOn;
	private Texture[] monsterTexturesOff;
	private Texture[] miniTexturesOn;
	private Texture[] miniTexturesOff;

	//Lista con los monstruos existentes
	private ArrayList existentMonsters;

	//Lista con los monstruos que faltan por capturar
	//cada vez que se captura uno se borra de la lista y, cuando esta vacia, se rellena de nuevo.
	private ArrayList monstersToCatch;
	//Indice de la lista de monstruos que falta por atrapar.
	private int indexMonsterToCatch;
	//Listado de los monstruos atrapados en esta partida. Al final se muestran los pescados.
	private ArrayList collectedMonsters;
	//Objeto que guarda la colección de monstruos del jugador
	public GameObject availableMonsters;
	private AvailableMonstersScript availableMonstersScript;
	//Listado de los monstruos de la colección del jugador
	private bool[] monstersCollection;

	public AudioSource gameMusic;
	public AudioSource menuMusic;
	public AudioSource soundItem;
	public AudioSource soundCollectedMonster;
	// Use this for initialization
	void Start () {
		// Keeps the device screen from dimming during play.
		Screen.sleepTimeout = 0;
		currentTimeBetweenObjects = 0;
		timeBetweenObjects = INIT_TIME_BETWEEN_OBJECTS;
		variableTimeBetweenObjects = INIT_VARIABLE_TIME_BETWEEN_OBJECTS;
		// Seconds of scaled time before the first item; the clock does not advance during the
		// countdown because timeScale is 0 then.
		timeNextObject = 3;
		numOpportunities = MAX_OPPORTUNITIES;
		score = 0;
		numTrappedMonsters = 0;
		bGameOver = false;
		maxReachedScore = 0;
		itemSpeed = INITIAL_ITEM_SPEED;
		scoreNextDifficultyIncrement = POINTS_TO_INCREMENT_DIFFICULTY;
		// The int overload excludes the upper bound, so the first surprise comes after 8 to 15
		// catches.
		catchedMonstersToNextSurprise = UnityEngine.Random.Range(8,16);
		goodItemProbability = INITIAL_GOOD_ITEM_PROBABILITY;
		poisonProbability = INITIAL_POISON_PROBABILITY;
		bGetOpportunity = false;
		bPause = false;

		indexMonsterToCatch = 0;
		availableMonsters = GameObject.Find("availableMonsters");
		// Finds the AudioSource on the object named gameMusic and stops it; the same source is
		// played again when leaving the scene.
		menuMusic = GameObject.Find("gameMusic").GetComponent ("AudioSource") as AudioSource;
		menuMusic.Stop ();
		if(availableMonsters != null)
			availableMonstersScript = availableMonsters.GetComponent("AvailableMonstersScript") as AvailableMonstersScript;

		// The collection flags must be filled before any item or mini picks a texture from them.
		LoadAvailableMonsters ();
		LoadTextures();
		CreateMinis();

		// LoadTextures must run first because it creates and fills monstersToCatch.
		Shuffle (monstersToCatch);

		SetGameStatus(GameStatus.GS_3);

		//Fuente dependerá del tamaño de la pantalla.
		if( Screen.height > 320){
			customFont = bigFont;
			customMBCatchedFont = bigMBCatchedFont;
		}
		else{
			customFont = smallFont;
			customMBCatchedFont = smallMBCatchedFont;
		}

		customSkin.label.font = customFont;
		customSkin.label.normal.textColor = Color.white;

		collectedMonsters = new ArrayList ();
	}

	private void LoadTextures(){
		// Monster ids are 1-based while the texture arrays are 0-based, so id n sits at index n-1
		// throughout the class.
		existentMonsters = new ArrayList ();
		monstersToCatch = new ArrayList();
		//Carga las texturas con el monstruo encendido
		monsterTexturesOn = new Texture[NUMBER_MONSTER_BEADS];
		for(int i = 0; i < NUMBER_MONSTER_BEADS; i++){
			Texture t = Resources.Load("monsters/TexOn_"+(i+1)) as Texture;
			// An id joins the playable lists only if its lit texture loads, so gaps in the
			// resource files simply drop those ids.
			if(t != null){
				monsterTexturesOn[i] = t;
				existentMonsters.Add(i+1);
				monstersToCatch.Add(i+1);
			}
		}
		//Carga las texturas con el monstruo apagado
		monsterTexturesOff = new Texture[NUMBER_MONSTER_BEADS];
		for(int i = 0; i < NUMBER_MONSTER_BEADS; i++){
			Texture t = Resources.Load("monsters/TexOff_"+(i+1)) as Texture;
			if(t != null){
				monsterTexturesOff[i] = t;
			}
		}
	}
	
	/// <summary>
	/// Slots for the strip of recent-catch icons start empty; RefreshMinis builds each GUI object
	/// the first time its slot is used.
	/// </summary>
	private void CreateMinis(){
		minis = new ArrayList();
		minisGui = new GameObject[NUM_MINIS];
		for(int i = 0; i < NUM_MINIS; i++){
			minisGui[i] = null;
		}
	}
	
	/// <summary>
	/// Applies the entry effects of a state; Update decides when to move to the next one.
	/// </summary>
	private void SetGameStatus(GameStatus gs){

		switch(gs){
			case GameStatus.GS_3:{
				// Freezing timeScale stops item movement and the spawn clock, but Time.frameCount
				// keeps rising, so the 40-frame countdown still runs.
				Time.timeScale = 0;
				frameCount = Time.frameCount + FRAMES_PAUSE;
				gameStatus = gs;
				guiCountBack.active = true;
				(guiCountBack.GetComponent("GUITexture") as GUITexture).texture = texture_3;
				guiCountBack.transform.localScale = new Vector3(0.12f,0.25f,1);
				break;
				}
			case GameStatus.GS_2:{
				frameCount = Time.frameCount + FRAMES_PAUSE;
				gameStatus = gs;
				(guiCountBack.GetComponent("GUITexture") as GUITexture).texture = texture_2;
				guiCountBack.transform.localScale = new Vector3(0.12f,0.25f,1);
				break;
				}
			case GameStatus.GS_1:{
				frameCount = Time.frameCount + FRAMES_PAUSE;
				gameStatus = gs;
				(guiCountBack.GetComponent("GUITexture") as GUITexture).texture = texture_1;
				guiCountBack.transform.localScale = new Vector3(0.06f,0.25f,1);
				break;
				}
			case GameStatus.GS_GO:{
				frameCount = Time.frameCount + FRAMES_PAUSE;
				gameStatus = gs;
				(guiCountBack.GetComponent("GUITexture") as GUITexture).texture = texture_GO;
				guiCountBack.transform.localScale = new Vector3(0.35f,0.25f,1);
				break;
				}
			// Only here does time run again and the countdown image hide.
			case GameStatus.GS_PLAY:{
				Time.timeScale = 1f;
				gameStatus = gs;
				guiCountBack.active = false;
				break;
				}
		}
	}

	// Update is called once per frame
	void Update () {	
		// Each countdown state moves on once 40 frames have passed; the early returns skip the
		// rest of Update on those frames, while GO to PLAY goes on with it.
		switch(gameStatus){
			case GameStatus.GS_3:{
				if(Time.frameCount > frameCount){
					SetGameStatus(GameStatus.GS_2);
					return;
				}
				break;
				}
			case GameStatus.GS_2:{
				if(Time.frameCount > frameCount){
					SetGameStatus(GameStatus.GS_1);
					return;
				}
				break;
				}
			case GameStatus.GS_1:{
				if(Time.frameCount > frameCount){
					SetGameStatus(GameStatus.GS_GO);
					return;
				}
				break;
				}
			case GameStatus.GS_GO:{
				if(Time.frameCount > frameCount){
					SetGameStatus(GameStatus.GS_PLAY);
				}
				break;
				}
			default:
				break;
		}

		// deltaTime is scaled, so nothing spawns while paused, counting down or after game over.
		currentTimeBetweenObjects += Time.deltaTime;
		if(currentTimeBetweenObjects > timeNextObject){
			//Comprobamos cual es el próximo gameObject (positivo o negativo) que va a caer.
			CreateObject();
			// The next spawn comes a random gap later, between timeBetweenObjects and that plus
			// the variable part; at start that is between 0.75 and 1.75 seconds.
			timeNextObject += UnityEngine.Random.Range(timeBetweenObjects, timeBetweenObjects + variableTimeBetweenObjects);
		}

		// Example: when maxReachedScore first reaches 50000, speed goes from 1 to 1.1, the gaps go
		// from 0.75 and 1 to 0.675 and 0.9, poison goes from 80 to 76, and the next threshold
		// becomes 100000.
		if(maxReachedScore >= scoreNextDifficultyIncrement){
			scoreNextDifficultyIncrement += POINTS_TO_INCREMENT_DIFFICULTY;
			//Incrementar la velocidad
			itemSpeed *= INCREMENT_SPEED ;
			//Reducir el tiempo entre objetos
			timeBetweenObjects *= REDUCE_TIME_BETWEEN_OBJECTS;
			variableTimeBetweenObjects *= REDUCE_TIME_BETWEEN_OBJECTS;
			//Reducir la probabilidad de recibir veneno
			if(poisonProbability > LIMIT_POISON_PROBABILITY)
				poisonProbability -= POISON_PROBABILITY_STEP;
			//Recibir 1 oportunidad
			if(numOpportunities < MAX_OPPORTUNITIES){
				bGetOpportunity = true;
			}
		}

		//Si se acaba el juego, se queda en este bucle mostrando pantalla de los añadidos. El score, se guarda en el Ranking si es de record.
		if(bGameOver == true){
			// After GameOver, any key leaves the scene: scores that beat the worst ranking entry
			// are saved and the high-scores scene loads, any other score goes back to the menu.
			if(Input.anyKeyDown){

				RankingScript rs = ranking.GetComponent("RankingScript") as RankingScript;
				rs.LoadRanking();
				if(score > rs.GetWorstScore()){
					rs.InsertNewScore(score, bCollectionCompleted);
					rs.SaveRanking();
					gameMusic.Stop ();
					menuMusic.Play ();
					Application.LoadLevel("highScores");
				}
				else{
					gameMusic.Stop ();
					menuMusic.Play ();
					Application.LoadLevel("menu");
				}

			}
		}
	}

	/*Crea un objeto que cae */
	private void CreateObject(){

		// The int overload gives a whole number from 0 to 99. With poison at 80, 0-19 gives bonus
		// or malus, 81-99 gives poison and 20-80 gives a monster, unless an opportunity is
		// pending.
		float nGood = UnityEngine.Random.Range(0,100);
		float xpos =  UnityEngine.Random.Range(-LIMIT, LIMIT);
		float rotation = UnityEngine.Random.Range(-ROTATION_LIMIT, ROTATION_LIMIT);

		GameObject item = Instantiate(itemPrefab, new Vector3(xpos, 2.25f, 0), Quaternion.identity) as GameObject;
		item.transform.Rotate(0,0,rotation);
		MonsterScript ms = item.GetComponent("MonsterScript") as MonsterScript;
		ms.gameScript = this;
		ms.SetSpeed(itemSpeed);
		// Rotation speed matches the fall speed and takes the sign opposite to the random starting
		// tilt.
		float rotSpeed = itemSpeed*INITIAL_ITEM_SPEED;
		if(rotation > 0){
			rotSpeed*=-1;
		}

		ms.SetRotationSpeed(rotSpeed);

		if(bGetOpportunity){
			item.tag = "Opport";
			ms.SetMaterial(opportunityMaterial);
			bGetOpportunity = false;
		}
		else if(nGood < PROBABILITY_BONUS_MALUS){
			// Cans, the malus item, only appear once the score is over 20000, and then half the
			// time in this branch.
			if(score > BONUS && UnityEngine.Random.Range(0,2) == 1){
				item.tag = "Malus";
				ms.SetMaterial(canMaterial);
			}
			else{
				item.tag = "Bonus";
				ms.SetMaterial(bonusMaterial);
			}
		}
		else if (nGood > poisonProbability)
		{
			item.tag = "Poison";
			int i = UnityEngine.Random.Range(0,2);
			switch(i){
				case 0:{
					ms.SetMaterial(bootMaterial);
					break;}
				case 1:{
					ms.SetMaterial(fryingPanMaterial);
					break;}
				default:{
					break;}
			}
		}
		else if(monstersToCatch.Count > 0){
			//Existen todavia monstruos por atrapar
			//Sacamos el siguiente monstruo de la cola
			item.tag = "Monster";
			int i = GetMonsterToCatch();
			// Once enough monsters are caught, this one shows the surprise texture and the
			// threshold moves up by 8 to 14 more catches; the real id is still set below.
			if(numTrappedMonsters >= catchedMonstersToNextSurprise){
				catchedMonstersToNextSurprise+= UnityEngine.Random.Range(8,15);
				ms.SetCollected(false);//para que ponga icono de ?? en lugar del monstruo
				ms.SetTexture(textureSurprise);
			}
			else if(monstersCollection[i-1]){
				ms.SetCollected(true);
				ms.SetTexture(monsterTexturesOn[i-1]);
			}
			else{
				ms.SetCollected(false);
				ms.SetTexture(monsterTexturesOff[i-1]);
			}
			ms.SetIdMonster(i);
		}
	}

	/// <summary>
	/// Walks the shuffled queue cyclically from the saved index and skips ids now shown in the
	/// recent-catch strip, so a just-caught monster does not fall again right away.
	/// </summary>
	private int GetMonsterToCatch(){
		int i;
		do{
			i = (int)monstersToCatch[indexMonsterToCatch];
			IncrementIndexMonsterToCatch();
		}while(minis.Contains(i));
		return i;
	}

	private void OnGUI(){
		if(!bGameOver){
			// During play only the running score is drawn; at game over the score and catch count
			// are drawn larger in the styles GameOver builds.
			GUI.Label(new Rect(Screen.width*0.55f,Screen.height*0.02f,Screen.width*0.15f,Screen.height*0.1f), score.ToString(),customSkin.label);
		}
		else{
			GUI.Label(new Rect(Screen.width*0.55f,Screen.height*0.22f,Screen.width*0.4f,Screen.height*0.07f), score.ToString(),styleScoreFont);
			GUI.Label(new Rect(Screen.width*0.55f,Screen.height*0.365f,Screen.width*0.4f,Screen.height*0.16f), numTrappedMonsters.ToString(),styleMBCatchedFont);
		}
		if(bPause){
			GUI.Box(new Rect(-10,-10,Screen.width+20,Screen.height+20), "");
			GUI.Label(new Rect(0, Screen.height*0.01f, Screen.width, Screen.height*0.17f), texturePauseTitle, customSkin.label);
			if(GUI.Button(new Rect(Screen.width*0.15f, Screen.height*0.25f,Screen.width*0.7f, Screen.height*0.28f), textureResumeButton, customSkin.button)){
				bPause = false;
				// Resuming goes back through the full 3-2-1-GO countdown, which also turns time
				// back on when it reaches PLAY.
				SetGameStatus(GameStatus.GS_3);
				gameMusic.Play ();
			}
			if(GUI.Button(new Rect(Screen.width*0.15f, Screen.height*0.55f, Screen.width*0.7f, Screen.height*0.28f), textureExitButton, customSkin.button)){
				gameMusic.Stop ();
				menuMusic.Play ();
				Application.LoadLevel("menu");
			}
		}
		else if(!bGameOver && gameStatus == GameStatus.GS_PLAY && GUI.Button(new Rect(Screen.width*0.9f, Screen.height*0, Screen.width*0.1f, Screen.height*0.14f), pauseTexture,customSkin.button)){
			bPause = !bPause;
			Time.timeScale = 0;
			gameMusic.Pause ();
		}
	}

	/// <summary>
	/// Called when a monster is caught: it scores, updates the best score, adds the icon to the
	/// strip, logs the id for the end screen and takes it off the to-catch queue.
	/// </summary>
	public void AddTrappedMonster(bool collected, int idMonster){
		numTrappedMonsters ++;
		if(monstersCollection[idMonster-1]){
			score += COLLECTED_POINTS;
		}
		else{
			score += NOT_COLLECTED_POINTS;
		}
		RefreshScore();
		RefreshMaxReachedScore();
		AddMini(idMonster);

		collectedMonsters.Add(idMonster);
		RemoveMonsterToCatch(idMonster);
	}

	/* Resta 1 oportunidad */
	public void QuitOpportunity(){
		numOpportunities--;
		RefreshOpportunities();
		// Lives reach zero only through this path, so the game ends here.
		if(numOpportunities == 0){
			GameOver();
		}
	}

	private void GameOver(){
		gameMusic.Stop ();
		arrowLeft.active = false;
		arrowRight.active = false;
		peanaMonsters.active = false;
		for(int i = 0; i < NUM_MINIS; i++){
			if(minisGui[i] != null){
				minisGui[i].active = false;
			}
		}

		opportunity_1.active = false;
		opportunity_2.active = false;
		opportunity_3.active = false;
		numScore.active = false;
		scoreLabel.active = false;
		pergamino.active = false;
		numScore.active = false;

		// The end-screen styles copy the skin's label style with a recolor; OnGUI uses them only
		// after bGameOver is set below.
		styleMBCatchedFont = new GUIStyle(customSkin.label);
		styleMBCatchedFont.font = customMBCatchedFont;
		styleMBCatchedFont.normal.textColor = new Color(1,0.6823f, 0.2275f);
		styleMBCatchedFont.alignment = TextAnchor.MiddleLeft;
		styleScoreFont = new GUIStyle(customSkin.label);
		styleScoreFont.normal.textColor = new Color(1,0.6823f, 0.2275f);
		styleScoreFont.alignment = TextAnchor.MiddleLeft;
		ShowCollectedMonsters();

		// The winner banner needs the whole queue to have been emptied at least once this game,
		// not just a high score.
		if(bCollectionCompleted){//Si acabó la colección.
			cartelGanador.active = true;
		}
		else{
			cartelPerdedor.active = true;
		}
		darkFilter.active = true;
		tituloScore.active = true;
		tituloMBCatched.active = true;
		// Stopping time freezes falling items behind the dark filter; Update's key check still
		// runs because it does not use deltaTime.
		Time.timeScale = 0;
		bGameOver = true;
	}

	/* Suma los puntos de bonus */
	public void AddBonus(){
		score += BONUS;
		RefreshScore();
		RefreshMaxReachedScore();
	}

	/// <summary>
	/// Takes 20000 points, never below zero, and leaves maxReachedScore alone so difficulty never
	/// goes back.
	/// </summary>
	public void AddMalus(){
		score+= MALUS;
		if(score < 0){
			score = 0;
		}
		RefreshScore();
	}

	public void RefreshMaxReachedScore(){
		if(score > maxReachedScore){
			maxReachedScore = score;
		}
	}

	/* Refresca las oportunidades de la interface */
	private void RefreshOpportunities(){
		// Green ticks fill from opportunity_3 toward opportunity_1; with one life left only
		// opportunity_3 is green.
		switch(numOpportunities){
			case 0:{
				(opportunity_1.GetComponent("GUITexture") as GUITexture).texture = redCross;
				(opportunity_2.GetComponent("GUITexture") as GUITexture).texture = redCross;
				(opportunity_3.GetComponent("GUITexture") as GUITexture).texture = redCross;
				break;
				}
			case 1:{
				(opportunity_1.GetComponent("GUITexture") as GUITexture).texture = redCross;
				(opportunity_2.GetComponent("GUITexture") as GUITexture).texture = redCross;	
				(opportunity_3.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				break;
				}
			case 2:{
				(opportunity_1.GetComponent("GUITexture") as GUITexture).texture = redCross;
				(opportunity_2.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				(opportunity_3.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				break;
				}
			case 3:{
				(opportunity_1.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				(opportunity_2.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				(opportunity_3.GetComponent("GUITexture") as GUITexture).texture = greenTick;
				break;
				}
			default:
				break;
		}
	}

	/* Suma 1 oportunidad */
	public void AddOpport(){
		if(numOpportunities < MAX_OPPORTUNITIES){
			numOpportunities++;
			RefreshOpportunities();
		}
	}

	private void RefreshScore(){
		(numScore.GetComponent("GUIText") as GUIText).text = score.ToString();
	}

	/// <summary>
	/// The strip holds the latest eight catches; the ninth push drops the oldest and shows the
	/// scroll arrows the first time that happens.
	/// </summary>
	public void AddMini(int idMonster){
		minis.Add(idMonster);
		if(minis.Count > NUM_MINIS){
			minis.RemoveAt(0);
			if(!arrowLeft.active){
				arrowLeft.active = true;
				arrowRight.active = true;
			}
		}
		RefreshMinis();
	}
	
	/// <summary>
	/// Slot i always shows minis[i]; a new slot's GUI object is shifted 0.06 right per index from
	/// the prefab's position.
	/// </summary>
	public void RefreshMinis(){
		// Actualizar los minis (GUI)
		for(int i = 0; i < minis.Count; i++){
			if(minisGui[i] == null){
				minisGui[i] = Instantiate(Resources.Load("minis/miniGui")) as GameObject;
				Vector3 position = new Vector3(minisGui[i].transform.position.x + i*0.06f, minisGui[i].transform.position.y, minisGui[i].transform.position.z);
				minisGui[i].transform.position = position;
			}
			GUITexture texture = (minisGui[i].GetComponent("GUITexture") as GUITexture);
			if(monstersCollection[(int)minis[i]-1]){
				texture.texture = monsterTexturesOn[(int)minis[i]-1];
			}
			else{
				texture.texture = monsterTexturesOff[(int)minis[i]-1];
			}
		}
	}

	private void LoadAvailableMonsters(){
		monstersCollection = new bool[NUMBER_MONSTER_BEADS];
		if(availableMonsters == null){//En caso de no tener colección
			print("There is not collection");
			//Si no existe colección, creamos un bucle donde todos figuran a false
			for(int i = 0; i < NUMBER_MONSTER_BEADS; i++){
				monstersCollection[i] = false;
			}
		}
		else{
			//Guardamos la colección en esta lista que nos servirá para actualizar el panel derecho.
			for(int i = 0; i < NUMBER_MONSTER_BEADS; i++){
				// Copies the first 78 flags from the persistent collection object; true means the
				// player already owns that monster.
				monstersCollection[i] = availableMonstersScript.availableMonsters[i];
			}
		}
	}

	//Sin usarse
	private class Shuffler{
		System.Random rng = new System.Random();

		public Shuffler(){

		}

		/// <summary>
		/// Fisher-Yates on an int array: each pass swaps a random element from the unsorted front
		/// into the last unsorted position.
		/// </summary>
		public void Shuffle(int[] array){
			int n = array.Length; 
			while (n > 1){    
				int k = rng.Next(n);
				n--; 
				int temp = array[n];
				array[n] = array[k];
				array[k] = temp; 
			}
		}
	}
	/// <summary>
	/// In-place Fisher-Yates: for a 3-item list, x=3 swaps index k in 0-2 with 2, then x=2 swaps k
	/// in 0-1 with 1.
	/// </summary>
	private void Shuffle(ArrayList list){
		System.Random rng = new System.Random();
		for (int x = list.Count; x > 1; x--){
			int k = rng.Next(x);
			object value = list[k]; 
			list[k] = list[x-1];
			list[x-1] = value;
		}
	}


	/*Recibir el id del monstruo capturado y eliminarlo de la lista de monstruos por capturar.
	 * 	-Y si la lista queda vacia?
	 * 	Cargar la lista 
	*/
	private void RemoveMonsterToCatch(int idMonster){
		// ArrayList.Remove compares with Equals, so the boxed id matches the stored boxed id;
		// later entries shift down one place.
		monstersToCatch.Remove(idMonster);

		// After the shift the saved index may point past the end, so it wraps to the front.
		if(indexMonsterToCatch >= monstersToCatch.Count){
			indexMonsterToCatch = 0;
		}

		// An empty queue means every loaded monster has been caught in this game; it is refilled
		// from all loaded ids and reshuffled so catching can go on.
		if(monstersToCatch.Count == 0){
			bCollectionCompleted = true;
			LoadMonstersToCatch();
			indexMonsterToCatch = 0;
			//Re-ordenamos la lista de "monstruos por atrapar" con el método de barajado "Durstenfeld"
			Shuffle(monstersToCatch);
		}
	}

	/*Incrementar el index de atrapar y comprobar que no se salga de rango de la lista monstersToCatch*/
	private void IncrementIndexMonsterToCatch(){
		indexMonsterToCatch++;
		if(indexMonsterToCatch >= monstersToCatch.Count){
			indexMonsterToCatch = 0;
		}
	}

	//Opcion 1. cargar los existentMonsters, y con un método de ordenar aleatorio, ordenar la lista de monstersToCatch. Así, no se repiten monstruos.
	private void LoadMonstersToCatch(){
		for(int i = 0; i < existentMonsters.Count; i ++){
			monstersToCatch.Add(existentMonsters[i]);
		}
	}

	/// <summary>
	/// Lays out every catch of the game, duplicates included, in rows of 16 going down; entry 17
	/// (index 16) sits at x 0.05 and y 0.26, the start of the second row.
	/// </summary>
	private void ShowCollectedMonsters(){
		GameObject[] minisCollection = new GameObject[collectedMonsters.Count];

		for(int i = 0; i < collectedMonsters.Count; i++){
			minisCollection[i] = Instantiate(Resources.Load("minis/miniGui")) as GameObject;
			Vector3 position = new Vector3(0.05f + (i%16)*0.06f, 0.5f + (i/16+1)*-0.12f,0 );
			minisCollection[i].transform.position = position;
			GUITexture texture = (minisCollection[i].GetComponent("GUITexture") as GUITexture);
			if(monstersCollection[(int)collectedMonsters[i]-1]){
				texture.texture = monsterTexturesOn[(int)collectedMonsters[i]-1];
			}
			else{
				texture.texture = monsterTexturesOff[(int)collectedMonsters[i]-1];
			}
		}
	}
	private enum GameStatus{
		GS_PLAY,
		GS_PAUSE,
		GS_3,
		GS_2,
		GS_1,
		GS_GO
	}
}
