using System.Collections;
using UnityEngine;

/// <summary>
/// Plays Anna's voice lines on the voice source and the game's effects on the effects source.
/// Callers ask for the hit sounds on every contact step, so each Hit* plays once until ResetHits.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip anna_hi, anna_move, anna_portal, anna_scancharges, anna_sensemoving, anna_darkzones,
        anna_beleive, anna_supportive, anna_movingspheres, anna_balance, anna_portaldisabled, anna_music,
        anna_sing, anna_haha, anna_recharge, anna_purple, anna_blue, anna_nodata, anna_engeneers, anna_great,
        anna_time, anna_chill, anna_tested, anna_final;

    [SerializeField] private AudioSource voice;
    [SerializeField] private AudioSource effects;
    [SerializeField] private AudioClip click, hitEnemy, hitBlinder, hitOpener, openGates, levelEnd, shrink;

    private bool enemyHit, blinderHit, openerHit;

    public IEnumerator PlayTutorial(AudioClip clip)
    {
        voice.clip = clip;
        voice.Play();
        yield return new WaitForSeconds(clip.length);
    }

    /// <summary>
    /// The greeting of the first level, played like any other voice line.
    /// </summary>
    public IEnumerator HiAnna(AudioClip clip)
    {
        return PlayTutorial(clip);
    }

    public void ClickSound()
    {
        PlayEffect(click);
    }

    public void HitEnemy()
    {
        PlayOnce(ref enemyHit, hitEnemy);
    }

    public void HitBlinder()
    {
        PlayOnce(ref blinderHit, hitBlinder);
    }

    public void HitOpener()
    {
        PlayOnce(ref openerHit, hitOpener);
    }

    public void ResetHits()
    {
        enemyHit = false;
        blinderHit = false;
        openerHit = false;
    }

    public void OpenGates()
    {
        PlayEffect(openGates);
    }

    public void LevelEnd()
    {
        PlayEffect(levelEnd);
    }

    public void ShrinkSound()
    {
        PlayEffect(shrink);
    }

    private void PlayOnce(ref bool played, AudioClip clip)
    {
        if (!played)
            PlayEffect(clip);
        played = true;
    }

    // A clip asked for again while it still plays is not restarted.
    private void PlayEffect(AudioClip clip)
    {
        if (effects.clip == clip && effects.isPlaying)
            return;
        effects.clip = clip;
        effects.Play();
    }
}
