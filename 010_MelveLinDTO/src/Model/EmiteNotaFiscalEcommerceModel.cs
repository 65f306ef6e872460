/*
 * Holds the outcome of an issued invoice: number, series, transaction type, status code and text,
 * situation and invoice key.
 */
namespace MelveLin.DTO.Model
{
    public class EmiteNotaFiscalEcommerceModel
    {
        public long numero { get; set; }
        public string serie { get; set; }
        public string tipotransacao { get; set; }
        public string codigostatusnf { get; set; }
        public string descricaostatusnf { get; set; }
        public string situacaonf { get; set; }
        public string chavenfe { get; set; }
    }
  
}
