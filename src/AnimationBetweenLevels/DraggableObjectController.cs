/*
 * Lets the player drag a sprite with the pointer and drop it on the scene's drag area. A drop
 * while touching a collider tagged DragArea snaps the sprite there and fires successfulDragEvent,
 * which sets the triggers named DragActionTriggerName on the manager's TriggerSystems. Any other
 * drop sends the sprite back to where it started. It expects a parent carrying
 * DraggableFrameVisibilityController and a grandparent whose children include a camera.
 */
using EventSystem;
using UnityEngine;


namespace AnimationBetweenLevels
{
    public class DraggableObjectController : MonoBehaviour
    {
        private DraggableFrameVisibilityController frame;
        private AnimationSceneManager sceneManager;
        private Camera mainCam;
        private Vector2 firstTapOffset = Vector2.zero;
        private Vector3 startPos, localOffsetPos;

        private bool isInCollision;

        [SerializeField] private string DragActionTriggerName;
        [SerializeField] private UnityEngine.Events.UnityEvent successfulDragEvent;

        public UnityEngine.Events.UnityEvent SuccessfulDragEvent => successfulDragEvent;

        void Start()
        {
            frame = transform.parent
                .GetComponent<DraggableFrameVisibilityController>();
            sceneManager = AnimationSceneManager.Instance;
            mainCam = transform.parent.parent.GetComponentInChildren<Camera>(true);

            var collider = GetComponent<Collider2D>();
            collider.isTrigger = true;
            // Half of the collider's offset, subtracted from the local position after snapping
            // onto the drag area.
            localOffsetPos = (collider.offset / 2f);
            startPos = transform.position;

            // Registered in code, so the triggers fire on every successful drop in addition to any
            // listeners set in the inspector.
            successfulDragEvent.AddListener(() =>
            {
                sceneManager.TriggerSystemsInScene.SetTriggers(DragActionTriggerName);
            });

            isInCollision = false;
        }

        private void OnMouseDown()
        {
            // Keeps the grab point under the pointer. An object at (1,1) clicked at (2,1) gives an
            // offset of (1,0), so moving the pointer to (5,3) places the object at (4,3).
            firstTapOffset = mainCam.ScreenToWorldPoint(Input.mousePosition)
                - transform.position;
        }
        private void OnMouseDrag()
        {
            frame.OnDrag();
            var mousePosition = (Vector2)mainCam.ScreenToWorldPoint(Input.mousePosition)
                - firstTapOffset;
            // Only x and y follow the pointer; z stays as it was.
            transform.position = new Vector3(mousePosition.x, mousePosition.y, transform.position.z);
        }

        private void OnMouseUp()
        {
            if (isInCollision)
            {
                transform.position = sceneManager.DragArea.transform.position;
                transform.localPosition -= localOffsetPos;
                successfulDragEvent.Invoke();
            }
            else
            {
                frame.OnReturn();
                transform.position = startPos;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only the tag decides. Entering and leaving set the flag that OnMouseUp reads to
            // choose between snapping and returning.
            if (collision.gameObject.tag == "DragArea")
                isInCollision = true;
        }
        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.tag == "DragArea")
                isInCollision = false;
        }
    }
}
