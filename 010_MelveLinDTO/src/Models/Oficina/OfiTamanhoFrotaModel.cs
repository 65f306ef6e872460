/*
 * Fleet-size row mapped by ColumnAttribute to upper-case columns. Minimo and Maximo are nullable
 * integers, so either bound may be absent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTamanhoFrotaModel
{
    [Required] [MaxLength(3)] [Column("TAMANHO_FROTA")]
    public string TamanhoFrota { get; set; } = null!;

    [MaxLength(40)] [Required] [Column("DESCRICAO")]
    public string Descricao { get; set; } = null!;

    [Column("MINIMO")] public int? Minimo { get; set; }

    [Column("MAXIMO")] public int? Maximo { get; set; }

    [Column("TAM_FROTA_RENAULT")] public int? TamFrotaRenault { get; set; }
}
