/*
 * A square lights up while the first touch, or the held left mouse button, points at it. It finds
 * what is pointed at by raycasting from renderingCam and comparing the hit object with its own
 * GameObject. Update repeats this every frame, setting isOn and switching the sprite between
 * opaque and fully transparent white. After lockSquare, Update returns early, so isOn keeps its
 * last value until reset clears the lock.
 */
using UnityEngine;

public class BBCloneSquare : MonoBehaviour
{
    private UISprite sprite;
    public Camera renderingCam;
    public bool isOn;
    private bool isLocked;
    Color onColor = Color.white;
    Color offColor = Color.white;
    RaycastHit hit = new RaycastHit();

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<UISprite>();
        // Only alpha differs between the two colours, so "off" hides the sprite rather than
        // tinting it.
        offColor.a = 0;
        onColor.a = 1;
        // Must follow the GetComponent call, because reset writes to sprite.
        reset();
    }

    public void reset()
    {
        isLocked = false;
        isOn = false;
        sprite.color = offColor;
    }

    // Update is called once per frame
    void Update()
    {
        if (isLocked)
        {
            return;
        }
        if (touchHit())
        {
            sprite.color = onColor;
            isOn = true;
        }
        else if (mouseHit())
        {
            sprite.color = onColor;
            isOn = true;
        }
        else
        {
            isOn = false;
            sprite.color = offColor;
        }              
    }

    public void lockSquare()
    {
        isLocked = true;
    }

    #region touch and mouse input

    bool touchHit()
    {
        if (Input.touchCount == 0)
        {
            return false;
        }
        // Only the first touch is tested; other fingers never light a square.
        Touch touch = Input.GetTouch(0);
        GameObject foundSquare = hitObjectFromScreenPosition(touch.position);
        if (foundSquare == gameObject)
        {
            return true;
        }
        return false;
    }

    bool mouseHit()
    {
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
        {
            return false;
        }
        GameObject foundSquare = hitObjectFromScreenPosition(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        if (foundSquare == gameObject)
        {
            return true;
        }
        return false;
    }


    GameObject hitObjectFromScreenPosition(Vector2 screenPosition)
    {
        // The shared hit field is overwritten on every call, and only the nearest collider along
        // the ray counts, so a square behind another collider never matches.
        if (Physics.Raycast(renderingCam.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    #endregion
}
