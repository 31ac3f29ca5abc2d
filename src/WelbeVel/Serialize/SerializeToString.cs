using System;
using System.IO;
using System.Xml.Serialization;

namespace WelbeVel.Serialize
{
  /// <summary>
  /// Turns saved data into XML text for PlayerPrefs and back.
  /// </summary>
  public static class SerializeToString
  {
    public static string XmlSerializeToString<T>(T value)
    {
      using (var writer = new StringWriter())
      {
        new XmlSerializer(typeof(T)).Serialize(writer, value);
        return writer.ToString();
      }
    }

    /// <summary>
    /// An empty or unreadable string gives the default value, null for classes.
    /// </summary>
    public static T XmlDeserializeFromString<T>(string text)
    {
      if (string.IsNullOrEmpty(text))
      {
        return default(T);
      }

      try
      {
        using (var reader = new StringReader(text))
        {
          return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
      }
      catch (InvalidOperationException)
      {
        return default(T);
      }
    }
  }
}
