using UnityEngine;
public class WaypointNav : MonoBehaviour
{
    [SerializeField]
    private Transform[]		waypoints;				// Set of points to navigate to
    private Vector3[]		targetPositions;

    private Vector3			startPos;

    private Vector3			direction = new Vector3();
    private Vector2			velocity;

    [SerializeField]
    private float			rotationSpeed;
    [SerializeField]
    private float			moveSpeed;
    [SerializeField]
    private float			frenzyMoveSpeedBoost = 1.5f;

    [SerializeField]
    private float			playerRadius = 5;

    private int				curWaypoint			= 0;

    private Vector3			lookRotation;

    [SerializeField]
    private bool			waitForInit = false;

    void Awake()
    {
		if (waitForInit)
        {
            return;
        }
		Init(waypoints);
    }

    // Use this for initialization
    public void Init(Transform[] _waypoints)
    {
        startPos = this.transform.position;

        curWaypoint = 0;

        targetPositions = new Vector3[_waypoints.Length];
        for (int i = 0; i < _waypoints.Length; ++i)
        {
            // Waypoints are stored as local offsets and later added to startPos, so they move with
            // the start point.
            targetPositions[i] = _waypoints[i].localPosition;

        }

        // An empty array throws here; a null first waypoint only skips the snap.
        if (_waypoints[0] != null)
        {
            this.transform.position = _waypoints[0].transform.position;
        }  
    }

    void OnEnable()
    {
        // Runs after Awake, so startPos becomes waypoint 0's position once Init has moved the fish
        // there.
        startPos = this.transform.position;
        curWaypoint = 0;
    }

    void OnDisable()
    {
        this.transform.position = startPos;
    }

    // Update is called once per frame
    void Update()
    {
        Collider2D check = Physics2D.OverlapCircle(this.transform.position, playerRadius, 1 << LayerMask.NameToLayer("Player"));

        if (check)
        {
            // Circle collide - forget about waypoints
            if (Vector2.SqrMagnitude((Vector2)check.transform.position - (Vector2)transform.position) < playerRadius * 0.25f)
            {
                IcyUtils.GetPlayerScript(check.gameObject).KillBothPlayers("Eaten by swimming fish");
            }
			// This vector points from the player to the fish: the fish faces along it and swims
			// the other way, at the player.
			direction = this.transform.position - check.transform.position;
			direction.z = 0;
			direction.Normalize();
        }
        else
        {
            // WAYPOINT CALC
            if (Vector2.SqrMagnitude((Vector2)(startPos + targetPositions[curWaypoint] - this.transform.position)) < 0.01f)
            {
                curWaypoint++;

                if (curWaypoint > targetPositions.Length - 1)
                {
                    curWaypoint = 0;
                }
            }

			direction = this.transform.position - (startPos + targetPositions[curWaypoint]);
			direction.z = 0;
			direction.Normalize();
        }
		// Rotate on axis toward the looking direction
		this.transform.right = direction;

		// Move along direction
		velocity += new Vector2(-1, 0);
		// Velocity stays (-1,0) after normalizing: the fish's own -x, against its facing, times
		// frenzyMoveSpeedBoost while a player is in range.
		velocity.Normalize();
		this.transform.Translate(velocity * moveSpeed * (check ? frenzyMoveSpeedBoost : 1) * Time.deltaTime, Space.Self);
    }
}
