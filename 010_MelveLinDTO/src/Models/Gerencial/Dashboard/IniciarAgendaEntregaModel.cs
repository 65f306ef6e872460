namespace MelveLin.DTO.Models.Gerencial.Dashboard
{
    public class IniciarAgendaEntregaModel
    {
        public DateTime DtaEncerramento { get; set; }
    }
}
