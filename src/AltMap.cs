/*
 * Places two cursor objects on circles and draws guide lines through them. Each cursor's angle
 * comes from one axis of a wrapped 2D position, and its radius from a 0..1 progress value. In live
 * mode Update reads the negated world show position, the zoom slider and the public prog1/prog2
 * fields. In model mode it reads the model* fields, which the inspector or ApplyNewModel can set.
 * GoUpdate then draws, for each cursor, an inner line that stops short of it and an outer line
 * that starts past it, and tints secondCircle from the zoom value.
 */
using UnityEngine;

public class AltMap : MonoBehaviour
{
    public GameObject cursX, cursY;
    public LineRenderer otherX, otherY;

    public float prog1, prog2;

    public CustomSlider sliderZoom;

    public GameObject theBackground;

    public float distLines = 2.0f;
    public float distCircles = 10.0f;

    public GameObject secondCircle;

    public bool isModel;
    public PanelOpacity myPanelOpacity;

    [Range(0, 1)]
    public float modelPosX;
    [Range(0, 1)]
    public float modelPosY;
    [Range(0, 1)]
    public float modelZoom;
    [Range(0, 1)]
    public float modelProg1;
    [Range(0, 1)]
    public float modelProg2;

    public TreasureA treasureModel;

    void Start()
    {
        // A model instance starts with every child renderer off until ShowModel(true) is called.
        if (isModel)
        {
            ShowModel(false);
        }
    }

    void Update()
    {
        if (!isModel)
        {
            // Negating the world position turns the cursors the opposite way to it; wrapping by 1
            // means one whole unit of position is one full turn.
            GoUpdate(MyHelper.Modulo(-World.Instance.showPositionInWorld, 1f), sliderZoom.progress, prog1, prog2);
        }
        else
        {
            GoUpdate(MyHelper.Modulo(new Vector2(modelPosX, modelPosY), 1f), modelZoom , modelProg1 , modelProg2);
        }
    }

