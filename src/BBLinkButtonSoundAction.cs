/*
 * Plays a click sound matching the link type when a story link is touched. It reads the
 * BBStoryLinkAction on the same object and picks a clip: combat, roll, skill, trade, or the plain
 * link sound. It sends that clip by name to the SoundFX object.
 */
using UnityEngine;

public class BBLinkButtonSoundAction : MonoBehaviour
{
    public AudioClip linkSound;
    public AudioClip combatSound;
    public AudioClip skillSound;
    public AudioClip rollSound;
    public AudioClip tradeSound;

    // --------------------------------------------------------------------------------
    private void doTouchUp()
    {
        BBStoryLinkAction linkAction = (BBStoryLinkAction) this.gameObject.GetComponent(typeof(BBStoryLinkAction));
        
        // Without a story link on this object, no sound is played.
        if(linkAction == null)
        {
            return;
        }
        
        if(linkAction.storyLink.type == BBLinkType.COMBAT)
        {
            playSound(combatSound);
        }
        else if(linkAction.storyLink.type == BBLinkType.ROLL)
        {
            playSound(rollSound);
        }
        else if(linkAction.storyLink.type == BBLinkType.SKILL)
        {
            playSound(skillSound);
        }
        else if(linkAction.storyLink.type == BBLinkType.STAT)
        {
            // STAT links share the roll sound. Any type not listed uses linkSound.
            playSound(rollSound);
        }
        else if(linkAction.storyLink.type == BBLinkType.TRADE)
        {
            playSound(tradeSound);
        }
        else
        {
            playSound(linkSound);
        }
    }
    
    public void playSound(AudioClip clip)
    {
        GameObject soundGo = GameObject.Find("SoundFX");
        
        // If no SoundFX object exists, the press stays silent.
        if(soundGo != null)
        {
            soundGo.SendMessage("playClip", clip, SendMessageOptions.DontRequireReceiver);
        }
    }
}
