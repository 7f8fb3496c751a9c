namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Properties a data provider carries besides its data: the identifier it was made for.
    /// </summary>
    public class DataProviderProperties
    {
        public DataProviderProperties(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
    }
}
