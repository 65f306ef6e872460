namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One option of a drop-down list: its code (null for the empty option) and text.
    /// </summary>
    public class ListaDropdown
    {
        public int? Value { get; set; }
        public string Descricao { get; set; }
    }
}
