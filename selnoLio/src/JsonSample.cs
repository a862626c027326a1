using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 测试类
/// </summary>
public class Person
{
    public string Name { get; set; }
    public int Age { get; set; }
    public DateTime Birthday { get; set; }
}

/// <summary>
/// 对象和 Json的相互转换
/// </summary>
public class JsonSample : MonoBehaviour
{
    private void Start()
    {
        // The object-to-text sample runs first, but neither sample uses the other's output.
        PersonToJson();
        JsonToPerson();
    }

    /// <summary>
    /// 在很多情况下,创建一个类，并使用 JsonMapper 的方法来序列化和反序列化 JSON 数据是非常有用的。
    /// 要将一个对象编码为 JSON 数据一个字符串,只需调用静态方法ToJson（）。
    /// 类实例序列化为 JSON 时的注意事项，类的所有公共属性（可读和可写的）将被序列化为 JSON 数据
    /// 不方便为每个类创建新文件时，可以使用嵌套类
    /// </summary>
    public static void PersonToJson()
    {
        Person person = new Person();
        person.Name = "jack";
        person.Birthday = new DateTime(1999, 2, 2);
        person.Age = 51;

        // Every public read/write property of Person, Birthday included, is written out, so adding
        // a public property changes this text.
        string json = JsonMapper.ToJson(person);
        Debug.Log("PersonToJson : " + json);
    }

    /// <summary>
    /// 使用 JsonMapper 的 ToObject 静态方法将一个 JSON 格式的字符串转换为一个对象
    /// </summary>
    public static void JsonToPerson()
    {
        var jsonString = @"
        {
            ""Name"": ""jack"",
            ""Age"" : 57,
            ""Birthday"" : ""02/07/1478 00:00:00""
        }";

        // The JSON keys must match Person's property names, and the Birthday string is converted
        // into a DateTime.
        Person person = JsonMapper.ToObject<Person>(jsonString);
        Debug.Log("JsonToPerson Thomas age {0}" + person.Age);
    }

}
