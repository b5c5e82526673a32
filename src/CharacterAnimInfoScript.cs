/*
 * One animation state of a character: Enabled activates the object, makes the ship animation
 * visible and restarts it, while Disabled hides it with zero alpha and stops it but leaves the
 * object active. Both log an error when no ship animation is assigned.
 */
using UnityEngine;

public class CharacterAnimInfoScript : MonoBehaviour
{
    public UISpriteAnimation shipAnim;

    /// <summary>
    /// The animation restarts from its first frame each time the object is enabled.
    /// </summary>
    private void OnEnable()
    {
        if (shipAnim != null)
            shipAnim.ResetToBeginning();
    }

    public void Disabled()
    {
        if (shipAnim != null)
        {
            shipAnim.Sprite.alpha = 0;
            shipAnim.enabled = false;
        }
        else
        {
            Debug.LogError("No Ship Anim: " + name);
        }
    }

    public void Enabled()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        if (shipAnim != null)
        {
            shipAnim.Sprite.alpha = 1;
            shipAnim.enabled = true;
            shipAnim.ResetToBeginning();
        }
        else
        {
            Debug.LogError("No Ship Anim: " + name);
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

}
