namespace Perception.Interfaces
{
    /// <summary>The registration of a script user with the script manager; Unregister ends it.</summary>
    public interface IUserRegistrationObject
    {
        bool Registered { get; }
        void Unregister();
    }
}
