/*
 * Drives one play session of a car or airplane mission through a GameState machine. Awake
 * instantiates the mission chosen by LevelManager. Start spawns the player, reads the truck's
 * health and wires the HUD timer, then enters GameStartUp, which runs a countdown before
 * GameInProgress frees the vehicles. The private Begin_, Update_ and End_ methods are named after
 * those states and nothing here calls them directly; they belong to the StateMachine built in
 * Awake, which Update ticks each frame. Damage goes through SetDamage into the health property,
 * and the game ends when health reaches zero or the HUD timer runs out.
 */
using DG.Tweening;
using UnityEngine;
using Chronos;
using WelbeVel.Menus;
using WelbeVel;
using System;
using Random = UnityEngine.Random;
using WelbeVel.Rateme;
using WelbeVel.ClockStone;

public class GameManager : MonoBehaviour
{
  public enum GameState
  {
    GameStartUp,
    GameInProgress,
    GameRewind,
    GameOver
  }

  public enum GameOverType
  {
    OutOfTime,
    TooMuchDamage,
  }

  /// <summary>
  /// rewindSpeed is written to clock.localTimeScale during rewind, where a negative Chronos time
  /// scale plays timed objects backwards. rewindtime is the longest rewind in seconds.
  /// </summary>
  [Header("Rewind")]
  public GlobalClock clock;
  public float rewindSpeed = -1f;
  public float rewindtime = 2f;
  private float rewindCounter;

  /// <summary>
  /// Both menu fields are indexes into MenuManager.menus: GameOver opens GameOverMenuName, and
  /// GameFinish and RewardVideo use GameFinishMenuName.
  /// </summary>
  [Header("Menus")]
  [MenuName]
  public int GameOverMenuName;

  [MenuName]
  public int GameFinishMenuName;

  [Header("In Game Music")]
  public AudioClip gameMusic;

  public AudioClip missionfinishSounds;
  public AudioClip missionFailedSounds;

  public Airplane currentAirplane;

  /// <summary>
  /// Raised by both the currentCar and currentTruck setters with the newly assigned value, so a
  /// listener cannot tell which slot changed.
  /// </summary>
  public Action<CarPlayer> carChanged;

  public Action<float> healthChanged;

  private float _health;

  /// <summary>
  /// Set in Start from the truck's ShopItem health and used as the upper clamp in SetDamage; an
  /// AirPlaneMission does not set it.
  /// </summary>
  [HideInInspector]
  public float maxHealth;

  /// <summary>
  /// Set by the first GameManager to wake; later instances leave it unchanged.
  /// </summary>
  public static GameManager instance;

  private CarPlayer _currentCar;

  public CarPlayer currentCar
  {
    get
    {
      return this._currentCar;
    }

    set
    {
      this._currentCar = value;
      if (this.carChanged != null)
      {
        this.carChanged(this._currentCar);
      }
    }
  }

  private CarPlayer _currentTruck;
  public CarPlayer currentTruck
  {
    get
    {
      return this._currentTruck;
    }

    set
    {
      this._currentTruck = value;
      if (this.carChanged != null)
      {
        this.carChanged(this._currentTruck);
      }
    }
  }

  /// <summary>
  /// The setter raises healthChanged, but Start writes _health directly, so the starting value is
  /// not announced.
  /// </summary>
  public float health
  {
    get
    {
      return this._health;
    }

    set
    {
      this._health = value;
      if (this.healthChanged != null)
      {
        this.healthChanged(value);
      }
    }
  }
  public Mission currentMissions { get; set; }

  public StateMachine<GameState> state { get; private set; }

  private GameHud gameHud;
  private CameraFilterPack_TV_VHS camFx;

  private void Awake()
  {
    if (instance == null)
    {
      instance = this;
    }

    if (clock == null)
    {
      clock = FindObjectOfType<GlobalClock>();
    }

    // Must exist before Start calls SetState.
    state = new StateMachine<GameState>(this);

    // Runs in Awake so currentMissions is ready when Start spawns the player.
    CreateMission();
  }

  private void Start()
  {
    gameHud = GameHud.instance;

    currentMissions.SpawnPlayer();

    // This is an exact type comparison: only a mission whose runtime type is AirPlaneMission
    // itself skips the truck health read, and a subclass still takes it.
    if (typeof(AirPlaneMission) != currentMissions.GetType())
    {
      _health = currentTruck.GetComponent<ShopItem>().health;
      maxHealth = _health;
    }

    // The VHS filter is shown only while rewinding.
    camFx = Camera.main.GetComponent<CameraFilterPack_TV_VHS>();
    camFx.enabled = false;

    gameHud.timerUI.time = currentMissions.missionTime;
    gameHud.timerUI.recordTime = currentMissions.recordTime;
    gameHud.timerUI.onComplete = delegate
    {
      GameOver(GameOverType.OutOfTime);
    };

    state.SetState(GameState.GameStartUp);
  }

  private void Update()
  {
    state.Update();
  }

