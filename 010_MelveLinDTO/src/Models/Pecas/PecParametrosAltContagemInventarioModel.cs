/*
 * Item filter for count editing: optional code, public code and description.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametrosAltContagemInventarioModel
    {
        public int? ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
    }
}
