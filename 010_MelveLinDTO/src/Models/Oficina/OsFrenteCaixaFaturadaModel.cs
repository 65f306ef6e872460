/*
 * A service type, four int service fields and a nullable ServicoPmsScania, none of them validated.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OsFrenteCaixaFaturadaModel
    {
        public char TipoServicoOs { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoGarantia { get; set; }
        public int ServicoRevisao { get; set; }
        public int? ServicoPmsScania { get; set; }
    }
}
