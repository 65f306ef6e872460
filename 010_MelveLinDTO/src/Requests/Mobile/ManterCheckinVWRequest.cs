/*
 * Request to maintain a check-in: the nested Checkin and Filial, the user code, and the Modo,
 * Checkout, SincronizaInformacoesOrcamento and PermiteAgendamentoMesmoHorario settings, all passed
 * as strings.
 */
using MelveLin.DTO.Models.Fabrica.Lorneren;

namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterCheckinVWRequest
    {
        public ManterCheckinVWCheckinRequest Checkin { get; set; }
        public FilialRequest Filial { get; set; }
        public string CodigoUsuario { get; set; }
        public string Modo { get; set; }
        public string Checkout { get; set; }
        public string SincronizaInformacoesOrcamento { get; set; }
        public string PermiteAgendamentoMesmoHorario { get; set; }
    }
}
