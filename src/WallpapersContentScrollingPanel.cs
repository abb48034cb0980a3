/*
 * Scrolling panel that spreads serialized wallpaper entries across pages of countPerPage items. It
 * spawns one item prefab per entry, initialised with the entry, the fullscreen viewer and the
 * generator, then sets up the pagination bar for the page count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WallpapersContentScrollingPanel : ScrollingPanel
{
	[Space(20)] 
	[SerializeField] private FullscreenImageCanvasManager fullscreenImageCanvas = null;
	
	[SerializeField] private WallpaperGenerator wallpaperGenerator = null;
	
	[SerializeField] private List<WallpaperData> wallpapers = null;

	protected override void SpawnItems()
	{
		// Ceiling division: 10 wallpapers at 4 per page gives 2 with remainder 2, so 3 pages.
		int pageNumber = wallpapers.Count % countPerPage == 0 ? wallpapers.Count / countPerPage : wallpapers.Count / countPerPage + 1;

		pages = SpawnPages(pageNumber);

		for (int i = 0; i < wallpapers.Count; i++)
		{
			var wallpaperData = wallpapers[i];
			
			// Integer division picks the page: with 4 per page, entry 9 lands on page 2, counting
			// from zero.
			SpawnWallpaperInfo(wallpaperData, pages[i / countPerPage].transform);
		}
		
		paginationBarController.Init(pageNumber);
	}

	private void SpawnWallpaperInfo(WallpaperData wallpaperData, Transform pageTransform)
	{
		var itemObject = Instantiate(itemPrefab, pageTransform);
		var spawnedWallpaperLayout = itemObject.GetComponent<WallpaperContentInfo>();

		spawnedWallpaperLayout.Init(wallpaperData, fullscreenImageCanvas, wallpaperGenerator);
	}
}

/// <summary>
/// Serialized entry that is passed whole to each spawned item's Init.
/// </summary>
[Serializable]
public class WallpaperData
{
	public string titleKey = null;
	
	public Sprite sprite = null;

	public Vector2 logoPosition = Vector2.zero;
}