  public void CreateMission()
  {
    // Destroying the previous mission object means a repeated call leaves one mission instance
    // alive.
    if (currentMissions != null)
    {
      Destroy(currentMissions.gameObject);
    }

    currentMissions = Instantiate(LevelManager.instance.GetMission());
    currentMissions.gameObject.SetActive(true);
    currentMissions.StartMission();
  }

  public void NextObjective()
  {
    // ActivateNextParkSpot returning true is treated as the last objective being done, which
    // finishes the mission.
    if (currentMissions.ActivateNextParkSpot())
    {
      GameFinish();
    }
  }

  #region GameStateStartup
  /// <summary>
  /// Freezes the car (kinematic, no input, no damage) and the airplane while the HUD countdown
  /// runs; the countdown's OnComplete then moves to GameInProgress.
  /// </summary>
  private void Begin_GameStartUp()
  {
    gameHud.countDown.StartCountDown();
    gameHud.countDown.OnComplete = new Action(() =>
    {
      state.SetState(GameState.GameInProgress);
    });
    gameHud.ResetUI();
    if (currentCar != null)
    {
      currentCar.axisCarController.disableInput = true;
      currentCar.carRigidbody.isKinematic = true;
      currentCar.disableDamage = true;
    }

    if (currentAirplane != null)
    {
      currentAirplane._rigidbody.isKinematic = true;
    }
  }
  #endregion

  #region GameInProgress

  /// <summary>
  /// Undoes the startup freeze, then starts the music and the HUD timer.
  /// </summary>
  private void Begin_GameInProgress()
  {
    AudioManager.instance.PlayMusic(gameMusic, 1f);

    if (currentCar != null)
    {
      currentCar.carRigidbody.isKinematic = false;
      currentCar.disableDamage = false;
      currentCar.axisCarController.disableInput = false;
    }

    if (currentAirplane != null)
    {
      currentAirplane.disableInput = false;
      currentAirplane._rigidbody.isKinematic = false;
      currentAirplane.particleExplosion.SetActive(false);
    }

    gameHud.timerUI.StartTimer();
    gameHud.SetGearShiftArrow(currentMissions.startGearSiftArrow);
  }

