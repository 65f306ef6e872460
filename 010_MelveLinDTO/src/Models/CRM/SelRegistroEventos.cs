namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Event selection request for Empresa and Revenda with Selecionados text.
    /// </summary>
    public class SelRegistroEventos
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
