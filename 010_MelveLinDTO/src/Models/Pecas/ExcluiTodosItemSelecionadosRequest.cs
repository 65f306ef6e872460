/*
 * Adds an order number and a single string of selected item indices to the shared attendance
 * identifier base.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExcluiTodosItemSelecionadosRequest : IdentificadorBaseAtendimentoModel
    {
        public int NumeroDeOrdem { get; set; }
        public string IndicesSelecionadosItem { get; set; }
    }
}
