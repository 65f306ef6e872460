/*
 * One collected item for the WMS: client and lot references, product code, comment, collected
 * quantity and service order number.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
    public class Itens
    {
        public string ReferenciaCliente { get; set; }
        public string ReferenciaLote { get; set; }
        public string CodigoProduto { get; set; }
        public string ComentarioAdicional { get; set; }
        public int QtdColetada { get; set; }
        public string NroOs { get; set; }
    }
}
