/*
 * Inherits the VendaPerdidaRequest filter and adds CorpoRelatorio, a list of VendaPerdidaResult
 * rows sent with it.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaExcelRequest : VendaPerdidaRequest
    {
        public List<VendaPerdidaResult> CorpoRelatorio { get; set; }
    }
}
