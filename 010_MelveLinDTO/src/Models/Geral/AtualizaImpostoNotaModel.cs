/*
 * Pairs the six-field key with Pis and Cofins amounts and their bases.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AtualizaImpostoNotaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string TipoTransacao { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public int Contador { get; set; }

        /// <summary>
        /// These four are double, while AtualizaValorNota holds the same quantities as decimal?, so
        /// copying between the two needs explicit casts and a null check.
        /// </summary>
        public double ValPis { get; set; }

        public double ValCofins { get; set; }

        public double ValBasePis { get; set; }

        public double ValBaseCofins { get; set; }
    }
}
