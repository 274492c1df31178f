using UnityEngine;

public class ResetPosition : MonoBehaviour {
    private Vector3 startPosition;
    public float distanceToReset = 5f;

    // Start is called before the first frame update
    void Start () {
        // The starting point is captured once, so later moves of the start position are ignored.
        startPosition = transform.position;
    }

    // Update is called once per frame
    void Update () {
        // The check is made once a frame, so a fast object may go well past the distance before
        // snapping back.
        if (Vector3.Distance(startPosition, transform.position) >= distanceToReset) {
            transform.position = startPosition;
        }
    }
}
