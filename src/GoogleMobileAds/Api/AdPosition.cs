namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Screen anchors for a banner ad. Each value aligns the banner's edges or center with the
    /// screen's.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Places banner on the screen so that its top edge is aligned with the screen's 
        /// top edge and its horizontal center is aligned with the screen's horizontal center.
        /// </summary>
        Top,

        /// <summary>
        /// Places banner on the screen so that its bottom edge is aligned with the 
        /// screen's bottom edge and its horizontal center is aligned with the screen's 
        /// horizontal center.
        /// </summary>
        Bottom,

        /// <summary>
        /// Places banner on the screen so that its top edge is aligned with the screen's 
        /// top edge and its left edge is aligned with the screen's left edge.
        /// </summary>
        TopLeft,

        /// <summary>
        /// Places banner on the screen so that its top edge is aligned with the screen's 
        /// top edge and its right edge is aligned with the screen's right edge.
        /// </summary>
        TopRight,

        /// <summary>
        /// Places banner on the screen so that its bottom edge is aligned with the screen's 
        /// bottom edge and its left edge is aligned with the screen's left edge.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// Places banner on the screen so that its bottom edge is aligned with the screen's 
        /// bottom edge and its right edge is aligned with the screen's right edge.
        /// </summary>
        BottomRight,

        /// <summary>
        /// Places banner on the screen so that its center is aligned with the screen's center.
        /// </summary>
        Center
    }
}
