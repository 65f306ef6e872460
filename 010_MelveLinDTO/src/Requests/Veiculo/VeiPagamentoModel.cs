/*
 * Models a payment record whose properties map through ColumnAttribute to upper-case column names
 * such as VAL_PAGAMENTO, for any mapper that reads System.ComponentModel.DataAnnotations.Schema
 * metadata. VeiPagamentoBaseModel holds the five numbers Empresa, Revenda, Proposta, Negociacao
 * and NumeroPagamento; VeiPagamentoModel inherits them and adds condition, identification, value,
 * situation, due date, title, evaluation, UsadoCp and tax fields. Validating a VeiPagamentoModel
 * checks the attributes of both levels together, while its nullable properties stay optional.
 * Amounts are decimal except ValTaxaAdicional and ValCustoTaxaCartao, which are double.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Veiculo
{
    /// <summary>
    /// Each range starts at 0 and caps the digit count named in its message: 999999 for Empresa, 99
    /// for Revenda, 9999999 for Proposta, and 99999 for Negociacao and NumeroPagamento. For
    /// example, a Proposta of 12345678 has eight digits and fails, while 0 passes. These are
    /// non-nullable ints, so they are never null and Required never rejects them; only the ranges
    /// constrain them. The derived VeiPagamentoModel inherits all five, so the same limits apply
    /// there.
    /// </summary>
    public class VeiPagamentoBaseModel
    {
        /// <summary>
        /// EMPRESA
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// REVENDA
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// PROPOSTA
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("PROPOSTA")]
        public int Proposta { get; set; }

        /// <summary>
        /// NEGOCIACAO
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }

        /// <summary>
        /// NUMERO PAGAMENTO
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NUMERO_PAGAMENTO")]
        public int NumeroPagamento { get; set; }
    }
    /// <summary>
    /// Required rejects a null, empty or whitespace-only Identificacao, which MaxLength further
    /// limits to 10 characters, as it does IdentificacaoFord; Condicao must fall in 0 to 999, and
    /// ValPagamento and Situacao, being value types, are never null. MaxLength counts characters,
    /// so a Duplicata of "01" passes but "001" fails, and Tipo, UsadoCpDuplicata and UsadoCpTipo
    /// share that two-character limit, with NroPac capped at 35 and DesPagamento at 40. MaxLength
    /// lets null through, so every string without Required may be left out.
    /// </summary>
    public class VeiPagamentoModel : VeiPagamentoBaseModel
    {
        /// <summary>
        /// USU_FINANCEIRO
        /// </summary>
        [Column("USU_FINANCEIRO")]
        public int? UsuFinanceiro { get; set; }

        /// <summary>
        /// DTA_APR_FINANCEIRO
        /// </summary>
        [Column("DTA_APR_FINANCEIRO")]
        public DateTime? DtaAprFinanceiro { get; set; }

        /// <summary>
        /// CONDICAO
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("CONDICAO")]
        public int Condicao { get; set; }

        /// <summary>
        /// RECIBO
        /// </summary>
        [Column("RECIBO")]
        public int? Recibo { get; set; }

        /// <summary>
        /// IDENTIFICACAO
        /// </summary>
        [Required]
        [Column("IDENTIFICACAO")]
        [MaxLength(10)]
        public string Identificacao { get; set; }

        /// <summary>
        /// VAL_PAGAMENTO
        /// </summary>
        [Required]
        [Column("VAL_PAGAMENTO")]
        public decimal ValPagamento { get; set; }

        /// <summary>
        /// SITUACAO
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        /// <summary>
        /// DTA_VENCIMENTO
        /// </summary>
        [Column("DTA_VENCIMENTO")]
        public DateTime? DtaVencimento { get; set; }

        /// <summary>
        /// DES_PAGAMENTO
        /// </summary>
        [MaxLength(40)]
        [Column("DES_PAGAMENTO")]
        public string DesPagamento { get; set; }

        /// <summary>
        /// TITULO
        /// </summary>
        [Column("TITULO")]
        public long? Titulo { get; set; }

        /// <summary>
        /// DUPLICATA
        /// </summary>
        [MaxLength(2)]
        [Column("DUPLICATA")]
        public string? Duplicata { get; set; }

        /// <summary>
        /// CLIENTE
        /// </summary>
        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        /// <summary>
        /// TIPO
        /// </summary>
        [MaxLength(2)]
        [Column("TIPO")]
        public string? Tipo { get; set; }

        /// <summary>
        /// REVENDA_TITULO
        /// </summary>
        [Column("REVENDA_TITULO")]
        public int? RevendaTitulo { get; set; }

        /// <summary>
        /// IDENTIFICACAO_FORD
        /// </summary>
        [MaxLength(10)]
        [Column("IDENTIFICACAO_FORD")]
        public string IdentificacaoFord { get; set; }

        /// <summary>
        /// NRO_PAC
        /// </summary>
        [MaxLength(35)]
        [Column("NRO_PAC")]
        public string? NroPac { get; set; }

        /// <summary>
        /// EMPRESA_AVALIACAO
        /// </summary>
        [Column("EMPRESA_AVALIACAO")]
        public int? EmpresaAvaliacao { get; set; }

        /// <summary>
        /// AVALIACAO
        /// </summary>
        [Column("AVALIACAO")]
        public int? Avaliacao { get; set; }

        /// <summary>
        /// USADO_CP_EMPRESA
        /// </summary>
        [Column("USADO_CP_EMPRESA")]
        public int? UsadoCpEmpresa { get; set; }

        /// <summary>
        /// USADO_CP_REVENDA
        /// </summary>
        [Column("USADO_CP_REVENDA")]
        public int? UsadoCpRevenda { get; set; }

        /// <summary>
        /// USADO_CP_TITULO
        /// </summary>
        [Column("USADO_CP_TITULO")]
        public long? UsadoCpTitulo { get; set; }

        /// <summary>
        /// USADO_CP_DUPLICATA
        /// </summary>
        [MaxLength(2)]
        [Column("USADO_CP_DUPLICATA")]
        public string UsadoCpDuplicata { get; set; }

        /// <summary>
        /// USADO_CP_CLIENTE
        /// </summary>
        [Column("USADO_CP_CLIENTE")]
        public int? UsadoCpCliente { get; set; }

        /// <summary>
        /// USADO_CP_TIPO
        /// </summary>
        [MaxLength(2)]
        [Column("USADO_CP_TIPO")]
        public string UsadoCpTipo { get; set; }

        /// <summary>
        /// VAL_TAXA_ADICIONAL
        /// </summary>
        [Column("VAL_TAXA_ADICIONAL")]
        public double? ValTaxaAdicional { get; set; }

        /// <summary>
        /// VAL_BASE_PISCOFINS_ST
        /// </summary>
        [Column("VAL_BASE_PISCOFINS_ST")]
        public decimal? ValBasePiscofinsSt { get; set; }

        /// <summary>
        /// VAL_PIS_ST
        /// </summary>
        [Column("VAL_PIS_ST")]
        public decimal? ValPisSt { get; set; }

        /// <summary>
        /// VAL_COFINS_ST
        /// </summary>
        [Column("VAL_COFINS_ST")]
        public decimal? ValCofinsSt { get; set; }

        /// <summary>
        /// VAL_BASE_CSLL
        /// </summary>
        [Column("VAL_BASE_CSLL")]
        public decimal? ValBaseCsll { get; set; }

        /// <summary>
        /// VAL_CSLL
        /// </summary>
        [Column("VAL_CSLL")]
        public decimal? ValCsll { get; set; }

        /// <summary>
        /// FI_INTEGRADO
        /// </summary>
        [Column("FI_INTEGRADO")]
        public char? FiIntegrado { get; set; }

        /// <summary>
        /// VAL_CUSTO_TAXA_CARTAO
        /// </summary>
        [Column("VAL_CUSTO_TAXA_CARTAO")]
        public double? ValCustoTaxaCartao { get; set; }

        /// <summary>
        /// MODALIDADE_SEQ
        /// </summary>
        [Column("MODALIDADE_SEQ")]
        public int? ModalidadeSeq { get; set; }
           
        /// <summary>
        /// DTA_VINCULO_AVALIACAO
        /// </summary>
        [Column("DTA_VINCULO_AVALIACAO")]
        public DateTime? DtaVinculoAvaliacao { get; set; }

        /// <summary>
        /// DESCONTO_AGREGADO
        /// </summary>
        [Column("DESCONTO_AGREGADO")]
        public char? DescontoAgregado { get; set; }
       
     
    }
}
