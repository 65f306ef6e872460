/*
 * One issued packing-slip (romaneio) line per order, customer and item. The slip number is
 * decimal, the ordered quantity an int, and the actual quantity a decimal. Lowercase names are
 * serialized unchanged.
 */
using System;

namespace MelveLin.DTO.Models.Parcerias
{
    public class RomaneiosEmitidosModel
    {
        public string pedido { get; set; }
        public string pedidoDn { get; set; }
        public DateTime dataPedido { get; set; }
        public decimal romaneio { get; set; }
        public int qtdePedida { get; set; }
        public string cnpj { get; set; }
        public int cliente { get; set; }
        public string nome { get; set; }
        public DateTime dataRequisicao { get; set; }
        public decimal quantidade { get; set; }
        public string codigoPublicoItem { get; set; }
        public string descricaoItem { get; set; }
        public string Prioridade { get; set; }
        public int Sequencia { get; set; }
        public string TipoRomaneio { get; set; }
    }
}
