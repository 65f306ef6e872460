/*
 * Report header data for the StarClass assembly report. It has the type description, company and
 * legal name, title and user name, all as strings.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RelatorioRennotiaMontaStarClassDadosGeraisModel
    {
        public string DescricaoTipo { get; set; }
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string Titulo { get; set; }
        public string NomeUsuario { get; set; }
    }
}
