/*
 * Models return records of a proposal and the accounts that feed them. FiltroPropostaFIModel
 * supplies the four keys Empresa, Revenda, Proposta and Negociacao. ResumoRetornosFIModel adds
 * sequence, type, totals and status to those keys, and DetalhesRetornoFIModel adds values, dates,
 * taxes and invoice data on top. ContaRetornoFIModel ties one account value to a proposal, while
 * ContaFIModel extends FiltroContaFIModel's company and entry-type filter. Column attributes name
 * database columns, and properties without one, such as NomeCliente, carry no column name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DetalhesRetornoFIModel : ResumoRetornosFIModel
    {
        /// <summary>
        /// Copies only DescricaoSituacao, Despesas and Receitas from baseData. The keys, Sequencia,
        /// TipoRetorno, Situacao and invoice fields keep their current values, and a null baseData
        /// throws NullReferenceException. For example, a summary with Receitas 1500.0 and Despesas
        /// 200.0 gives this object those two totals and leaves its own Situacao untouched.
        /// </summary>
        public void CarregaDadosBase(ResumoRetornosFIModel baseData)
        {
            DescricaoSituacao = baseData.DescricaoSituacao;
            Despesas = baseData.Despesas;
            Receitas = baseData.Receitas;
        }

        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        public string NomeCliente { get; set; }

        [Column("VAL_REFERENCIA")]
        public double? ValorReferencia { get; set; }

        [Column("VAL_ADIANTAMENTO")]
        public double? ValorAdiantamento { get; set; }

        [Column("VAL_RECEBIDO")]
        public double? ValorRecebido { get; set; }

        [Column("DTA_VENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        [Column("DTA_RECEBIMENTO")]
        public DateTime? DataRecebimento { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Column("CONTADOR")]
        public int? Contador { get; set; }

        /// <summary>
        /// Each percentage and its value are separate properties, and nothing here computes one
        /// from the other or from ValorReferencia.
        /// </summary>
        [Column("PER_IRRF")]
        public double? ImpostoRendaRFPercentual { get; set; }

        [Column("VAL_IRRF")]
        public double? ImpostoRendaReceitaFederal { get; set; }

        [Column("PER_RETORNO")]
        public double? RetornoPercentual { get; set; }

        [Column("PER_COMISSAO")]
        public double? ComissaoPercentual { get; set; }

        [Column("VAL_COMISSAO")]
        public double? ValorComissao { get; set; }

        [MaxLength(15)]
        [Column("CONTROLE")]
        public string Controle { get; set; }

        [Column("VAL_TAC")]
        public double? ValorTac { get; set; }

        [Column("VAL_TAC_REC")]
        public double? ValorTacRecebido { get; set; }

        [Column("DTA_TAC_REC")]
        public DateTime? DataRecebimentoTac { get; set; }

        [Column("NUMERO_NOTA_FISCAL_TAC")]
        public long? NumeroNotaFiscalTac { get; set; }

        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL_TAC")]
        public string SerieNotaFiscalTac { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_TAC")]
        public string TipoTransacaoTac { get; set; }

        [Column("CONTADOR_TAC")]
        public int? ContadorTac { get; set; }

        [MaxLength(200)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        [Column("MOTIVO")]
        public int? Motivo { get; set; }

        [Column("VENDEDOR_AGREGADO")]
        public int? VendedorAgregado { get; set; }

        public string NomeVendedor { get; set; }

        [Column("DTA_LANCAMENTO")]
        public DateTime? DataLancamento { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value, so only "S" or "N" pass, while "s" or "SN"
        /// fail. Null or empty values skip the check.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[SN]", ErrorMessage = "Use S - Sim ou N - Não")]
        [Column("FIB_INTEGRADO")]
        public string FibIntegrado { get; set; }
    }

    public class ResumoRetornosFIModel : FiltroPropostaFIModel
    {
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }

        [MaxLength(1)]
        [Column("TIPO_RETORNO")]
        public string TipoRetorno { get; set; }

        public string DescricaoTipoRetorno { get; set; }

        /// <summary>
        /// Receitas and Despesas are plain doubles that default to 0, while Retorno is nullable,
        /// and no code here derives Retorno from them.
        /// </summary>
        public double Receitas { get; set; }
        public double Despesas { get; set; }

        public double? Retorno { get; set; }

        /// <summary>
        /// Situacao accepts exactly one of P, A, M, F or C. DescricaoSituacao is stored separately,
        /// and no rule ties it to the code.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[PAMFC]", ErrorMessage = "Use P - Pendente, A - Andamento, M - Baixado, F - NF Emitida ou C - Cancelado")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        public string DescricaoSituacao { get; set; }

        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }

        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
    }

    public class ContaRetornoFIModel : FiltroPropostaFIModel
    {
        public int Sequencia { get; set; }

        public int Conta { get; set; }

        public string DescricaoConta { get; set; }

        [MaxLength(1)]
        public string TipoRetorno { get; set; }

        /// <summary>
        /// Unlike FiltroContaFIModel, TipoLancamento here accepts only C or D, not '*'. It is not
        /// Required, so null passes.
        /// </summary>
        [MaxLength(1), RegularExpression("[CD]", ErrorMessage = "Use C - Receita ou D - Despesa")]
        public string TipoLancamento { get; set; }

        public double Valor { get; set; }
    }

    public class ContaFIModel : FiltroContaFIModel
    {
        public int Conta { get; set; }

        [MaxLength(30)]
        public string DescricaoConta { get; set; }

        public double ValorDefault { get; set; }
    }

    public class FiltroContaFIModel
    {
        [Required]
        public int Empresa { get; set; }

        [MaxLength(1)]
        public string TipoRetorno { get; set; }

        /// <summary>
        /// Required together with "[CD*]" allows exactly "C", "D" or "*", because '*' inside
        /// brackets is a literal character. Null or empty values fail through Required.
        /// </summary>
        [Required, MaxLength(1), RegularExpression("[CD*]", ErrorMessage = "Use C - Receita, D - Despesa ou * - Qualquer tipo")]
        public string TipoLancamento { get; set; }

        public double Bonus { get; set; }
    }

    public class ValorAssociadoModel
    {
        public double Valor { get; set; }
    }

    public class IdAssociadoModel
    {
        public int Valor { get; set; }
    }

    public class FiltroPropostaFIModel
    {
        /// <summary>
        /// ResumoRetornosFIModel, DetalhesRetornoFIModel and ContaRetornoFIModel all inherit these
        /// four keys. Required on these ints is met even at 0.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
        [Required]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }
    }
}
