/*
 * Maps budget rows to named database columns through [Column] and validates key fields with Range,
 * Required and MaxLength. The base class holds the identifying columns: Empresa, Revenda, Contato
 * and NroOrcamento. The derived class adds dates, discounts, approval flags, and vehicle, customer
 * and seller columns. Its last four creator and canceller fields have no column mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiConsultaOrcamentoBaseModel
    {
        /// <summary>
        /// Range 0 to 999999 caps the value at six digits, as its message says; negative values
        /// fail too.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        [Required]
        public int Empresa { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// 9999999999 does not fit in an int, so C# resolves this to RangeAttribute's double
        /// overload, and the long is compared as a double.
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("NRO_ORCAMENTO")]
        public long NroOrcamento { get; set; }
    }

    public class OfiConsultaOrcamentoModel : OfiConsultaOrcamentoBaseModel
    {
        [Column("DTA_ORCAMENTO")]
        public DateTime? DataOrcamento { get; set; }

        [Column("DTA_VALIDADE")]
        public DateTime? DataValidade { get; set; }

        /// <summary>
        /// Limits Situacao to a single digit, 0 to 9.
        /// </summary>
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SITUACAO")]
        public int Situacao { get; set; }

        [Column("DTA_INICIO_SERVICO")]
        public DateTime? DtaInicioServico { get; set; }

        [Column("DTA_FINAL_SERVICO")]
        public DateTime? DataFinalServico { get; set; }

        /// <summary>
        /// MaxLength(400) limits the length of the note text.
        /// </summary>
        [MaxLength(400)]
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Discount percentages are held as double, while discount amounts are decimal.
        /// </summary>
        [Column("PER_DESCONTO_PECA")]
        public double? PerDescontoPeca { get; set; }

        [Column("DTA_INICIO")]
        public DateTime? DataInicio { get; set; }

        [Column("DTA_FINAL")]
        public DateTime? DataFinal { get; set; }

        [Column("VAL_DESCONTO_PECA")]
        public decimal? ValDescontoPeca { get; set; }

        [Column("VAL_DESCONTO_MO")]
        public decimal? ValDescontoMo { get; set; }

        [Column("PER_DESCONTO_MO")]
        public double? PerDescontoMo { get; set; }

        /// <summary>
        /// Unlike the other flag chars, Franquia is non-nullable, so an unset value is '\0' rather
        /// than null.
        /// </summary>
        [Column("FRANQUIA")]
        public char Franquia { get; set; }

        [Column("VAL_FRANQUIA")]
        public double? ValFranquia { get; set; }

        [Column("FORMA_PAGAMENTO")]
        public char? FormaPagamento { get; set; }

        [Column("APROVADO")]
        public char? Aprovado { get; set; }

        [Column("CONTADOR_CUPOM_FISCAL")]
        public int? ContadorCupomFiscal { get; set; }

        [Column("NUMERO_COO")]
        public int? NumeroCoo { get; set; }

        [Column("GEROU_ORCAMENTO")]
        public char? GerouOrcamento { get; set; }

        /// <summary>
        /// A nullable long, separate from the char flag Aprovado.
        /// </summary>
        [Column("APROVACAO")]
        public long? Aprovacao { get; set; }

        [Column("MOTIVO_VENDA_PERDIDA")]
        public int? MotivoVendaPerdida { get; set; }

        [Column("ORCAMENTO_ABERTURA_OS")]
        public char? OrcamentoAberturaOs { get; set; }

        [Column("MOTIVO_NAO_APROVACAO")]
        public int? MotivoNaoAprovacao { get; set; }

        [Column("SITUACAO_XENTRY")]
        public char? SituacaoXentry { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        [Column("ORCAMENTO_ENVIADO_FORD")]
        public char? OrcamentoEnviadoFord { get; set; }

        [MaxLength(10)]
        [Column("VERSAO_ORCAMENTO_FORD")]
        public string VersaoOrcamentoFord { get; set; }

        [Column("NRO_OS_ORIGEM")]
        public int? NroOsOrigem { get; set; }

        [Column("SCA_ORIGEM_REC")]
        public int? ScaOrigemRec { get; set; }

        [Column("DTA_RECUPERACAO")]
        public DateTime? DataRecuperacao { get; set; }

        [Column("APROVADO_CLIENTE")]
        public char? AprovadoCliente { get; set; }

        [Column("DTA_APROVACAO")]
        public DateTime? DataAprovacao { get; set; }

        [Column("PLACA")]
        public string Placa { get; set; }

        [Column("COD_FROTA")]
        public string CodFrota { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        /// <summary>
        /// Non-nullable ints, so a missing year or customer reads as 0.
        /// </summary>
        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [Column("NOME")]
        public string NomeCliente { get; set; }

        [Column("NOME_VENDEDOR")]
        public string NomeVendedor { get; set; }

        [Column("VALOR")]
        public double Valor { get; set; }

        [Column("DES_MOTIVO")]
        public string DesMotivo { get; set; }

        [Column("DES_MOTIVO")]
        public string DesMotivoNaoAprovacao { get; set; }

        /// <summary>
        /// These four properties have no [Column] attribute, so the column-name mapping does not
        /// cover them.
        /// </summary>
        public int UsuarioCriou { get; set; }
        public string NomeUsuarioCriou { get; set; }
        public int UsuarioCancelou { get; set; }
        public string NomeUsuarioCancelou { get; set; }
    }
}
