/*
 * Two request types in a chain: the first extends a base request with a contact, a schedule
 * date-time and a user code. The second adds a processing date and a login, both as strings.
 */
using MelveLin.DTO.Models.Geral;
using System;

namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{
    public class GerarPreOSRequestModel : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int Contato { get; set; }
        public DateTime? DataHoraAgenda { get; set; }
        public int Usuario { get; set; }
    }

    public class GerarPreOSParamServModel : GerarPreOSRequestModel
    {
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
    }
}
