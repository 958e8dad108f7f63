/*
 * Lets the player drag the cup up or down by touch, then eases it to fully open or fully closed.
 * The open or closed state enables or disables the zoom, add and remove buttons. It also drives
 * GameSystem.freeze according to the game mode saved in PlayerPrefs. reset puts the cup back to
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cup : MonoBehaviour {
	/* init y of touch and the cup */
	private float dragInitPositionY;
	private float initCupY;

	private Vector3 targetCupPosition;

	public float cupTop, cupBottom; // pointer from editor
	private float t;
	private bool touchEventBegan;

    public bool openedOnce;
    public bool closedOnce;
	public bool closed;

	public Button zoomButton;
    public Button addButton;
    public Button removeButton;

	private GameSystem gs;
	private string selectedMode;

    // cup position
    private Vector3 cupPosition = Vector3.zero;

	// Use this for initialization
	void Start () {
		selectedMode = PlayerPrefs.GetString ("selectedMode");
		targetCupPosition = transform.position;
		t = 1;
		gs = GameObject.FindGameObjectWithTag ("system").GetComponent<GameSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
        
        cupPosition = transform.position;

		foreach(Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began) {

				Ray ray = Camera.main.ScreenPointToRay (touch.position);
				RaycastHit hit = new RaycastHit ();
				if(
                    Physics.Raycast (ray, out hit, 1000) &&
				   hit.collider.name.Length > 7 && // in case of index out of boundary error in string
				   hit.collider.name.Substring(0,7) == "Cup Top"
				) {
					touchEventBegan = true;
                    // A t above 1 turns off the easing near the end of Update, so only the finger
                    // moves the cup during the drag.
                    t = 999;
				}
				dragInitPositionY = touch.position.y;
				initCupY = cupPosition.y;
			} else if (touch.phase == TouchPhase.Moved && touchEventBegan == true) {

                float dy = touch.position.y - dragInitPositionY;
                cupPosition = transform.position;
                // Finger travel is scaled to the cup range and clamped between cupBottom and
                // cupTop. For example, Screen.height 1000, cupTop 10, cupBottom 0 and dy 200 give
                // 200/1000*10*2.5 = 5 above the starting height.
                cupPosition.y = Mathf.Max(cupBottom, Mathf.Min(cupTop, initCupY + dy / Screen.height * (cupTop - cupBottom)*2.5f));

                transform.position = cupPosition;

				// A lift only counts as a reveal after the cup has been closed at least once.
				if (closedOnce && dy > 50)
				{
					openedOnce = true;
				}
			} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if (touchEventBegan == true) {
					touchEventBegan = false;

					float dy = touch.position.y - dragInitPositionY;
					// A release more than a tenth of the screen height up opens the cup, and one
					// that far down closes it. A smaller move keeps the previous target.
					if (dy > Screen.height / 10f) {
						targetCupPosition.y = cupTop;
						closed = false;

						if (closedOnce)
						{
							openedOnce = true;
						}
					} else if (dy < -Screen.height / 10f) {
						targetCupPosition.y = cupBottom;
                        closedOnce = true;
						closed = true;
					} else {
                        cupPosition.y = initCupY;
					}

					// Setting t to zero restarts the easing. Because t keeps growing, the lerp
					// factor reaches 1 within about a second.
					t = 0;
				}
			}
		}

		if (t <= 1) {
			t += Time.deltaTime;
			transform.position = Vector3.Lerp (transform.position, targetCupPosition, t);
		}

		if (closed) 
		{
			zoomButton.enabled = false;
            addButton.enabled = false;
            removeButton.enabled = false;
		}
		else
		{
			zoomButton.enabled = true;
            addButton.enabled = true;
            removeButton.enabled = true;
		}

		// In "Liar" mode freeze is called once the cup has been reopened after a close, and only
		// while gs.freezed is clear.
		if (!gs.freezed &&
            selectedMode == "Liar" && 
			openedOnce) 
		{
			
			// LIER our CUSTOM mode 
			// Once you Reveal cup at all. Points are Frozen

			gs.freeze ();
		}
        else if (selectedMode == "Lucky" && openedOnce)
        {
            
			// In "Lucky" mode freeze is called whenever gs.freezed does not match the cup state:
			// closed while set, or open while clear.
			if ((closed && gs.freezed)||(!closed && !gs.freezed))
			{
				gs.freeze ();
			}
        }
        else if (selectedMode == "BigSmall")
        {
            
            // In "BigSmall" mode the open case also needs a previous close, so freeze is not
            // called before the first close.
            if ((closed && gs.freezed)||(!closed && !gs.freezed && closedOnce))
            {
                gs.freeze();
            }
        }
			
	}

    public void reset()
    {
		openedOnce = false;
		closed = false;
        closedOnce = false;
		// Targeting cupTop with t at zero eases the cup open again.
		targetCupPosition.y = cupTop;
		t = 0;
    }
}
