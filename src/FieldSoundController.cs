/*
 * Plays field sound effects by type through inspector-assigned AudioSources, one per SoundType
 * handled in PlaySound. Types without a case play nothing. Every request goes through
 * PlatIfNotPlayed, so the user's sound option gates all of them.
 */
using UnityEngine;

public class FieldSoundController : MonoBehaviour {


    [SerializeField]
    private AudioSource ExplosionSource;

    [SerializeField]
    private AudioSource LightingCollectedSource;

    [SerializeField]
    private AudioSource ButterflyCollectedSource;

    [SerializeField]
    private AudioSource MetalSource;

    [SerializeField]
    private AudioSource SandSource;

    [SerializeField]
    private AudioSource BugSource;

    [SerializeField]
    private AudioSource CrateSource;

    [SerializeField]
    private AudioSource StoneSource;

    public void PlaySound(SoundType type)
    {
        switch (type)
        {
            case SoundType.Explosion:
                PlatIfNotPlayed(ExplosionSource);
                break;
            case SoundType.LightingCollected:
                PlatIfNotPlayed(LightingCollectedSource);
                break;
            case SoundType.ButterflyCollected:
                PlatIfNotPlayed(ButterflyCollectedSource);
                break;
            case SoundType.Metal:
                PlatIfNotPlayed(MetalSource);
                break;
            case SoundType.Sand:
                PlatIfNotPlayed(SandSource);
                break;
            case SoundType.Bug:
                PlatIfNotPlayed(BugSource);
                break;
            case SoundType.Crate:
                PlatIfNotPlayed(CrateSource);
            break;
            case SoundType.Stone:
                PlatIfNotPlayed(StoneSource);
                break;
        }
    }

    /// <summary>
    /// A source that is already playing is left alone rather than restarted. Many requests for the
    /// same sound in quick succession therefore give one playback, not overlapping ones.
    /// </summary>
    private void PlatIfNotPlayed(AudioSource source)
    {
        if (UserDataHolder.Options.Sound && !source.isPlaying)
        {
            source.Play();
        }
    }
}
