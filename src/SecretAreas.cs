/*
 * Hides sixteen target points in a four-value space. Each frame it reads three terrain blend
 * values and a wave phase from two materials, scores how close that combination is to each secret
 * area, and turns full matches into treasure visibility, a direction arrow and shader inputs.
 * Static fields carry the current combination and arrow state from the outer Update into every
 * nested SecretArea.Update, so they must be refreshed before the area loop runs.
 * UpdateDistanceSecrets then publishes the per-area scores as global shader vectors. The Init
 * methods draw random area values by rejection sampling until the areas are far enough apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SecretAreas : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance woke last.
    /// </summary>
    public static SecretAreas Instance = null;

    /// <summary>
    /// One hidden target, holding a position in the x/y/z blend space plus a phase in myPhi.
    /// </summary>
    [Serializable]
    public class SecretArea
    {
        /// <summary>
        /// x is the gap at which a score is full and y the gap at which it drops to zero.
        /// </summary>
        private Vector2 distanceValuesMinMax = new Vector2(0.03f, 0.13f);
        public Vector3 myPosValues;
        public TreasureD myTreasure;
        public GameObject myArrow;
        public bool isAvailable;
        private float currentDistanceValues;
        public Vector2 posOnMap;
        [HideInInspector] public float valueDistanceValues;
        private float valueA;
        private float valueB;
        private float valueC;
        private float valueD;
        [HideInInspector] public float finalNearValue;
        [HideInInspector] public bool posValuesInstantiated;

        public bool forceCorrect;
        /// <summary>
        /// Compared with the wave phase on a circle of length 1, so 0.98 and 0.02 are only 0.04
        /// apart.
        /// </summary>
        public float myPhi;

        public void Update()
        {
            // Circular phase gap divided by sqrt(2)/2 and subtracted from 1: the result is 1 on an
            // exact match and never below about 0.293 at the largest gap of 0.5. Example: phase
            // 0.95 against myPhi 0.05 gives min(0.9, 0.1) = 0.1, then 1 - 0.1/0.7071 ≈ 0.859.
            var phiDist =
                1.0f -
                Mathf.Min(
                    Mathf.Abs(_baseWaves - myPhi),
                    Mathf.Min(_baseWaves, myPhi) + 1 - Mathf.Max(_baseWaves, myPhi)
                ) / (Mathf.Sqrt(2) / 2);

            // Compares the current combo (w = 1) with this area's values plus phiDist as w, so a
            // perfect phase match adds nothing along w and the distance is 0 at the area itself.
            currentDistanceValues = 
                Vector4.Distance(
                new Vector4(_currentComboValuesV3.x, _currentComboValuesV3.y, _currentComboValuesV3.z, 1f),
                new Vector4(myPosValues.x, myPosValues.y, myPosValues.z, phiDist));
            
            // Distances of 0.13 or more score 0 and 0.03 or less score 1.
            valueDistanceValues =
                Mathf.Clamp01(
                    MyHelper.Map(
                        Mathf.Min(currentDistanceValues, distanceValuesMinMax.y),
                        distanceValuesMinMax.y,
                        distanceValuesMinMax.x,
                        0,
                        1
                    )
                );

            // Each of the three axes adds up to a quarter: 0.25 when the gap is at most 0.03 and
            // nothing from 0.13 up.
            valueA = Mathf.Clamp01(
                MyHelper.Map(
                    Mathf.Abs(_currentComboValuesV3.x - myPosValues.x),
                    distanceValuesMinMax.x,
                    distanceValuesMinMax.y,
                    1,
                    0)) * 0.25f;
            valueB = Mathf.Clamp01(
                MyHelper.Map(
                    Mathf.Abs(_currentComboValuesV3.y - myPosValues.y),
                    distanceValuesMinMax.x,
                    distanceValuesMinMax.y,
                    1,
                    0)) * 0.25f;
            valueC = Mathf.Clamp01(
                MyHelper.Map(
                    Mathf.Abs(_currentComboValuesV3.z - myPosValues.z),
                    distanceValuesMinMax.x,
                    distanceValuesMinMax.y,
                    1,
                    0)) * 0.25f;
            
            // The phase quarter is full only when phiDist is at least 0.98, a circular gap of
            // about 0.014 or less, and is empty at 0.85 or below.
            valueD = Mathf.Clamp01(
                MyHelper.Map(
                    phiDist,
                    1.0f - 0.15f,
                    1.0f - 0.02f,
                    0.0f,
                    1.0f
                )
            ) * 0.25f;

            finalNearValue = valueA + valueB + valueC + valueD;
            // Only sums from 0.92 to 1 count, so finalNearValue reaches exactly 1 only when all
            // four quarters are full. A sum of 0.96 maps to 0.5.
            finalNearValue = Mathf.Clamp(MyHelper.Map(finalNearValue, 0.92f, 1.0f, 0.0f, 1.0f), 0.0f, 1.0f);
            
            if (forceCorrect) finalNearValue = 1;

            if (myTreasure != null)
            {
                // The exact comparison with 1 works because the clamp returns exactly 1 for any
                // sum at or above the top of the range.
                myTreasure.appear = (finalNearValue == 1);
            }

            if (finalNearValue == 1)
            {
                // These statics are shared by all areas, so when several match, the last one in
                // array order sets the arrow rotation and proximity.
                showArrow = true;
                var pos = MyHelper.GetPositionOnWorld(posOnMap);
                // The angle of the area's world position around the origin, shifted a quarter turn
                // and offset by the world's current rotation so the arrow follows it.
                var angle = Mathf.Atan2(pos.z, pos.x) + Mathf.PI * 0.5f;
                angle -= World.Instance.currentRotateProgress;
                rotationArrow = new Vector3(0, 0, (angle * Mathf.Rad2Deg));
                float dist = Vector3.Distance(MyHelper.VectorWith0(pos, Axis.X), Vector3.zero);

                // A distance of 12 or more gives 0, and the value grows as the area comes nearer
                // the centre.
                dist = MyHelper.Map(dist, 12, -2, 0, 1);
                dist = Mathf.Clamp01(dist);

                progressProximitySecretArea = dist;
            }
        }
    }

    /// <summary>
    /// InitValuesPosOnMap assigns into these elements and Update calls each one, so every slot must
    /// hold an instance.
    /// </summary>
    public SecretArea[] secretAreas = new SecretArea[16];
    public Material matTopography;
    public Material matWaves;

    private static float _lerpPerlinA;
    private static float _lerpPerlinB;
    private static float _lerpPerlinAb;
    private static float _baseWaves;

    private static Vector3 _currentComboValuesV3;

    public GameObject oscilloModel;
    /// <summary>
    /// -1 turns the oscilloscope display off; other values select the area whose values it shows.
    /// </summary>
    [Range(-1, 15)] public int modelOscillo = -1;
    private int prevModelOscillo = -1;

    public GameObject theArrowIn;
    public GameObject theArrow;
    public GameObject theBlueDisk;

    public static Vector3 rotationArrow;
    public static float progressProximitySecretArea;
    public static bool showArrow;
    private float alphaDirectionSecret;

    public GameObject circleFeedback;
    public GameObject middleFeedback;
    public float valueProcheZone;

    private void Awake()
    {
        Instance = this;
        InitValuesPosOnMap();
    }

    /// <summary>
    /// Lays the areas out on a 4×4 grid of cell centres, with columns running right to left. Index
    /// 5 (i = 1, j = 1) gets (0.625, 0.375).
    /// </summary>
    void InitValuesPosOnMap()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if ((i * 4 + j) < secretAreas.Length)
                {
                    secretAreas[(i * 4 + j)].posOnMap = new Vector2(
                        0.875f - j * 0.25f,
                        0.125f + i * 0.25f
                    );
                }
            }
        }
    }

    void Start()
    {
    }

    private void Update()
    {
        // These reads must come before the area loop, because every SecretArea.Update uses the
        // statics set here.
        _lerpPerlinA = matTopography.GetFloat("_LerpPerlin1");
        _lerpPerlinB = matTopography.GetFloat("_LerpPerlin2");
        _lerpPerlinAb = matTopography.GetFloat("_LerpPerlinTransition");
        _baseWaves = matWaves.GetFloat("_BaseWaves");
        
        _currentComboValuesV3 = new Vector3(_lerpPerlinA, _lerpPerlinB, _lerpPerlinAb);
        // Cleared every frame so the arrow fades out once no area matches. Rotation and proximity
        // keep their last values, so the fading arrow still points the same way.
        showArrow = false;
        foreach (SecretArea t in secretAreas)
        {
            t.Update();
        }

        theArrow.transform.eulerAngles = rotationArrow;

        UpdateDistanceSecrets();

        // Material values are pushed only when the selection changes. Since prevModelOscillo
        // starts at -1, a starting value of -1 sends nothing.
        if (modelOscillo != prevModelOscillo)
        {
            prevModelOscillo = modelOscillo;
            if (modelOscillo == -1)
            {
                oscilloModel.GetComponent<Renderer>().material.SetInt("_IsOn", 0);
            }
            else
            {
                oscilloModel.GetComponent<Renderer>().material.SetInt("_IsOn", 1);
                oscilloModel.GetComponent<Renderer>().material.SetFloat("_Freq1", secretAreas[modelOscillo].myPosValues.x);
                oscilloModel.GetComponent<Renderer>().material.SetFloat("_Freq2", secretAreas[modelOscillo].myPosValues.y);
                oscilloModel.GetComponent<Renderer>().material.SetFloat("_Freq3", secretAreas[modelOscillo].myPosValues.z);
                oscilloModel.GetComponent<Renderer>().material.SetFloat("_Phi2", secretAreas[modelOscillo].myPhi);
            }
        }
        

        // Moves toward 1 or 0 at 2 per second, so a full fade in or out takes half a second.
        alphaDirectionSecret += Time.deltaTime * 2 * (showArrow ? 1 : -1);
        alphaDirectionSecret = Mathf.Clamp01(alphaDirectionSecret);

        Vector3 scaleThisArrow = theArrowIn.transform.localScale;
        scaleThisArrow.x = MyHelper.Map(alphaDirectionSecret, 0.0f, 1.0f, 0.0f,
            MyHelper.Map(progressProximitySecretArea, 0.0f, 1.0f, -0.29f, 0.0f));
        theArrowIn.transform.localScale = scaleThisArrow;

        // Proximity maps to -0.29 to 0.1, is scaled by the fade, and is then clamped to -0.29 to
        // 0. The scale reaches 0 at a proximity of about 0.74. At fade 0.5 and proximity 0 it is
        // -0.145.
        scaleThisArrow.x = MyHelper.Map(alphaDirectionSecret, 0.0f, 1.0f, 0.0f,
            MyHelper.Map(progressProximitySecretArea, 0.0f, 1.0f, -0.29f, 0.1f));
        scaleThisArrow.x = Mathf.Clamp(scaleThisArrow.x, -0.29f, 0.0f);
        theArrowIn.transform.localScale = scaleThisArrow;
        
        // The product of fade and proximity, so the disk outline fills only while the arrow is
        // visible.
        valueProcheZone = MyHelper.Map(alphaDirectionSecret, 0.0f, 1.0f, 0.0f,
            MyHelper.Map(progressProximitySecretArea, 0.0f, 1.0f, 0.0f, 1.0f));
        theBlueDisk.GetComponent<Renderer>().material.SetFloat("_ProgressFillOutline", valueProcheZone);
    }

    void UpdateDistanceSecrets()
    {
        // Unavailable areas report 0, so shaders and feedback treat them as far away whatever
        // their score.
        float[] distances = new float[16];
        for (int i = 0; i < secretAreas.Length; i++)
        {
            if (secretAreas[i].isAvailable)
            {
                distances[i] = secretAreas[i].finalNearValue;
            }
            else
            {
                distances[i] = 0;
            }
        }

        var lerps0123 = new Vector4(distances[0], distances[1], distances[2], distances[3]);
        var lerps4567 = new Vector4(distances[4], distances[5], distances[6], distances[7]);
        var lerps891011 = new Vector4(distances[8], distances[9], distances[10], distances[11]);
        var lerps12131415 = new Vector4(distances[12], distances[13], distances[14], distances[15]);

        // Areas 0 to 15 are packed four per global vector in index order for shaders to read.
        Shader.SetGlobalVector("_lerps0123", lerps0123);
        Shader.SetGlobalVector("_lerps4567", lerps4567);
        Shader.SetGlobalVector("_lerps891011", lerps891011);
        Shader.SetGlobalVector("_lerps12131415", lerps12131415);

        if (modelOscillo == -1)
        {
            circleFeedback.transform.localScale = Vector3.zero;
            middleFeedback.transform.localScale = Vector3.zero;
        }
        else
        {
            // The ring scales from 0.25 to 1 with the selected area's score, and the centre marker
            // appears at 0.12 only on a full match.
            circleFeedback.transform.localScale = Vector3.one * MyHelper.Map(distances[modelOscillo], 0, 1, 0.25f, 1);
            if (distances[modelOscillo] < 1)
            {
                middleFeedback.transform.localScale = Vector3.zero;
            }
            else
            {
                middleFeedback.transform.localScale = Vector3.one * 0.12f;
            }
        }
    }


    /// <summary>
    /// Places each area in turn at a random x/y with z = 0, redrawing until it lies at least 0.2
    /// from every area already placed.
    /// </summary>
    void InitsecretAreas2D()
    {
        for (int i = 0; i < secretAreas.Length; i++)
        {
            // Collected before the draw, and the current area is flagged only after it is
            // accepted, so it is never compared with itself.
            var prevPosValues = GetArrayPosValuesOfPreviousSecretAreas();
            do
            {
                secretAreas[i].myPosValues = new Vector3(Random.value, Random.value, 0);
            } while (CheckDistanceWithOtherPointsIsOk(secretAreas[i].myPosValues, prevPosValues) == false);

            secretAreas[i].posValuesInstantiated = true;
        }
    }

    /// <summary>
    /// Redraws all sixteen positions and phases together until every pair of positions is at least
    /// 0.2 apart in three dimensions. Phase is randomised but not checked.
    /// </summary>
    void InitsecretAreas3D()
    {
        do
        {
            for (int i = 0; i < secretAreas.Length; i++)
            {
                secretAreas[i].myPosValues = new Vector3(Random.value, Random.value, Random.value);
                secretAreas[i].myPhi = Random.value;
            }
        }
        while(CheckDistancePointsSecretsOk() == false);
    }

    /// <summary>
    /// Like the three-dimensional version, but the spacing check includes a fourth, phase-derived
    /// value.
    /// </summary>
    public void InitsecretAreas4D()
    {
        do
        {
            for (int i = 0; i < secretAreas.Length; i++)
            {
                secretAreas[i].myPosValues = new Vector3(Random.value, Random.value, Random.value);
                secretAreas[i].myPhi = Random.value;
            }
        }
        while(CheckDistancePointsSecretsOkV4() == false);
    }

    /// <summary>
    /// Gathers only the areas flagged as placed. The Vector3 values lose their z when added to the
    /// Vector2 list.
    /// </summary>
    Vector2[] GetArrayPosValuesOfPreviousSecretAreas()
    {
        List<Vector2> all = new List<Vector2>();
        for (int i = 0; i < 16; i++)
        {
            if (secretAreas[i].posValuesInstantiated)
            {
                all.Add(secretAreas[i].myPosValues);
            }
        }

        return all.ToArray();
    }

    /// <summary>
    /// Returns true when otherPoints is empty, and false at the first point closer than 0.2.
    /// </summary>
    bool CheckDistanceWithOtherPointsIsOk(Vector2 myPoint, Vector2[] otherPoints)
    {
        var statut = true;
        for (int i = 0; i < otherPoints.Length; i++)
        {
            if (Vector2.Distance(myPoint, otherPoints[i]) < 0.2f)
            {
                statut = false;
                break;
            }
        }

        return statut;
    }

    /// <summary>
    /// Checks every ordered pair, so each pair is tested twice, and stops at the first pair closer
    /// than 0.2.
    /// </summary>
    bool CheckDistancePointsSecretsOk()
    {
        var statut = true;
        for (int i = 0; i < secretAreas.Length; i++)
        {
            for (int j = 0; j < secretAreas.Length; j++)
            {
                if(i == j)continue;
                if (Vector3.Distance(secretAreas[i].myPosValues, secretAreas[j].myPosValues) < 0.2f)
                {
                    statut = false;
                    break;
                }
            }

            if (statut == false)
            {
                break;
            }
        }

        return statut;
    }

    public bool CheckDistancePointsSecretsOkV4()
    {
        var statut = true;
        for (int i = 0; i < secretAreas.Length; i++)
        {
            for (int j = 0; j < secretAreas.Length; j++)
            {
                if(i == j) continue;
                // Folds the phase as |phi - 0.5| × 2, so phases mirrored about 0.5, such as 0.1
                // and 0.9, get the same w of 0.8. This differs from the circular measure used in
                // SecretArea.Update.
                var phiDist1 = Mathf.Abs(secretAreas[i].myPhi - 0.5f) * 2;
                var phiDist2 = Mathf.Abs(secretAreas[j].myPhi - 0.5f) * 2;
                
                var A = new Vector4(secretAreas[i].myPosValues.x, secretAreas[i].myPosValues.y, secretAreas[i].myPosValues.z, phiDist1);
                var B = new Vector4(secretAreas[j].myPosValues.x, secretAreas[j].myPosValues.y, secretAreas[j].myPosValues.z, phiDist2);
                
                if (Vector4.Distance(A, B) < 0.2f)
                {
                    statut = false;
                    break;
                }
            }

            if (statut == false)
            {
                break;
            }
        }

        return statut;
    }
}
