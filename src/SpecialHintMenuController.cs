/*
 * On Start, requests menu hint 501 at step 0. Once the hint is spawned, a button is added to its
 * frame, and clicking it destroys the hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialHintMenuController : HintSceneController
{
    int testMenuHintId = 501;
    
    void Start()
    {
        SpawnHint();
    }

    void SpawnHint()
    {
        hintsSpawner.ReceiveEvent(new RequestShowHintEvent(testMenuHintId, 0, new Vector3(),false, 0,  (hint) =>
        {
            hint.Frame.gameObject.AddComponent<Button>().onClick.AddListener(() => { Destroy(hint.gameObject);});
        },  uiCamera ,new Vector3()));    
    }
}
