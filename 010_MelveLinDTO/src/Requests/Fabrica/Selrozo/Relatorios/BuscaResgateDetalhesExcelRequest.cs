/*
 * Extends the details filter with CorpoRelatorio, a list of BuscaResgateDetalhesResult rows, so
 * the filter and its rows travel in one request.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateDetalhesExcelRequest : BuscaResgateDetalhesRequest
    {
        public List<BuscaResgateDetalhesResult> CorpoRelatorio { get; set; }
    }
}
