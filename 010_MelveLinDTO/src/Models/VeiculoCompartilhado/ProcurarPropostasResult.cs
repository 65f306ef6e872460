/*
 * Returns the matched ConsultaPropostaResult rows, a nullable ValorTotal and the
 * PropostasSelecionadas packed into one string.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ProcurarPropostasResult
    {
        public List<ConsultaPropostaResult> ConsultaPropostas { get; set; }
        public decimal? ValorTotal { get; set; }
        public string PropostasSelecionadas { get; set; }
    }
}
