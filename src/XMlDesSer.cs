/*
 * Converts objects of any type that XmlSerializer can handle to XML text and back, routing both
 * directions through an in-memory stream and UTF-8 bytes.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class XMlDesSer
{
    /// <summary>
    /// 将一个对象序列化为XML字符串
    /// </summary>
    /// <param name="obj">要序列化的对象</param>
    /// <returns>序列化产生的XML字符串</returns>
    public static string XmlSerialize<T>(T obj)
    {
        string xmlString = string.Empty;
        //创建序列化对象
        XmlSerializer xs = new XmlSerializer(typeof(T));
        using (MemoryStream ms = new MemoryStream())
        {
            //序列化对象
            xs.Serialize(ms, obj);
            // The whole buffer is decoded as UTF-8 to form the returned string.
            xmlString = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        return xmlString;

    }
    /// <summary>
    /// 将一个XML字符串反序列化为一个对象
    /// </summary>
    /// <typeparam name="T">反序列化后的对象</typeparam>
    /// <param name="xmlString">要反序列化的XML字符串</param>
    /// <returns></returns>
    public static T XmlDeserialize<T>(string xmlString)
    {
        T obj = default(T);
        XmlSerializer xs = new XmlSerializer(typeof(T));
        // The string is re-encoded as UTF-8 and read through an XmlReader; malformed XML, or a
        // root element that does not match T, makes Deserialize throw, and the exception
        // propagates to the caller.
        using (Stream s = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString)))
        {
            using (XmlReader reader = XmlReader.Create(s))
            {
                obj = (T)xs.Deserialize(reader);
            }
        }
        return obj;
    }
}
