/*
 * Pairs an optional group number with its description, and has no key.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class gruposUsuario
    {
        public int? grupo { get; set; }

        public string descricaoGrupo { get; set; }
    }
}
