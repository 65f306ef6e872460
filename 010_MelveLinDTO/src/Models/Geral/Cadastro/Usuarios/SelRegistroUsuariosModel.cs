/*
 * Extends BuscaSelRegistro with an integer company code.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class SelRegistroUsuariosModel : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
