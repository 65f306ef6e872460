/*
 * User data, with codes kept as strings. IdSessaoAtiva is a non-nullable long, so an unset value
 * reads as 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class UsuarioModel
    {
        public string CodigoUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public string CodigoGrupo { get; set; }
        public string DescricaoGrupo { get; set; }
        public string Login { get; set; }
        public string Status { get; set; }
        public long IdSessaoAtiva { get; set; }
    }
}
