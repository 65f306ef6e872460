namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Named colour with its RGB value held as text.
    /// </summary>
    public class ListColorModel
    {
        public string NomeCor { get; set; }
        public string CorRgb { get; set; }
    }
}
