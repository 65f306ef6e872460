/*
 * One ordered part line: decimal unit price and quantity, with Marca and Grupo strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecaPedidoModel
    {
        public decimal PrecoUnitario { get; set; }
        public decimal QtdePedida { get; set; }
        public string Marca { get; set; }
        public string Grupo { get; set; }
    }
}
