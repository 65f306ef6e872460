/*
 * Plain request data holding four pairs of properties, each pairing a GerProjetos-prefixed member
 * with a matching project-side member.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ExisteRestricaoRequest
    {
        public string GerProjetosEmpRev { get; set; }
        public string EmpRevProjeto { get; set; }
        public string GerProjetosUsu { get; set; }
        public string UsuProjeto { get; set; }
        /// <summary>
        /// Both TipoMarca members are nullable chars, so an unset value stays distinct from any
        /// character.
        /// </summary>
        public char? GerProjetosTipoMarca { get; set; }
        public char? TipoMarcaProjeto { get; set; }
        public string GerProjetosMarca { get; set; }
        public string MarcaProjeto { get; set; }
    }
}
