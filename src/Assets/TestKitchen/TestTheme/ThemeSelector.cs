/*
 * Initializes every theme, then gives the game board the clip and item transforms of the first
 * active theme. If the board's clip is still null, the default clip is used, and the clip is
 * played.
 */
using VelveNo.Curious.Ring;

public class ThemeSelector : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioClip _defaultAudioClip;
    public NumberRing _gameboard;
    public ThemeDefinition[] _themes;

	// Use this for initialization
	void Start () {
        foreach (ThemeDefinition theme in _themes)
        {
            theme.Init();
        }
        // Clearing the items first means the board holds null when no theme is active.
        _gameboard.ThemeItems = null;
        foreach (ThemeDefinition theme in _themes)
        {
            if (theme.IsActive)
            {
                _gameboard.transform.audio.clip = theme.ThemeAudioClip;
                _gameboard.ThemeItems = theme.ThemeItemTransforms;
                break;
            }
        }
        // This fallback also covers an active theme whose clip is null.
        if (_gameboard.transform.audio.clip == null)
        {
            _gameboard.transform.audio.clip = _defaultAudioClip;
        }
        _gameboard.transform.audio.Play();
	}
}
