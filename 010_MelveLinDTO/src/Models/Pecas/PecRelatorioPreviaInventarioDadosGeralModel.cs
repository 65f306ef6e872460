/*
 * Four strings, NomeEmpresa, RazaoSocial, Titulo and NomeUsuario, with no validation attributes;
 * unset values are null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioPreviaInventarioDadosGeralModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string Titulo { get; set; }
        public string NomeUsuario { get; set; }
    }
}
