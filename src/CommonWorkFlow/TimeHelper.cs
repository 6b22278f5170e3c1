namespace CommonWorkFlow
{
    /// <summary>
    /// The game's frame rate, which also counts the logic frames of LogicScheduler.
    /// </summary>
    public static class TimeHelper
    {
        public const int GameIndex = 60;
    }
}
