/*
 * An asset that lists chapters of levels and answers lookups: a chapter by id, the chapter whose
 * range holds a level id, and whether a level id is valid. A chapter's range comes from the ids of
 * its first and last level, so the range checks hold only if levels are ordered by id. Lookups
 * scan in list order and return the first match, and the getters throw when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/SpawnManagerScriptableObject", order = 1)]
public class LevelData : ScriptableObject
{

    [SerializeField]
    private List<Chapter> chapters = new List<Chapter>();

    public const string KEY_PREFIX = "Level";
    public const string DATABASE_NAME = "LevelDataDatabase";



    public Chapter GetChapter(int id)
    {
        foreach (var chapter in chapters)
        {
            if (chapter.id == id)
            {
                return chapter;
            }
        }
        throw new Exception("Chapter with id " + id + " not found");
    }
    public int GetNumChapters()
    {
        return chapters.Count;
    }

    public int GetChapterIdForLevel(int levelId)
    {
        foreach (var chapter in chapters)
        {
            // Level 15 in a chapter whose first and last ids are 10 and 20 returns that chapter,
            // even if 15 is not in its list.
            if (chapter.MinLevelId <= levelId && chapter.MaxLevelId >= levelId)
            {
                return chapter.id;
            }
        }
        throw new Exception("No chapter found for level " + levelId);
    }

    public bool isValid(int levelId)
    {
        foreach (var chapter in chapters)
        {
            if (chapter.MinLevelId <= levelId && chapter.MaxLevelId >= levelId)
            {
                return true;
            }
        }
        // Ids from 1000 through 1032 are accepted without any chapter.
        if (levelId >= 1000 && levelId <= 1032)
        {
            //puzzle mode
            return true;
        }
        return false;
    }




}

[Serializable]
public class Level
{
    public int id;
    public Sprite smallIcon;
    public Sprite selectedIcon;
    public Sprite frame;
    public Sprite largeIcon;
}
[Serializable]
public class Chapter
{
    [SerializeField]
    private List<Level> levels = new List<Level>();
    public int id;
    public Sprite icon;


    public List<Level> Levels { get { return levels; } }

    public Level GetLevel(int levelId)
    {
        foreach (var level in levels)
        {
            if (level.id == levelId)
            {
                return level;
            }
        }
        throw new Exception("Level with id " + levelId + " not found in chapter " + id);
    }
    public int LevelsCount
    {
        get
        {
            return levels.Count;
        }
    }
    public int MinLevelId
    {
        get
        {
            // An empty level list makes this throw, and so GetChapterIdForLevel and isValid throw
            // as well.
            return levels[0].id;
        }
    }
    public int MaxLevelId
    {
        get
        {
            return levels[levels.Count - 1].id;
        }
    }

}
