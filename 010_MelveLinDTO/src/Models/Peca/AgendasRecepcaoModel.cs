/*
 * Describes one consultor column. It holds the vendedor's Empresa and Revenda, identity and
 * display fields such as Foto and StatusConsultor, and an Agendamentos list of AgendamentosModel
 * that starts out empty.
 */
namespace MelveLin.DTO.Models.Peca
{
    public class AgendasRecepcaoModel
    {
        public int EmpresaVendedor { get; set; }
        public int RevendaVendedor { get; set; }
        public string CodigoConsultor { get; set; }
        public int HorarioRecepcao { get; set; }
        public int CodigoUsuario { get; set; }
        public string Foto { get; set; }
        public string NomeConsultor { get; set; }
        public string StatusConsultor { get; set; }
        public List<AgendamentosModel> Agendamentos { get; set; } = new List<AgendamentosModel>();
    }
}
