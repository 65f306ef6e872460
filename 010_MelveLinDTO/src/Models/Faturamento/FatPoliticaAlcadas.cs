/*
 * Describes an approval-limit entry identified by Empresa, Revenda, CentroCusto, Alcada and Cargo,
 * with data-annotation ranges on each numeric field. The update model keeps the prior value of
 * every field, so any field can change. The structure model pairs new and prior values, both as
 * full FatPoliticaAlcadasModel instances.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

public class FatPoliticaAlcadasModel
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
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("CENTRO_CUSTO")]
    public int CentroCusto { get; set; }
    
    [Required]
    [Column("ALCADA")]
    public char Alcada { get; set; }
    
    [Required]
    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("CARGO")]
    public int Cargo { get; set; }

}

/// <summary>
/// Holds each of the five fields twice, with the prior copy in the Original-prefixed properties.
/// </summary>
public class FatPoliticaAlcadasUpdateModel : FatPoliticaAlcadasModel
{
    public int OriginalEmpresa { get; set; }
    public int OriginalRevenda { get; set; }
    public int OriginalCentroCusto { get; set; }
    public char OriginalAlcada { get; set; }
    public int OriginalCargo { get; set; }

    /// <summary>
    /// Both arguments have the same type. The first supplies the new values and the second supplies
    /// the Original ones, so passing them in swapped order would silently reverse the update.
    /// </summary>
    public FatPoliticaAlcadasUpdateModel(FatPoliticaAlcadasModel registroBase, FatPoliticaAlcadasModel registroOriginal)
    {
        OriginalEmpresa = registroOriginal.Empresa;
        Empresa = registroBase.Empresa;
        OriginalRevenda = registroOriginal.Revenda;
        Revenda = registroBase.Revenda;
        OriginalCentroCusto = registroOriginal.CentroCusto;
        CentroCusto = registroBase.CentroCusto;
        OriginalAlcada = registroOriginal.Alcada;
        Alcada = registroBase.Alcada;
        OriginalCargo = registroOriginal.Cargo;
        Cargo = registroBase.Cargo;
    }
    
}

public class FatPoliticaAlcadasEstruturaUpdateModel
{
    public FatPoliticaAlcadasModel NovosDadosRegistro { get; set; }
    public FatPoliticaAlcadasModel IdentificadorRegistro { get; set; }
}