  private void Update_GameInProgress()
  {
    // Re-applied every frame of play so the device screen does not dim.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }
  #endregion

  #region Rewind
  /// <summary>
  /// Stops the timer and runs the clock backwards at rewindSpeed; vehicles are made kinematic with
  /// input off so physics and player input do not act during the rewind.
  /// </summary>
  private void Begin_GameRewind()
  {
    AudioManager.instance.musicAudioSource.pitch = 1.5f;
    AudioManager.instance.PlayMusic(gameMusic, 1f);
    gameHud.timerUI.StopTimer();
    clock.localTimeScale = rewindSpeed;
    if (currentMissions.currentCar != null)
    {
      currentMissions.currentCar.axisCarController.disableInput = true;
      currentMissions.currentCar.carRigidbody.isKinematic = true;
      currentMissions.currentCar.disableDamage = true;

      currentMissions.currentTruck.axisCarController.disableInput = true;
      currentMissions.currentTruck.carRigidbody.isKinematic = true;
      currentMissions.currentTruck.disableDamage = true;
    }

    if (currentAirplane != null)
    {
      currentAirplane.ResetAirPlane();
      currentAirplane.disableInput = true;
      currentAirplane._rigidbody.isKinematic = true;
      currentAirplane.AirplaneDestroyed = false;
    }

    rewindCounter = rewindtime;
    camFx.enabled = true;
  }

  private void Update_GameRewind()
  {
    rewindCounter -= Time.deltaTime;

    // Leaves after rewindtime seconds, or once the timer is within one second of missionTime; for
    // example, a missionTime of 120 ends the rewind when the timer reaches 119.
    if (gameHud.timerUI.time >= currentMissions.missionTime - 1f
      || rewindCounter < 0f)
    {
      state.SetState(GameState.GameStartUp);
    }
  }

  /// <summary>
  /// Restores music pitch, the filter and normal clock speed, then puts each vehicle back under
  /// player control with zero velocity and inputGear 3.
  /// </summary>
  private void End_GameRewind()
  {
    AudioManager.instance.musicAudioSource.pitch = 1f;
    camFx.enabled = false;
    clock.localTimeScale = 1f;
    if (currentMissions.currentCar != null)
    {
      currentMissions.currentCar.axisCarController.inputGear = 3;
      currentMissions.currentCar.axisCarController.disableInput = false;
      currentMissions.currentCar.carRigidbody.isKinematic = false;
      currentMissions.currentCar.carRigidbody.velocity = Vector3.zero;
      currentMissions.currentCar.disableDamage = false;
      currentMissions.currentCar.ResetCar();
      currentMissions.currentCar.soundController.MuteAudio(false);

      currentMissions.currentTruck.axisCarController.inputGear = 3;
      currentMissions.currentTruck.axisCarController.disableInput = false;
      currentMissions.currentTruck.carRigidbody.isKinematic = false;
      currentMissions.currentTruck.carRigidbody.velocity = Vector3.zero;
      currentMissions.currentTruck.disableDamage = false;
      currentMissions.currentTruck.ResetCar();
      currentMissions.currentTruck.soundController.MuteAudio(false);
    }

    if (currentAirplane != null)
    {
      currentAirplane._rigidbody.isKinematic = true;
    }

    if (instance != null)
    {
      instance.currentCar.SwitchCamera(CarPlayer.CamPos.Back);
    }
  }
  #endregion

  #region GameOver
  /// <summary>
  /// Damage is disabled first so the car cannot lose more health once the game is over.
  /// </summary>
  private void Begin_GameOver()
  {
    currentCar.disableDamage = true;
    gameHud.timerUI.StopTimer();
    if (currentMissions.currentCar != null)
    {
      currentCar.axisCarController.disableInput = true;
      currentCar.carRigidbody.isKinematic = true;
      currentCar.ResetCar();
      currentCar.axisCarController.disableInput = false;
    }
    AudioManager.instance.StopMusic();
  }
  #endregion

  #region Methods
  /// <summary>
  /// Opens the failure menu with a reason text, resets and mutes the car, freezes Chronos time at
  /// scale 0 and enters GameOver.
  /// </summary>
  public void GameOver(GameOverType type)
  {
    var gameOverMenu = MenuManager.instance.OpenMenu(GameOverMenuName);
    MissionFailedMenu menu = gameOverMenu.menu.GetComponent<MissionFailedMenu>();
    switch (type)
    {
      case GameOverType.OutOfTime:
        menu.missionFailText.text = "Out Of Time!";
        break;
      case GameOverType.TooMuchDamage:
        menu.missionFailText.text = "Too Much Damage!";
        break;
      default:
        break;
    }

    if (currentCar != null)
    {
      currentCar.ResetCar();
      currentCar.GetComponent<SoundController>().MuteAudio(true);
    }

    clock.localTimeScale = 0f;
    AudioManager.instance.StopMusic();
    state.SetState(GameState.GameOver);
  }

  public void GameFinish()
  {
    if (currentCar != null)
      currentCar.ResetCar();

    // The timer counts down from missionTime, so elapsed time is missionTime minus the time left:
    // 120 with 45 left gives 75.
    float newRecord = currentMissions.missionTime - GameHud.instance.timerUI.time;
    LevelManager.instance.CompleteMission(newRecord, GameHud.instance.timerUI.time);

    MissionCompletedMenu menu = MenuManager.instance.OpenMenu(GameFinishMenuName).menu.GetComponent<MissionCompletedMenu>();
    menu.currentTime.text = TimerUI.FormatedTimeString(newRecord);
    menu.yourBestTime.text = TimerUI.FormatedTimeString(LevelManager.instance.GetMissionRecord());

    // Stars scale with the time left against recordTime: 45 left against a recordTime of 60 gives
    // 2.25, which rounds to 2.
    var stars = (Mathf.RoundToInt(GameHud.instance.timerUI.time / currentMissions.recordTime * 3));
    menu.SetStars(stars);

    GameData.instance.AddMoney(currentMissions.reward);

    AudioManager.instance.PlayOneShot(missionfinishSounds, 1, AudioManager.AudioType.FX);
    AudioManager.instance.StopMusic();

    state.SetState(GameState.GameOver);

    // Finishes are counted in PlayerPrefs; on every second one, the rating prompt is shown,
    // gameGotRated is saved and the count returns to 0.
    var count = PlayerPrefs.GetInt("rateMe", 0);

    count += 1;
    if (count == 2)
    {
      GameData.instance.gameGotRated = true;
      GameData.instance.Save();
      count = 0;

      RatemeHandler.instance.SecureShowNow();
    }

    PlayerPrefs.SetInt("rateMe", count);
  }

  public void RewardVideo()
  {
    // Grants an extra half reward, truncated by the int cast, so a reward of 25 adds 12.
    GameData.instance.AddMoney((int)(currentMissions.reward * 0.5f));
    MissionCompletedMenu menu = MenuManager.instance.menus[GameFinishMenuName].menu.GetComponent<MissionCompletedMenu>();
    // Shows the boosted amount, 1.5 times the reward, after granting the extra half.
    menu.reward.text = UtilityFunctions.ConvertToMoney((int)(currentMissions.reward * 1.5f));
  }


  public void WaterCollision(CarPlayer c)
  {
    print("Agua daño");
    // Water deals 100 damage, which ends the game whenever maxHealth is 100 or less.
    SetDamage(100, c);
  }

  public void SetDamage(float value, CarPlayer car)
  {
    // Only the current car's damage counts; hits on any other CarPlayer are ignored.
    if (car != currentCar)
    {
      return;
    }

    car.doVibrate = GameData.instance.vibration;
    // Health is clamped to 0..maxHealth: 30 health taking 50 damage becomes 0 and triggers
    // TooMuchDamage.
    health = Mathf.Clamp(health - value, 0f, maxHealth);
    Debug.LogError("Health: " + health + "  seem to get damage! ");
    if (health == 0f)
    {
      GameOver(GameOverType.TooMuchDamage);
      AudioManager.instance.PlayOneShot(car.gameOverHitSound, 1, AudioManager.AudioType.FX);
    }

    if (car.GotDamage != null)
    {
      car.GotDamage(value);
    }
  }

  #endregion
}
