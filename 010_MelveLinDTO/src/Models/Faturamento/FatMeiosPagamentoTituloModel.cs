/*
 * Holds one payment-method record for a title, mapping each property to a column through Column
 * and checking it with Range or MaxLength. Their Portuguese messages get the property name in
 * place of {0}, because no Display attribute is set. Range and MaxLength both pass on null, so
 * every nullable number is optional and is checked only when it has a value. Strings that carry
 * MaxLength start as empty strings, which satisfy the limit, so an unset text field is empty
 * rather than null unless a caller assigns null. ID is the only property marked Required.
 */
using System;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Swashbuckle.AspNetCore.Filters;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Faturamento;
using Microsoft.AspNetCore.Http;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatMeiosPagamentoTituloModel
    {
        /// <summary>
        /// A bound beyond int range makes Range use its double constructor, so the long ID is
        /// compared as a double; every value up to 999999999999 is exact in double. An ID of 0
        /// fails the lower bound.
        /// </summary>
        [Required]
        [Range(1, 999999999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999999999999.")]
        [Column("ID")]
        public long ID { get; set; }

        /// <summary>
        /// Integer bounds use the int constructor: a value of 100 fails with the 1 to 99 message,
        /// while null passes.
        /// </summary>
        [Range(1, 99, ErrorMessage = "O campo {0} precisa estar entre 1 e 99.")]
        [Column("QTDE_PARCELAS")]
        public int? QuantidadeParcelas { get; set; }

        /// <summary>
        /// The decimal bounds are given as doubles, and 999999999999999.99 is beyond double's exact
        /// precision. The check near the upper limit is therefore apbrirazote.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// Dates carry no validation attribute, so any value, including null, is accepted.
        /// </summary>
        [Column("DTA_APROVACAO")]
        public DateTime? DataAprovacao { get; set; }

        /// <summary>
        /// The property names say Beltaro while the column names say QRLINX. Only the Column
        /// attribute decides the mapped column.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999999.")]
        [Column("EMP_QRLINX")]
        public int? EmpresaQRBeltaro { get; set; }

        [Range(1, 99, ErrorMessage = "O campo {0} precisa estar entre 1 e 99.")]
        [Column("REV_QRLINX")]
        public int? RevendaQRBeltaro { get; set; }

        /// <summary>
        /// 9999999999 does not fit in an int, so this Range compares the long as a double, which is
        /// exact for every value up to this bound.
        /// </summary>
        [Range(1, 9999999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999999999.")]
        [Column("CONTATO_QRLINX")]
        public long? ContatoQRBeltaro { get; set; }

        [Range(1, 99, ErrorMessage = "O campo {0} precisa estar entre 1 e 99.")]
        [Column("SEQUENCIA_QRLINX")]
        public int? SequenciaQRBeltaro { get; set; }

        [Range(1, 999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999999.")]
        [Column("EMP_FORMPAG")]
        public int? EmpresaFormaDePagamento { get; set; }

        [Range(1, 99, ErrorMessage = "O campo {0} precisa estar entre 1 e 99.")]
        [Column("REV_FORMPAG")]
        public int? RevendaFormaDePagamento { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999999999.")]
        [Column("CONTATO_FORMPAG")]
        public long? ContatoFormaDePagamento { get; set; }

        /// <summary>
        /// Limited to a single digit, 1 through 9.
        /// </summary>
        [Range(1, 9, ErrorMessage = "O campo {0} precisa estar entre 1 e 9.")]
        [Column("CONTADOR_FORMPAG")]
        public int? ContadorFormaDePagamento { get; set; }

        /// <summary>
        /// The condition and days ranges start at 1 here, while their OS counterparts below start
        /// at 0, so 0 fails here but passes on CondicaoFormaDePagamentoOS.
        /// </summary>
        [Range(1, 999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999.")]
        [Column("CONDICAO_FORMPAG")]
        public int? CondicaoFormaDePagamento { get; set; }

        [Range(1, 9999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999.")]
        [Column("NRO_DIAS_FORMPAG")]
        public int? NumeroDeDiasFormaDePagamento { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999999999.")]
        [Column("NUM_CHEQUE")]
        public long? NumeroCheque { get; set; }

        [Range(1, 9999999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999999999.")]
        [Column("BANCO_CHEQUE")]
        public long? BancoCheque { get; set; }

        [Range(1, 9999, ErrorMessage = "O campo {0} precisa estar entre 1 e 9999.")]
        [Column("AGENCIA_CHEQUE")]
        public int? AgenciaCheque { get; set; }

        /// <summary>
        /// Banco allows up to five digits, 99999, while BancoCheque is a long bounded at
        /// 9999999999.
        /// </summary>
        [Range(1, 99999, ErrorMessage = "O campo {0} precisa estar entre 1 e 99999.")]
        [Column("BANCO")]
        public int? Banco { get; set; }

        [Range(1, 99999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 99999999.")]
        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [Range(1, 99999, ErrorMessage = "O campo {0} precisa estar entre 1 e 99999.")]
        [Column("NUMERO_PAGAMENTO")]
        public int? NumeroPagamento { get; set; }

        [Column("DTA_VENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// Uses the same bounds as Valor, as do all the other decimal amounts down to
        /// ValorServicos.
        /// </summary>
        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_ISS_RETIDO")]
        public decimal? ValorISSRetido { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_TAXA_ADICIONAL")]
        public decimal? ValorTaxaAdicional { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_BASE_PISCOFINS_ST")]
        public decimal? ValorBasePISCofinsST { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_PIS_ST")]
        public decimal? ValorPISST { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_COFINS_ST")]
        public decimal? ValorCofinsST { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_BASE_CSLL")]
        public decimal? ValorBaseCSLL { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_CSLL")]
        public decimal? ValorCSLL { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_PECAS")]
        public decimal? ValorPecas { get; set; }

        [Range(0, 999999999999999.99, ErrorMessage = "O campo {0} precisa estar entre 0 e 999999999999999.99.")]
        [Column("VAL_SERVICOS")]
        public decimal? ValorServicos { get; set; }

        [Range(1, 999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999999.")]
        [Column("EMP_FORMPAG_OS")]
        public int? EmpresaFormaDePagamentoOS { get; set; }

        /// <summary>
        /// Allows up to 999999, unlike RevendaFormaDePagamento, which stops at 99.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "O campo {0} precisa estar entre 1 e 999999.")]
        [Column("REV_FORMPAG_OS")]
        public int? RevendaFormaDePagamentoOS { get; set; }

        /// <summary>
        /// Accepts 0, unlike most identifiers in this model, whose ranges start at 1.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "O campo {0} precisa estar entre 0 e 9999999.")]
        [Column("NRO_OS")]
        public int? NumeroOS { get; set; }

        /// <summary>
        /// Has no MaxLength and no initializer, so it defaults to null and accepts text of any
        /// length.
        /// </summary>
        [Column("TIPO_SERVICO_OS")]
        public string TipoServicoOS { get; set; }

        /// <summary>
        /// Holds one character or null and carries no validation.
        /// </summary>
        [Column("ORIGEM_OS")]
        public char? OrigemOS { get; set; }

        [Range(0, 999, ErrorMessage = "O campo {0} precisa estar entre 0 e 999.")]
        [Column("CONDICAO_FORMPAG_OS")]
        public int? CondicaoFormaDePagamentoOS { get; set; }

        [Range(0, 9999, ErrorMessage = "O campo {0} precisa estar entre 0 e 9999.")]
        [Column("NRO_DIAS_FORMPAG_OS")]
        public int? NumeroDeDiasFormaDePagamentoOS { get; set; }

        /// <summary>
        /// A new instance leaves this empty; a value of 11 or more characters fails with the
        /// 10-character message.
        /// </summary>
        [MaxLength(10, ErrorMessage = "O campo {0} pode ter no máximo 10 caracteres.")]
        [Column("TIPO_PAGTO")]
        public string TipoPagamento { get; set; } = String.Empty;

        [MaxLength(100, ErrorMessage = "O campo {0} pode ter no máximo 100 caracteres.")]
        [Column("BANDEIRA")]
        public string Bandeira { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("NSU")]
        public string NSU { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("NSU_REDE")]
        public string NSURede { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("CODIGO_AUTORIZACAO")]
        public string CodigoAutorizacao { get; set; } = String.Empty;

        [MaxLength(100, ErrorMessage = "O campo {0} pode ter no máximo 100 caracteres.")]
        [Column("IDENTIFICADOR")]
        public string Identificador { get; set; } = String.Empty;

        [MaxLength(12, ErrorMessage = "O campo {0} pode ter no máximo 12 caracteres.")]
        [Column("CC_CHEQUE")]
        public string ContaCorrenteCheque { get; set; } = String.Empty;

        /// <summary>
        /// Capped at 34 characters, against 12 for ContaCorrenteCheque.
        /// </summary>
        [MaxLength(34, ErrorMessage = "O campo {0} pode ter no máximo 34 caracteres.")]
        [Column("CODIGO_CM7_CHEQUE")]
        public string CodigoCM7Cheque { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("IDENTIFICACAO")]
        public string Identificacao { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("DES_PAGAMENTO")]
        public string DescricaoPagamento { get; set; } = String.Empty;

        [MaxLength(2, ErrorMessage = "O campo {0} pode ter no máximo 2 caracteres.")]
        [Column("UF_COMPENSACAO")]
        public string UFCompensacao { get; set; } = String.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("PRACA_COMPENSACAO")]
        public string PracaCompensacao { get; set; } = String.Empty;

        /// <summary>
        /// Lower-case string.Empty is the same value as the String.Empty used by the other
        /// initializers.
        /// </summary>
        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("NUM_LOTE_CARTAO")]
        public string NumeroLoteCartao { get; set; } = string.Empty;

        [MaxLength(50, ErrorMessage = "O campo {0} pode ter no máximo 50 caracteres.")]
        [Column("NRO_PAC")]
        public string NumeroPAC { get; set; } = String.Empty;

        [MaxLength(3, ErrorMessage = "O campo {0} pode ter no máximo 3 caracteres.")]
        [Column("TIPO_OPERACAO_TEF")]
        public string TipoOperacaoTEF { get; set; } = String.Empty;

    }
}
