/*
 * Carries two decimal totals, TotalCustoContabil and TotalCustoReposicao, with origin and seller
 * fields. They are keyed by the six fields Empresa through Contador, which
 * AtualizaImpostoNotaModel and AtualizaValorNota also use.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AtualizaCustoContabilEReposicaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string TipoTransacao { get; set; }

        public long NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public int Contador { get; set; }

        public decimal TotalCustoContabil { get; set; }

        public decimal TotalCustoReposicao { get; set; }

        /// <summary>
        /// Only FatOperacaoOrigem and the two seller fields are nullable, so an unset RevendaOrigem
        /// or EmpresaOrigem reads as 0 rather than null.
        /// </summary>
        public int? FatOperacaoOrigem { get; set; }

        public int RevendaOrigem { get; set; }

        public int EmpresaOrigem { get; set; }

        public int? RevendaVendedor { get; set; }

        public int? EmpresaVendedor { get; set; }
    }
}
