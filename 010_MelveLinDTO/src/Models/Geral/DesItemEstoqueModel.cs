/*
 * Pairs a stock item code with its description text.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DesItemEstoqueModel
    {
        public int ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
    }
}
