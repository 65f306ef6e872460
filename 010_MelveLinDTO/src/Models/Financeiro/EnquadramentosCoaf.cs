/*
 * Links one classification code to an occurrence through the Lote and SeqOcorrencia pair that
 * OcorrenciasCoaf also carries. Each field is range-checked from 1, so 0 fails validation; Lote
 * accepts up to 999999999999.
 */
#region

using System.ComponentModel.DataAnnotations;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class EnquadramentosCoaf
{
    [Required]
    [Range(1, 999999999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999999999")]
    public long Lote { get; set; }

    [Required]
    [Range(1, 99999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 99999")]
    public int SeqOcorrencia { get; set; }

    [Required]
    [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas os valores 1 ou 999999")]
    public int CodEnquadramento { get; set; }
}
