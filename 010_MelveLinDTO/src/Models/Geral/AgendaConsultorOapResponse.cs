namespace MelveLin.DTO.Models.Geral
{
    public class AgendaConsultorOapResponse
    {
        public List<string> ResumoMesSemana { get; set; }
        public List<string> Janeiro { get; set; }
        public List<string> Fevereiro { get; set; }
        public List<string> Marco { get; set; }
        public List<string> Abril { get; set; }
        public List<string> Maio { get; set; }
        public List<string> Junho { get; set; }
        public List<string> Julho { get; set; }
        public List<string> Agosto { get; set; }
        public List<string> Setembro { get; set; }
        public List<string> Outubro { get; set; }
        public List<string> Novembro { get; set; }
        public List<string> Dezembro { get; set; }
    }
}
