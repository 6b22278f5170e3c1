namespace CommonWorkFlow.UIBase
{
    /// <summary>
    /// How WindowSwitch treats the current panel when another opens.
    /// </summary>
    public enum OpenPanelType
    {
        Open_Mul,
        Open_Single,
        Open_Single_WithFunction,
        Open_NotDisable
    }
}
