/*
 * Request shape made only of ten non-nullable ints, three keys and seven more fields, so any value
 * a caller leaves out arrives as 0.
 */
using System.Security.Cryptography.X509Certificates;

namespace MelveLin.DTO.Models.Oficina
{
    public class FechaOrdemServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int SituacaoOs { get; set; }
        public int SituacaoFranquia { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoRevisao { get; set; }
        public int ServicoGarantia { get; set; }
        public int ServicoPmsScania { get; set; }
    }
}
