/*
 * Three strings, NomeEmpresa, RazaoSocial and NomeUsuario, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioAtendimentosAtendidosModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
    }
}
