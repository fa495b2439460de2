namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The Position where the position of an AdView is set on the screen.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// AdView is positioned at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// AdView is positioned at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// AdView is positioned at the top left of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// AdView is positioned at the top right of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// AdView is positioned at the bottom left of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// AdView is positioned at the bottom right of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// AdView is centered both vertically and horizontally.
        /// </summary>
        Center,
    }
}
