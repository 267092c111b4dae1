/// <summary>
/// What <see cref="Json.Decode"/> gives for a server answer. Only a <see cref="JsonObject"/> holds
/// data; NetworkManager treats any other kind as a weird server response.
/// </summary>
public interface IJsonResult
{
    /// <summary>
    /// Returns the answer as an object, or null when it is not one.
    /// </summary>
    JsonObject ToObject();
}
