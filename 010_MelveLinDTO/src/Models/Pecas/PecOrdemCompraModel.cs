/*
 * Purchase order: inherited key, date, single-char situation, origin and type codes,
 * created-demand text, and optional quotation, suggestion and contact.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecOrdemCompraModel : PecOrdemCompraBaseModel
    {
        public int? Cotacao { get; set; }
        public int? ToySugestao { get; set; }
        public char Situacao { get; set; }
        public long? Contato { get; set; }
        public DateTime DtaOrdemCompra { get; set; }
        public char Origem { get; set; }
        public char Tipo { get; set; }
        public string DemandaCriada { get; set; }
    }
}
