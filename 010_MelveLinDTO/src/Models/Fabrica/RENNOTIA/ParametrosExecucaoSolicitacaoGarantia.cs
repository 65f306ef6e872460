/*
 * Input for a warranty-request run: a list of service-order warranty items and a cost-centre code
 * that is null when not supplied.
 */
using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosExecucaoSolicitacaoGarantia
    {
        public List<OfiOrdemServicoSolicitacaoGarantiaModel> ListaSolicitacaoGarantia { get; set; }
        public int? CentroCusto { get; set; }
    }
}
