/*
 * Defines the input for management queries: user code, branch, start and end dates, an optional
 * marca and an empresaRevenda string, with Required on every field except marca. An example
 * provider gives Swagger a filled sample of that input. A code-and-name pair is also defined for
 * listing companies.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Gerencial
{
    public class GerencialConsultaModel
    {
        [Required]
        public int codigoUsuario { get; set; }

        [Required]
        public string codigoFilial { get; set; }
        
        [Required]
        public DateTime dataInicio { get; set; }

        [Required]
        public DateTime dataFim { get; set; }
        
        public string marca { get; set; }

        [Required]
        public string empresaRevenda { get; set; }
    }

    public class ConsultaGerencialConsultaExample : IExamplesProvider<GerencialConsultaModel>
    {
        public GerencialConsultaModel GetExamples()
        {
            // The sample puts the same dotted value in both codigoFilial and empresaRevenda.
            return new GerencialConsultaModel()
            {
                codigoUsuario = 0,
                codigoFilial = "1.1",
                dataInicio = DateTime.Parse("01/01/2018"),
                dataFim = DateTime.Parse("30/01/2018"),
                marca = "SELROZO",
                empresaRevenda = "1.1"
            };
        }
    }

    public class EmpresaModel
    {
        public string codigo { get; set; }
        public string nome { get; set; }
    }
}
