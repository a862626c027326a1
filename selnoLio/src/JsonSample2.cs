/*
 * Parses a hard-coded album JSON string into a LitJson JsonData tree and logs values read from it.
 * Start builds the text and hands it to LoadAlbumData, which indexes nested objects by key and the
 * tracks array by position, then casts entries to string and int.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// JsonData 比较灵活方便
/// </summary>
public class JsonSample2 : MonoBehaviour
{
    void Start()
    {
        string jsonString = @"
          {
            ""album"" : {
              ""name""   : ""The Dark Side of the Moon"",
              ""artist"" : ""Pink Floyd"",
              ""year""   : 1973,
              ""tracks"" : [
                ""Speak To Me"",
                ""Breathe"",
                ""On The Run""
              ]
            }
          }
        ";
        LoadAlbumData(jsonString);
    }

    /// <summary>
    /// JsonData 比较灵活方便
    /// </summary>
    /// <param name="json_text"></param>
    public static void LoadAlbumData(string json_text)
    {
        Debug.Log("Reading data from the following JSON string:" + json_text);

        // JsonMapper的ToObject函数参数是一个JSON字符串，返回一个JsonData对象
        JsonData jsonObject = JsonMapper.ToObject(json_text);

        // 获取对象的每一个元素：JsonData对象可以使用[]操作获取对象的每一个元素
        Debug.Log("album name" + jsonObject["album"]["name"]);

        //使用强制类型转换将数据自动转换为指定类型
        string artist = (string)jsonObject["album"]["artist"];
        // The year 1973 is written without a decimal point, so the int cast matches the parsed
        // number.
        int year = (int)jsonObject["album"]["year"];
        Debug.Log("artist " + artist);
        Debug.Log("year " + year);

        //访问数组成员
        Debug.Log("First track :" + jsonObject["album"]["tracks"][0]);
    }

}
