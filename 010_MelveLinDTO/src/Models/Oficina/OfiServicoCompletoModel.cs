/*
 * Models a workshop service keyed by Empresa and Servico, split into a key-only base and a full
 * record with the remaining columns. A wrapper hands a full record to a screen along with a flag
 * for locking its fields. The validation attributes set limits, but they act only when a
 * DataAnnotations validator runs on the object.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// This key-only part is shared by the full record; identifying a service needs just these two
    /// values.
    /// </summary>
    public class OfiServicoBaseModel
    {
        /// <summary>
        /// The range is inclusive: 0 through 999999 pass, while 1000000 and any negative value
        /// fail.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SERVICO")]
        public int Servico { get; set; }
    }

    public class OfiServicoCompletoModel : OfiServicoBaseModel
    {
        /// <summary>
        /// Maodeobra and ModeloServico are non-nullable strings without initializers, so they start
        /// null. Required rejects null, empty and whitespace-only text, and MaxLength caps them at
        /// 15 and 7 characters.
        /// </summary>
        [Required]
        [Column("MAODEOBRA")]
        [MaxLength(15)]
        public string Maodeobra { get; set; }

        [Required]
        [Column("MODELO_SERVICO")]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Column("ADICIONAL_SERVICO")]
        [MaxLength(8)]
        public string? AdicionalServico { get; set; }

        [Column("DETALHAMENTO_ENGENHARIA")]
        [MaxLength(3)]
        public string? DetalhamentoEngenharia { get; set; }

        /// <summary>
        /// Required never fails on value-type properties such as this int, the double UnidadeTempo
        /// or the char fields, because they cannot be null. An unset CategoriaServico reads 0 and
        /// passes the 0 to 99 range.
        /// </summary>
        [Required]
        [Column("CATEGORIA_SERVICO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int CategoriaServico { get; set; }

        [Required]
        [Column("CODIGO_TRIBUTACAO")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacao { get; set; }

        [Required]
        [Column("UNIDADE_TEMPO")]
        public double UnidadeTempo { get; set; }

        /// <summary>
        /// MaxLength passes null, so these optional strings may be absent, but when present they
        /// must not exceed their limits, here 15 characters.
        /// </summary>
        [Column("COD_MUNICIPAL")]
        [MaxLength(15)]
        public string? CodMunicipal { get; set; }

        /// <summary>
        /// An unset char holds '\0', which Required accepts, so validation does not catch a missing
        /// value.
        /// </summary>
        [Required]
        [Column("ACRESCIMO_DESCONTO")]
        public char AcrescimoDesconto { get; set; }

        [Column("MODELO_ENGENHARIA")]
        [MaxLength(6)]
        public string? ModeloEngenharia { get; set; }

        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [Column("DTA_SITUACAO")]
        public DateTime? DtaSituacao { get; set; }

        [Column("MONTADORA")]
        public char? Montadora { get; set; }

        /// <summary>
        /// Only a single digit, 0 through 9, passes.
        /// </summary>
        [Required]
        [Column("TIPO_REQUISICAO")]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int TipoRequisicao { get; set; }

        /// <summary>
        /// This value is stored as double, while ValorCustoServterc and ValorCustoServico use
        /// decimal, so converting between them needs an explicit cast.
        /// </summary>
        [Column("VAL_SERVICO_UNITARIO")]
        public double? ValServicoUnitario { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("ARREDONDA_TRUNCA")]
        public char? ArredondaTrunca { get; set; }

        /// <summary>
        /// Single-character flags like this are nullable chars, so null is distinct from any letter
        /// and readers must handle it.
        /// </summary>
        [Column("ATIVO")]
        public char? Ativo { get; set; }

        [Column("PREF_COD_MUNICIPAL")]
        [MaxLength(15)]
        public string? PrefCodMunicipal { get; set; }

        [Column("SUBSECAO_GSA")]
        public int? SubsecaoGsa { get; set; }

        [Column("RETER_INSS")]
        public char? ReterInss { get; set; }

        [Column("EXIGE_MOTOR")]
        public char? ExigeMotor { get; set; }

        [Column("EXIGE_CAMBIO")]
        public char? ExigeCambio { get; set; }

        [Column("CAMPANHA")]
        [MaxLength(4)]
        public string? Campanha { get; set; }

        [Column("LETRA_CAMPANHA")]
        public char? LetraCampanha { get; set; }

        [Column("TIPO_OPERACAO")]
        public char? TipoOperacao { get; set; }

        [Column("COD_SERV_GM")]
        [MaxLength(6)]
        public string? CodServGm { get; set; }

        [Column("SERVICO_FABRICA")]
        [MaxLength(40)]
        public string? ServicoFabrica { get; set; }

        [Column("COD_FISCAL_OPER_RENAULT")]
        public char? CodFiscalOperRenault { get; set; }

        [Column("COD_FISCAL_MOBRA_RENAULT")]
        public char? CodFiscalMobraRenault { get; set; }

        [Column("COD_APTIDAO_RENAULT")]
        public char? CodAptidaoRenault { get; set; }

        [Column("TIPO_SERVICO_REINF")]
        public int? TipoServicoReinf { get; set; }

        [Column("SERV_15_20_25_REINF")]
        public int? Serv152025Reinf { get; set; }

        [Column("ENVIADO_DATALAKE")]
        public char? EnviadoDatalake { get; set; }

        [Column("DTA_ENVIADO_DATALAKE")]
        public DateTime? DtaEnviadoDatalake { get; set; }

        [Column("TRIBUTA_SERVICO_DE_PCC")]
        public char? TributaServicoDePcc { get; set; }

        [Column("CODIGO_CNAE")]
        [MaxLength(20)]
        public string? CodigoCnae { get; set; }

        [Column("DES_CODIGO_CNAE")]
        [MaxLength(150)]
        public string? DesCodigoCnae { get; set; }

        [Column("INTEGRA_API_PARCERIAS")]
        public char? IntegraApiParcerias { get; set; }

        /// <summary>
        /// Unlike the neighbouring nullable tax flags, this one is a plain char, so it always has a
        /// value and defaults to '\0'.
        /// </summary>
        [Required]
        [Column("TRIBUTA_SERVICO_DE_IR")]
        public char TributaServicoDeIr { get; set; }

        [Column("FORNECEDOR_SERVTERC")]
        public int? FornecedorServterc { get; set; }

        [Column("VALOR_CUSTO_SERVTERC")]
        public decimal? ValorCustoServterc { get; set; }

        [Column("VALOR_CUSTO_SERVICO")]
        public decimal? ValorCustoServico { get; set; }

        [Column("PENDENTE_APROVACAO")]
        public char? PendenteAprovacao { get; set; }

        [Column("TECNICIDADE_SB")]
        public char? TecnicidadeSb { get; set; }

        [Column("TRABALHO_SB")]
        public char? TrabalhoSb { get; set; }

        [Column("AVALIAR_SB")]
        [MaxLength(3)]
        public string? AvaliarSb { get; set; }

        [Column("PERMITE_ALT_PRECO_OS")]
        public char? PermiteAltPrecoOs { get; set; }

        [Column("TRIBUTA_SERVICO_DE_ISSQN")]
        public char? TributaServicoDeIssqn { get; set; }

        [Column("SOLICITACAO_OBRIG_SERVTERC")]
        public char? SolicitacaoObrigServterc { get; set; }

        [Column("SCA_DES_PRODUTO")]
        [MaxLength(30)]
        public string? ScaDesProduto { get; set; }

        [Column("SCA_DES_SERIE")]
        [MaxLength(30)]
        public string? ScaDesSerie { get; set; }

        [Column("RENNOTIA_NIVEL_OPERACAO")]
        [MaxLength(3)]
        public string? RennotiaNivelOperacao { get; set; }

        [Column("ID_SIMOVA")]
        [MaxLength(100)]
        public string? IdSimova { get; set; }

        [Column("INTEGROU_SIMOVA")]
        public char? IntegrouSimova { get; set; }
    }

    /// <summary>
    /// BloqueiaCampos defaults to false and ServicoCompleto to null, so a new instance carries no
    /// service and no lock.
    /// </summary>
    public class SelecionaServicoModel
    {
        public bool BloqueiaCampos { get; set; }
        public OfiServicoCompletoModel? ServicoCompleto { get; set; }
    }
}
