/*
 * Links an outgoing invoice to per-vehicle ICMS values, using the six invoice key fields plus
 * Veiculo.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FatMovimentoSaidaVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public string Veiculo { get; set; }
        public decimal? ValDeveria { get; set; }
        public decimal? ValIcms { get; set; }
        /// <summary>
        /// ValIcmsPartilUfRem and ValIcmsPartilUfDest are held as separate nullable values and are
        /// not combined here.
        /// </summary>
        public decimal? ValIcmsPartilUfRem { get; set; }
        public decimal? ValIcmsPartilUfDest { get; set; }
    }
}
