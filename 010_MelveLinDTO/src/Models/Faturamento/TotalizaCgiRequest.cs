/*
 * Carries the inputs of a totalization call for an entry invoice in flat form. It nests the
 * invoice key and the ValidaTotalizaCgiRequest answers, and it requires Empresa, Revenda and
 * Usuario. Most of its bool switches match those of ConsolidaCgiRequest. It lacks Devolucao,
 * FatOperacaoOrigem, NrContato, Caixa, NotaImportada and RespostaItensSemNCM.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class TotalizaCgiRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public FatMovimentoCapaBaseModel IdentificaNotaEntrada { get; set; }
        public ValidaTotalizaCgiRequest PerguntasValidacao { get; set; }
        public int Teste { get; set; }
        public int NumeroNF { get; set; }
        public string SerieNF { get; set; }
        public string TipoTransacaoNF { get; set; }
        public int ContadorNF { get; set; }
        public bool ImprimirNF { get; set; }
        /// <summary>
        /// A non-nullable char here, where ConsolidaCgiRequest has char?, so an unset value is '\0'
        /// and never null.
        /// </summary>
        public char RespostaImprimirNF { get; set; }
        public bool FreteCodTributItens { get; set; }
        public bool ImprimeNFImportados { get; set; }
        public bool UsarEstesVlrsICMSRet { get; set; }
        public bool CalculaICMSRetARessarcir { get; set; }
        public bool UsarEstesVlrsICMSNormal { get; set; }
        public bool UsarEstesVlrsPisCofins { get; set; }
        public bool UsarEsteVlrFreteRateio { get; set; }
        public bool UsarEstesVlrsICMSOutros { get; set; }
        public bool UsarBasePisCofinsInformada { get; set; }
        public bool UsarEstesVlrsICMSRetRecol { get; set; }
        public bool UsarCustoMedio { get; set; }
        public bool EstpecasSt { get; set; }
        public bool SomaFretePFIcmret { get; set; }
        public bool PedeCodTributacao { get; set; }
        public int TipoDesconto { get; set; }
        /// <summary>
        /// An int here, whereas TotalizaRequest holds MargemLucro as double?.
        /// </summary>
        public int MargemLucro { get; set; }
        public bool NotaDevolvida { get; set; }
        public bool Conferencia { get; set; }
        public decimal TotMercadoriaDevolvida { get; set; }
        public double AliqICMSDiferRev { get; set; }
        public bool UsaRateioFrete { get; set; }
        public bool NCMXml { get; set; }
        public bool FretePorFora { get; set; }
        /// <summary>
        /// The Despesa fields are strings here, while TotalizaRequest types DespesaNumero,
        /// DespesaContador and DespesaCliente as long?.
        /// </summary>
        public string DespesaCliente{ get; set; }
        public string DespesaNumero { get; set; }
        public string DespesaSerie { get; set; }
        public string DespesaTransacao { get; set; }
        public string DespesaContador { get; set; }
        public string NomeCliente { get; set; }
        public string DespesaOrigem { get; set; }
        public string DespesaDtaDocumento { get; set; }
        public bool EhConhecTransp { get; set; }
        public bool ClienteCws { get; set; }
        /// <summary>
        /// The answer fields are nullable chars, so null stays apart from any letter.
        /// </summary>
        public char? RespostaUsarEstesVlrsICMSRet { get; set; }
        public bool CustoMedio { get; set; }
        public string ScaLocalOperacao { get; set; }
        public char? RespostaChaveNFeDiferente { get; set; }
        public char? RespostaUsarMesmoNumeroNF { get; set; }
    }
}
