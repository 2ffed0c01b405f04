using System.Collections.Generic;

/// <summary>
/// It deserializes from the json file to a object.
/// </summary>
public interface IDeserializable
{
    /// <summary>
    /// Updates the fields of the object with the new values of the serializedData
    /// </summary>
    /// <param name="serializedData">The new values to assign to this object</param>
    void Deserialize(List<object> serializedData);
        
}
