/*
 * Lets the right mouse button drag an object and the scroll wheel resize it, keeping it inside the
 * camera view. ProcessRightClick starts a drag when the press ray hits holder and ends the drag on
 * release. While selected, Update moves the target limPos and the scale, and LimitPos then clamps
 * limPos to the screen and applies it every frame.
 */
using UnityEngine;

public class DragAndDroper : MonoBehaviour
{
    #region VARIABLES

    public GameObject holder;
    public Camera myCam;
    public LayerMask layerKnobs;

    public bool isSelected;

    private Vector2 decalDrag;

    /// <summary>
    /// Target position written to the transform each frame after clamping; Awake sets it so the
    /// object stays in place until it is dragged.
    /// </summary>
    public Vector3 limPos;

    private Vector2 previousMousePos;

    public Vector2 minMaxScal = new Vector2(0.6f, 3.0f);

    public float deltaMove;
    public float deltaSize;

    #endregion


    #region MONOBEHAVIOUR
    private void Awake()
    {
        limPos = transform.position;
    }

    void Update()
    {
        if (isSelected)
        {
            Move();
        }
        else
        {
            deltaMove = 0;
            deltaSize = 0;
        }

        LimitPos();
    }

    public void ProcessRightClick(bool activate)
    {

        // Drags are allowed unless the screen tool's display index is 2, except on the screen tool
        // itself while it is not totally invisible.
        if (OutilScreen.Instance.currentIndexDisplay != 2 || (gameObject == OutilScreen.Instance.gameObject && !(OutilScreen.Instance.IsTotallyInvisible())))
        {

            if (activate)
            {

                RaycastHit hit;

                if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000f, layerKnobs))
                {
                    if (hit.collider.gameObject == holder)
                    {
                        previousMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                        AudioManager.Instance.PlayCatchPanel();
                        World.Instance.stuffSelected = true;
                        isSelected = true;
                        // Offset from the mouse's world point to the object, so the object keeps
                        // its grip point instead of jumping to the cursor.
                        decalDrag = MyHelper.Vector3ToVector2(transform.position) - MyHelper.Vector3ToVector2(myCam.ScreenToWorldPoint(Input.mousePosition));
                    }
                }

            }
            else
            {
                if(isSelected)
                {
                    AudioManager.Instance.PlayDropPanel();
                }

                isSelected = false;
            }
        }
    }

    void Move()
    {
        Vector3 clickPos = myCam.ScreenToWorldPoint(Input.mousePosition);
        clickPos.z = transform.position.z;
        limPos = clickPos + new Vector3(decalDrag.x, decalDrag.y, 0);

        float currentScale = transform.localScale.x;
        // Each scroll unit changes the scale by 0.4, clamped to minMaxScal (0.6 to 3 by default).
        currentScale += Input.GetAxis("Mouse ScrollWheel") * 0.4f;

        currentScale = Mathf.Clamp(currentScale, minMaxScal.x, minMaxScal.y);

        transform.localScale = Vector3.one * currentScale;

        deltaSize = Input.GetAxis("Mouse ScrollWheel");
        // Mouse travel in pixels since the last frame, divided by 800: 400 pixels gives 0.5.
        deltaMove = Vector2.Distance(previousMousePos, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) / 800;
        previousMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    void LimitPos()
    {
        // The world points of screen corners (0,0) and (width,height) bound x and y; limPos.z is
        // left untouched.
        Vector3 screenLimDown = myCam.ScreenToWorldPoint(Vector3.zero);
        Vector3 screenLimUp = myCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        limPos.x = Mathf.Clamp(limPos.x, screenLimDown.x, screenLimUp.x);
        limPos.y = Mathf.Clamp(limPos.y, screenLimDown.y, screenLimUp.y);

        transform.position = limPos;

    }
    #endregion

}
