/*
 * Inputs for working out payment conditions: a global discount by value and by percentage, the
 * client, an optional invoice number and series, and several optional switches, on top of the
 * inherited attendance identification.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosCondicoesPagamentoModel : DadosIdentificacaoAtendimentoModel
    {
        public bool SomaIcmsNormalEmNotaPecaImportada { get; set; }

        public bool ConsiderarCustoFinanceiro { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// ValorDescontoGlobal and PercentualDescontoGlobal are separate fields, and nothing here
        /// keeps them consistent with each other.
        /// </summary>
        public double ValorDescontoGlobal { get; set; }
        public double PercentualDescontoGlobal { get; set; }
        public int Cliente { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public bool? AplicaValorFranquia { get; set; }
        public char? DescontarValorICMSDesoneradoNota { get; set; }
        public int? NroSolicitacao { get; set; }
        public char? ScaContratoManutencao { get; set; }
        public double? ValorCompra { get; set; }
        public bool? OrigemTelaSaidaVeiculos { get; set; }
    }
}
