using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.GUI.SharedResources;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Reads template files and picks the text of a locale from their localized texts. A localized
    /// text is either plain text or "tag:text" entries separated by '|', e.g.
    /// "en-US:Wall|es-ES:Muro"; a missing locale falls back to the first entry.
    /// </summary>
    internal static class LocalizationService
    {
        public static TemplatesPackage DeserializePackage(string xml)
        {
            return Deserialize<TemplatesPackage>(xml);
        }

        public static WallTemplateDefinition DeserializeToROS(string xml)
        {
            return Deserialize<WallTemplateDefinition>(xml);
        }

        public static string GetLocalizedValue(string text, string locale)
        {
            if (string.IsNullOrEmpty(text) || text.IndexOf('|') < 0 && !HasTag(text))
            {
                return text;
            }

            var entries = text.Split('|').Select(e => e.Split(new[] { ':' }, 2)).ToList();
            var match = entries.FirstOrDefault(e => e.Length == 2 && string.Equals(e[0].Trim(), locale, StringComparison.OrdinalIgnoreCase)) ?? entries[0];
            return match[match.Length - 1];
        }

        /// <summary>
        /// The template's picture of the given kind (base 64 SVG), drawn to a bitmap; null when the
        /// template has none.
        /// </summary>
        public static System.Windows.Media.ImageSource GetImageFromSvg(WallTemplateDefinition definition, TemplateFileType type)
        {
            var image = definition.Images.FirstOrDefault(i => i.Type == type);
            if (string.IsNullOrWhiteSpace(image?.Data))
            {
                return null;
            }

            using (var svg = new MemoryStream(Convert.FromBase64String(image.Data)))
            using (var bitmap = Svg.SvgDocument.Open<Svg.SvgDocument>(svg).Draw())
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                return WpfResourcesHelper.LoadImage(png.ToArray());
            }
        }

        private static bool HasTag(string text)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(text, @"^\s*[A-Za-z]{2}(-[A-Za-z]{2,4})?\s*:");
        }

        private static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
