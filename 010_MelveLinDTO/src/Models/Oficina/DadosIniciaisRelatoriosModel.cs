/*
 * Holds four strings, such as company names, a user name and footer text, for a report heading.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosIniciaisRelatoriosModel
    {
        public string RazaoSocial { get; set; }
        public string NomeFantasia { get; set; }
        public string UserName { get; set; }
        public string TextoRodape { get; set; }
    }
}
