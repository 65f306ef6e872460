namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Holds the Items and Valores texts of a ListaRamos entry, both plain strings.
    /// </summary>
    public class ListaRamos
    {
        public string Items { get; set; }
        public string Valores { get; set; }
    }
}
