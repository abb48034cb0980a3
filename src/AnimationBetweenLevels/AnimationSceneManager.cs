/*
 * Sets up the scene shown between levels. In Awake it registers itself as the static Instance,
 * makes sure a hint controller and suspend wrappers exist on itself and its children, prepares
 * DragArea for trigger contacts and lowers the child camera's depth. In Start it gathers every
 * TriggerSystem below it, inactive ones included. DraggableObjectController reads Instance,
 * DragArea and TriggerSystemsInScene in its own Start, which Unity runs after the Awake of objects
 * loaded with the scene.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Spine.Unity;

using UnityEngine.AddressableAssets;

using EventSystem;


namespace AnimationBetweenLevels
{
    public class AnimationSceneManager : MonoBehaviour
    {
        public GameObject AnimatedObjectsParent;
        public SpriteRenderer Background;
        public SpriteRenderer DraggableField;
        public SpriteRenderer DragArea;
        public SpriteRenderer DraggableObject;

        [SerializeField] private Sprite backgroundSprite;
        [SerializeField] private Sprite draggableFieldSprite;
        [SerializeField] private Sprite dragAreaSprite;
        [SerializeField] private Sprite draggableObjectSprite;

        [SerializeField] private ParticleSystem dragAreaParticleSystemPrefab;
        private const string musicPath = "Assets/Sounds/Music/gameplay02.ogg";

        /// <summary>
        /// Each Awake overwrites this, so if two managers are loaded the last one to wake is the
        /// one others see.
        /// </summary>
        public static AnimationSceneManager Instance { get; set; }

        public List<TriggerSystem> TriggerSystemsInScene = new List<TriggerSystem>();

        private void Awake()
        {
            Instance = this;
            CheckHintController();

            TestAddSuspendableObjects();
            // Unity sends 2D trigger messages only when one of the two colliders has a
            // Rigidbody2D. A kinematic body provides that without gravity or forces moving the
            // area.
            if (DragArea.gameObject.GetComponent<Rigidbody2D>() == null)
                DragArea.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            var dragAreaCollider = DragArea.gameObject.GetComponent<Collider2D>();
            if (dragAreaCollider != null)
                dragAreaCollider.isTrigger = true;
            // Cameras draw in ascending depth order, so -2 draws this camera before any camera
            // with a higher depth.
            GetComponentInChildren<Camera>().depth = -2;
        }
        public void CheckHintController()
        {
            // Only a controller added here gets its delay changed; one already on the object keeps
            // its own settings. With CurrentLevelIndex 0, 1 or 2, spawnDelaySec becomes 3; from 3
            // up the component's own value stands.
            if (!gameObject.GetComponent<HintAnimationSceneController>())
            {
                var hintController = gameObject.AddComponent<HintAnimationSceneController>();
                if (GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex < 3)
                {
                    hintController.spawnDelaySec = 3;
                }
            }
        }
        private void Start()
        {
            // Passing true includes inactive children, so systems that are switched off at this
            // point still receive triggers later.
            TriggerSystemsInScene.AddRange(gameObject.GetComponentsInChildren<TriggerSystem>(true));
        }

        private void TestAddSuspendableObjects()
        {
            if (!gameObject.GetComponent<HintAnimationSceneISuspendableObject>())
                gameObject.AddComponent<HintAnimationSceneISuspendableObject>();

            // Walks this object and all its descendants, inactive ones too. A camera gets
            // MainCamISuspendableObject. Any other object passes only if it is active, is not
            // Background or this object, and has no TestISuspendableObject. Such an object gets
            // SuspendableSpineAnimation if it has a SkeletonAnimation, otherwise
            // TestISuspendableObject if it has a ParticleSystem; objects with neither get nothing.
            gameObject.GetComponentsInChildren<Transform>(true).ToList().ForEach(x =>
            {
                if (x.GetComponent<Camera>())
                {
                    if (!x.gameObject.GetComponent<MainCamISuspendableObject>())
                        x.gameObject.AddComponent<MainCamISuspendableObject>();
                }
                else if (x.gameObject != Background.gameObject
                    && x.gameObject != gameObject
                    && x.gameObject.activeSelf
                    && !x.gameObject.GetComponent<TestISuspendableObject>())
                {
                    if (x.gameObject.GetComponent<SkeletonAnimation>() != null)
                    {
                        x.gameObject.AddComponent<SuspendableSpineAnimation>();
                    }
                    else
                    {
                        if (x.gameObject.GetComponent<ParticleSystem>() != null)
                        {
                            x.gameObject.AddComponent<TestISuspendableObject>();
                        }
                    }
                }
            });
        }
    }
}
