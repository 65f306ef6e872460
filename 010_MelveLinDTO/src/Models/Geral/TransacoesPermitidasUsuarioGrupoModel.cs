/*
 * Holds two strings, TransacoesPermUsuario and TransacoesPermGrupo, side by side; no format or
 * validation is applied.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Geral
{
    public class TransacoesPermitidasUsuarioGrupoModel
    {
        public string TransacoesPermUsuario { get; set; }
        public string TransacoesPermGrupo { get; set; }
    }
}
