/*
 * Turns a Documentation tree into XML and back through XmlSerializer. Serialize writes indented
 * UTF-8 to the given stream, and Deserialize reads it back.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.Documentation
{
  public static class DocumentationHelper
  {
    public const string Namespace = "http://codedocs.example/spSPL/CodeEditor/Documentation";

    public static Documentation Deserialize(Stream stream)
    {
      var serializer = new XmlSerializer(typeof(Documentation));
      // Default reader settings leave the caller's stream open when the reader is disposed.
      using (var xmlReader = XmlReader.Create(stream))
      {
        return (Documentation)serializer.Deserialize(xmlReader);
      }
    }

    public static void Serialize(Stream stream, Documentation documetation)
    {
      // Forwards to the generic overload, which builds its serializer from the static type T, here
      // Documentation.
      Serialize(documetation, stream);
    }

    private static void Serialize<T>(T item, Stream stream)
    {
      var serializer = new XmlSerializer(typeof(T));
      var settings = new XmlWriterSettings()
      {
        Indent = true,
        Encoding = Encoding.UTF8
      };
      // Disposing the writer flushes the XML to the stream. CloseOutput stays false, so the stream
      // itself stays open for the caller.
      using (var xmlWriter = XmlWriter.Create(stream, settings))
      {
        serializer.Serialize(xmlWriter, item);
      }
    }
  }
}
