/*
 * Row of page dots: Init creates one element per page under this transform, and
 * UpdateActiveElement highlights one, turning off the previously highlighted one first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaginationBarController : MonoBehaviour
{
    [SerializeField] private PaginationElementController paginationElementPrefab;
    
    private List<PaginationElementController> paginationElements = new();

    private PaginationElementController lastActiveElement;
    
    public void Init(int count)
    {
        // Each call adds elements, so calling Init twice doubles the row.
        SpawnElements(count);
    }

    private void SpawnElements(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PaginationElementController paginationElementController = Instantiate(paginationElementPrefab, transform);
            paginationElements.Add(paginationElementController);
        }
    }

    public void UpdateActiveElement(int index)
    {
        lastActiveElement?.SetActive(false);
        
        // An index outside the list throws here, after the old element was already turned off.
        lastActiveElement = paginationElements[index];
        lastActiveElement?.SetActive(true);
    }
}
