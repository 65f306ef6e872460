namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Entry data for a new contact, holding only Empresa and Revenda.
    /// </summary>
    public class NovoContatoEntradaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
