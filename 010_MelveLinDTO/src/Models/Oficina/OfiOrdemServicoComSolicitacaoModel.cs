/*
 * Extends the full service-order model with the order's list of requests and their items.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoComSolicitacaoModel : OfiOrdemServicoModel
    {
        public List<OfiSolicitacaoOsComItemModel> Solicitacoes { get; set; }
    }
}
