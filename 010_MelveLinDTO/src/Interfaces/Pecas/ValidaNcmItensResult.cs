/*
 * Pairs an overall bool with the ItensLogNcm entries; Itens is null unless assigned.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Interfaces.Pecas
{
    public class ValidaNcmItensResult
    {
        public bool Result { get; set; }
        public List<ItensLogNcm> Itens { get; set; }
    }
}
