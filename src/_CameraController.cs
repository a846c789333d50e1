/*
 * Spawns a copy of the Soul prefab wherever the screen is pressed while this camera is enabled,
 * and gives a UI handler that swaps which of two cameras renders.
 */
using UnityEngine;

public class _CameraController : MonoBehaviour
{
    const float ROTATION_SPEED = 5.0f;
    const float ZOOM_SPEED = 200.0f;

    [SerializeField]
    private Camera oniCamera;

    [SerializeField]
    private Camera baseCamera;

    [SerializeField]
    private GameObject Soul;

    Vector3 original;

    float angle_x;
    float angle_y;

    bool isDragging;
    bool isDragged;

    bool isPinched;
    float interval;

    void Start()
    {
        var rotation = transform.eulerAngles;
        angle_x = rotation.y;
        angle_y = rotation.x;
        original = transform.position;
    }

    void OnGUI()
    {
    }
    void Update()
    {
        if (!GetComponent<Camera>().enabled) return;
        /* mouse(iOS) ------------------------------------------------------------------*/
        if (Input.GetMouseButtonDown(0))
        {
            Tap(Input.mousePosition);
        }
    }

    private void Tap(Vector3 point)
    {
        if (!GetComponent<Camera>().enabled)
            return;

        // ScreenToWorldPoint reads z as distance from the camera, so each spawn lands 10 world
        // units in front of it at the pressed pixel.
        point.z = 10f;

        var soul = Instantiate(Soul, GetComponent<Camera>().ScreenToWorldPoint(point), Random.rotation);
        // Puts the spawn on this camera object's layer rather than the prefab's own.
        soul.layer = gameObject.layer;

    }

    public void OnClickChangeCamera()
    {
        Debug.Log("@@@@ " + oniCamera.enabled + " : " + baseCamera.enabled);

        // Exactly one camera ends up enabled: whichever was on is turned off, and if neither was
        // on, oniCamera is enabled.
        if (oniCamera.enabled)
        {
            oniCamera.enabled = false;
            baseCamera.enabled = true;

        }
        else
        {
            oniCamera.enabled = true;
            baseCamera.enabled = false;

        }
    }

}
