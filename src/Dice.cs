/*
 * Reads which face of a die points up, pushes the die when the device is tilted quickly, and adds
 * a random push on request. Pushes are skipped while GameSystem is frozen. A die that is not
 * picked is put back near the origin if it strays or is reset. Hard collisions play a rolling
 * sound.
 */
using UnityEngine;

public class Dice : MonoBehaviour {

	private Vector3 tilt = Vector3.zero;
    private Vector3 randomForce = Vector3.zero;
	private Vector3 deltaTilt = Vector3.zero;

	public float speed;

	public AudioClip diceRollingSound;
    public bool picked;

    private GameSystem gs;
    public int point;

    // Use this for initialization
    void Start()
    {
        gs = GameObject.FindGameObjectWithTag("system").GetComponent<GameSystem>();

    }

    // Update is called once per frame
    void Update()
    {
        /* Judge ROTATION of the cube */
        float forward = Vector3.Dot(Vector3.up, transform.forward);

        float right = Vector3.Dot(Vector3.up, transform.right);

        float up = Vector3.Dot(Vector3.up, transform.up);

        // Each value is near zero when one local axis points straight up or down, so the smallest
        // one picks the upward face. For example, transform.up equal to world up gives up 1, e 0
        // and point 5. On an exact tie the earlier test wins.
        float a = Mathf.Abs(1 - forward);
        float b = Mathf.Abs(1 - right);
        float c = Mathf.Abs(forward + 1);
        float d = Mathf.Abs(right + 1);
        float e = Mathf.Abs(1 - up);
        float f = Mathf.Abs(up + 1);

        float minimum = Mathf.Min(a, b, c, d, e, f);

        if (minimum == a)
        {
            point = 6;

        }
        else if (minimum == b)
        {
            point = 3;
        }
        else if (minimum == c)
        {
            point = 1;
        }
        else if (minimum == d)
        {
            point = 4;
        }
        else if (minimum == e)
        {
            point = 5;
        }
        else if (minimum == f)
        {
            point = 2;
        }
        /* END Judge AREA */

        /* Calculate TIlT in x and z axis */
        deltaTilt.x = Input.acceleration.x - tilt.x;
        deltaTilt.z = Input.acceleration.y - tilt.z;

        tilt.x = Input.acceleration.x;
        tilt.z = Input.acceleration.y;

        if (!gs.freezed)
        {
            // Dividing by frame time turns the change into a rate, so force is applied only when
            // the tilt changes faster than 5 units per second on either axis.
            if (Mathf.Abs(deltaTilt.x) / Time.deltaTime > 5 || Mathf.Abs(deltaTilt.z) / Time.deltaTime > 5) { // some offset to prevent small angle shaking

                Vector3 force = Vector3.zero;
                // Force is ten times the tilt, clamped to ±100; for example, tilt.x 0.5 gives 5.
                // The z tilt is offset by 0.3 before scaling.
                force.x = Mathf.Max(-100f, Mathf.Min(100f, tilt.x * 10));
                
				force.z = Mathf.Max(-100f, Mathf.Min(100f, (tilt.z+0.3f)*10));
                GetComponent<Rigidbody>().AddForce(force * speed * Time.deltaTime);
            }
        }

        if (!picked) {
            // put the dice back when it has flown too far away
            if (transform.position.magnitude > 10)
            {
                // Any die more than 10 units from the origin is moved back to (0, 9, 0).
                transform.position = new Vector3(0, 9, 0);
            }
        }
    }

    public void applyRandomForce()
    {
        if (!picked && !gs.freezed)
        {

            int signA = 1;
            int signB = 1;
            int signC = 1;
            // Integer Random.Range excludes its maximum, so it returns -1 or 0 and each sign is
            // flipped about half the time.
            if (Random.Range(-1, 1) < 0)
            {
                signA = -1;
            }
            if (Random.Range(-1, 1) < 0)
            {
                signB = -1;
            }
            if (Random.Range(-1, 1) < 0)
            {
                signC = -1;
            }

            // Integer ranges give x and z magnitudes of 40 to 59 and a y magnitude of 10 to 19.
            randomForce.x = signA * Random.Range(40, 60);
            randomForce.y = signB * Random.Range(10, 20);
            randomForce.z = signC * Random.Range(40, 60);
            GetComponent<Rigidbody>().AddForce(randomForce * speed * Time.deltaTime);
        }
    }

	void OnCollisionEnter(Collision collision){
		if (collision.relativeVelocity.magnitude > 50) {
			// Volume grows with impact speed; for example, a relative speed of 100 gives 0.5.
			GetComponent<AudioSource> ().PlayOneShot(diceRollingSound, collision.relativeVelocity.magnitude / 200f);
		}
	}


	
    public void reset()
    {

        picked = false;
        transform.position = new Vector3(0, 9, 0);
        // Clearing velocity stops the die carrying its old motion into the new throw.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
