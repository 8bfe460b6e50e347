/*
 * String keys for resources that draw state markers, with one group for ok, warn and error states
 * plus two arrow markers. StateMarkerResourcePath points at the XAML dictionary where these keys
 * are defined. A caller can load a single entry with ResourcesHelper.GetResourceByName, passing
 * this URI and a key.
 */
namespace Lanbevel.Utils.Wpf
{
    using System;
    using Lanbevel.Utils.ExtensionMethods;

    public static class StateMarkerKeys
    {
        public const string ArrowRightGreenMarker = "StateMarkerKeys_ArrowGreenYellowMarkerShape";

        public const string ArrowRightYellowMarker = "StateMarkerKeys_ArrowRightYellowMarkerShape";

        /// <summary>
        /// Each state group has seven keys: the marker shape, a thumb marker, fill and border
        /// colors, and fill and border brushes.
        /// </summary>
        public const string ErrorMarker = "StateMarkerKeys_ErrorMarkerShape";

        public const string ErrorMarkerColor = "StateMarkerKeys_ErrorMarkerColor";

        public const string ErrorMarkerBorderColor = "StateMarkerKeys_ErrorMarkerBorderColor";

        public const string ErrorMarkerBrush = "StateMarkerKeys_ErrorMarkerBrush";

        public const string ErrorMarkerBorderBrush = "StateMarkerKeys_ErrorMarkerBorderBrush";

        public const string ErrorThumbMarker = "StateMarkerKeys_ErrorThumbMarker";

        public const string OkMarker = "StateMarkerKeys_OkMarkerShape";

        public const string OkThumbMarker = "StateMarkerKeys_OkThumbMarker";

        public const string OkMarkerColor = "StateMarkerKeys_OkMarkerColor";

        public const string OkMarkerBorderColor = "StateMarkerKeys_OkMarkerBorderColor";

        public const string OkMarkerBrush = "StateMarkerKeys_OkMarkerBrush";

        public const string OkMarkerBorderBrush = "StateMarkerKeys_OkMarkerBorderBrush";

        public const string WarnMarker = "StateMarkerKeys_WarnMarkerShape";

        public const string WarnThumbMarker = "StateMarkerKeys_WarnThumbMarker";

        public const string WarnMarkerColor = "StateMarkerKeys_WarnMarkerColor";

        public const string WarnMarkerBorderColor = "StateMarkerKeys_WarnMarkerBorderColor";

        public const string WarnMarkerBrush = "StateMarkerKeys_WarnMarkerBrush";

        public const string WarnMarkerBorderBrush = "StateMarkerKeys_WarnMarkerBorderBrush";

        /// <summary>
        /// Built from a relative path through the ToLocalUri extension; it is a static readonly
        /// field, not a constant, because a Uri cannot be a const.
        /// </summary>
        public static readonly Uri StateMarkerResourcePath = "Resources/MarkerResources.xaml".ToLocalUri();
    }
}
