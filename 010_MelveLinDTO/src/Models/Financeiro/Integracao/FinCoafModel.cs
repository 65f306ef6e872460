/*
 * Carries a batch number with an optional one-character status flag and web-service flag.
 */
namespace MelveLin.DTO.Models.Financeiro.Integracao
{
    public class FinCoafModel
    {
        public int Lote { get; set; }
        public char? StatusLote { get; set; }
        public char? UtilizaWebService { get; set; }
    }
}
