/// <summary>
/// Attachment contract: attach to or detach from a parent, and read the current parent.
/// </summary>
public interface IAttachment
{
    void AttachTo(IAttachmentParent owner);
    void DetachFromParent();
    IAttachmentParent Parent { get; }
}
