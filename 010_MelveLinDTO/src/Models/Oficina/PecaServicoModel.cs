/*
 * Models for parts linked to a Servico, keyed by Empresa, Servico and ItemEstoque.
 * OfiPecaServicoModel adds Quantidade, and PecaServicoModel adds item text and ValUnitario. The
 * update models pair the new values with a separate copy of the key held in the Original
 * properties.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;
public class OfiPecaServicoBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    [Column("SERVICO")]
    public int Servico { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }
}

public class OfiPecaServicoModel : OfiPecaServicoBaseModel
{
    [Required]
    [Column("QUANTIDADE")]
    public double Quantidade { get; set; }
}

public class OfiPecaServicoUpdateModel : OfiPecaServicoModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalServico { get; set; }
    public int OriginalItemEstoque { get; set; }

    /// <summary>
    /// Takes the Original values from the three key fields of registroOriginal and every inherited
    /// property, Quantidade included, from registroBase. The two properties of
    /// OfiPecaServicoEstruturaUpdateModel match these parameters. No parameterless constructor is
    /// declared, so instances come only from here, and a null argument throws
    /// NullReferenceException.
    /// </summary>
    public OfiPecaServicoUpdateModel(OfiPecaServicoModel registroBase, OfiPecaServicoBaseModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalServico = registroOriginal.Servico;
        Servico = registroBase.Servico;
        OriginalItemEstoque = registroOriginal.ItemEstoque;
        ItemEstoque = registroBase.ItemEstoque;
        Quantidade = registroBase.Quantidade;
    }
}

public class OfiPecaServicoEstruturaUpdateModel
{
    public OfiPecaServicoModel NovosDadosRegistro { get; set; }
    public OfiPecaServicoBaseModel IdentificadorRegistro { get; set; }
}

public class PecaServicoModel : OfiPecaServicoModel
{
    [MaxLength(20)]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    [MaxLength(2)]
    [Column("UNIDADE_MEDIDA")]
    public string UnidadeMedida { get; set; }

    /// <summary>
    /// Unlike the other properties, ValUnitario has no [Column] or length attribute.
    /// </summary>
    public double ValUnitario { get; set; }
}
