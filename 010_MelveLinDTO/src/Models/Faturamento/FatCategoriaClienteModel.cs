/*
 * Holds a client categoria number and its FontePagadoraAutoService value.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCategoriaClienteModel
    {
        public int categoria { get; set; }
        public string FontePagadoraAutoService { get; set; }
    }
}
