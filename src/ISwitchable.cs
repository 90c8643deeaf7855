namespace Scan
{
    /// <summary>
    /// A page that takes a state when it is switched to with Navigate(page, state).
    /// </summary>
    public interface ISwitchable
    {
        void UtilizeState(object state);
    }
}
