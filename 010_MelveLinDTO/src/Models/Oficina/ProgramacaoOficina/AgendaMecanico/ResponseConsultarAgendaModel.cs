/*
 * Shapes the schedule response. ResponseConsultarAgendaModel holds an AgendaModel array. An
 * AgendaModel has a Mecanico string and a list of ItemAgendaModel entries, each giving Horario,
 * Situacao and Placa as strings.
 */
namespace MelveLin.DTO.Models.Oficina.ProgramacaoOficina.AgendaMecanico
{
    public class ResponseConsultarAgendaModel 
    {
        public AgendaModel[] AgendaMecanico { get; set; }
    }

    public class AgendaModel
    {
        public string Mecanico { get; set; }
        public List<ItemAgendaModel> Agenda { get; set; }
    }

    public class ItemAgendaModel
    {
        public string Horario { get; set; }
        public string Situacao { get; set; }
        public string Placa { get; set; }
    }
    /// <summary>
    /// Mecanico is an int here, with an Ordem, while AgendaModel holds Mecanico as a string.
    /// </summary>
    public class ProgramacaoMecanicoModel
    {
        public int Mecanico { get; set; }
        public int Ordem { get; set; }
        public string Situacao { get; set; }
        public string Placa { get; set; }
    }
}
