/*
 * Report header text: company name, legal name, title, user name and a date already formatted as
 * text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioItensNaoContadosDadosGeralModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string Titulo { get; set; }
		public string NomeUsuario { get; set; }
		public string DataTexto { get; set; }
	}
}
