/*
 * Map a vehicle-use-type row to named database columns, plus a selection request that narrows a
 * BuscaSelRegistro search by Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Oficina;

using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;

public class OfiTipoUsoVeiculoModel
{
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Column("TIPO_USO")]
    public int TipoUso { get; set; }

    [Column("DES_TIPO_USO")]
    public string DesTipoUso { get; set; }

    [Column("CODIGO_MYHONDA")]
    public int? CodigoMyLorneren { get; set; }
}

public class SelRegistroTipoUsoVeiculoModel : BuscaSelRegistro
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
}
