using UnityEngine;
using DG.Tweening;

/// <summary>
/// Asset holding menu and in-game music; a clip left unassigned stays null.
/// </summary>
[CreateAssetMenu(fileName = "MusicList", menuName = "SoundSO/MusicList")]
public class MusicSO : ScriptableObject
{
    [Header("Menus")]
    public AudioClip Menu ; // Menu audio
    [Header("In Game")]
    public AudioClip ReflexionPhase; // Ingame background music
    public AudioClip ResolutionPhase; // Ingame animations music
    public AudioClip EndGame; // Ending screen music
}
