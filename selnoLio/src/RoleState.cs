/*
 * Swaps the sprite on the attached Image to match a ROLE_STATE, then resizes the Image to that
 * sprite's own pixel size.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;
using selnoLio;

[RequireComponent(typeof(Image))]
public class RoleState : MonoBehaviour
{
    private Image ImageSource;

    public Sprite Angry;
    public Sprite Ask;
    public Sprite Happy;
    public Sprite Normal;
    public Sprite Thking;

    static private Vector3 vSize = new Vector3(140,151);

    void Awake()
    {
        // RequireComponent guarantees that an Image exists, and caching it here in Awake makes it
        // ready before any SetSprite call.
        ImageSource = GetComponent<Image>();
    }
    public void SetSprite(ROLE_STATE state)
    {
        // A state with no matching case keeps the current sprite, but SetNativeSize below still
        // runs.
        switch (state)
        {
            case ROLE_STATE.NORMAL: ImageSource.sprite = Normal; break;
            case ROLE_STATE.ANGRY: ImageSource.sprite = Angry; break;
            case ROLE_STATE.ASK: ImageSource.sprite = Ask; break;
            case ROLE_STATE.HAPPY: ImageSource.sprite = Happy; break;
            case ROLE_STATE.THKING: ImageSource.sprite = Thking; break;
        }

        ImageSource.SetNativeSize();
    }

}
