/*
 * Inherits the BuscaResgateRequest filter and adds CorpoRelatorio, a list of BuscaResgateResult
 * rows sent with it.
 */
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateExcelRequest : BuscaResgateRequest
    {
        public List<BuscaResgateResult> CorpoRelatorio { get; set; }
    }
}
