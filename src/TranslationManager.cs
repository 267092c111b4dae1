using UnityEngine;

/// <summary>
/// Manages the translation.
/// </summary>
public class TranslationManager : MonoBehaviour
{
	/// <summary>
	/// Returns a boolean, which determines if the translation dictionary has been initialized or not.
	/// </summary>
	/// <value><c>true</c> if is initialized; otherwise, <c>false</c>.</value>
	public static bool IsInitialized
	{
		get {
			// Any entry at all counts as initialized, so an empty server reply leaves it false.
			return dictionary.Values.Count > 0;
		}
	}


	/// <summary>
	/// The dictionary for translation takes a json object containing several fixed keys and corresponding translations.
	/// </summary>
	private static JsonObject dictionary = new JsonObject();

	/// <summary>
	/// Initializes the specified json object as dictionary.
	/// After getting all translations from the server, this method should be called to initialize 
	/// any further translation for words or strings.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void Initialize(JsonObject obj)
	{
		dictionary = obj;
	}

	/// <summary>
	/// Gets the translation for a specific word. This word is an entry in the dictionary, which was 
	/// given by the server-call.
	/// </summary>
	/// <returns>The translated word.</returns>
	/// <param name="key">Key.</param>
	public static string GetTranslation(string key)
	{
		if (!string.IsNullOrEmpty(key))
		{
			if (dictionary.ContainsKey(key))
			{
				// Stored texts hold a written backslash-n sequence, which becomes a real line
				// break.
				return dictionary.GetString(key).Replace("\\n", "\n");
			}
		}

		// Missing or empty keys fall back to the key itself, so unknown texts appear as their key.
		return key;
	}
}