    /// <summary>
    /// A renderer shows only when show is true and the panel opacity is above zero, so a
    /// transparent panel keeps the model hidden even after ShowModel(true).
    /// </summary>
    public void ShowModel(bool show)
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = show && myPanelOpacity.opacityPanel > 0;
        }
    }

    /// <summary>
    /// Needs at least five entries, in the order x, y, zoom, prog1, prog2; fewer throws. Always
    /// returns true, and the next Update draws the new values.
    /// </summary>
    public bool ApplyNewModel(float[] values)
    {
        modelPosX = values[0];
        modelPosY = values[1];
        modelZoom = values[2];
        modelProg1 = values[3];
        modelProg2 = values[4];

        return true;
    }

    void GoUpdate(Vector2 posWorld, float zoomProgress, float _prog1, float _prog2)
    {
        // The progress values are mapped from 0..1 onto 0.15..0.375 and 0.11..0.415, then scaled
        // by 100. At the ends the X cursor's radius is therefore 15 or 37.5 local units, and the Y
        // cursor's is 11 or 41.5.
        float myRad1 = MyHelper.Map(_prog1, 0, 1, 0.15f, 0.375f) * 100;
        float myRad2 = MyHelper.Map(_prog2, 0, 1, 0.11f, 0.415f) * 100;
        
        //position
        Vector3 newPos = Vector3.right * Mathf.Cos(posWorld.x * Mathf.PI * 2) * myRad1 +
                                  Vector3.up * Mathf.Sin(posWorld.x * Mathf.PI * 2) * myRad1;
        // Angle is the axis value times two pi, so y = 0.25 puts the Y cursor straight up at
        // radius myRad2 and 0.5 puts it on the left.
        Vector3 newPos2 = Vector3.right * Mathf.Cos(posWorld.y * Mathf.PI * 2) * myRad2 +
                                  Vector3.up * Mathf.Sin(posWorld.y * Mathf.PI * 2) * myRad2 - Vector3.forward * 0.2f;

        // Both cursors are set to the same depth, distCircles away from the background, whatever z
        // the circle math produced.
        newPos.z = theBackground.transform.localPosition.z + distCircles;
        newPos2.z = theBackground.transform.localPosition.z + distCircles;

        cursX.transform.localPosition = newPos;
        cursY.transform.localPosition = newPos2;

        float priord = isModel ? 8.0f : 4.5f;
        priord = theBackground.transform.TransformPoint(theBackground.transform.localPosition).z;
        Vector3 orig1 = transform.TransformPoint(Vector3.zero);
        float zDist1 = transform.TransformPoint(Vector3.forward * priord).z;
        // Every line endpoint below is forced to this world z, distLines away from the background,
        // so all four lines lie at one depth.
        zDist1 = theBackground.transform.position.z + distLines;
        orig1.z = zDist1;


        //--
        Vector3 dirX = Vector3.Normalize(MyHelper.VectorWith0(new Vector3(cursX.transform.position.x, cursX.transform.position.y, transform.position.z), 2)
            - MyHelper.VectorWith0(transform.position, 2));
        // Both ends share this transform's z before VectorWith0 is applied, so the direction is
        // taken in the XY plane, from the centre to the cursor.
        Vector3 dirY = Vector3.Normalize(MyHelper.VectorWith0(new Vector3(cursY.transform.position.x, cursY.transform.position.y, transform.position.z), 2) 
            - MyHelper.VectorWith0(transform.position, 2));

        //X
        const float baseSizeXBelow = 9.5f;
        const float baseSizeXOver = 9.5f;
        // The gap sizes leave room around each cursor. A cursor 15 units from the centre gets an
        // inner line ending at 5.5 and an outer line from 24.5 to 50. The Y cursor uses a smaller
        // gap of 4.5.
        float distNodeForXBelow = Vector3.Distance(Vector3.zero, MyHelper.VectorWith0(cursX.transform.localPosition, 2)) - baseSizeXBelow;
        float distNodeForXOver = Vector3.Distance(Vector3.zero, MyHelper.VectorWith0(cursX.transform.localPosition, 2)) + baseSizeXOver;
        float distForOrientedLineX = 50;
        //Y
        const float baseSizeYBelow = 4.5f;
        const float baseSizeYOver = 4.5f;
        float distNodeForYBelow = Vector3.Distance(Vector3.zero, MyHelper.VectorWith0(cursY.transform.localPosition, 2)) - baseSizeYBelow;
        float distNodeForYOver = Vector3.Distance(Vector3.zero, MyHelper.VectorWith0(cursY.transform.localPosition, 2)) + baseSizeYOver;
        float distForOrientedLineY = 50;
        
        //X
        Vector3 adaptedDirX = dirX * distNodeForXBelow;
        // z is cleared before TransformPoint so the local offset stays in the plane; the world z
        // is then replaced with zDist1.
        adaptedDirX.z = 0;
        adaptedDirX = transform.TransformPoint(adaptedDirX);
        adaptedDirX.z = zDist1;

        Vector3 adaptedDirXOver = dirX * distNodeForXOver;
        adaptedDirXOver.z = 0;
        adaptedDirXOver = transform.TransformPoint(adaptedDirXOver);
        adaptedDirXOver.z = zDist1;

        Vector3 exDirXOver = dirX * distForOrientedLineX;
        exDirXOver.z = 0;
        exDirXOver = transform.TransformPoint(exDirXOver);
        exDirXOver.z = zDist1;

        // cursX and cursY must each carry a LineRenderer. Its first point is the shared origin
        // orig1.
        cursX.GetComponent<LineRenderer>().SetPosition(0, orig1);
        cursX.GetComponent<LineRenderer>().SetPosition(1, adaptedDirX);
        otherX.SetPosition(0, adaptedDirXOver);
        otherX.SetPosition(1, exDirXOver);

        //---------------

        //Y
        Vector3 adaptedDirY = dirY * distNodeForYBelow;
        adaptedDirY.z = 0;
        adaptedDirY = transform.TransformPoint(adaptedDirY);
        adaptedDirY.z = zDist1;

        Vector3 adaptedDirYOver = dirY * distNodeForYOver;
        adaptedDirYOver.z = 0;
        adaptedDirYOver = transform.TransformPoint(adaptedDirYOver);
        adaptedDirYOver.z = zDist1;

        Vector3 exDirYOver = dirY * distForOrientedLineY;
        exDirYOver.z = 0;
        exDirYOver = transform.TransformPoint(exDirYOver);
        exDirYOver.z = zDist1;

        cursY.GetComponent<LineRenderer>().SetPosition(0, orig1);
        cursY.GetComponent<LineRenderer>().SetPosition(1, adaptedDirY);
        otherY.SetPosition(0, adaptedDirYOver);
        otherY.SetPosition(1, exDirYOver);

        // The secondCircle material needs a _MinOutline property. Zoom 0 gives 0.9 and zoom 1
        // gives 0.1, so the outline widens as zoom grows.
        secondCircle.GetComponent<Renderer>().material.SetFloat("_MinOutline", MyHelper.Map(zoomProgress, 0, 1, 0.9f, 0.1f));
    }
}
