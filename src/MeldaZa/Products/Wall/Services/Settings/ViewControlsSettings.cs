/*
 * Visibility flags for the view cube and the coordinate sign, serialized by data contract; the
 * defaults, cube shown and sign hidden, come from Init, which also runs before deserialization.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace MeldaZa.Products.Wall.Services.Settings
{
    [DataContract(Name = "WallViewControlsSettings", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class ViewControlsSettings
    {
        public ViewControlsSettings()
        {
            Init();
        }

        /// <summary>
        /// Copies both flags from other; a null argument throws.
        /// </summary>
        public ViewControlsSettings(ViewControlsSettings other)
        {
            IsCoordinateSignVisible = other.IsCoordinateSignVisible;
            IsViewCubeVisible = other.IsViewCubeVisible;
        }

        public static ViewControlsSettings Default
        {
            get { return new ViewControlsSettings(); }
        }

        [DataMember(Order = 10)]
        public bool IsViewCubeVisible { get; set; }

        [DataMember(Order = 20)]
        public bool IsCoordinateSignVisible { get; set; }

        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            Init();
        }

        private void Init()
        {
            IsCoordinateSignVisible = false;
            IsViewCubeVisible = true;
        }
    }
}
