/*
 * Describes one kit record column by column. Each Column attribute names the database column that
 * a mapper reading the attribute binds the property to, and the DataAnnotations attributes set the
 * limits a validator enforces. Single-letter flags are char properties checked against a character
 * class, so only the listed uppercase letters pass. The properties are independent: none is
 * computed from another, and the class holds no state beyond its values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class DetalhePecKitModel
    {

        /// <summary>
        /// Empty parameterless constructor, so every property starts at its type default: null for
        /// strings and nullable types, 0 for numbers and '\0' for char.
        /// </summary>
        public DetalhePecKitModel()
        {
        }

        /// <summary>
        /// Required on a non-nullable int can never fail, because the value is never null; an unset
        /// Empresa stays 0 and still validates.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("KIT")]
        public int? Kit { get; set; }

        /// <summary>
        /// DesKit fails validation when it is null, empty or whitespace, and when it is longer than
        /// 80 characters.
        /// </summary>
        [Required]
        [Column("DES_KIT")]
        [MaxLength(80)]
        public string DesKit { get; set; }

        /// <summary>
        /// RegularExpressionAttribute converts the char to a one-character string and requires the
        /// whole string to match, so 'K' passes while 'k' or the default '\0' fails with the listed
        /// message.
        /// </summary>
        [Required]
        [Column("TIPO")]
        [RegularExpression(@"[ACKROM]", ErrorMessage = "A -> Acessórios C - > Conjunto K -> Kit / Kit Fechado R -> Revisão O -> Outros/Diversos M -> Manutenção")]
        public char Tipo { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_NF_MO")]
        public string DesNfMo { get; set; }

        /// <summary>
        /// Prices are decimal with no range limit, so a negative or zero value passes validation.
        /// </summary>
        [Required]
        [Column("PRECO_PECAS")]
        public decimal PrecoPecas { get; set; }

        [Required]
        [Column("PRECO_SERVICOS")]
        public decimal PrecoServicos { get; set; }

        /// <summary>
        /// Same single-letter check as Tipo: only A, N, P or S is accepted.
        /// </summary>
        [Required]
        [Column("CALCULA_PRECO")]
        [RegularExpression(@"[ANPS]", ErrorMessage = "A -> Calcula o Preço dos Serviços e das Peças  N -> Usa os Preços do Registro do KIT " +
    " P -> Calcula o Preço das Peças  S -> Calcula o Preço dos Serviços")]
        public char CalculaPreco { get; set; }

        [MaxLength(20)]
        [Column("FABRICACAO")]
        public string Fabricacao { get; set; }

        /// <summary>
        /// ChassiIni and ChassiFim are each checked separately against 17 characters; nothing
        /// compares them to each other or requires either to be set.
        /// </summary>
        [MaxLength(17)]
        [Column("CHASSI_INI")]
        public string ChassiIni { get; set; }

        [MaxLength(17)]
        [Column("CHASSI_FIM")]
        public string ChassiFim { get; set; }

        [MaxLength(50)]
        [Column("ACABAMENTO")]
        public string Acabamento { get; set; }

        [MaxLength(10)]
        [Column("MOTOR1")]
        public string Motor1 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR2")]
        public string Motor2 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR3")]
        public string Motor3 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR4")]
        public string Motor4 { get; set; }

        [MaxLength(60)]
        [Column("KIT_FABRICA")]
        public string KitFabrica { get; set; }

        [MaxLength(20)]
        [Column("MODELO_VEICULO")]
        public string ModeloVeiculo { get; set; }

        /// <summary>
        /// Only A, D, N or S passes; lowercase letters fail because the pattern is case-sensitive.
        /// </summary>
        [Required]
        [Column("ACRESCIMO_DESCONTO")]
        [RegularExpression(@"[ADNS]", ErrorMessage = "A -> Acrescimo  D -> Desconto  N -> Nenhum  S -> Ambos"
    )]
        public char AcrescimoDesconto { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        [Required]
        [Column("KIT_ATIVO")]
        [RegularExpression(@"[NS]", ErrorMessage = "N -> Não S - > Sim"
    )]
        public char KitAtivo { get; set; }

        [Column("DTA_INICIO")]
        public DateTime? DtaInicio { get; set; }

        [Column("DTA_FIM")]
        public DateTime? DtaFim { get; set; }

        [Column("DTA_CRIACAO")]
        public DateTime? DtaCriacao { get; set; }

        [Column("TIPO_OFERTA")]
        public int? TipoOferta { get; set; }

        /// <summary>
        /// Nullable char with no pattern, so any character or null is accepted for these two flags.
        /// </summary>
        [Column("OFERTA_POR_CHASSI")]
        public char? OfertaPorChassi { get; set; }

        [Column("OFERTA_POR_CPF")]
        public char? OfertaPorCpf { get; set; }

        [Column("VAL_DESCONTO_SERV_MPS")]
        public decimal? ValDescontoServMps { get; set; }

        [MaxLength(50)]
        [Column("GRUPOAPLICACAO")]
        public string GrupoAplicacao { get; set; }

        [MaxLength(500)]
        [Column("INF_ADICIONAIS")]
        public string InfAdicionais { get; set; }

        [Column("DTA_VENCIMENTO")]
        public DateTime? DtaVencimento { get; set; }

        [MaxLength(20)]
        [Column("VERSAO_CHECKLIST")]
        public string VersaoChecklist { get; set; }

        [MaxLength(5)]
        [Column("COD_GARANTIA")]
        public string CodGarantia { get; set; }

        [MaxLength(5)]
        [Column("TIPO_CONTRATO")]
        public string TipoContrato { get; set; }

        [MaxLength(30)]
        [Column("DESCRICAO_CONTRATO")]
        public string DescricaoContrato { get; set; }

        /// <summary>
        /// ValTotal is neither Required nor nullable, so when it is never set it stays 0.
        /// </summary>
        [Column("VAL_TOTAL")]
        public decimal ValTotal { get; set; }

        [MaxLength(3)]
        [Column("TIPO_REGISTRO")]
        public string TipoRegistro { get; set; }

        [MaxLength(10)]
        [Column("CODEDR")]
        public string CodEdr { get; set; }

        [Column("PER_DESCONTO")]
        public decimal? PerDesconto { get; set; }

        [Column("PER_MONTADORA_MO")]
        public decimal? PerMontadoraMo { get; set; }

        [Column("PER_REDE_MO")]
        public decimal? PerRedeMo { get; set; }

        [Column("PER_CLI_FINAL_MO")]
        public decimal? PerCliFinalMo { get; set; }

        [MaxLength(3)]
        [Column("MODELO_SEMI_CLARO")]
        public string ModeloSemiClaro { get; set; }

        [Column("TIPO_KIT_SELROZO")]
        public char? TipoKitSelrozo { get; set; }

        /// <summary>
        /// There is no Required attribute, yet the pattern still runs because a char is never null;
        /// an unset value '\0' fails, so callers must set N or S.
        /// </summary>
        [Column("BLOQUEIA_EDICAO")]
        [RegularExpression(@"[NS]", ErrorMessage = "S-> Sim  N -> Não"
      )]
        public char BloqueiaEdicao { get; set; }

        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [Column("KILOMETRAGEM")]
        public int? Kilometragem { get; set; }

        [Column("INTEGRA_ECOMMERCE")]
        [RegularExpression(@"[NS]", ErrorMessage = "S-> Sim  N -> Não"
      )]
        public char IntegraEcommerce { get; set; }

        [Column("PESO_KIT")]
        public decimal? PesoKit { get; set; }

        [Column("ALTURAKIT")]
        public decimal? AlturaKit { get; set; }

        [Column("LARGURA_KIT")]
        public decimal? LarguraKit { get; set; }

        [Column("COMPRIMENTO_KIT")]
        public decimal? ComprimentoKit { get; set; }

        [Column("MESES")]
        public int? Meses { get; set; }

        /// <summary>
        /// MaxLength counts string characters, so up to 2000 characters pass, and a null string
        /// passes because MaxLength ignores null.
        /// </summary>
        [MaxLength(2000)]
        [Column("DES_MOBILE")]
        public string DesMobile { get; set; }

        [Column("DIAS_PREPARACAO_ENVIO")]
        public decimal? DiasPreparacaoEnvio { get; set; }

        [MaxLength(60)]
        [Column("DES_TITULO_ECOMMERCE")]
        public string DesTituloEcommerce { get; set; }

        [MaxLength(2000)]
        [Column("DES_LONGA_ECOMMERCE")]
        public string DesLongaEcommerce { get; set; }

        [Column("VAL_FRETE_ECOMMERCE")]
        public decimal? ValFreteEcommerce { get; set; }

        /// <summary>
        /// The column is bound exactly as written in the Column string, which is spelled
        /// differently from the property name.
        /// </summary>
        [Column("ID_CICLO_TAB_PERODICOS")]
        public decimal? IdCicloTabPeriodicos { get; set; }

        [MaxLength(6)]
        [Column("TIPO_SERVICO_APP")]
        public string TipoServicoApp { get; set; }

    }
}
