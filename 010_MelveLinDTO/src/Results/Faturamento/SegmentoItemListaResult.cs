/*
 * Pairs a segment code with its description for a lookup list.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Results.Faturamento
{
    public class SegmentoItemListaResult
    {
        public int Segmento { get; set; }
        public string DesSegmento { get; set; }
    }
}
