namespace Pragmatichess.BusinessLogic.Players
{
    /// <summary>
    /// AI agent has finished.
    /// </summary>
    public delegate void PlayerMovedEventHandler(object sender, PlayerMovedEventArgs e);
}
