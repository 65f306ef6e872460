/*
 * OfiAtendimento record with its solicitacao list attached.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAtendimentoComSolicitacaoModel : OfiAtendimento
    {
        public List<OfiSolicitacaoComItemModel> Solicitacoes { get; set; }
    }
}
