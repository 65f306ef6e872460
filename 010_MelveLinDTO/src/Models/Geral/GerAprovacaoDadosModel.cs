/*
 * Groups one GerAprovacaoModel with its list of GerAprovacaoItemModel entries. Neither member is
 * initialized, so both start null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAprovacaoDadosModel
    {
        public GerAprovacaoModel Aprovacao { get; set; }
        public List<GerAprovacaoItemModel> Itens { get; set; }
    }
}
