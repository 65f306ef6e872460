/*
 * Carries Empresa, Revenda, an optional Pedido and ItemEstoque, the note variables, and
 * Selecionados as one nullable string rather than a list.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroPedidoRequest
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? Pedido { get; set; }
        public int? ItemEstoque { get; set; }
        public VariaveisDinamicasItemNota Variaveis { get; set; }
        public string? Selecionados { get; set; }
    }
}
