/*
 * Walks a JSON string token by token with a LitJson JsonReader, logging each token, its value and
 * the value's runtime type, using a sample holding string, integer, boolean, decimal and array
 * fields.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Direct reading with JsonReader
/// </summary>
public class JsonSample3 : MonoBehaviour {

    private void Start()
    {
    string json = @"{
            ""name""  : ""Bill"",
            ""age""   : 32,
            ""awake"" : true,
            ""n""     : 1994.0226,
            ""note""  : [ ""life"", ""is"", ""but"", ""a"", ""dream"" ]
          }";
        PrintJson(json);
    }

    public static void PrintJson(string json)
    {
        JsonReader reader = new LitJson.JsonReader(json);
        while (reader.Read())
        {
            // Tokens without a Value get an empty type string rather than calling GetType on null.
            string readerType = (reader.Value != null ? reader.Value.GetType().ToString() : string.Empty);
            Debug.Log("reader.Token: " + reader.Token);
            Debug.Log("reader.Value: " + reader.Value);
            Debug.Log("Type: " + readerType);
        }
    }
}
