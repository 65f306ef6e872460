/*
 * Lookup result holding an optional emission date and a name.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoConjuntoGwmResponseModel
    {
        public DateTime? DtaEmissao { get; set; }
        public string Nome { get; set; }
    }
}
