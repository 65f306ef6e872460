/*
 * Request to list one item group for a company and Revenda.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ListaAgrupaItemRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int AgrupoItem { get; set; }
    }
}
