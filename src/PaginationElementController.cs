/*
 * Single page dot whose active look is just its image being enabled; it starts inactive on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaginationElementController : MonoBehaviour
{
    [SerializeField] private Image paginationActiveStateImage;
    
    private void Awake()
    {
        SetActive(false);
    }

    public void SetActive(bool isActive)
    {
        paginationActiveStateImage.enabled = isActive;
    }
}
