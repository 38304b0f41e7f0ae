/// <summary>
/// Shared contract that lets any popup be closed through one ClosePopup call.
/// </summary>
public interface PopupInterface
{
    void ClosePopup();
}
