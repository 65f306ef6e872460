namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Planned sale per visit: Contato, Interesse and Modelo text, Empresa, Revenda and a decimal
    /// QtdPretendida.
    /// </summary>
    public class VendaPrevistaVisitaModel
    {
        public string Contato { get; set; }
        public int Empresa { get; set; }
        public string Interesse { get; set; }
        public string Modelo { get; set; }
        public decimal QtdPretendida { get; set; }
        public int Revenda { get; set; }
    }
}
