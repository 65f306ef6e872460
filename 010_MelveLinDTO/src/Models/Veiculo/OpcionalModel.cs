/*
 * Maps the two string columns DES_OPCIONAL and OPCIONAL onto one record.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class OpcionalModel
{
     [Column("DES_OPCIONAL")] public string DesOpcional { get; set; }
     [Column("OPCIONAL")] public string Opcional { get; set; }
}
