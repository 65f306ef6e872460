/*
 * Describes one scheduled contact: its scheduling date, its contact number as a long, and optional
 * name, login and origin strings.
 */
namespace MelveLin.DTO.Models.Pecas;

public class AtendimentosPecasModel
{
    public DateTime DtaAgendamento { get; set; }
    public long Contato { get; set; }
    public string? Nome { get; set; }
    public string? Login { get; set; }
    public string? Origem { get; set; }
}
