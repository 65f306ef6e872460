/*
 * Carries one part line with stock item identifiers, unit price, quantity and discount, ValFrete,
 * ValSeguro, ValEmbalagem and ValEncargosFinanceiros, and a wide set of IPI, PIS, COFINS and FCP
 * bases, rates and values. Most amounts are nullable decimals, so an absent amount is null rather
 * than 0. Flags such as IPIVenda, Substituicao and the CalculaPisCofins pair are strings. No
 * validation attributes are applied.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class PecasOSModel
    {
        public int ItemEstoque { get; set; }

        /// <summary>
        /// A non-nullable decimal, so it is 0 when unset, unlike the nullable amounts below.
        /// </summary>
        public decimal ValUnitario { get; set; }

        public string ItemEstoquePub { get; set; }

        public int? ItemEStoquePubPAF { get; set; }

        public string DesItemEstoque { get; set; }

        /// <summary>
        /// PosicaoFiscal is a string here, while DadosNFEntradaSaidaVeiculoModel holds it as a
        /// long.
        /// </summary>
        public string PosicaoFiscal { get; set; }

        public int? Kit { get; set; }

        public decimal? ValFrete { get; set; }

        public decimal? ValSeguro { get; set; }

        public decimal? ValEmbalagem { get; set; }

        public decimal? ValEncargosFinanceiros { get; set; }

        public string AcrescimoDesconto { get; set; }

        public decimal? AliquotaIPI { get; set; }

        public string IPIVenda { get; set; }

        public decimal? PctPisImporta { get; set; }

        public decimal? PctCofinsImporta { get; set; }

        public decimal? BasePis { get; set; }

        public decimal? BaseCofins { get; set; }

        public string TipoServico { get; set; }

        public int? SecaoOficina { get; set; }

        public int NroOS { get; set; }

        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }

        public int NroLancamento { get; set; }

        public string TipoServicoOS { get; set; }

        public int? PoliticaPrecoPeca { get; set; }

        public decimal? ValICMSComoDesconto { get; set; }

        public decimal Quantidade { get; set; }

        /// <summary>
        /// ValDesconto and PerDesconto are both optional, and nothing here derives one from the
        /// other, so either or both may be set.
        /// </summary>
        public decimal? ValDesconto { get; set; }

        public decimal? PerDesconto { get; set; }

        public string TipoPedidoRenault { get; set; }

        /// <summary>
        /// A non-nullable int that reads 0 when unset, whereas CodigoTributacaoBonif may be null.
        /// </summary>
        public int CodigoTributacaoS { get; set; }

        public int? CodigoTributacaoBonif { get; set; }

        public string Substituicao { get; set; }

        public decimal? ValBCFCPST { get; set; }

        public decimal? AliqFCPST { get; set; }

        public decimal? ValFCPST { get; set; }

        public string CalculaPisCofinsSTMonoFase { get; set; }

        public string CalculaPisCofinsSTNaomonof { get; set; }

        public decimal? ValBCFCP { get; set; }

        public decimal? AliqICMSCombProbe { get; set; }

        public decimal? ValICMSCombPobreza { get; set; }

        public string Situacao { get; set; }

        public string DrtRENNOTIA { get; set; }

        public string GarRecallLANRERIA { get; set; }

        /// <summary>
        /// Initialised to 1, so an object initializer or deserializer that never sets it leaves 1
        /// instead of the int default 0.
        /// </summary>
        public int IndTot { get; set; } = 1;
    }
}
