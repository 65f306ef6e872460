/*
 * Request DTO that identifies an orcamento by Empresa, Revenda, Contato and NroOrcamento. It lists
 * the Pecas and Servicos items the client approves, each keyed by Referencia, NroSolicitacao and
 * NroLancamento.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ClienteAprovaOrcamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOrcamento { get; set; }
        /// <summary>
        /// Pecas and Servicos have no initializer, so either list is null unless the sender
        /// supplies it.
        /// </summary>
        public List<ClienteAprovaItemModel> Pecas { get; set; }
        public List<ClienteAprovaItemModel> Servicos { get; set; }
    }

    public class ClienteAprovaItemModel
    {
        public int Referencia { get; set; }
        public int NroSolicitacao { get; set; }
        public int NroLancamento { get; set; }
    }
}
