using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;

namespace MelveLin.DTO.Interfaces.Oficina
{
    /// <summary>
    /// Reads a budget together with its parts and services.
    /// </summary>
    public interface IOfiOrcamentoServico
    {

        /// <summary>
        /// Obtêm todos os dados do orçamento inclusive peças e serviços de acordo com a origem da chamada
        /// </summary>        
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="usaMelveLinOrcamento"></param>
        /// <returns></returns>
        List<OfiOrcamentoModel> ObterDadosOrcamento(
            int empresa,
            int revenda,
            long contato,
            bool usaMelveLinOrcamento = false);
    }
}
