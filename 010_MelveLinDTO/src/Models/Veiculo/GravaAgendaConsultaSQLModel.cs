/*
 * Public fields for one query's row: setting strings, the vehicle, nullable TipoUso,
 * DepartamentoUsuario and Contato.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class GravaAgendaConsultaSQLModel
    {
        public string? VincularAgendas;
        public string? Veiculo;
        public string? AgendaEntregaMultiEmp;
        public int? TipoUso;
        public string? GerarAgendaEntrega;
        public int DepartamentoUsuario;
        public long Contato;
    }
}
