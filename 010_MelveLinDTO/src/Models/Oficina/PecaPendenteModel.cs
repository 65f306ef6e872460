/*
 * Models for pending part records. OfiPecaPendenteModel holds the record with lowercase
 * properties, a five-part [Key] and one-character code fields validated by regex, and its copy
 * constructor duplicates it. OfiPecaPendenteBaseModel restates the same key with [Column] mappings
 * and is extended by a full column model and a status-only model. The remaining classes are flat
 * parameter shapes for updating dates and status, setting Fonte, and inserting with an explicit
 * Contador.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiPecaPendenteModel
{
    /// <summary>
    /// The five [Key] properties, empresa through contador, together identify one record, so rows
    /// can share the first four and differ only by contador.
    /// </summary>
    [Key]
    public int empresa { get; set; }

    [Key]
    public int revenda { get; set; }

    [Key]
    public long contato { get; set; }

    [Key]
    public int itemEstoque { get; set; }

    [Key]
    public int contador { get; set; }

    [Required]
    public double quantidade { get; set; }

    /// <summary>
    /// StringLength(1, 1) plus the regex allow exactly one of C, I, V or E.
    /// RegularExpressionAttribute passes only when the match covers the whole string. It treats
    /// null as valid, and [Required] then rejects the null.
    /// </summary>
    [Required]
    [StringLength(1, MinimumLength = 1)]
    [RegularExpression("[CIVE]", ErrorMessage = "C -> Comprar  E -> Compra Emergência  I -> Ignorar  V -> Verificar")]
    public string providencia { get; set; }

    /// <summary>
    /// The same one-character rule applies here with digits 1 to 9, so '0' fails, unlike
    /// statusProvidencia.
    /// </summary>
    [Required]
    [StringLength(1, MinimumLength = 1)]
    [RegularExpression("[123456789]", ErrorMessage = "1 -> Requisitar do Disponível  2 -> Vincula a Pedido Normal  3 -> Pedir Transferência  4 -> Consultar Fornecedor (Não Registrado)  5 -> Comprar em Emergência  6 -> Confirmar Transferência  7 -> Confirmar Recebimento  8 -> Devolver ao Estoque  9 -> Cancelar")]
    public string tipoProvidencia { get; set; }

    [Required]
    public DateTime dtaInclusao { get; set; }

    public DateTime? dtaUltAlt { get; set; }

    public DateTime? dtaConclusao { get; set; }

    /// <summary>
    /// All digits 0 through 9 are valid, so together with the length rule any single digit passes.
    /// </summary>
    [Required]
    [StringLength(1, MinimumLength = 1)]
    [RegularExpression("[0123456789]", ErrorMessage = "0 -> Em Aberto  1 -> Aguardando Confirmação de Transf.  2 -> Aguardando Recebimento de Transf.  3 -> Aguardando Recebimento de Compra  4 -> Concluida  5 -> Item Recebido  6 -> Item Recebido Parcialmente  7 -> Item Requisitado  8 -> Item Devolvido ao Estoque  9 -> Item Cancelado")]
    public string statusProvidencia { get; set; }

    /// <summary>
    /// MinimumLength 0 lets empty text through, and null also passes because there is no
    /// [Required].
    /// </summary>
    [StringLength(7, MinimumLength = 0)]
    public string pedido { get; set; }

    public int? nroSolicitacao { get; set; }

    public int? nroLancamento { get; set; }

    public int? nroOS { get; set; }

    [StringLength(40, MinimumLength = 0)]
    public string observacao { get; set; }

    public int? fonte { get; set; }

    public int? usuarioSolicitante { get; set; }

    public int? revendaPedido { get; set; }

    public double disponivel { get; set; }

    public int? toySugestao { get; set; }


    /// <summary>
    /// Declared because adding the copy constructor removes the implicit parameterless one, which
    /// object initializers rely on.
    /// </summary>
    public OfiPecaPendenteModel()
    {

    }

    /// <summary>
    /// Copies all 22 properties one by one. Each is a value type, a nullable value or a string, so
    /// the copy shares nothing mutable with the source. A new property must be added here, or
    /// copies get its default. A null argument throws NullReferenceException.
    /// </summary>
    public OfiPecaPendenteModel(OfiPecaPendenteModel pecaPendente)
    {
        this.empresa = pecaPendente.empresa;
        this.revenda = pecaPendente.revenda;
        this.contato = pecaPendente.contato;
        this.itemEstoque = pecaPendente.itemEstoque;
        this.contador = pecaPendente.contador;
        this.quantidade = pecaPendente.quantidade;
        this.providencia = pecaPendente.providencia;
        this.tipoProvidencia = pecaPendente.tipoProvidencia;
        this.dtaInclusao = pecaPendente.dtaInclusao;
        this.dtaUltAlt = pecaPendente.dtaUltAlt;
        this.dtaConclusao = pecaPendente.dtaConclusao;
        this.statusProvidencia = pecaPendente.statusProvidencia;
        this.pedido = pecaPendente.pedido;
        this.nroSolicitacao = pecaPendente.nroSolicitacao;
        this.nroLancamento = pecaPendente.nroLancamento;
        this.nroOS = pecaPendente.nroOS;
        this.observacao = pecaPendente.observacao;
        this.fonte = pecaPendente.fonte;
        this.usuarioSolicitante = pecaPendente.usuarioSolicitante;
        this.revendaPedido = pecaPendente.revendaPedido;
        this.disponivel = pecaPendente.disponivel;
        this.toySugestao = pecaPendente.toySugestao;
    }
}

/// <summary>
/// Holds the same five key fields as OfiPecaPendenteModel, but in PascalCase with [Column] names
/// instead of [Key].
/// </summary>
public class OfiPecaPendenteBaseModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Column("CONTATO")]
    public long Contato { get; set; }

    [Required]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    [Required]
    [Column("CONTADOR")]
    public int Contador { get; set; }
}

/// <summary>
/// Typed counterpart of OfiPecaPendenteModel. Its codes are char instead of one-character strings
/// and Quantidade is decimal instead of double, so copying between the two needs conversion, for
/// example "C"[0] to get 'C'.
/// </summary>
public class OfiPecaPendenteDadosModel : OfiPecaPendenteBaseModel
{
    [Required]
    [Column("QUANTIDADE")]
    public decimal Quantidade { get; set; }

    [Required]
    [Column("PROVIDENCIA")]
    public char Providencia { get; set; }

    [Required]
    [Column("TIPO_PROVIDENCIA")]
    public char TipoProvidencia { get; set; }

    [Required]
    [Column("DTA_INCLUSAO")]
    public DateTime DtaInclusao { get; set; }

    [Column("DTA_ULT_ALT")]
    public DateTime? DtaUltAlt { get; set; }

    [Column("DTA_CONCLUSAO")]
    public DateTime? DtaConclusao { get; set; }

    [Required]
    [Column("STATUS_PROVIDENCIA")]
    public char StatusProvidencia { get; set; }

    [MaxLength(7)]
    [Column("PEDIDO")]
    public string Pedido { get; set; }

    [Column("NRO_SOLICITACAO")]
    public int? NroSolicitacao { get; set; }

    [Column("NRO_LANCAMENTO")]
    public int? NroLancamento { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    [MaxLength(40)]
    [Column("OBSERVACAO")]
    public string Observacao { get; set; }

    [Column("FONTE")]
    public int? Fonte { get; set; }

    [Column("USUARIO_SOLICITANTE")]
    public int? UsuarioSolicitante { get; set; }

    [Column("REVENDA_PEDIDO")]
    public int? RevendaPedido { get; set; }

    [Column("DISPONIVEL")]
    public double? Disponivel { get; set; }

    [Column("TOY_SUGESTAO")]
    public int? ToySugestao { get; set; }

    [Column("DEMANDA_CRIADA")]
    public char? DemandaCriada { get; set; }

    [MaxLength(1000)]
    [Column("MOTIVO_FALTA")]
    public string MotivoFalta { get; set; }

    [MaxLength(1000)]
    [Column("ACAO_CORRETIVA")]
    public string AcaoCorretiva { get; set; }

    [Column("ITEM_RECON")]
    public char? ItemRecon { get; set; }

    [Column("EMPRESA_REFERENCIAL_ARMAZ")]
    public int? EmpresaReferencialArmaz { get; set; }

    [Column("REVENDA_REFERENCIAL_ARMAZ")]
    public int? RevendaReferencialArmaz { get; set; }

    [Column("NOTA_FISCAL_REFERENCIAL_ARMAZ")]
    public long? NotaFiscalReferencialArmaz { get; set; }

    [MaxLength(5)]
    [Column("SERIE_REFERENCIAL_ARMAZ")]
    public string SerieReferencialArmaz { get; set; }

    [MaxLength(3)]
    [Column("TRANSACAO_REFERENCIAL_ARMAZ")]
    public string TransacaoReferencialArmaz { get; set; }

    [Column("CONTADOR_REFERENCIAL_ARMAZ")]
    public int? ContadorReferencialArmaz { get; set; }
}

public class OfiPecaPendenteStatus : OfiPecaPendenteBaseModel
{
    public char StatusProvidencia { get; set; }
    public char Providencia { get; set; }
    public char TipoProvidencia { get; set; }
}

public class OfiPecaPendenteFonteRequest
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Contato { get; set; }
    public int ItemEstoque { get; set; }
    public int? Fonte { get; set; }
}

/// <summary>
/// StatusProvidencia is an int here, while the other models hold it as a char or a one-character
/// string, so a status such as '4' must be converted to 4.
/// </summary>
public class AtualizaDataEProvidencia
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int ItemEstoque { get; set; }
    public int Contador { get; set; }
    public int StatusProvidencia { get; set; }
    /// <summary>
    /// Both dates are non-nullable, so a value left unset is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime DtaUltAlt { get; set; }
    public DateTime DtaConclusao { get; set; }
}

public class AtualizaDataProvidenciaQuantidade : AtualizaDataEProvidencia
{
    public double Quantidade { get; set; }
}

/// <summary>
/// This insert shape carries NroLancamento and Contador explicitly and keeps only DtaInclusao among
/// the dates.
/// </summary>
public class InserePecaPendenteContador
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public int ItemEstoque { get; set; }
    public int NroLancamento { get; set; }
    public int Contador { get; set; }
    public double Quantidade { get; set; }
    public int StatusProvidencia { get; set; }
    public DateTime DtaInclusao { get; set; }
}
