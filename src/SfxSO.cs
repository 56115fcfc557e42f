using UnityEngine;


/// <summary>
/// Asset holding UI and gameplay sound effects, created from the SoundSO/SfxList menu. The headers
/// only group fields in the Inspector. A clip left unassigned stays null, so every clip a scene
/// plays must be set on the asset.
/// </summary>
[CreateAssetMenu(fileName = "SfxList", menuName = "SoundSO/SfxList")]
public class SfxSO : ScriptableObject
{
    [Header("UI")]
    public AudioClip ClicButton; // UI
    public AudioClip SwipeMenu; //  UI
    public AudioClip UpgradeStand; // UI
    public AudioClip BuyShop; //    UI
    public AudioClip CancelButton; // UI
    public AudioClip ShopSelect; // UI
    public AudioClip JingleUpgrade; // UI
    public AudioClip LevelUpCollection; // UI
    public AudioClip MissionCompleted; // UI
    public AudioClip RerollMission; // UI
    public AudioClip AddMission; // UI
    public AudioClip WhooshUISlide; // UI

    [Header("GamePlay")]
    public AudioClip TakeCard; // GAMEPLAY
    public AudioClip PutCard; // GAMEPLAY
    public AudioClip TakeDamage; // GAMEPLAY
    public AudioClip InflictDamage; // GAMEPLAY
    public AudioClip SplashCoins; // GAMEPLAY
    public AudioClip EarnCoins; // GAMEPLAY
    public AudioClip ShuffleCards; // GAMEPLAY
    public AudioClip JingleWin; // GAMEPLAY
    public AudioClip JingleLose; // GAMEPLAY
    public AudioClip RerollCard;  // GAMEPLAY
    public AudioClip RerollStand; // GAMEPLAY
    public AudioClip ClashSword; // GAMEPLAY
    public AudioClip ClashSwordShield; // GAMEPLAY
    public AudioClip ChargingUp; // GAMEPLAY
    public AudioClip ChargingUp2; // GAMEPLAY
    public AudioClip Spin; // GAMEPLAY
    public AudioClip Cheers; // GAMEPLAY
    public AudioClip Boos; // GAMEPLAY
    public AudioClip CoinDrop; // GAMEPLAY
    public AudioClip DashCard; // GAMEPLAY 
    public AudioClip Boomerang; // GAMEPLAY
    public AudioClip EarthQuake; // GAMEPLAY
    public AudioClip Electricity; // GAMEPLAY
    public AudioClip Eject; // GAMEPLAY
    public AudioClip RerollEnd; // GAMEPLAY
    public AudioClip Miss; // GAMEPLAY
}
