/*
 * Defines the minimal filter, a user code and an empresaRevenda string, both Required. It also
 * gives Swagger a filled sample of that filter.
 */
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Gerencial
{
    public class GerencialFiltroPadraoModel
    {
        [Required]
        public int codigoUsuario { get; set; }
        [Required]
        public string empresaRevenda { get; set; }
    }
    public class FiltroPadraoExample : IExamplesProvider<GerencialFiltroPadraoModel>
    {
        public GerencialFiltroPadraoModel GetExamples()
        {
            // The sample uses user code zero and the dotted value 1.1.
            return new GerencialFiltroPadraoModel()
            {
                codigoUsuario = 0,
                empresaRevenda = "1.1"
            };
        }
    }
}
