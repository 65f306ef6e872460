namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The IsEmpty() form the vehicle modules write for a text with nothing in it.
    /// </summary>
    public static class StringIsEmptyExtension
    {
        /// <summary>True when the text is null or has no characters.</summary>
        public static bool IsEmpty(this string valor)
        {
            return string.IsNullOrEmpty(valor);
        }
    }
}
