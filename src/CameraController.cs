/*
 * Pans an orthographic camera by left-mouse drag and zooms it with the scroll wheel, keeping its x
 * and y inside a rectangle of world limits. A drag starts only when the press lands off the UI.
 * Each frame it moves the camera by the world-space distance the cursor travelled since the last
 * frame. Zoom changes orthographicSize and then shifts the camera so the world point under the
 * cursor stays under it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraController : MonoBehaviour
{
    [Header("Movement")]
    public float dragSpeed = 0.5f;
    public Vector2 moveLimitMin = new Vector2(-50, -50);
    public Vector2 moveLimitMax = new Vector2(50, 50);

    [Header("Zoom")]
    public Camera cam;
    public float zoomSpeed = 5f;
    public float minZoom = 5f;
    public float maxZoom = 20f;

    private Vector3 lastMousePosition;
    /// <summary>
    /// Set only by a press that starts off the UI, so a drag begun on a panel never pans the
    /// camera.
    /// </summary>
    private bool isDragging = false;

    void Update()
    {
        HandleDrag();
        HandleZoom();
    }

    void HandleDrag()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!IsPointerOverUI())
            {
                isDragging = true;
                lastMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                isDragging = false;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isDragging = false;
        }

        if (isDragging && Input.GetMouseButton(0))
        {
            Vector3 currentMousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            // Old minus new, so the world follows the cursor: a cursor move from x 3 to x 5 gives
            // delta x -2, which with dragSpeed 0.5 moves the camera by -1.
            Vector3 delta = lastMousePosition - currentMousePos;
            Vector3 targetPosition = transform.position + delta * dragSpeed;

            targetPosition.x = Mathf.Clamp(targetPosition.x, moveLimitMin.x, moveLimitMax.x);
            targetPosition.y = Mathf.Clamp(targetPosition.y, moveLimitMin.y, moveLimitMax.y);

            transform.position = targetPosition;

            // Sampled again after the move, because the camera has shifted and the next delta must
            // be measured against the new view.
            lastMousePosition = cam.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    void HandleZoom()
    {
        if (IsPointerOverUI()) return;

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (Mathf.Abs(scroll) > 0f)
        {
            Vector3 cursorWorldPos = cam.ScreenToWorldPoint(Input.mousePosition);

            // Positive scroll shrinks the size and zooms in: with zoomSpeed 5, a scroll of 0.1
            // reduces the size by 0.5, clamped to minZoom..maxZoom.
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - scroll * zoomSpeed, minZoom, maxZoom);

            Vector3 afterZoomPos = cam.ScreenToWorldPoint(Input.mousePosition);
            // Shifting by the cursor's world point before the zoom minus the point after it keeps
            // that point under the cursor.
            transform.position += (cursorWorldPos - afterZoomPos);

            Vector3 clampedPos = transform.position;
            clampedPos.x = Mathf.Clamp(clampedPos.x, moveLimitMin.x, moveLimitMax.x);
            clampedPos.y = Mathf.Clamp(clampedPos.y, moveLimitMin.y, moveLimitMax.y);
            transform.position = clampedPos;
        }
    }

    bool IsPointerOverUI()
    {
        if (EventSystem.current == null) return false; 

        if (EventSystem.current.IsPointerOverGameObject())
            return true;

        // Falls back to a raycast through every UI raycaster at the mouse position, and any hit
        // counts as over the UI.
        PointerEventData pointerData = new PointerEventData(EventSystem.current)
        {
            position = Input.mousePosition
        };

        var results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        return results.Count > 0;
    }
}
