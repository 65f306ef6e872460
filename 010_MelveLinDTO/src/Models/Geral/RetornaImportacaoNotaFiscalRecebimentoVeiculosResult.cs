/*
 * Extends FatMovimentoCapaDadosModel with Veiculo, Vendedor and NovoUsado, as
 * RetornaInfoDeNotaFiscalSaidaModel does, plus four nullable Pct decimals and ValBonusVeiculo.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations.Schema;

    public class RetornaImportacaoNotaFiscalRecebimentoVeiculosResult : FatMovimentoCapaDadosModel
    {
        public string Veiculo { get; set; }

        /// <summary>
        /// Vendedor is a non-nullable int, so an absent value reads as 0.
        /// </summary>
        public int Vendedor { get; set; }

        public char? NovoUsado { get; set; }

        public decimal? PctBasePis { get; set; }

        public decimal? PctBaseCofins { get; set; }

        public decimal? PctPisImporta { get; set; }

        public decimal? PctCofinsImporta { get; set; }

        public decimal? ValBonusVeiculo { get; set; }
    }
}
