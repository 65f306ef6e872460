/*
 * Groups the agendas at one Horario. The list starts out empty, so a new instance can be added to
 * straight away.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class AgendamentosModel
    {
        public string Horario { get; set; }
        public List<MelveLin.DTO.Models.Geral.Compartilhado.AgendasModel> Agendas { get; set; } = new List<MelveLin.DTO.Models.Geral.Compartilhado.AgendasModel>();
    }
}
