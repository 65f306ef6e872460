/*
 * Adds five bool options to LancamentoCDTRequest; each defaults to false when the caller omits it.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OfiLancamentoCDTOSRequest : LancamentoCDTRequest
    {
        public bool OfiMostrarTipoServico { get; set; }

        public bool OfiCheckIndustrializacao { get; set; }

        public bool OfiCheckTodosParados { get; set; }

        public bool OfiCheckServicoAndamento { get; set; }

        public bool OfiCheckSomenteAgendados { get; set; }
    }
}
