/*
 * Holds the report header data: company name, legal name, title and user name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class VeiRelatorioPropostaPagPendenteDadosGeralModel
    {
        public string NomeEmpresa { get; set; }

        public string RazaoSocial { get; set; }

        public string Titulo { get; set; }       

        public string NomeUsuario { get; set; }
    }
}
