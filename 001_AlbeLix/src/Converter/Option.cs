namespace AlbeLix.Converter
{
    /// <summary>
    /// Each member's name joins the test applied to the bound value with the Visibility used when
    /// that test does not show the element. The members carry no explicit values, so they are
    /// numbered by position from zero; inserting or reordering members shifts every later number,
    /// which matters wherever an Option is stored or passed as an integer. Two docs name a
    /// different state than their member name suggests: ToCounterToOneOrHigher repeats the
    /// ToCounterToOne text, and ToNullVisibleElseCollapsed covers both outcomes in one member.
    /// ToCounterToOne, ToCounterToOneOrHigher and ToCounterToTwoOrHigher carry no state suffix;
    /// their docs give Collapsed. Keep each doc in step with its member name when adding options,
    /// since a converter chooses its branch by member alone.
    /// </summary>
    public enum Option
    {
        /// <summary>
        /// ToBool to Visibility (Hidden)
        /// </summary>
        ToBoolHidden,
        /// <summary>
        /// ToBool to Visibility (Collapsed)
        /// </summary>
        ToBoolCollapsed,
        /// <summary>
        /// ToInverseBool to Visibility (Hidden)
        /// </summary>
        ToInverseBoolHidden,
        /// <summary>
        /// ToInverseBool to Visibility (Collapsed)
        /// </summary>
        ToInverseBoolCollapsed,
        /// <summary>
        /// ToCounterToNull to Visibility (Hidden)
        /// </summary>
        ToCounterToNullHidden,
        /// <summary>
        /// ToCounterToNull to Visibility (Collapsed)
        /// </summary>
        ToCounterToNullCollapsed,
        /// <summary>
        /// ToCounterToNull to Visibility (Visible)
        /// </summary>
        ToCounterToNullVisible,
        /// <summary>
        /// ToNull to Visibility (Hidden)
        /// </summary>
        ToNullHidden,
        /// <summary>
        /// ToNull to Visibility (Collapsed)
        /// </summary>
        ToNullCollapsed,
        /// <summary>
        /// ToNull to Visibility (Visible)
        /// </summary>
        ToNullVisible,
        /// <summary>
        /// ToNullOrEmpty to Visibility (Hidden)
        /// </summary>
        ToNullOrEmptyHidden,
        /// <summary>
        /// ToNullOrEmpty to Visibility (Collapsed)
        /// </summary>
        ToNullOrEmptyCollapsed,
        /// <summary>
        /// ToNullOrWhitespace to Visibility (Hidden)
        /// </summary>
        ToNullOrWhitespaceHidden,
        /// <summary>
        /// ToNullOrWhitespace to Visibility (Collapsed) 
        /// </summary>
        ToNullOrWhitespaceCollapsed,
        /// <summary>
        /// ToInverseNullOrWhitespace to Visibility (Hidden)
        /// </summary>
        ToInverseNullOrWhitespaceHidden,
        /// <summary>
        /// ToInverseNullOrWhitespace to Visibility (Collapsed)
        /// </summary>
        ToInverseNullOrWhitespaceCollapsed,
        /// <summary>
        /// ToInverseVisibility to Visibility (Hidden)
        /// </summary>
        ToInverseVisibilityHidden,
        /// <summary>
        /// ToInverseVisibility to Visibility (Collapsed)
        /// </summary>
        ToInverseVisibilityCollapsed,
        /// <summary>
        /// ToCounterToOne to Visibility (Collapsed)
        /// </summary>
        ToCounterToOne,
        /// <summary>
        /// ToCounterToOne to Visibility (Collapsed)
        /// </summary>
        ToCounterToOneOrHigher,
        /// <summary>
        /// ToCounterToTwoOrHigher to Visibility (Collapsed)
        /// </summary>
        ToCounterToTwoOrHigher,
        /// <summary>
        /// ToNull to Visibility (Visible) else Visibility (Collapsed)
        /// </summary>
        ToNullVisibleElseCollapsed
    }
}
