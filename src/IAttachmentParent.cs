/*
 * Parent side of attachments: add or remove an attachment, and list them all.
 */
using System.Collections.Generic;

public interface IAttachmentParent
{
    void AddAttachment(IAttachment attachment);
    void RemoveAttachment(IAttachment attachment);
    List<IAttachment> GetAttachments();
}
