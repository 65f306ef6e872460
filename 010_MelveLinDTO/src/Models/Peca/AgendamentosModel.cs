namespace MelveLin.DTO.Models.Peca
{
    public class AgendamentosModel
    {
        public string Horario { get; set; }
        public List<string> Agendas { get; set; }
    }
}
