/*
 * Serialized data tying a parent attachment to child attachments: an id, grid offsets, the parent
 * and the children.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridElementAttachmentLink : MonoBehaviour
{
    public int childAttachmentId;
    public GridPosition[] childAttachmentOffsets;
    public GridElementAttachment parent;
    public List<GridElementAttachment> children;
}
