/*
 * Holds the header totals of an invoice movement under the leading Empresa, Revenda,
 * TipoTransacao, NumeroNotaFiscal, SerieNotaFiscal and Contador fields, which the other
 * FatMovimento classes share.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FatMovimento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; } 
        public long NumeroNotaFiscal{ get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        /// <summary>
        /// All totals are nullable decimals, and lifted arithmetic turns any sum that includes a
        /// null into null; for example, 100 + null gives null.
        /// </summary>
        public decimal? ValFretePf { get; set; }
        public decimal? TotNotaFiscal { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValFundoReserva { get; set; }
        public decimal? ValDescIncondicional { get; set; }
        public decimal? TotQuantidades { get; set; }
        public char? SomaPisCofins { get; set; }
        public char? IcmsdesoneradoDescontadonota { get; set; }
        public int? Operacao { get; set; }
    }
}
