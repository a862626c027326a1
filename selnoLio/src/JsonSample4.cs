/*
 * Builds, through a LitJson JsonWriter into a StringBuilder, an array of 1, 2, 3 and an object
 * whose color is blue, pairing each Start with its End, then logs it.
 */
using UnityEngine;
using LitJson;
using System.Text;

public class JsonSample4 : MonoBehaviour 
{
    void Start () 
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new LitJson.JsonWriter(sb);
        jw.WriteArrayStart();
        jw.Write(1);
        jw.Write(2);
        jw.Write(3);
        jw.WriteObjectStart();
        jw.WritePropertyName("color");
        jw.Write("blue");
        jw.WriteObjectEnd();
        jw.WriteArrayEnd();
        Debug.Log("sb " + sb.ToString());
    }
}
