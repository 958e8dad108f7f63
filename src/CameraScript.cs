/*
 * Eases the camera between a far view and a near view aimed at the cup bottom. Zoom swaps the
 * target position, aim offset and cup visibility, and Update moves position and rotation toward
 * them every frame.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    public GameObject cupBotton;
    public GameObject cup;
    private float t;
    private Vector3 targetPosition;
    private Quaternion targetRotation;
	private Vector3 offset;
	public string position = "Far";

    // Use this for initialization
    void Start()
    {
        targetPosition.x = 0;
		targetPosition.y = 40;
        targetPosition.z = -50;
		offset = new Vector3(0,5,0);
		position = "Far";
    }

    // Update is called once per frame
    void Update()
    {
        t += Time.deltaTime;
        // The offset moves the aim point away from the cup bottom: 5 units up in the far view, 5
        // units toward -z in the near view.
        Vector3 relativePos = cupBotton.transform.position - transform.position + offset;
        targetRotation = Quaternion.LookRotation(relativePos);

        // Lerp clamps its factor, so about 2 seconds after Zoom resets t the camera snaps to the
        // target every frame.
        transform.position = Vector3.Lerp(transform.position, targetPosition, t * 0.5f);
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, t * 0.5f);
    }

    public void Zoom()
    {
        t = 0;

		if (position == "Far") {
			cup.SetActive (false);
			targetPosition.x = 0;
			targetPosition.y = 43;
			targetPosition.z = -10;
			offset = new Vector3 (0, 0, -5);
			position = "Near";
		} else {
			cup.SetActive (true);
			targetPosition.x = 0;
			targetPosition.y = 40;
			targetPosition.z = -50;
			offset = new Vector3(0,5,0);
			position = "Far";
		}
    }
}
