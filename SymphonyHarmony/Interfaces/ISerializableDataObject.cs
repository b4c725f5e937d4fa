namespace Symphony.Harmony.Interfaces
{    
    /// <summary>
    /// Interface defining a callable object that is intended
    /// to be serialized and transfered across a network using JSON
    /// to serialize the object.
    /// </summary>
    public interface ISerializableDataObject
    {
        string Serialize();
        /// <summary>
        /// Should accept the JSON text that Serialize returns for the same type.
        /// </summary>
        void DeSerialize([System.Runtime.InteropServices.In]string jsonInput);
    }
}
