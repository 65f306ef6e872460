/*
 * Pairs a multiple-choice bool with a string of selected values.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Geral
{
    public class SelRegistroFiltroRequest
    {
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
