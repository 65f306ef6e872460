/*
 * Request scoped to a single Empresa, with no other filter.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class ObterPecSubgrupoRequestModel
    {
        public int Empresa { get; set; }
    }
}
