namespace MelveLin.DTO.Models.Geral
{
    public class AgendaConsultorOapRequest
    {
        public string Meses { get; set; }
        public int DiaInicial { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
