/*
 * Inherits the DesbloqueioAgendasRequest filter and adds CorpoRelatorio, a list of
 * DesbloqueioAgendasResult rows.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class DesbloqueioAgendasExcelRequest : DesbloqueioAgendasRequest
    {
        public List<DesbloqueioAgendasResult> CorpoRelatorio { get; set; }
    }
}
