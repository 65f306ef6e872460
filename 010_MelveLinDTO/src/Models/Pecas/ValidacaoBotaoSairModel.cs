/*
 * Says whether to show the scheduling modal, with an optional scheduled date.
 */
namespace MelveLin.DTO.Models.Pecas;

public class ValidacaoBotaoSairModel
{
    public bool MostrarModalAgendamento { get; set; }
    public DateTime? DataAgendamento { get; set; }
}
