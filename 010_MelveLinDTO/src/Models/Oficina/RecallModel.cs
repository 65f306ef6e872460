/*
 * Recall detail extending the vehicle recall link with a required description of up to 400
 * characters, validity dates and factory kit text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class RecallModel : RetornaRecallVeiculoSimplificadoModel
{
    [Required]
    [MaxLength(400)]
    public string DesRecall { get; set; }
    public DateTime? DtaInicio { get; set; }
    public DateTime? DtaFim { get; set; }
    [MaxLength(60)]
    public string KitFabrica { get; set; }
}
