/*
 * Adds AnoPedido as a decimal, a DataCadastro date, the Caracteristica and TipoEntrada texts, and
 * a decimal Quantidade to the base fields.
 */
namespace MelveLin.DTO.Models.ScaArquivoEspped
{
    public class ScaPedidoPecasModel : ScaPedidoPecasBaseModel
    {
        public decimal AnoPedido { get; set; }
        public DateTime DataCadastro { get; set; }
        public string Caracteristica { get; set; }
        public string TipoEntrada { get; set; }
        public decimal Quantidade { get; set; }
    }
}
