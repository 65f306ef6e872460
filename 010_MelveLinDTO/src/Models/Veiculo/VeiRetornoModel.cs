/*
 * Defines a return record mapped column by column, together with request and result shapes built
 * from its columns. VeiRetornoModel carries the full row under a five-part key.
 * LimpaNotaFiscalVeiRetornoRequestModel names a nota fiscal by its columns alone, and
 * AlterarVeiRetornoRequestModel adds the row key to those columns.
 * VeiRetornoComissaoFIParametrosModel and VeiRetornoComissaoFIModel bound their values with Range
 * and MaxLength attributes. The last three classes carry a proposal return line and two validation
 * outcomes. Every rule here is a DataAnnotations attribute, so it only takes effect when a
 * validator or model binding evaluates the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Five properties carry [Key], so Empresa, Revenda, Proposta, Negociacao and Sequencia
    /// together identify one row, and changing any of them addresses a different row. The other
    /// value-type columns are not nullable, so an instance built without setting them holds 0 or
    /// DateTime.MinValue, which cannot be told apart from a stored zero. Besides the key, Situacao
    /// is the only member marked [Required].
    /// </summary>
    public class VeiRetornoModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Key]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// REVENDA
        /// </summary>
        [Required]
        [Key]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// PROPOSTA
        /// </summary>
        [Required]
        [Key]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
        /// <summary>
        /// NEGOCIACAO
        /// </summary>
        [Required]
        [Key]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }
        /// <summary>
        /// SEQUENCIA
        /// </summary>
        [Required]
        [Key]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }
        /// <summary>
        /// TIPO_RETORNO
        /// </summary>
        [Column("TIPO_RETORNO")]
        public string TipoRetorno { get; set; }
        /// <summary>
        /// CLIENTE
        /// </summary>
        [Column("CLIENTE")]
        public int Cliente { get; set; }
        /// <summary>
        /// VAL_REFERENCIA
        /// </summary>
        [Column("VAL_REFERENCIA")]
        public decimal ValReferencia { get; set; }
        /// <summary>
        /// VAL_ADIANTAMENTO
        /// </summary>
        [Column("VAL_ADIANTAMENTO")]
        public decimal ValAdiantamento { get; set; }
        /// <summary>
        /// VAL_RETORNO
        /// </summary>
        [Column("VAL_RETORNO")]
        public decimal ValRetorno { get; set; }
        /// <summary>
        /// VAL_COMISSAO
        /// </summary>
        [Column("VAL_COMISSAO")]
        public decimal ValComissao { get; set; }
        /// <summary>
        /// DTA_VENCIMENTO
        /// </summary>
        [Column("DTA_VENCIMENTO")]
        public DateTime DtaVencimento { get; set; }
        /// <summary>
        /// DTA_RECEBIMENTO
        /// </summary>
        [Column("DTA_RECEBIMENTO")]
        public DateTime DtaRecebimento { get; set; }
        /// <summary>
        /// VAL_RECEBIDO
        /// </summary>
        [Column("VAL_RECEBIDO")]
        public decimal ValRecebido { get; set; }
        /// <summary>
        /// NUMERO_NOTA_FISCAL
        /// </summary>
        [Column("NUMERO_NOTA_FISCAL")]
        public int NumeroNotaFiscal { get; set; }
        /// <summary>
        /// SERIE_NOTA_FISCAL
        /// </summary>
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// TIPO_TRANSACAO
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// CONTADOR
        /// </summary>
        [Column("CONTADOR")]
        public int Contador { get; set; }
        /// <summary>
        /// PER_IRRF
        /// </summary>
        [Column("PER_IRRF")]
        public decimal PerIrrf { get; set; }
        /// <summary>
        /// VAL_IRRF
        /// </summary>
        [Column("VAL_IRRF")]
        public decimal ValIrrf { get; set; }
        /// <summary>
        /// PER_RETORNO
        /// </summary>
        [Column("PER_RETORNO")]
        public decimal PerRetorno { get; set; }
        /// <summary>
        /// PER_COMISSAO
        /// </summary>
        [Column("PER_COMISSAO")]
        public decimal PerComissao { get; set; }
        /// <summary>
        /// CONTROLE
        /// </summary>
        [Column("CONTROLE")]
        public decimal Controle { get; set; }
        /// <summary>
        /// VAL_TAC
        /// </summary>
        [Column("VAL_TAC")]
        public decimal ValTac { get; set; }
        /// <summary>
        /// VAL_TAC_REC
        /// </summary>
        [Column("VAL_TAC_REC")]
        public decimal ValTacRec { get; set; }
        /// <summary>
        /// DTA_TAC_REC
        /// </summary>
        [Column("DTA_TAC_REC")]
        public DateTime DtaTacRec { get; set; }
        /// <summary>
        /// NUMERO_NOTA_FISCAL_TAC
        /// </summary>
        [Column("NUMERO_NOTA_FISCAL_TAC")]
        public int NumeroNotaFiscalTac { get; set; }
        /// <summary>
        /// SERIE_NOTA_FISCAL_TAC
        /// </summary>
        [Column("SERIE_NOTA_FISCAL_TAC")]
        public string SerieNotaFiscalTac { get; set; }
        /// <summary>
        /// TIPO_TRANSACAO_TAC
        /// </summary>
        [Column("TIPO_TRANSACAO_TAC")]
        public string TipoTransacaoTac { get; set; }
        /// <summary>
        /// CONTADOR_TAC
        /// </summary>
        [Column("CONTADOR_TAC")]
        public int ContadorTac { get; set; }
        /// <summary>
        /// OBSERVACAO
        /// </summary>
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        /// <summary>
        /// SITUACAO
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        /// <summary>
        /// MOTIVO
        /// </summary>
        [Column("MOTIVO")]
        public int Motivo { get; set; }
        /// <summary>
        /// DTA_LANCAMENTO
        /// </summary>
        [Column("DTA_LANCAMENTO")]
        public DateTime DtaLancamento { get; set; }
        /// <summary>
        /// VENDEDOR_AGREGADO
        /// </summary>
        [Column("VENDEDOR_AGREGADO")]
        public int VendedorAgregado { get; set; }
        /// <summary>
        /// FIB_INTEGRADO
        /// </summary>
        [Column("FIB_INTEGRADO")]
        public string FibIntegrado { get; set; }
    }

    /// <summary>
    /// Names a nota fiscal by Empresa, Revenda, number, series, transaction type and counter,
    /// without any proposal key. All six members are [Required], but only the two strings can fail
    /// that check, when null or empty, because the value types are never null. NumeroNotaFiscal is
    /// long here but int in VeiRetornoModel, so copying it across needs an explicit cast.
    /// </summary>
    public class LimpaNotaFiscalVeiRetornoRequestModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// REVENDA
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// NUMERO_NOTA_FISCAL
        /// </summary>
        [Required]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// SERIE_NOTA_FISCAL
        /// </summary>
        [Required]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// TIPO_TRANSACAO
        /// </summary>
        [Required]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// CONTADOR
        /// </summary>
        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }
    }

    /// <summary>
    /// Joins the five key columns of VeiRetornoModel with the four nota fiscal columns, so one
    /// instance names a single row and the note values that go with it. As in the class above,
    /// [Required] can only fail on SerieNotaFiscal or TipoTransacao.
    /// </summary>
    public class AlterarVeiRetornoRequestModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /// <summary>
        /// REVENDA
        /// </summary>
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// PROPOSTA
        /// </summary>
        [Required]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }
        /// <summary>
        /// NEGOCIACAO
        /// </summary>
        [Required]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }
        /// <summary>
        /// SEQUENCIA
        /// </summary>
        [Required]
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }
        /// <summary>
        /// NUMERO_NOTA_FISCAL
        /// </summary>
        [Required]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }
        /// <summary>
        /// SERIE_NOTA_FISCAL
        /// </summary>
        [Required]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// TIPO_TRANSACAO
        /// </summary>
        [Required]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        /// <summary>
        /// CONTADOR
        /// </summary>
        [Required]
        [Column("CONTADOR")]
        public int Contador { get; set; }
    }

    /// <summary>
    /// The Range bounds here encode digit counts. Empresa allows 0 to 999999 (six digits) and
    /// Revenda allows 0 to 99 (two digits). For example, Revenda 100 fails and so does -1.
    /// </summary>
    public class VeiRetornoComissaoFIParametrosModel
    {
        [Required]
        [Range(minimum: 0, maximum: 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(minimum: 0, maximum: 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Because this member is nullable, [Required] does reject it when null, while 0 passes.
        /// </summary>
        [Required]
        public long? NumeroNotaFiscal { get; set; }

        /// <summary>
        /// A null or empty series fails [Required], and a series longer than five characters, such
        /// as "ABCDEF", fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        public string TipoTransacao { get; set; }

        /// <summary>
        /// Contador is a plain int, so it starts at 0 and [Required] accepts that value.
        /// </summary>
        [Required]
        public int Contador { get; set; }
    }

    /// <summary>
    /// Only Proposta and Sequencia are required here. Every other member is nullable or a string
    /// and may be left unset.
    /// </summary>
    public class VeiRetornoComissaoFIModel
    {
        /// <summary>
        /// A range of 0 to 9999999 allows seven digits, so 10000000 fails.
        /// </summary>
        [Required]
        [Range(minimum: 0, maximum: 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        public int? NegociacaoFinal { get; set; }
        public string PropostaNegociacaoFinal { get; set; }

        /// <summary>
        /// A Veiculo value longer than 20 characters fails MaxLength, while null passes.
        /// </summary>
        [MaxLength(20)]
        public string Veiculo { get; set; }

        public long? NumeroNotaFiscal { get; set; }

        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        public DateTime? DtaEntradaSaida { get; set; }

        /// <summary>
        /// Sequencia is a string, so RangeAttribute converts it to an int before comparing it with
        /// 0 to 999. For example, "12" passes, while "1000" or a non-numeric value fails. An empty
        /// string skips the Range check but is rejected by [Required].
        /// </summary>
        [Required]
        [Range(minimum: 0, maximum: 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public string Sequencia { get; set; }

        /// <summary>
        /// This member is decimal? here but Double? in VeiRetornoPropostaModel, so passing the
        /// value between them takes an explicit cast.
        /// </summary>
        public decimal? ValRetorno { get; set; }
    }

    /// <summary>
    /// Pairs a return type code and its description with an amount. All three may be absent.
    /// </summary>
    public class VeiRetornoPropostaModel
    {
       public string TipoRetorno { get; set; }
        /// <summary>
        /// This member is Double here while the other ValRetorno members are decimal. A
        /// decimal-to-double cast can lose decimal digits, and a double-to-decimal cast can
        /// overflow.
        /// </summary>
        public Double? ValRetorno { get; set; }
        public string DesTipoRetorno { get; set; }
    }

    /// <summary>
    /// Pairs a success flag and message with amounts, operation codes and identifiers.
    /// CaixaUsuarioRevenda and Cliente are the only members that may stay null.
    /// </summary>
    public class VeiRetornoValidacaoPropostasGravacaoNotaFiscalModel
    {
        public string Mensagem { get; set; }     
        /// <summary>
        /// Starts as true, so a new instance reports success until code sets it to false.
        /// </summary>
        public bool Sucesso { get; set; } = true;
        /// <summary>
        /// Both amounts are decimal and start at 0 until assigned.
        /// </summary>
        public decimal ValorIRRF { get; set; }
        public decimal ValorCompra { get; set; }
        public int FatOperacao { get; set; }
        public int GerOperacao { get; set; }
        public int Contato { get; set; }
        public int? CaixaUsuarioRevenda { get; set; }
        public string TipoTransacao { get; set; }
        public int? Cliente { get; set; }
    }

    /// <summary>
    /// Reports whether a check passed, with a message.
    /// </summary>
    public class VeiRetornoValidacaoDadosControleFinanceiroModel
    {
        /// <summary>
        /// Starts as false, which is the opposite of Sucesso above, so a new instance reads as
        /// invalid until it is set.
        /// </summary>
        public bool Valido { get; set; }
        public string Mensagem { get; set; }
    }
}
