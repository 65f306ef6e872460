/*
 * Defines record shapes for several tables. Each property is tied to a table column by a Column
 * attribute and checked by DataAnnotations attributes when a validator runs. All regions but the
 * last follow one pattern: a key model, a full model that inherits the key and adds the other
 * columns, an update model, and a wrapper class. The update model's constructor merges new values
 * with the row's current key, and the wrapper holds that same pair of objects. The last region
 * declares only a key model.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Fabrica.Scania;

#region MODEL SCA_CLIENTE_DESCONTO_EYB

/// <summary>
/// Holds the non-key columns. The key properties are inherited, since the update constructor below
/// reads Empresa, Revenda, ItemEstoquePub, TipoMargemContr and CodMargemContr from both this model
/// and its base type.
/// </summary>
public class ScaClienteDescontoEybModel : ScaClienteDescontoEybBaseModel
{
        /// <summary>
        /// Validity dates are held as text of at most 8 characters. MaxLength limits only the
        /// length, so nothing here checks that the text forms a valid date.
        /// </summary>
        [MaxLength(8)]
        [Column("DATA_INI_VALIDADE")]
        public string? DataIniValidade { get; set; }

        [MaxLength(8)]
        [Column("DATA_FIM_VALIDADE")]
        public string? DataFimValidade { get; set; }

        /// <summary>
        /// Percentage stored as text. A value of 6 or more characters fails validation, but no
        /// numeric range is enforced on the content.
        /// </summary>
        [MaxLength(5)]
        [Column("PERC_DESC_PRECO")]
        public string? PercDescPreco { get; set; }

        /// <summary>
        /// Nullable single-character flag, so an unset value is null rather than the '\0'
        /// character.
        /// </summary>
        [Column("IND_PRECO_CLIENTE")]
        public char? IndPrecoCliente { get; set; }

        [Column("ALIQ_IPI")]
        public int? AliqIpi { get; set; }

        [Column("PRECO_PUBLICO")]
        public long? PrecoPublico { get; set; }

        [MaxLength(10)]
        [Column("NBM_NCM")]
        public string? NbmNcm { get; set; }

        [Column("ALIQ_PIS")]
        public int? AliqPis { get; set; }

        [Column("ALIQ_COFINS")]
        public int? AliqCofins { get; set; }

        [Column("PRECO_BALCAO")]
        public long? PrecoBalcao { get; set; }

        /// <summary>
        /// Range accepts 0 through 999999999999999, which is at most 15 digits, and rejects
        /// negatives. A null value passes, because RangeAttribute treats null as valid.
        /// </summary>
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        [Column("MARGEM_CONTR")]
        public long? MargemContr { get; set; }

        [MaxLength(30)]
        [Column("DES_MARGEM_CONTR")]
        public string? DesMargemContr { get; set; }

        [Column("MONOFASICO")]
        public char? Monofasico { get; set; }
}

/// <summary>
/// Update form of the EYB model: carries the new values plus the key the row has before the change.
/// </summary>
public class ScaClienteDescontoEybUpdateModel : ScaClienteDescontoEybModel
{
    /// <summary>
    /// The Original* properties keep the row's current key, while the inherited key properties take
    /// the new values. An update needs both to match the old row and still rewrite its key columns.
    /// </summary>
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public string? OriginalItemEstoquePub { get; set; }
    public int OriginalTipoMargemContr { get; set; }
    public int OriginalCodMargemContr { get; set; }

    /// <summary>
    /// Copies every column, key columns included, from registroBase. Only the five key columns are
    /// read from registroOriginal, into the Original* properties. Example: stored Empresa 1 and new
    /// Empresa 2 give OriginalEmpresa 1 and Empresa 2. A null argument throws
    /// NullReferenceException on its first member access.
    /// </summary>
    public ScaClienteDescontoEybUpdateModel(
        ScaClienteDescontoEybModel registroBase,
        ScaClienteDescontoEybBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        // ItemEstoquePub is a string key, so OriginalItemEstoquePub may be null, unlike the int
        // keys, which default to 0.
        OriginalItemEstoquePub = registroOriginal.ItemEstoquePub;
        ItemEstoquePub = registroBase.ItemEstoquePub;
        DataIniValidade = registroBase.DataIniValidade;
        DataFimValidade = registroBase.DataFimValidade;
        PercDescPreco = registroBase.PercDescPreco;
        IndPrecoCliente = registroBase.IndPrecoCliente;
        AliqIpi = registroBase.AliqIpi;
        PrecoPublico = registroBase.PrecoPublico;
        NbmNcm = registroBase.NbmNcm;
        AliqPis = registroBase.AliqPis;
        AliqCofins = registroBase.AliqCofins;
        PrecoBalcao = registroBase.PrecoBalcao;
        // TipoMargemContr and CodMargemContr belong to the key, so, like Empresa and Revenda, they
        // are captured in both the original and the new form.
        OriginalTipoMargemContr = registroOriginal.TipoMargemContr;
        TipoMargemContr = registroBase.TipoMargemContr;
        OriginalCodMargemContr = registroOriginal.CodMargemContr;
        CodMargemContr = registroBase.CodMargemContr;
        MargemContr = registroBase.MargemContr;
        DesMargemContr = registroBase.DesMargemContr;
        Monofasico = registroBase.Monofasico;
    }
}

/// <summary>
/// Pairs the new values with the identifier of the row to change. These two properties have the
/// same types as the two arguments of ScaClienteDescontoEybUpdateModel's constructor.
/// </summary>
public class ScaClienteDescontoEybEstruturaUpdateModel
{
    public ScaClienteDescontoEybModel NovosDadosRegistro { get; set; }
    public ScaClienteDescontoEybBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_CLIENTE_DESCONTO

/// <summary>
/// Key columns of this table, inherited by the full, update and wrapper models below. Each Range
/// bound encodes a digit count: Empresa accepts 0 to 999999, so 1000000 fails with the six-digit
/// message.
/// </summary>
public class ScaClienteDescontoBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Revenda, TipoMargem and CodMargem each accept 0 to 99. A value such as 100 fails with the
    /// two-digit message.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("TIPO_MARGEM")]
    public int TipoMargem { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("COD_MARGEM")]
    public int CodMargem { get; set; }
}

public class ScaClienteDescontoModel : ScaClienteDescontoBaseModel
{
    /// <summary>
    /// A DateTime, unlike the text dates of the EYB model, so no length limit applies and null
    /// means no date.
    /// </summary>
    [Column("DTA_VALIDADE_MARGEM")]
    public DateTime? DtaValidadeMargem { get; set; }

    /// <summary>
    /// The five percentage columns are each stored as text of at most 5 characters, with no numeric
    /// check.
    /// </summary>
    [MaxLength(5)]
    [Column("PERCENT1")]
    public string? Percent1 { get; set; }

    [MaxLength(5)]
    [Column("PERCENT2")]
    public string? Percent2 { get; set; }

    [MaxLength(5)]
    [Column("PERCENT3")]
    public string? Percent3 { get; set; }

    [MaxLength(5)]
    [Column("PERCENT4")]
    public string? Percent4 { get; set; }

    [MaxLength(5)]
    [Column("PERCENT5")]
    public string? Percent5 { get; set; }

    [Column("TAXA_JUROS")]
    public int? TaxaJuros { get; set; }
}

public class ScaClienteDescontoUpdateModel : ScaClienteDescontoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalTipoMargem { get; set; }
    public int OriginalCodMargem { get; set; }

    /// <summary>
    /// Same merge as the EYB update model, over this table's four-column key. The Original* values
    /// come from registroOriginal, and every column, key included, comes from registroBase.
    /// </summary>
    public ScaClienteDescontoUpdateModel(
        ScaClienteDescontoModel registroBase,
        ScaClienteDescontoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalTipoMargem = registroOriginal.TipoMargem;
        TipoMargem = registroBase.TipoMargem;
        OriginalCodMargem = registroOriginal.CodMargem;
        CodMargem = registroBase.CodMargem;
        DtaValidadeMargem = registroBase.DtaValidadeMargem;
        Percent1 = registroBase.Percent1;
        Percent2 = registroBase.Percent2;
        Percent3 = registroBase.Percent3;
        Percent4 = registroBase.Percent4;
        Percent5 = registroBase.Percent5;
        TaxaJuros = registroBase.TaxaJuros;
    }
}

/// <summary>
/// Pairs new values with the key of the row to change, matching the update constructor's two
/// arguments.
/// </summary>
public class ScaClienteDescontoEstruturaUpdateModel
{
    public ScaClienteDescontoModel NovosDadosRegistro { get; set; }
    public ScaClienteDescontoBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_CRITICA_GARANTIA

/// <summary>
/// Three-column key. Empresa allows six digits, Revenda two, and NroReclamacaoMatriz up to seven (0
/// to 9999999).
/// </summary>
public class ScaCriticaGarantiaBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_RECLAMACAO_MATRIZ")]
    public int NroReclamacaoMatriz { get; set; }
}

/// <summary>
/// Non-key columns are nullable and carry no Range. Only the text columns are limited: Chassi 17
/// characters, Motor 21, CodCritica 20, DescCritica 80.
/// </summary>
public class ScaCriticaGarantiaModel : ScaCriticaGarantiaBaseModel
{
    [Column("ANO_RECLAMACAO_MATRIZ")]
    public int? AnoReclamacaoMatriz { get; set; }

    [Column("NRO_RECLAMACAO_REVENDA")]
    public int? NroReclamacaoRevenda { get; set; }

    [Column("ANO_RECLAMACAO_REVENDA")]
    public int? AnoReclamacaoRevenda { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    [MaxLength(17)]
    [Column("CHASSI")]
    public string? Chassi { get; set; }

    [MaxLength(21)]
    [Column("MOTOR")]
    public string? Motor { get; set; }

    [MaxLength(20)]
    [Column("COD_CRITICA")]
    public string? CodCritica { get; set; }

    [MaxLength(80)]
    [Column("DESC_CRITICA")]
    public string? DescCritica { get; set; }
}

public class ScaCriticaGarantiaUpdateModel : ScaCriticaGarantiaModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalNroReclamacaoMatriz { get; set; }

    /// <summary>
    /// Copies all columns from registroBase and the three key columns from registroOriginal into
    /// OriginalEmpresa, OriginalRevenda and OriginalNroReclamacaoMatriz.
    /// </summary>
    public ScaCriticaGarantiaUpdateModel(
        ScaCriticaGarantiaModel registroBase,
        ScaCriticaGarantiaBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalNroReclamacaoMatriz = registroOriginal.NroReclamacaoMatriz;
        NroReclamacaoMatriz = registroBase.NroReclamacaoMatriz;
        AnoReclamacaoMatriz = registroBase.AnoReclamacaoMatriz;
        NroReclamacaoRevenda = registroBase.NroReclamacaoRevenda;
        AnoReclamacaoRevenda = registroBase.AnoReclamacaoRevenda;
        NroOs = registroBase.NroOs;
        Chassi = registroBase.Chassi;
        Motor = registroBase.Motor;
        CodCritica = registroBase.CodCritica;
        DescCritica = registroBase.DescCritica;
    }
}

/// <summary>
/// Holds the new values and the current key for one row of this table.
/// </summary>
public class ScaCriticaGarantiaEstruturaUpdateModel
{
    public ScaCriticaGarantiaModel NovosDadosRegistro { get; set; }
    public ScaCriticaGarantiaBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_CRITICA_ITENS_DSM

/// <summary>
/// Key of two ints and two strings. For the strings, Required rejects null and, by default, empty
/// strings. MaxLength caps ScaTransacao at 2 characters and ScaPecas at 20.
/// </summary>
public class ScaCriticaItensDsmBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(2)]
    [Column("SCA_TRANSACAO")]
    public string ScaTransacao { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("SCA_PECAS")]
    public string ScaPecas { get; set; }
}

/// <summary>
/// Day, month and year are separate nullable ints with no Range, so no check makes them form a real
/// date.
/// </summary>
public class ScaCriticaItensDsmModel : ScaCriticaItensDsmBaseModel
{
    [Column("DIA")]
    public int? Dia { get; set; }

    [Column("MES")]
    public int? Mes { get; set; }

    [Column("ANO")]
    public int? Ano { get; set; }

    [MaxLength(67)]
    [Column("CABECALHO")]
    public string? Cabecalho { get; set; }

    [Column("MOVIMENTO")]
    public char? Movimento { get; set; }

    [Column("PROCEDENCIA")]
    public char? Procedencia { get; set; }

    [Column("QUANTIDADE")]
    public int? Quantidade { get; set; }

    [MaxLength(40)]
    [Column("MENSAGEM")]
    public string? Mensagem { get; set; }
}

/// <summary>
/// Update form whose Original* keys include two strings copied from registroOriginal.
/// </summary>
public class ScaCriticaItensDsmUpdateModel : ScaCriticaItensDsmModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public string OriginalScaTransacao { get; set; }
    public string OriginalScaPecas { get; set; }

    /// <summary>
    /// Each property is set exactly once, so the interleaved order of key and non-key assignments
    /// does not change the result.
    /// </summary>
    public ScaCriticaItensDsmUpdateModel(
        ScaCriticaItensDsmModel registroBase,
        ScaCriticaItensDsmBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        Dia = registroBase.Dia;
        Mes = registroBase.Mes;
        Ano = registroBase.Ano;
        Cabecalho = registroBase.Cabecalho;
        Movimento = registroBase.Movimento;
        // Both string keys are captured from registroOriginal before the new values from
        // registroBase overwrite the inherited ones.
        OriginalScaTransacao = registroOriginal.ScaTransacao;
        ScaTransacao = registroBase.ScaTransacao;
        Procedencia = registroBase.Procedencia;
        OriginalScaPecas = registroOriginal.ScaPecas;
        ScaPecas = registroBase.ScaPecas;
        Quantidade = registroBase.Quantidade;
        Mensagem = registroBase.Mensagem;
    }
}

/// <summary>
/// Pairs new values with the key of the row to change.
/// </summary>
public class ScaCriticaItensDsmEstruturaUpdateModel
{
    public ScaCriticaItensDsmModel NovosDadosRegistro { get; set; }
    public ScaCriticaItensDsmBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_CRITICA_ITENS_PEDIDO

/// <summary>
/// Four-column key. ScaPedido allows six digits and ItemEstoque up to seven (0 to 9999999).
/// </summary>
public class ScaCriticaItensPedidoBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("SCA_PEDIDO")]
    public int ScaPedido { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

/// <summary>
/// Five nullable error-code columns, with Quantidade, Pendencia and Segmento alongside them. None
/// has a numeric range check.
/// </summary>
public class ScaCriticaItensPedidoModel : ScaCriticaItensPedidoBaseModel
{
    [MaxLength(15)]
    [Column("SEGMENTO")]
    public string? Segmento { get; set; }

    [Column("COD_ERRO1")]
    public int? CodErro1 { get; set; }

    [Column("COD_ERRO2")]
    public int? CodErro2 { get; set; }

    [Column("COD_ERRO3")]
    public int? CodErro3 { get; set; }

    [Column("QUANTIDADE")]
    public int? Quantidade { get; set; }

    [Column("COD_ERRO4")]
    public int? CodErro4 { get; set; }

    [Column("PENDENCIA")]
    public char? Pendencia { get; set; }

    [Column("COD_ERRO5")]
    public int? CodErro5 { get; set; }
}

public class ScaCriticaItensPedidoUpdateModel : ScaCriticaItensPedidoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalScaPedido { get; set; }
    public int OriginalItemEstoque { get; set; }

    /// <summary>
    /// Takes the new values from registroBase and the four current key columns from
    /// registroOriginal, as in the other update models.
    /// </summary>
    public ScaCriticaItensPedidoUpdateModel(
        ScaCriticaItensPedidoModel registroBase,
        ScaCriticaItensPedidoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        Segmento = registroBase.Segmento;
        CodErro1 = registroBase.CodErro1;
        OriginalScaPedido = registroOriginal.ScaPedido;
        ScaPedido = registroBase.ScaPedido;
        CodErro2 = registroBase.CodErro2;
        OriginalItemEstoque = registroOriginal.ItemEstoque;
        ItemEstoque = registroBase.ItemEstoque;
        CodErro3 = registroBase.CodErro3;
        Quantidade = registroBase.Quantidade;
        CodErro4 = registroBase.CodErro4;
        Pendencia = registroBase.Pendencia;
        CodErro5 = registroBase.CodErro5;
    }
}

/// <summary>
/// Holds the new values and the current key for one row of this table.
/// </summary>
public class ScaCriticaItensPedidoEstruturaUpdateModel
{
    public ScaCriticaItensPedidoModel NovosDadosRegistro { get; set; }
    public ScaCriticaItensPedidoBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_CRITICA_ITENS_REPOS

/// <summary>
/// Key of three ints and one char. ScaPedido shares the six-digit range used by the order-items
/// table.
/// </summary>
public class ScaCriticaItensReposBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("SCA_PEDIDO")]
    public int ScaPedido { get; set; }

    /// <summary>
    /// A non-nullable char, so it always holds a character and an unset value is '\0'.
    /// </summary>
    [Required]
    [Column("CARACTERISTICA_PEDIDO")]
    public char CaracteristicaPedido { get; set; }
}

/// <summary>
/// Seven nullable error-code columns, placed alongside transport, order and vehicle details. Only
/// Segmento (15) and ChassiMotor (21) have length limits.
/// </summary>
public class ScaCriticaItensReposModel : ScaCriticaItensReposBaseModel
{
    [MaxLength(15)]
    [Column("SEGMENTO")]
    public string? Segmento { get; set; }

    [Column("COD_ERRO1")]
    public int? CodErro1 { get; set; }

    [Column("COD_ERRO2")]
    public int? CodErro2 { get; set; }

    [Column("COD_ERRO3")]
    public int? CodErro3 { get; set; }

    [Column("VIA_TRANSPORTE")]
    public char? ViaTransporte { get; set; }

    [Column("COD_ERRO4")]
    public int? CodErro4 { get; set; }

    [Column("TRANSPORTADORA")]
    public int? Transportadora { get; set; }

    [Column("COD_ERRO5")]
    public int? CodErro5 { get; set; }

    [Column("NRO_OS")]
    public int? NroOs { get; set; }

    [Column("COD_ERRO6")]
    public int? CodErro6 { get; set; }

    [MaxLength(21)]
    [Column("CHASSI_MOTOR")]
    public string? ChassiMotor { get; set; }

    [Column("COD_ERRO7")]
    public int? CodErro7 { get; set; }
}

public class ScaCriticaItensReposUpdateModel : ScaCriticaItensReposModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalScaPedido { get; set; }
    public char OriginalCaracteristicaPedido { get; set; }

    /// <summary>
    /// Copies all columns from registroBase and the four key columns from registroOriginal into the
    /// Original* properties.
    /// </summary>
    public ScaCriticaItensReposUpdateModel(
        ScaCriticaItensReposModel registroBase,
        ScaCriticaItensReposBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        Segmento = registroBase.Segmento;
        CodErro1 = registroBase.CodErro1;
        OriginalScaPedido = registroOriginal.ScaPedido;
        ScaPedido = registroBase.ScaPedido;
        CodErro2 = registroBase.CodErro2;
        // The char key is copied by value, so OriginalCaracteristicaPedido is '\0' when the
        // original model never set it.
        OriginalCaracteristicaPedido = registroOriginal.CaracteristicaPedido;
        CaracteristicaPedido = registroBase.CaracteristicaPedido;
        CodErro3 = registroBase.CodErro3;
        ViaTransporte = registroBase.ViaTransporte;
        CodErro4 = registroBase.CodErro4;
        Transportadora = registroBase.Transportadora;
        CodErro5 = registroBase.CodErro5;
        NroOs = registroBase.NroOs;
        CodErro6 = registroBase.CodErro6;
        ChassiMotor = registroBase.ChassiMotor;
        CodErro7 = registroBase.CodErro7;
    }
}

/// <summary>
/// Holds the new values and the current key for one row of this table.
/// </summary>
public class ScaCriticaItensReposEstruturaUpdateModel
{
    public ScaCriticaItensReposModel NovosDadosRegistro { get; set; }
    public ScaCriticaItensReposBaseModel IdentificadorRegistro { get; set; }
}

#endregion

#region MODEL SCA_DADOS_CONTRATO

/// <summary>
/// Key model holding only the chassis, with custom validation messages.
/// </summary>
public class ScaDadosContratoBaseModel
{
    /// <summary>
    /// The message placeholders are filled by DataAnnotations: {0} with the member's display name
    /// and {1} with the maximum length. An 18-character value therefore fails with 'O campo Chassi
    /// não pode exceder 17 caracteres. '. Required also rejects null and, by default, empty
    /// strings.
    /// </summary>
    [Required(ErrorMessage = "Chassi é obrigatório. ")]
    [StringLength(17, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
    [Column("CHASSI")]
    public string Chassi { get; set; }
}

#endregion
