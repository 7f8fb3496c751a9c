namespace Perception.Interfaces
{
    /// <summary>The managers IProgram.GetManager hands out.</summary>
    public enum ManagerInterfaceType
    {
        SheetInterface = 0,
        ComponentInterface = 1,
        AutomationInterface = 2,
    }
}
