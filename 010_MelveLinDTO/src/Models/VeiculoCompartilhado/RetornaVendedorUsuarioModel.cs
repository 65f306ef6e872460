/*
 * Result holding a Vendedor code and a Departamento code, both non-nullable ints that default to
 * 0.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaVendedorUsuarioModel
    {
        public int Vendedor { get; set; }
        public int Departamento { get; set; }
    }
}
