/*
 * Adds a contact to the extra-information filter and inherits its required stock code and
 * valuation.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaFiltroItensAlternativosModel : SelPecaFiltroOutrasInformacoesModel
    {
        public long Contato { get; set; }
    }


}
