/*
 * Holds one required decimal mapped to VAL_CUSTO_CONTABIL; [Required] accepts 0 as present.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class AlteraValCustoContabilVeiVeiculoModel {
     [Required]
     [Column("VAL_CUSTO_CONTABIL")]
     public decimal ValCustoContabil { get; set; }
}
