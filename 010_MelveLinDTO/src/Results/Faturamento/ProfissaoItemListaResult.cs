/*
 * Pairs a profession code with its description for a lookup list.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Results.Faturamento
{
    public class ProfissaoItemListaResult
    {
        public int Profissao { get; set; }
        public string DesProfissao { get; set; }
    }
}
