/*
 * Result with success and alert messages plus LogExecucao, a list of strings that is null unless
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class RealizaCancelamentoAtendimentoResult
    {
        public string MensagemSucesso { get; set; }
        public string MensagemAlerta { get; set; }
        public List<string> LogExecucao { get; set; }
    }
}
