/*
 * Switches a character's visible animation between state objects found by name and plays the
 * character skill sequences. The first ChangeAnimation call indexes the list by object name,
 * deactivates all entries and shows "normal_idle"; later changes disable the current state object
 * and enable the one for the new key. Skill methods start an animation and set a step counter that
 * Update advances by polling isPlaying, calling onFinishAnimSkillCallback when the last animation
 * stops. Noon's skill chains four stages, while heartrocker's and nak's each wait on a single
 * animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterAnimationControl : MonoBehaviour
{
    public delegate void SuccessCallback();
    /// <summary>
    /// Each skill method replaces it, and Update calls it once when that skill's sequence ends.
    /// </summary>
    public SuccessCallback onFinishAnimSkillCallback;

    public PlayerType playerType;
    public Vector3 centerColliderPos;
    public Vector3 sizeColliderPos;
    public GameObject firePos;
    public UISpriteAnimation fireFxAnim;
    public UISprite normalSprite;
    public NoonSkillFx noonSkill;
    public HeartRockerSkill heartRockerSkill;
    public HeartRockerSkill nakSkill;
    public List<CharacterAnimInfoScript> animationList;
    /// <summary>
    /// Keys are GameObject names, so every entry needs a unique name, because Dictionary.Add throws
    /// on a duplicate.
    /// </summary>
    private Dictionary<string, CharacterAnimInfoScript> idToAnimationDic = new Dictionary<string,CharacterAnimInfoScript>();
    CharacterAnimInfoScript currentChar;
    CharacterAnimState currentState;
    /// <summary>
    /// While true, ChangeAnimation ignores requests; ResetEmotion clears it.
    /// </summary>
    private bool isEmotion;
    public GameObject smokeShipObj;

    /// <summary>
    /// Each counter is -1 when no skill plays, and 1 or more for the stage being waited on.
    /// </summary>
    private int noonSkillStep = -1;
    private int heartRockerStep = -1;
    private int nakStep = -1;

    private void Start()
    {
        
    }

    private void Update()
    {
        // Only one sequence advances per frame, and noon is checked first.
        if(noonSkillStep > 0)
        {
            // Each stage waits for its animation to stop, then hides it and starts the next: fx1,
            // fx2, transformAnim with fx3, then skill.
            if(noonSkillStep == 1)
            {
                if (!noonSkill.fx1.isPlaying)
                {
                    Debug.Log("noonSkillStep: " + noonSkillStep);
                    noonSkillStep++;
                    noonSkill.fx1.gameObject.SetActive(false);
                    noonSkill.fx2.gameObject.SetActive(true);
                    noonSkill.fx2.ResetToBeginning();
                }
            }
            else if(noonSkillStep == 2)
            {
                if (!noonSkill.fx2.isPlaying)
                {
                    Debug.Log("noonSkillStep: " + noonSkillStep);
                    noonSkillStep++;
                    noonSkill.fx2.gameObject.SetActive(false);
                    // The normal character stays hidden from the transform on; the skill's
                    // callback or BackToIdle has to bring it back.
                    currentChar.Disabled();
                    noonSkill.transformAnim.gameObject.SetActive(true);
                    noonSkill.transformAnim.ResetToBeginning();
                    noonSkill.fx3.gameObject.SetActive(true);
                    noonSkill.fx3.ResetToBeginning();
                }
            }
            else if(noonSkillStep == 3)
            {
                if (!noonSkill.fx3.isPlaying)
                {
                    Debug.Log("noonSkillStep: " + noonSkillStep);
                    noonSkillStep++;
                    noonSkill.fx3.gameObject.SetActive(false);
                    noonSkill.transformAnim.gameObject.SetActive(false);
                    noonSkill.skill.gameObject.SetActive(true);
                    noonSkill.skill.ResetToBeginning();
                }
            }
            else if(noonSkillStep == 4)
            {
                if(!noonSkill.skill.isPlaying)
                {
                    Debug.Log("noonSkillStep: " + noonSkillStep);
                    noonSkillStep++;
                    noonSkill.skill.gameObject.SetActive(false);
                    if (onFinishAnimSkillCallback != null)
                        onFinishAnimSkillCallback();
                    noonSkillStep = -1;
                }
            }
        }
        else if(heartRockerStep > 0)
        {
            if(heartRockerStep == 1)
            {
                if(!heartRockerSkill.skill.isPlaying)
                {
                    if (onFinishAnimSkillCallback != null)
                        onFinishAnimSkillCallback();
                    heartRockerStep = -1;
                }
            }
        }
        else if (nakStep > 0)
        {
            if (nakStep == 1)
            {
                if (!nakSkill.skill.isPlaying)
                {
                    if (onFinishAnimSkillCallback != null)
                        onFinishAnimSkillCallback();
                    nakStep = -1;
                }
            }
        }
    }

    private void SetAnimationDic()
    {
        // Built once; later calls return at once.
        if (idToAnimationDic.Count > 0)
            return;
        foreach(CharacterAnimInfoScript animInfo in animationList)
        {
            idToAnimationDic.Add(animInfo.name, animInfo);
            animInfo.gameObject.SetActive(false);
        }
        // The list must hold an object named "normal_idle", or this lookup throws.
        currentChar = idToAnimationDic["normal_" + CharacterAnimState.idle];
        currentState = CharacterAnimState.idle;
        currentChar.Enabled();
    }

    public void BackToIdle()
    {
        if(playerType == PlayerType.heartrocker)
        {
            heartRockerSkill.skill.gameObject.SetActive(false);
        }
        else if(playerType == PlayerType.nak)
        {
            nakSkill.skill.gameObject.SetActive(false);
        }
        // ChangeAnimation returns early when the state is already idle, so this call is what shows
        // the character again after a skill.
        currentChar.Enabled();
        ChangeAnimation(CharacterAnimState.idle);
    }

    public void ChangeAnimation(CharacterAnimState animState)
    {
        // Shock requests are dropped here, before any other check.
        if (animState == CharacterAnimState.shock)
            return;
        // No changes while nak's skill object is active.
        if (playerType == PlayerType.nak && nakSkill.skill.gameObject.activeSelf)
            return;
        SetAnimationDic();
        if (animState == currentState)
            return;
        if (isEmotion && animState != CharacterAnimState.shock)
            return;
        string key = "normal";
        // For characters other than pajoy, up and down both become idle; pajoy keeps them, so up
        // gives "normal_up".
        if (playerType != PlayerType.pajoy)
        {
            if (animState == CharacterAnimState.up || animState == CharacterAnimState.down)
                animState = CharacterAnimState.idle;
            key = "normal" + "_" + animState;
        }
        else
        {
            key += "_" + animState;
        }
        if(currentChar != null)
        {
            // Every key reached here must be in the dictionary, because the indexer throws on a
            // missing key before the ContainsKey check below.
            if(idToAnimationDic[key] != currentChar)
                currentChar.Disabled();
        }
        if(idToAnimationDic.ContainsKey(key) && currentChar != idToAnimationDic[key])
        {
            currentChar = idToAnimationDic[key];
            currentChar.Enabled();
        }
        currentState = animState;
        if (animState == CharacterAnimState.shock)
        {
            isEmotion = true;
            if (IsInvoking("ResetEmotion"))
                CancelInvoke("ResetEmotion");
            Invoke("ResetEmotion", 2f);
        }
    }

    public void ChangeNoonSkill(SuccessCallback callback)
    {
        // The character is switched to idle first, then fx1 plays and Update takes over from step
        // 1.
        onFinishAnimSkillCallback = callback;
        ChangeAnimation(CharacterAnimState.idle);
        noonSkill.fx1.gameObject.SetActive(true);
        noonSkill.fx1.ResetToBeginning();
        noonSkillStep = 1;
    }

    public void ChangeHeartRockerSkill(SuccessCallback callback)
    {
        onFinishAnimSkillCallback = callback;
        // The current state object is hidden while the skill plays; BackToIdle shows it again.
        currentChar.Disabled();
        heartRockerStep = 1;
        heartRockerSkill.skill.gameObject.SetActive(true);
        heartRockerSkill.skill.ResetToBeginning();
    }

    public void ChangeNakSkill(SuccessCallback callback)
    {
        onFinishAnimSkillCallback = callback;
        currentChar.Disabled();
        nakStep = 1;
        nakSkill.skill.gameObject.SetActive(true);
        nakSkill.skill.ResetToBeginning();
    }

    /// <summary>
    /// Clears the emotion lock and returns to idle.
    /// </summary>
    private void ResetEmotion()
    {
        isEmotion = false;
        ChangeAnimation(CharacterAnimState.idle);
    }
}

/// <summary>
/// Groups the five animations of noon's skill so they can be set in the inspector.
/// </summary>
[System.Serializable]
public class NoonSkillFx
{
    public UISpriteAnimation skill;
    public UISpriteAnimation transformAnim;
    public UISpriteAnimation fx1;
    public UISpriteAnimation fx2;
    public UISpriteAnimation fx3;
}

/// <summary>
/// Holds a single skill animation; both heartrocker and nak use this type.
/// </summary>
[System.Serializable]
public class HeartRockerSkill
{
    public UISpriteAnimation skill;
}
