/*
 * One romaneio item line: stock item code, unit value, optional Ordem and Kit, requested,
 * romaneio, balance and to-print quantities as doubles, ItemCoringa data, and an optional image as
 * raw bytes. The class neither checks nor derives one quantity from another.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecItensQuantidadeRomaneioModel
    {
        public int CodigoItemEstoque { get; set; }
        public double QuantidadeParaImprimir { get; set; }
        public int? Ordem { get; set; }
        public int? Kit { get; set; }
        public decimal ValUnitario { get; set; }
        public string ItemEstoquePub { get; set; }
        public bool PossuiItemCoringa { get; set; }
        public double QuantidadeRomaneio { get; set; }
        public double QuantidadeSaldo { get; set; }
        public double QuantidadeRequisitada { get; set; }
        public string ItemCoringa { get; set; }
        public byte[] Imagem { get; set; }
    }
}
