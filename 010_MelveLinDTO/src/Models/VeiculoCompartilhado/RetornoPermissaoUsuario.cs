/*
 * Result of a permission check: the permission number and whether it is valid.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornoPermissaoUsuario
    {
        public int NumeroPermissao { get; set; }
        public bool Valido { get; set; }
    }
}
