namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Filter of the selection dialog of a customer's parts invoices (FAT_MOVIMENTO_CAPA).
    /// </summary>
    public class FatMovimentoCapaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public string Selecionados { get; set; }
    }
}
