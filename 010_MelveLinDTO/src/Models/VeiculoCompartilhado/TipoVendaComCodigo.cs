/*
 * Sale type string paired with an integer Codigo.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TipoVendaComCodigo
    {
        public string TipoVenda { get; set; }
        public int Codigo { get; set; }
    }
}
