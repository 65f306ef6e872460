/*
 * Wraps the consultant list of ConsultorCheckinModel items; null until assigned.
 */
using MelveLin.DTO.Models.Peca;

namespace MelveLin.DTO.Models.Geral
{
    public class BuscarConsultoresResponseModel
    {
        public List<ConsultorCheckinModel> ConsultoresCheckin { get; set; }
    }
}
