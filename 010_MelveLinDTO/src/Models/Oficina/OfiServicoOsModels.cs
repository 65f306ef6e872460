/*
 * Plain data models that carry service records between layers, with no behaviour except one
 * copying constructor at the end. Column attributes tie properties to database column names.
 * Required, Range, MaxLength and RegularExpression attributes feed DataAnnotations validation, and
 * each Range upper bound is the largest number with the digit count named in its message. The
 * requested-service types share a key base of Empresa, Revenda, Contato, NroSolicitacao and
 * NroLancamento, which the alter, delete, swap and detail variants extend. The update model is
 * built from a new record plus the record it replaces, so it holds the old key values beside the
 * new ones.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Oficina;

/// <summary>
/// Each Column attribute gives the source column name for its property, so a property can be
/// renamed freely, but changing an attribute string breaks the binding to that column; inherited
/// members from BaseServicoModel are not repeated here.
/// </summary>
public class RetornaOutrosServicosOs : BaseServicoModel
{
    [Column("KIT")]
    public int? Kit { get; set; }
    [Column("CODIGO_TRIBUTACAO")]
    public int? CodigoTributacao { get; set; }
    [Column("DTA_REQUISICAO")]
    public DateTime? DtaRequisicao { get; set; }
    [Column("NRO_REQUISICAO")]
    public int? NroRequisicao { get; set; }
    /// <summary>
    /// Discount amounts and percentages are double, while service and tax amounts below are
    /// decimal, so arithmetic that mixes them needs an explicit conversion in C#.
    /// </summary>
    [Column("VAL_DESCONTO")]
    public double? ValDesconto { get; set; }
    [Column("PER_DESCONTO")]
    public double? PerDesconto { get; set; }
    [Required]
    [Column("VAL_SERVICO")]
    public decimal ValServico { get; set; }
    [Column("VAL_SERVICO_IMP")]
    public decimal? ValServicoImp { get; set; }
    [Column("TIPO_DESCONTO")]
    public char? TipoDesconto { get; set; }
    [Column("TIPO_REQUISICAO")]
    public int? TipoRequisicao { get; set; }
    [Column("VAL_ISS_RETIDO")]
    public decimal? ValIssRetido { get; set; }
    [Required]
    [Column("SITUACAO")]
    public char Situacao { get; set; }
    /// <summary>
    /// MaxLengthAttribute treats null as valid, so it only rejects an Observacao longer than 100
    /// characters, such as one of 101.
    /// </summary>
    [MaxLength(100)]
    [Column("OBSERVACAO")]
    public string Observacao { get; set; }
    [Column("DTA_INICIO_SERVICO")]
    public DateTime? DtaInicioServico { get; set; }
    [Column("SIT_GARANTIA_GM")]
    public char? SitGarantiaGm { get; set; }
    [Column("NRO_PRODUTIVOS")]
    public int? NroProdutivos { get; set; }
    [MaxLength(40)]
    [Column("DESCRICAO")]
    public string Descricao { get; set; }
    [Column("VAL_DESCONTO_FRANQUIA")]
    public double? ValDescontoFranquia { get; set; }
    [Column("CONTATO_DES")]
    public long? ContatoDes { get; set; }
    [Column("NUMERO_NF_DESPESA")]
    public long? NumeroNfDespesa { get; set; }
    [Column("EMPRESA_NF_DESPESA")]
    public int? EmpresaNfDespesa { get; set; }
    [Column("REVENDA_NF_DESPESA")]
    public int? RevendaNfDespesa { get; set; }
    [MaxLength(5)]
    [Column("SERIE_NF_DESPESA")]
    public string? SerieNfDespesa { get; set; }
    [MaxLength(3)]
    [Column("TPTRANS_NF_DESPESA")]
    public string TptransNfDespesa { get; set; }
    [Column("CONTADOR_NF_DESPESA")]
    public int? ContadorNfDespesa { get; set; }
    [Column("VAL_INSS_RETIDO")]
    public decimal? ValInssRetido { get; set; }
    [Column("VAL_BASE_PCC")]
    public decimal? ValBasePcc { get; set; }
    [Column("VAL_PIS_ST")]
    public decimal? ValPisSt { get; set; }
    [Column("VAL_COFINS_ST")]
    public decimal? ValCofinsSt { get; set; }
    [Column("VAL_CSLL")]
    public decimal? ValCsll { get; set; }
    [Column("VAL_DESCONTO_IRRF")]
    public decimal? ValDescontoIrrf { get; set; }
    [MaxLength(2000)]
    [Column("OBS_MECANICO")]
    public string ObsMecanico { get; set; }
    [MaxLength(20)]
    [Column("MAODEOBRA_PAF")]
    public string MaodeobraPaf { get; set; }
    [Column("BASE_INSS")]
    public decimal? BaseInss { get; set; }
    [Column("VAL_BASE_ISSQN_RETIDO")]
    public decimal? ValBaseIssqnRetido { get; set; }
    [Column("CLAIM_NO_ILS")]
    public int? ClaimNoIls { get; set; }
    [Column("DAMAGE_CAUSING_ILS")]
    public char? DamageCausingIls { get; set; }
    [Column("VAL_BASE_PIS_ST")]
    public decimal? ValBasePisSt { get; set; }
    [Column("VAL_BASE_COFINS_ST")]
    public decimal? ValBaseCofinsSt { get; set; }
    [MaxLength(30)]
    [Column("COD_BARRAS")]
    public string CodBarras { get; set; }
    [Column("NRO_REQUISICAO_SERV")]
    public int? NroRequisicaoServ { get; set; }
    [Column("ORDEM_NFSE_DESTE_SERVICO")]
    public int? OrdemNfseDesteServico { get; set; }
    [Column("CORRETIVO")]
    public char? Corretivo { get; set; }
    [Column("PREVENTIVO")]
    public char? Preventivo { get; set; }
    [MaxLength(20)]
    [Column("PACOTE_PPS")]
    public string? PacotePps { get; set; }
    [Column("PACOTE_ORIGINAL_PPS")]
    public char? PacoteOriginalPps { get; set; }
    [Column("BASE_DESCONTO_IRRF")]
    public decimal? BaseDescontoIrrf { get; set; }
    [Column("PCT_IRRF")]
    public double? PctIrrf { get; set; }
    [MaxLength(50)]
    [Column("DESC_CATEGORIA_IRRF")]
    public string? DescCategoriaIrrf { get; set; }
    /// <summary>
    /// The last five properties carry no Column attribute, so a mapper that honours Column falls
    /// back to the property name, for example ModeloServico, when filling them.
    /// </summary>
    [MaxLength(7)]
    public string? ModeloServico { get; set; }
    [MaxLength(15)]
    public string? MaodeObra { get; set; }
    [MaxLength(3)]
    public string? DetalhamentoEngenharia { get; set; }
    [MaxLength(8)]
    public string? AdicionalServico { get; set; }
    [MaxLength(35)]
    public string? DesResumida { get; set; }
}

/// <summary>
/// Only NroLancamentoCdt is nullable here, so the entry number is the one field that can express
/// absence; DataInicioCdt defaults to DateTime.MinValue and NroOs to 0 when unset.
/// </summary>
public class DadosOrdemServicoCdtModel
{
    public DateTime DataInicioCdt { get; set; }
    public int? NroLancamentoCdt { get; set; }
    public int NroOs { get; set; }
}

public class OfiServicoOsSituacaoModel : OfiServicoOsBaseModel
{
    [Required]
    public char Situacao { get; set; }
}

/// <summary>
/// Adds mechanic, mechanic note and start date to the Situacao inherited from the parent, so one
/// object carries both the status and the start data for a service.
/// </summary>
public class OfiServicoOsDataSituacaoModel : OfiServicoOsSituacaoModel
{
    public int Mecanico { get; set; }
    public string ObsMecanico { get; set; }
    public DateTime DataInicioServico { get; set; }
}

public class OfiServicoOsLancamentoReferenteServico
{
    /// <summary>
    /// Range(0, 9999999) admits 0 through 9999999, so 10000000 fails with the seven-digit message
    /// and any negative number also fails.
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int NroOs { get; set; }
    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }
    [Required]
    public double Quantidade { get; set; }
    [MaxLength(7)]
    public string? ModeloServico { get; set; }
    [MaxLength(15)]
    public string? Maodeobra { get; set; }
    public double? HoraPadrao { get; set; }
    public double? HoraCobrada { get; set; }
}

public class OfiServicoOsAberturaOsRequest
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    /// <summary>
    /// The literal 9999999999 does not fit in int, so Range resolves to its double overload and
    /// compares as double; 9999999999 passes, while 10000000000 (eleven digits) fails.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Contato { get; set; }
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroSolicitacao { get; set; }
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamentoOs { get; set; }
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int NroOs { get; set; }
    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }
    /// <summary>
    /// ProximoServico has no validation attribute, so any int, including zero or a negative,
    /// passes.
    /// </summary>
    public int ProximoServico { get; set; }
    [MaxLength(6)]
    public string? TipoServicoSol { get; set; }
    public DateTime? DataHora { get; set; }
    /// <summary>
    /// ValorServico is a decimal here, while OfiServicoSolicitadoAberturaOsRequest carries its
    /// value as a nullable double, so moving a value between the two needs a conversion.
    /// </summary>
    [Required]
    public decimal ValorServico { get; set; }
    public decimal? ValorImp { get; set; }
    public int? Mecanico { get; set; }
    [MaxLength(100)]
    public string? Observacao { get; set; }
    [MaxLength(40)]
    public string? Descricao { get; set; }
}

/// <summary>
/// Holds one service line with booked hours and a share percentage; HoraInicio and HoraFim are
/// nullable, so a line can exist before its times are known.
/// </summary>
public class OfiServicoOsCdtModel
{
    public int Servico { get; set; }
    public string MaoDeObra { get; set; }
    public string Descricao { get; set; }
    public double Quantidade { get; set; }
    public int NroLancamento { get; set; }
    public double HoraLancada { get; set; }
    public DateTime? HoraInicio { get; set; }
    public DateTime? HoraFim { get; set; }
    public double PercentualRateio { get; set; }
    public bool SalvoCdt { get; set; }
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamentoSol { get; set; }
}
/// <summary>
/// Servicos stays null unless assigned, so code that iterates it must set the list first; each
/// entry pairs a Servico with its NroLancamento inside the HoraInicio to HoraFim window.
/// </summary>
public class CalculaRateioOfiServicoRequestModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NroOs { get; set; }
    public DateTime HoraInicio { get; set; }
    public DateTime HoraFim { get; set; }
    public int Mecanico { get; set; }
    public List<OfiServicoRateioModel> Servicos { get; set; }
}

public class OfiServicoRateioModel
{
    /// <summary>
    /// Servico is long here but int in most other models, so values copied from those models widen
    /// implicitly, while copying back needs an explicit cast.
    /// </summary>
    public long Servico { get; set; }
    public int NroLancamento { get; set; }
}

public class SelRegistroOfiServicoOrigemRequest
{
    public int Empresa { get; set; }
    public int? NroOsOrigem { get; set; }
    public string? Selecionados { get; set; }
}

/// <summary>
/// Every field except TipoServicoSol is required, and Mecanico is capped at seven digits like NroOs
/// elsewhere.
/// </summary>
public class OfiServicoOsPadraoAberturaOs
{
    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }
    [Required]
    public decimal Valor { get; set; }
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int Mecanico { get; set; }
    [MaxLength(6)]
    public string? TipoServicoSol { get; set; }
}

public class DadosServicoPadrao
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    /// <summary>
    /// Range treats null as valid, so on the nullable Servico, Mecanico and Valor it is Required
    /// that rejects a missing value.
    /// </summary>
    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int? Servico { get; set; }
    [Required]
    public char TipoOs { get; set; }
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int? Mecanico { get; set; }
    [Required]
    public decimal? Valor { get; set; }
    [MaxLength(8)]
    public string? TipoOsDesc { get; set; }
    /// <summary>
    /// These three strings are both required and length-capped, so an empty string fails Required,
    /// and a DesResumida of 36 characters fails MaxLength.
    /// </summary>
    [Required]
    [MaxLength(35)]
    public string DesResumida { get; set; }
    [Required]
    [MaxLength(7)]
    public string ModeloServico { get; set; }
    [Required]
    [MaxLength(40)]
    public string NomeMecanico { get; set; }
}

/// <summary>
/// Same fields as DadosServicoPadrao but without validation on them, except for ModeloServico,
/// which is still required and limited to seven characters.
/// </summary>
public class ObtemDadosOfiServicoOsPadrao
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int? Servico { get; set; }
    public char? TipoOs { get; set; }
    public int? Mecanico { get; set; }
    public decimal? Valor { get; set; }
    [Required]
    [MaxLength(7)]
    public string ModeloServico { get; set; }
}

/// <summary>
/// Mirrors the five key fields of OfiServicoSolicitadoBaseModel with no validation attributes, and
/// the two classes below add line data and then labour and model data.
/// </summary>
public class OfiServicoSolicitadoExclBaseModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamento { get; set; }
}

public class OfiServicoSolicitadoExclModel : OfiServicoSolicitadoExclBaseModel
{
    public int Servico { get; set; }
    public double Quantidade { get; set; }
    public double? ValUnitario { get; set; }
    public double? ValDesconto { get; set; }
    public double? PerDesconto { get; set; }
    public string? Descricao { get; set; }
}

public class OfiServicoSolicitadoExclDadosModel : OfiServicoSolicitadoExclModel
{
    public string MaoDeObra { get; set; }
    public string ModeloServico { get; set; }
}

/// <summary>
/// These five required fields identify one requested-service record; NroOs is optional. Because
/// they are non-nullable value types, an omitted field arrives as 0 rather than null.
/// </summary>
public class OfiServicoSolicitadoBaseModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public long Contato { get; set; }
    [Required]
    public int NroSolicitacao { get; set; }
    [Required]
    public int NroLancamento { get; set; }
    public int? NroOs { get; set; }
}

public class OfiServicoSolicitadoModel : OfiServicoSolicitadoBaseModel
{
    /// <summary>
    /// Situacao is an int in this hierarchy, whereas the Os models carry it as a char, so status
    /// values cannot be copied across without conversion.
    /// </summary>
    [Required]
    public int Situacao { get; set; }
    public int? Especialidade { get; set; }
    public int? Mecanico { get; set; }
    public int? Kit { get; set; }
    [Required]
    public int Servico { get; set; }
    [Required]
    public double Quantidade { get; set; }
    public double? ValUnitario { get; set; }
    public double? ValDesconto { get; set; }
    public double? PerDesconto { get; set; }
    public double? ValAjustado { get; set; }
    public char? TipoDesconto { get; set; }
    [Required]
    public char Agendado { get; set; }
    public string Descricao { get; set; }
    public string MaodeobraPaf { get; set; }
    /// <summary>
    /// OiidIls accepts at most two characters; null passes, since MaxLength ignores null.
    /// </summary>
    [MaxLength(2)]
    public string OiidIls { get; set; }
    public long? ServicoFabrica { get; set; }
}

/// <summary>
/// Quantidade and ValUnitario are nullable, so a request body can leave them out without failing
/// validation; NroNovaSolicitacao is likewise optional.
/// </summary>
public class OfiServicoSolicitadoAlteraModel : OfiServicoSolicitadoBaseModel
{
    public double? Quantidade { get; set; }
    public double? ValUnitario { get; set; }
    [MaxLength(40)]
    public string? Descricao { get; set; }
    public int Usuario { get; set; }
    public int? NroNovaSolicitacao { get; set; }
}

public class OfiServicoSolicitadoExcModel : OfiServicoSolicitadoBaseModel
{
    public int Usuario { get; set; }
    /// <summary>
    /// RegularExpressionAttribute must match the whole value, so only "S" or "N" pass and "SN"
    /// fails; null or an empty string skips the check entirely.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
    public string? ConfirmaExclusao { get; set; }
}

/// <summary>
/// DesSituacao and ServicoTerceiro are required text, so an empty string fails validation even
/// though the other descriptive fields may be null.
/// </summary>
public class OfiServicoSolicitacoAtendimentoModel
{
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }
    public int? Kit { get; set; }
    [MaxLength(7)]
    public string? ModeloServico { get; set; }
    [MaxLength(15)]
    public string? MaoDeObra { get; set; }
    [MaxLength(3)]
    public string? Engenharia { get; set; }
    [MaxLength(8)]
    public string? Adicional { get; set; }
    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }
    [MaxLength(40)]
    public string? Descricao { get; set; }
    [Required]
    public double Quantidade { get; set; }
    public double? ValUnitario { get; set; }
    public int? CodMecanico { get; set; }
    [MaxLength(40)]
    public string? NomeMecanico { get; set; }
    public int? NroRequisicaoServ { get; set; }
    public decimal? ValorCusto { get; set; }
    [Required]
    [MaxLength(16)]
    public string DesSituacao { get; set; }
    [Required]
    [MaxLength(3)]
    public string ServicoTerceiro { get; set; }
    public int? NroLancamentoServOs { get; set; }
    [MaxLength(40)]
    public string? ConcatDes { get; set; }
}

/// <summary>
/// Combines the current key from the base class with the new NroNovaSolicitacao and
/// NroNovoLancamento and the new unit value and discount, so one object describes both ends of the
/// swap.
/// </summary>
public class OfiServicoSolicitadoTrocarModel : OfiServicoSolicitadoBaseModel
{
    public int NroNovaSolicitacao { get; set; }
    public int NroNovoLancamento { get; set; }
    public double NovoVlrUnitario { get; set; }
    public double NovoVlrDesconto { get; set; }
}

/// <summary>
/// Both lists and DadosVeiculo are nullable, so consumers must check for null before use;
/// AbrirModalBaumuster is a plain bool defaulting to false.
/// </summary>
public class InicializaSelServicoModel
{
    public string? Titulo { get; set; }
    public string? Mensagem { get; set; }
    public bool AbrirModalBaumuster { get; set; }
    public List<ModeloServicoBaumusterModel>? ModeloServicoBaumuster { get; set; }
    public DTO.Models.Oficina.DadosVeiculoBaumusterRennotia? DadosVeiculo { get; set; }
    public string? ModeloServico { get; set; }
    public string? Tipo { get; set; }
    public string? Familia { get; set; }
}

public class ModeloServicoBaumusterModel
{
    public string? Tipo { get; set; }
    public string? ModeloServico { get; set; }
    public string? Livro { get; set; }
    public string? Capitulo { get; set; }
    public string? Modelo { get; set; }
    public string? FamiliaAsra { get; set; }
}

/// <summary>
/// Only Empresa and Revenda are required; Chassi and RegistroBaumusterSelecionado may both be null.
/// </summary>
public class InicializaSelServicoRequest
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    public string? Chassi { get; set; }
    public ModeloServicoBaumusterModel? RegistroBaumusterSelecionado { get; set; }
}

/// <summary>
/// Item is a string and Tipo a single char, so one shape can hold rows of different kinds side by
/// side.
/// </summary>
public class ServicoPecaOrcamentoModel
{
    public char Tipo { get; set; }
    public string Item { get; set; }
    public string Descricao { get; set; }
    public double Quantidade { get; set; }
    public long NroOrcamento { get; set; }
    public int NroSolicitacao { get; set; }
    public int NroLancamento { get; set; }
}

/// <summary>
/// Extends the requested-service model with NroOrcamento and an optional DesResumida, inheriting
/// all key and line validation.
/// </summary>
public class DadosOfiServicoSolicitadoModel : OfiServicoSolicitadoModel
{
    public long NroOrcamento { get; set; }
    public string? DesResumida { get; set; }
}

/// <summary>
/// No validation attributes here, so zero keys and a null Valor or Mecanico are all accepted as
/// sent.
/// </summary>
public class OfiServicoSolicitadoAberturaOsRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int NroSolicitacao { get; set; }
    public int ProximoServico { get; set; }
    public int Servico { get; set; }
    public double? Valor { get; set; }
    public int? Mecanico { get; set; }
    public string? DescSolicitacao { get; set; }
}


/// <summary>
/// Keeps the original key values beside the new ones, so an update can find the stored row by its
/// old key while writing a changed key.
/// </summary>
public class OfiServicoSolicitadoUpdateModel : OfiServicoSolicitadoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public long OriginalContato { get; set; }
    public int OriginalNroSolicitacao { get; set; }
    public int OriginalNroLancamento { get; set; }
    /// <summary>
    /// There is no parameterless constructor, so this type can only be created from both records;
    /// either argument being null throws NullReferenceException on the first read from it.
    /// </summary>
    public OfiServicoSolicitadoUpdateModel(OfiServicoSolicitadoModel registroBase, OfiServicoSolicitadoBaseModel registroOriginal)
    {
        //realiza os depara dos campos key para fazer o update correto
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalContato = registroOriginal.Contato;
        Contato = registroBase.Contato;
        OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
        NroSolicitacao = registroBase.NroSolicitacao;
        OriginalNroLancamento = registroOriginal.NroLancamento;
        NroLancamento = registroBase.NroLancamento;
        // Every non-key field comes from registroBase alone; NroOs from the base class is not
        // assigned here and stays null.
        Situacao = registroBase.Situacao;
        Especialidade = registroBase.Especialidade;
        Mecanico = registroBase.Mecanico;
        Kit = registroBase.Kit;
        Servico = registroBase.Servico;
        Quantidade = registroBase.Quantidade;
        ValUnitario = registroBase.ValUnitario;
        ValDesconto = registroBase.ValDesconto;
        PerDesconto = registroBase.PerDesconto;
        ValAjustado = registroBase.ValAjustado;
        TipoDesconto = registroBase.TipoDesconto;
        Agendado = registroBase.Agendado;
        Descricao = registroBase.Descricao;
        MaodeobraPaf = registroBase.MaodeobraPaf;
        OiidIls = registroBase.OiidIls;
        ServicoFabrica = registroBase.ServicoFabrica;
    }
}
