/*
 * Holds serialized references to level data, the level manager, current-level frame renderers and
 * level buttons, plus public integer fields; it declares no methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BookCurlPro
{
    public class LoadData : MonoBehaviour
    {
        [SerializeField] private LevelData levelData;
        [SerializeField] public LevelManager levelManager;

        [SerializeField] private GameObject frameCurrentLevel;
        [SerializeField] private List<SpriteRenderer> currentLevelFrame = new List<SpriteRenderer>();
        [SerializeField] public List<LevelButton> levelButtons = new List<LevelButton>();

        public int defenitionLevel = 0;

        public int checkChapter = 0;
        public int defenitionChapter = 0;
    }
}
