/*
 * Four strings with no validation: NomeEmpresa, RazaoSocial, NomeUsuario and Titulo, each null
 * until set.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioDivergenciasInventarioModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
        public string Titulo { get; set; }
    }
}
