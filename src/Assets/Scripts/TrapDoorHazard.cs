/*
 * Detects tagged objects standing inside a trap-door zone and lets them fall until they die or are
 * removed. Update first runs a periodic scan, every checkTime seconds, that tests each object's
 * position against a segment running from point B to point A along X or Z. The segment has a
 * width, measured either as a circle around the centre or as a band across the segment. An object
 * found in the zone is released to physics or knocked back, then stored in the falling list. Each
 * frame that list ages its entries and kills or destroys them once fallTimeBeforeDeath passes. The
 * scan must create entries before the per-frame update can age them.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapDoorHazard : MonoBehaviour 
{
    /// <summary>
    /// Along the hazard axis, point A must lie at least 1.5 units beyond point B, or the scan does
    /// nothing.
    /// </summary>
    public Transform hazardPointA;
    public Transform hazardPointB;
    public Transform hazardCenter;

    /// <summary>
    /// True measures the hazard length along world X and the width along Z; false swaps the two
    /// axes.
    /// </summary>
    public bool isHorizontalHazard;
    /// <summary>
    /// True tests a 3D distance from hazardCenter against half the width; false tests only the
    /// perpendicular axis against half the width.
    /// </summary>
    public bool isHazardCircular = true;
    public float hazardWidth;
    public float fallTimeBeforeDeath = 2.0f;

    /// <summary>
    /// Seconds between scans; 0 or less makes the scan run every frame.
    /// </summary>
    public float checkTime;
    public string[] checkTags;

    /// <summary>
    /// Start sets this false if any of the three transforms is missing, and Update then does
    /// nothing.
    /// </summary>
    private bool hasAllNecessaryAssets = true;
    private float halfWidth;
    private float currentCheckTime;


    /// <summary>
    /// Objects already sent falling, each with its own timer. Start creates this list only when all
    /// assets are present.
    /// </summary>
    private List<ObjectFallingDownTrapDoor> objectsFalling;
    
    // Use this for initialization
	private void Start () 
    {
        // Each line ANDs one more null check into the flag, so any missing transform leaves it
        // false.
        hasAllNecessaryAssets = hasAllNecessaryAssets && hazardPointA != null;
        hasAllNecessaryAssets = hasAllNecessaryAssets && hazardPointB != null;
        hasAllNecessaryAssets = hasAllNecessaryAssets && hazardCenter != null;

        if (!hasAllNecessaryAssets) 
        {
            Debug.LogWarning("TrapDoorHazard: Missing key assets. Unable to run.");
            return;
        }

        // The first scan runs one full checkTime after Start.
        currentCheckTime = checkTime;
        halfWidth = hazardWidth / 2;

        objectsFalling = new List<ObjectFallingDownTrapDoor>();
	}

    private void Update()
    {
        if (!hasAllNecessaryAssets)
        {
            return;
        }

        // The scan runs before the aging pass, so an object added this frame is aged in the same
        // frame.
        updateTrapDoorDetection();
        updateFallingObjects();
    }

    private void updateTrapDoorDetection()
    {
        currentCheckTime -= Time.deltaTime;

        if (currentCheckTime <= 0.0f)
        {
            // The timer is reset rather than carried over, so a long frame does not cause extra
            // scans. With checkTime 0.5, scans happen about twice a second.
            currentCheckTime = checkTime;

            //sort for X and Z
            float pointAVal = isHorizontalHazard ? hazardPointA.position.x : hazardPointA.position.z;
            float pointBVal = isHorizontalHazard ? hazardPointB.position.x : hazardPointB.position.z;
            float hazardCenterPerpendicularVal = isHorizontalHazard ? hazardCenter.position.z : hazardCenter.position.x;

            // Example along X: A at 10 and B at 5 pass, so targets with 5 < x < 10 count as inside
            // the length. A at 5 and B at 10 fail, and so do A at 6 and B at 5, because they are
            // only 1 unit apart.
            if (pointAVal <= pointBVal || Mathf.Abs(pointAVal - pointBVal) < 1.5f)
            {
                //the hazard has not been set up correctly, we do not want it
                //to work in that manner
                return;
            }

            GameObject[] gameObjectsToCheck = PrefabSpawner.FindGameObjectsWithTag(checkTags);
            
            foreach (GameObject target in gameObjectsToCheck)
            {
                float targetPositionValue = isHorizontalHazard ? target.transform.position.x : target.transform.position.z;
                float targetPerpendicularPositionValue = isHorizontalHazard ? target.transform.position.z : target.transform.position.x;

                // Both bounds are strict, so an object exactly on point A or point B is not
                // caught.
                bool isWithinHazardLength = targetPositionValue > pointBVal && targetPositionValue < pointAVal;
                bool isWithinHazardWidth = isHazardCircular ? 
                    Vector3.Distance(hazardCenter.position, target.transform.position) <= hazardWidth / 2 : //from the center to the target, compare the distance
                    Mathf.Abs(targetPerpendicularPositionValue - hazardCenterPerpendicularVal) <= hazardWidth / 2;

                if (isWithinHazardLength && isWithinHazardWidth)
                {
                    //check if the target is already being updated
                    bool havePreviouslyDetected = false;
                    // An object already falling is skipped, so repeated scans never add it twice
                    // or re-apply its velocity.
                    for (int i = 0; i < objectsFalling.Count; i++)
                    {
                        if (objectsFalling[i].objectFalling == target)
                        {
                            havePreviouslyDetected = true;
                            break;
                        }
                    }

                    if (havePreviouslyDetected)
                    {
                        continue;
                    }

                    //do we need to get the velocity of this object?
                    Vector3 velocity = Vector3.zero;
                    AnimationControls ac = target.GetComponent<AnimationControls>();

                    if (ac != null)
                    {
                        // Speed is estimated from the last frame's motion. Moving 0.1 units in a
                        // 0.02 s frame gives 5 units per second along that direction.
                        velocity = (target.transform.position - ac.positionLastFrame) / Time.deltaTime;
                    }

                    //stopping the NavmeshAgent
                    NavMeshAgent nma = target.GetComponent<NavMeshAgent>();

                    if (nma != null)
                    {
                        // The agent is turned off so it stops steering the object while it falls.
                        nma.enabled = false;
                    }

                    //send it falling down
                    //check if it's a ragdoll (it will have already been enabled by the animation controls if it exists
                    CharacterController cc = target.GetComponent<CharacterController>();

                    if (cc == null)
                    {
                        // An object without a CharacterController gets a Rigidbody if it has none,
                        // which puts it under physics.
                        if (target.rigidbody == null)
                        {
                            target.AddComponent<Rigidbody>();
                        }

                        //set the velocity to be similar to how it was before
                        target.rigidbody.useGravity = true;
                        target.rigidbody.velocity = velocity;
                        // One frame of gravity is added on top of the carried-over velocity, so
                        // the drop starts straight away.
                        target.rigidbody.velocity += new Vector3(0.0f, Physics.gravity.y * Time.deltaTime, 0.0f);
                    }
                    //otherwise it's a character controller, so we should call the standard knockback function so the enter the correct state
                    else
                    {
                        Actor actor = target.GetComponent<Actor>();

                        if (actor != null)
                        {
                            // Characters are pushed with a small force toward the hazard centre
                            // instead of being given a Rigidbody.
                            actor.applyForce((hazardCenter.position - target.transform.position).normalized, 0.2f, false, true);
                        }
                    }

                    ObjectFallingDownTrapDoor newObject = new ObjectFallingDownTrapDoor();
                    newObject.objectFalling = target;
                    
                    objectsFalling.Add(newObject);

                    //if it's an enemy, stat it
                    if (target.layer != Weapon.PLAYER_LAYER
                        && target.layer != Weapon.SQUADMATE_LAYER
                        && Facades<StatisticsFacade>.Instance != null)
                    {
                        // Anything that is not on the player or squadmate layer is counted under
                        // the current level's name. This happens only when a statistics facade
                        // exists.
                        Facades<StatisticsFacade>.Instance.modifyStat(Facades<GameFacade>.Instance.getCurrentLevelName(), "enemiesFallenThroughTrapdoor", 1);
                    }
                }
            }
        }
    }

    private void updateFallingObjects()
    {
        //update all falling objects
        for (int i = 0; i < objectsFalling.Count; i++)
        {
            // The timer is advanced before the removal checks, so an entry removed this frame
            // still had its time increased.
            objectsFalling[i].currentFallingTime += Time.deltaTime;

            //remove the object if it's null / unactive
            if (objectsFalling[i].objectFalling == null || !objectsFalling[i].objectFalling.active)
            {
                // Stepping i back after each RemoveAt keeps the loop from skipping the entry that
                // moved into slot i.
                objectsFalling.RemoveAt(i);
                --i;
            }
            else
            {
                //check to see if it's already dead (if applicable) - in which case don't do any more
                Actor targetActor = objectsFalling[i].objectFalling.GetComponent<Actor>();

                // An actor that is already dead is simply dropped, so it does not take damage
                // again.
                if (targetActor != null && targetActor.IsDead)
                {
                    objectsFalling.RemoveAt(i);
                    --i;
                }
                else if (objectsFalling[i].currentFallingTime >= fallTimeBeforeDeath)//check if the object's timer needs deleting
                {
                    GameObject targetToDestroy = objectsFalling[i].objectFalling;
                    objectsFalling.RemoveAt(i);
                    --i;

                    if (targetActor != null)
                    {
                        // An actor is killed through its own damage path with the largest possible
                        // amount. Any other object is handed back to the spawner for destruction.
                        targetActor.takeDamage(int.MaxValue);
                    }
                    else
                    {
                        PrefabSpawner.Destroy(targetToDestroy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the zone in the editor when the object is selected. The colour shows whether the A and
    /// B points pass the same ordering test the scan uses.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (hazardCenter == null || hazardPointA == null || hazardPointB == null)
        {
            return;
        }

        //temp gyro for turning the diameter
        Transform tempDrawingGyro = new GameObject().transform;
        tempDrawingGyro.name = "TempTargetingGyro";
        
        // This overwrites the halfWidth field. The scan itself recomputes hazardWidth / 2 every
        // time.
        halfWidth = hazardWidth / 2;
        float yPadding = 0.3f;

        //sort for X and Z
        float pointAVal = isHorizontalHazard ? hazardPointA.position.x : hazardPointA.position.z;
        float pointBVal = isHorizontalHazard ? hazardPointB.position.x : hazardPointB.position.z;

        bool isValidHazard = true;

        if (pointAVal <= pointBVal || Mathf.Abs(pointAVal - pointBVal) < 1.5f)
        {
            //the hazard has not been set up correctly, we do not want it
            //to work in that manner
            isValidHazard = false;
        }

        //set up the inital gizmos color
        Gizmos.color = isValidHazard ? Color.red : Color.green;

        Vector3 hazardWidthRightSideFront = Vector3.zero;
        Vector3 hazardWidthRightSideBack = Vector3.zero;
        Vector3 hazardWidthLeftSideBack = Vector3.zero;
        Vector3 hazardWidthLeftSideFront = Vector3.zero;

        if (isHorizontalHazard)
        {
            hazardWidthRightSideFront = hazardPointA.position + new Vector3(0.0f, yPadding, halfWidth);
            // Subtracting a vector whose Y is -yPadding raises the point by yPadding. The result
            // is that all four corners sit yPadding above the points while offset by plus or minus
            // halfWidth.
            hazardWidthLeftSideBack = hazardPointA.position - new Vector3(0.0f, -yPadding, halfWidth);

            hazardWidthRightSideBack = hazardPointB.position + new Vector3(0.0f, yPadding, halfWidth);
            hazardWidthLeftSideFront = hazardPointB.position - new Vector3(0.0f, -yPadding, halfWidth);
        }
        //vertical
        else
        {
            hazardWidthRightSideFront = hazardPointA.position + new Vector3(halfWidth, yPadding, 0);
            hazardWidthRightSideBack = hazardPointA.position - new Vector3(halfWidth, -yPadding, 0);

            hazardWidthLeftSideBack = hazardPointB.position + new Vector3(halfWidth, yPadding, 0);
            hazardWidthLeftSideFront = hazardPointB.position - new Vector3(halfWidth, -yPadding, 0);
        }

        //hazard width hazardPoint position
        if (isHazardCircular)
        {
            // The circle is centred on hazardCenter, not on the A and B points, which matches the
            // distance test in the scan.
            drawCircle(tempDrawingGyro, halfWidth, hazardCenter, 60, Color.red);
        }
        //diagonals
        else
        {
            if (!isHorizontalHazard)
            {
                Gizmos.DrawLine(hazardWidthRightSideBack, hazardWidthLeftSideFront);
                Gizmos.DrawLine(hazardWidthRightSideFront, hazardWidthLeftSideBack);
            }
            else
            {
                Gizmos.DrawLine(hazardWidthRightSideBack, hazardWidthRightSideFront);
                Gizmos.DrawLine(hazardWidthLeftSideFront, hazardWidthLeftSideBack);
            }
        }
        
        //draw the perimeter
        Gizmos.color = isValidHazard ? Color.Lerp(Color.red, Color.yellow, 0.5f) : Color.Lerp(Color.green, Color.yellow, 0.5f);

        if (!isHorizontalHazard)
        {
            Gizmos.DrawLine(hazardWidthRightSideBack, hazardWidthRightSideFront);
            Gizmos.DrawLine(hazardWidthLeftSideFront, hazardWidthLeftSideBack);
        }
        else
        {
            Gizmos.DrawLine(hazardWidthRightSideBack, hazardWidthLeftSideFront);
            Gizmos.DrawLine(hazardWidthRightSideFront, hazardWidthLeftSideBack);
        }
        
        Gizmos.color = Color.yellow;
        // The small sphere marks the centre, lifted by the same padding as the outline.
        Gizmos.DrawSphere(hazardCenter.position + new Vector3(0.0f, yPadding, 0.0f), 0.5f);

        GameObject.DestroyImmediate(tempDrawingGyro.gameObject);
    }

    /// <summary>
    /// Traces a circle in the XZ plane by turning a pointer around world Y. The pointer starts
    /// level with the origin's forward direction and sits 0.2 units above the origin. The pointer
    /// is parented to origin, so the caller is responsible for destroying it.
    /// </summary>
    public static void drawCircle(Transform tempDrawingGyro, float radius, Transform origin, int numSegments, Color colour)
    {
        tempDrawingGyro.position = origin.position + new Vector3(0, 0.2f, 0);
        tempDrawingGyro.parent = origin;
        tempDrawingGyro.LookAt(tempDrawingGyro.position + origin.forward);

        Gizmos.color = colour;
        // With 60 segments, each step turns 6 degrees, and the last segment closes the loop after
        // 360 degrees.
        float angleDelta = 360.0f / numSegments;

        for (int i = 0; i < numSegments; i++)
        {
            Vector3 linePointA = tempDrawingGyro.position + tempDrawingGyro.forward * radius;

            //increase the rotation of the vector by angleDelta degrees
            tempDrawingGyro.eulerAngles += new Vector3(0, angleDelta, 0);

            Vector3 linePointB = tempDrawingGyro.position + tempDrawingGyro.forward * radius;
            Gizmos.DrawLine(linePointA, linePointB);
        }
    }
}
