/*
 * Pairs a stock item code and an order position with an optional quantity to print.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class PecAjustaQuantidadeItensRomaneioModel
    {
        public int CodigoItemEstoque { get; set; }
        public int? QuantidadeParaImprimir { get; set; }
        public int Ordem { get; set; }
    }
}
