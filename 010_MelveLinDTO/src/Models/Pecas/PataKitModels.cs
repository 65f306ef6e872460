/*
 * Holds the data shapes for parts-and-services kits: a full kit record, save, query and copy
 * requests, price-formation results, print requests and permission or screen-visibility flags.
 * Column attributes give the column name for each property, and DataAnnotations attributes bound
 * lengths, ranges and single-letter codes once a validator runs over an instance. The classes have
 * no behaviour beyond storage, apart from one constructor that sets defaults. Several requests
 * share the Empresa plus Kit key, and the kit filter extends the query model with extra switches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.Pecas;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A full kit row, with one property per column. It is also the Kit carried by
    /// ImprimirKitRequest for printing.
    /// </summary>
    public class DetalhePecKitModel
    {
        /// <summary>
        /// Required on a non-nullable int can never fail, because a boxed int is never null, so an
        /// Empresa of 0 passes. This holds for every Required int and decimal in this file.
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
        /// The type allows null, but Required rejects null and empty text at validation, and
        /// MaxLength caps the value at 80 characters.
        /// </summary>
        [Required]
        [Column("DES_KIT")]
        [MaxLength(80)]
        public string? DesKit { get; set; }

        /// <summary>
        /// The validator turns the char into a one-character string and needs the pattern to match
        /// all of it. 'K' passes, and 'k' fails because the match is case-sensitive. An unset '\0'
        /// also fails, because it is not an empty string.
        /// </summary>
        [Required]
        [Column("TIPO")]
        [RegularExpression("[ACKROM]", ErrorMessage = "A -> Acessórios C - > Conjunto K -> Kit / Kit Fechado R -> Revisão O -> Outros/Diversos M -> Manutenção")]
        public char Tipo { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_NF_MO")]
        public string? DesNfMo { get; set; }

        [Required]
        [Column("PRECO_PECAS")]
        public decimal PrecoPecas { get; set; }

        [Required]
        [Column("PRECO_SERVICOS")]
        public decimal PrecoServicos { get; set; }

        /// <summary>
        /// The letter chooses which prices are computed. With 'N', the PrecoPecas and PrecoServicos
        /// stored on this record are used as they are.
        /// </summary>
        [Required]
        [Column("CALCULA_PRECO")]
        [RegularExpression("[ANPS]", ErrorMessage = "A -> Calcula o Preço dos Serviços e das Peças  N -> Usa os Preços do Registro do KIT  P -> Calcula o Preço das Peças  S -> Calcula o Preço dos Serviços")]
        public char CalculaPreco { get; set; }

        [MaxLength(20)]
        [Column("FABRICACAO")]
        public string? Fabricacao { get; set; }

        /// <summary>
        /// ChassiIni and ChassiFim are capped at 17 characters each. Null is accepted, because
        /// MaxLength ignores null.
        /// </summary>
        [MaxLength(17)]
        [Column("CHASSI_INI")]
        public string? ChassiIni { get; set; }

        [MaxLength(17)]
        [Column("CHASSI_FIM")]
        public string? ChassiFim { get; set; }

        [MaxLength(50)]
        [Column("ACABAMENTO")]
        public string? Acabamento { get; set; }

        [MaxLength(10)]
        [Column("MOTOR1")]
        public string? Motor1 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR2")]
        public string? Motor2 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR3")]
        public string? Motor3 { get; set; }

        [MaxLength(10)]
        [Column("MOTOR4")]
        public string? Motor4 { get; set; }

        /// <summary>
        /// There is no Required here, so null passes validation even though the type is a
        /// non-nullable string.
        /// </summary>
        [MaxLength(60)]
        [Column("KIT_FABRICA")]
        public string KitFabrica { get; set; }

        [MaxLength(20)]
        [Column("MODELO_VEICULO")]
        public string ModeloVeiculo { get; set; }

        /// <summary>
        /// This is a char here, while GravarKitModel carries the same column as a one-character
        /// string.
        /// </summary>
        [Required]
        [Column("ACRESCIMO_DESCONTO")]
        [RegularExpression("[ADNS]", ErrorMessage = "A -> Acrescimo  D -> Desconto  N -> Nenhum  S -> Ambos")]
        public char AcrescimoDesconto { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("ANO_FABRICACAO")]
        public int? AnoFabricacao { get; set; }

        /// <summary>
        /// The active flag is an S/N char here, but ConsultaKit and its relatives hold it as a
        /// Boolean. The shapes cannot be copied across without converting the value.
        /// </summary>
        [Required]
        [Column("KIT_ATIVO")]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não S - > Sim")]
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
        /// This is a nullable char with no pattern, so null or any letter is accepted.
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
        public string? CodGarantia { get; set; }

        [MaxLength(5)]
        [Column("TIPO_CONTRATO")]
        public string TipoContrato { get; set; }

        [MaxLength(30)]
        [Column("DESCRICAO_CONTRATO")]
        public string? DescricaoContrato { get; set; }

        /// <summary>
        /// This is a non-nullable decimal, so it reads as 0 when nothing sets it.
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
        /// There is no Required, but the pattern still rejects the default '\0'. Callers must set
        /// 'S' or 'N' for validation to pass.
        /// </summary>
        [Column("BLOQUEIA_EDICAO")]
        [RegularExpression("[NS]", ErrorMessage = "S-> Sim  N -> Não")]
        public char BloqueiaEdicao { get; set; }

        [Column("DTA_ULTIMA_ALTERACAO")]
        public DateTime? DtaUltimaAlteracao { get; set; }

        [Column("KILOMETRAGEM")]
        public int? Kilometragem { get; set; }

        /// <summary>
        /// Like BloqueiaEdicao, this fails validation unless it is set to 'S' or 'N'.
        /// </summary>
        [Column("INTEGRA_ECOMMERCE")]
        [RegularExpression("[NS]", ErrorMessage = "S-> Sim  N -> Não")]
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

        [Column("ID_CICLO_TAB_PERODICOS")]
        public decimal? IdCicloTabPeriodicos { get; set; }

        [MaxLength(6)]
        [Column("TIPO_SERVICO_APP")]
        public string TipoServicoApp { get; set; }
    }

    /// <summary>
    /// Holds the lookup key for one kit. Kit is nullable, but Required rejects null, so only a
    /// numbered kit validates.
    /// </summary>
    public class DetalheKit
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("KIT")]
        public int? Kit { get; set; }
    }

    /// <summary>
    /// Holds query filters: a kit-number range from NroInicialKit to NroFinalKit, plus text and
    /// type filters. Revenda is a string here, unlike the int used elsewhere.
    /// </summary>
    public class ConsultaKit
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("NROINICIALKIT")]
        public int? NroInicialKit { get; set; }

        [Column("NROFINALKIT")]
        public int? NroFinalKit { get; set; }

        /// <summary>
        /// kitAtivo defaults to false when a caller leaves it unset.
        /// </summary>
        [Column("KITATIVO")]
        public Boolean kitAtivo { get; set; }

        /// <summary>
        /// This is a nullable char with no pattern, so any value or null validates.
        /// </summary>
        [Column("TIPO_KIT")]
        public char? TipoKit { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("FABRICANTE")]
        public string Fabricante { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        [Column("REVENDA")]
        public string Revenda { get; set; }
    }

    /// <summary>
    /// Has the same filter fields as ConsultaKit, but TipoKit is a non-nullable char with a
    /// pattern, so a valid type letter is required. It also carries the kits found, in ResultKit.
    /// </summary>
    public class AtualizaPrecoKitECommerceRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("NROINICIALKIT")]
        public int? NroInicialKit { get; set; }

        [Column("NROFINALKIT")]
        public int? NroFinalKit { get; set; }

        [Column("KITATIVO")]
        public Boolean kitAtivo { get; set; }

        [Column("TIPO_KIT")]
        [RegularExpression("[ACKROM]", ErrorMessage = "A -> Acessórios C - > Conjunto K -> Kit / Kit Fechado R -> Revisão O -> Outros/Diversos M -> Manutenção")]
        public char TipoKit { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("FABRICANTE")]
        public string Fabricante { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        [Column("REVENDA")]
        public string Revenda { get; set; }
        /// <summary>
        /// There is no initializer, so ResultKit stays null until it is assigned.
        /// </summary>
        public List<PecKitModel> ResultKit { get; set; }
    }

    /// <summary>
    /// These are float, while the kit record uses decimal. A float holds about seven significant
    /// digits, so a value such as 1234567.89 does not survive the conversion exactly.
    /// </summary>
    public class PrecoKit
    {
        public float PrecoTotal { get; set; }
        public float Pecas { get; set; }
        public float Servicos { get; set; }
    }

    /// <summary>
    /// Holds the save payload, a subset of the kit record. Its column names are written without
    /// underscores.
    /// </summary>
    public class GravarKitModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("KIT")]
        public int? Kit { get; set; }

        [MaxLength(80)]
        [Required]
        [Column("DESKIT")]
        public string DesKit { get; set; }

        [Required]
        [Column("TIPO")]
        [RegularExpression("[ACKROM]", ErrorMessage = "A -> Acessórios C - > Conjunto K -> Kit / Kit Fechado R -> Revisão O -> Outros/Diversos M -> Manutenção")]
        public char Tipo { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DESNFMO")]
        public string DesNfMo { get; set; }

        [Required]
        [Column("PRECOPECAS")]
        public decimal PrecoPecas { get; set; }

        [Required]
        [Column("PRECOSERVICOS")]
        public decimal PrecoServicos { get; set; }

        [Required]
        [Column("CALCULAPRECO")]
        [RegularExpression("[ANPS]", ErrorMessage = "A -> Calcula o Preço dos Serviços e das Peças  N -> Usa os Preços do Registro do KIT  P -> Calcula o Preço das Peças  S -> Calcula o Preço dos Serviços")]
        public char CalculaPreco { get; set; }

        /// <summary>
        /// Required rejects "", MaxLength(1) rejects "AD", and the whole-string match also rejects
        /// "AD", so only a single A, D, N or S passes.
        /// </summary>
        [Required]
        [MaxLength(1)]
        [Column("ACRESCIMODESCONTO")]
        [RegularExpression("[ADNS]", ErrorMessage = "A -> Acrescimo  D -> Desconto  N -> Nenhum  S -> Ambos")]
        public string AcrescimoDesconto { get; set; }

        [Required]
        [Column("KITATIVO")]
        [RegularExpression("[NS]", ErrorMessage = " -> Sim  N -> Não")]
        public char KitAtivo { get; set; }
    }

    /// <summary>
    /// Holds a kit's number and description together with its part and service lists. The lists are
    /// not initialised, so they stay null until assigned.
    /// </summary>
    public class PecKitCompletoModel
    {
        public int Kit { get; set; }
        public string Descricao { get; set; }
        public List<PecPecasKitPecItemEstoqueRequest> Pecas { get; set; }
        public List<PecServicosKitRequest> Servicos { get; set; }
    }

    /// <summary>
    /// Inherits every ConsultaKit filter. ExcecaoSemRetorno, ObrigaFiltro and ObrigaExistirRevenda
    /// start as true, and the other three flags start as false.
    /// </summary>
    public class PecKitFiltroModel : ConsultaKit
    {
        public Boolean BuscaSimples { get; set; }
        public Boolean ProcuraTodaDescricao { get; set; }
        public Boolean ProcuraModeloNull { get; set; }
        public Boolean ExcecaoSemRetorno { get; set; } = true;
        public Boolean ObrigaFiltro { get; set; } = true;
        public Boolean ObrigaExistirRevenda { get; set; } = true;
    }

    public class FreteKitModel
    {
        public decimal VAL_FRETE { get; set; }
    }

    public class PrecoKitModel
    {
        public decimal PRECO_KIT { get; set; }
    }

    /// <summary>
    /// Holds one priced line of a kit's e-commerce price formation. SubTotal is stored alongside
    /// Quantidade and ValUnitario rather than computed here, so it holds whatever the filling
    /// source supplied.
    /// </summary>
    public class FormatacaoPrecoKitEcommerceModel
    {
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [Column("QUANTIDADE")]
        public int Quantidade { get; set; }

        /// <summary>
        /// This is nullable, unlike ValUnitario and SubTotal, so a line may carry no coefficient.
        /// </summary>
        [Column("COEFICIENTE")]
        public decimal? Coefiencia { get; set; }

        [Column("ORIGEM_COEFICIENTE")]
        public string OrigemCoeficiente { get; set; }

        [Column("ORIGEM_VALOR")]
        public string OrigemValor { get; set; }

        [Column("VAL_UNITARIO")]
        public decimal ValUnitario { get; set; }

        [Column("SUB_TOTAL")]
        public decimal SubTotal { get; set; }
    }

    /// <summary>
    /// Wraps a single decimal read as a value column.
    /// </summary>
    public class KitComItemZeradoModel
    {
        public decimal VALOR { get; set; }
    }

    /// <summary>
    /// Collects the result of e-commerce price formation: the line items, the kit price, freight,
    /// the total and flags for zero-priced parts.
    /// </summary>
    public class AtualizaPrecoKitECommerce
    {
        /// <summary>
        /// The constructor makes ResultPrecoKitEcommerce an empty list, so lines can be added
        /// without a null check. It also starts TabFormacaoPrecoEcommerce as true and
        /// PecasPrecoZerado as false.
        /// </summary>
        public AtualizaPrecoKitECommerce()
        {
            TabFormacaoPrecoEcommerce = true;
            PecasPrecoZerado = false;
            ResultPrecoKitEcommerce = new List<FormatacaoPrecoKitEcommerceModel>();
        }
        public char? Calcular { get; set; }
        public Boolean TabFormacaoPrecoEcommerce { get; set; }
        public Boolean PecasPrecoZerado { get; set; }
        public string PecasPrecoZeradoText { get; set; }
        public decimal ValorTotalEcommerce { get; set; }
        public string TipoCalculoEcommerce { get; set; }
        public decimal PrecoKit { get; set; }
        public decimal FreteKit { get; set; }
        public List<FormatacaoPrecoKitEcommerceModel> ResultPrecoKitEcommerce { get; set; }
    }

    /// <summary>
    /// Holds a kit-copy request. The selected models arrive as one string, not a list.
    /// </summary>
    public class DuplicaKitModeloRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("KIT")]
        public int? Kit { get; set; }

        [Column("MODELOSSELECIONADOS")]
        public string ModelosSelecionados { get; set; }
    }

    public class DuplicaKitRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("KIT")]
        public int? Kit { get; set; }
    }

    public class ModelosModel
    {
        public string Modelo { get; set; }
    }

    /// <summary>
    /// Combines the user's permitted functions with the brand-dependent field switches below.
    /// </summary>
    public class ObterPermissoesGeralKitItemResponseModel
    {
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
        public ObterCamposMarcasItemEstoqueModel CamposMarcas { get; set; }
    }

    /// <summary>
    /// Holds three independent Boolean switches, each false when unset.
    /// </summary>
    public class ObterCamposMarcasItemEstoqueModel
    {
        public Boolean HabilitaLorneren { get; set; }
        public Boolean HabilitaRenault { get; set; }
        public Boolean HabilitaSelrozo { get; set; }
    }

    public class ObterPermissoesGeralKitItemRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }

    /// <summary>
    /// Kit is a non-nullable int, so Required lets 0 through. Revenda has no Required and also
    /// defaults to 0.
    /// </summary>
    public class GetFormacaoPrecoKitECommerceRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("Kit")]
        public int Kit { get; set; }

        /// <summary>
        /// Calcular is a free string with no pattern here, while AtualizaPrecoKitECommerce holds it
        /// as a nullable char.
        /// </summary>
        [Column("CALCULAR")]
        public string Calcular { get; set; }
    }

    /// <summary>
    /// Every flag defaults to false, so a control stays hidden unless a flag is set to true.
    /// </summary>
    public class ObterInputVisiveisKitResult
    {
        public Boolean ServicoLorneren { get; set; }
        public Boolean PacotesRenault { get; set; }
        public Boolean DuplicaRenault { get; set; }
        public Boolean CkbTiposKitVisible { get; set; }
        public Boolean BtnDuplicaSelrozoVisible { get; set; }
        public Boolean BtnGerarOrcamentoVisible { get; set; }
    }

    /// <summary>
    /// Adds the print data (calculation mode, total, kit record, parts and services) to the fields
    /// inherited from InfoRevendaModel.
    /// </summary>
    public class ImprimirKitRequest : InfoRevendaModel
    {
        public char CalculaPreco { get; set; }
        public decimal TotalPecasServicos { get; set; }
        public DetalhePecKitModel Kit { get; set; }
        public List<PecPecasKitPecItemEstoqueRequest> Pecas { get; set; }
        public List<PecServicosKitRequest> Servicos { get; set; }
    }

    /// <summary>
    /// Has no Column attributes, so its property names are the only names it exposes. Every
    /// Required here sits on a value type and cannot fail.
    /// </summary>
    public class ImprimirRelatorioKitRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public int Kit { get; set; }

        [Required]
        public char CalculaPreco { get; set; }
    }

    /// <summary>
    /// Links one kit to one revenda, with column names given.
    /// </summary>
    public class PecKitRevendaModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("KIT")]
        public int Kit { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Has the same three fields as PecKitRevendaModel but no Column attributes.
    /// </summary>
    public class ListaKitRevendaModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Kit { get; set; }

        [Required]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Range caps Kit at 99999 and Empresa at 999999, and a negative number fails both. For
    /// example, Kit 100000 fails with the five-digit message.
    /// </summary>
    public class PecKitServicosBaseModel
    {
        [Required]
        [Range(minimum: 0, maximum: 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("KIT")]
        public int Kit { get; set; }

        [Required]
        [Range(minimum: 0, maximum: 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
    }
}
