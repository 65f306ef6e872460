/*
 * Extends SelRegistroFiliaisRequest, so FilialSelecionada travels alongside three ints and a bool
 * flag.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Geral
{
    public class SelRegistroSelecionaRevenda:SelRegistroFiliaisRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool RetornaEmpresaRevendaUsuario { get; set; }
    }
}
