/*
 * Inherits the VendaPerdidaDetalhesRequest filter and adds CorpoRelatorio, a list of
 * VendaPerdidaDetalhesResult rows.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaDetalhesExcelRequest : VendaPerdidaDetalhesRequest
    {
        public List<VendaPerdidaDetalhesResult> CorpoRelatorio { get; set; }
    }
}
