/*
 * Filter options for the tipo de OS query, plus a Swagger example of the request body.
 * FiltrosOficinaTipoDeOs holds three booleans and three integer options.
 * GravaFiltrosOficinaTipoDeOs nests them under oficinaTipoDeOs. GravaFiltrosOficinaTipoDeOsExample
 * builds a sample instance through Swashbuckle's IExamplesProvider so the generated documentation
 * shows a filled-in body.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Gerencial.Oficina
{

    public class FiltrosOficinaTipoDeOs
    {
        /// <summary>
        /// Assigns each field its type's default value, which an object would get anyway; the
        /// constructor only makes the starting state explicit.
        /// </summary>
        public FiltrosOficinaTipoDeOs() {
            considerarVendasInternas = false;
            selecaoOsPor = 0;
            considerarRevenda = 0;
            calcularTicketMedioTotal = 0;
            subValorFranquia = false;
            consultaOSAberta = false;
        }

        public bool considerarVendasInternas { get; set; }
        public int selecaoOsPor { get; set; }
        public int considerarRevenda { get; set; }
        public int calcularTicketMedioTotal { get; set; }
        public bool subValorFranquia { get; set; }

        public bool consultaOSAberta { get; set; }
    }

    public class GravaFiltrosOficinaTipoDeOs : GerencialFiltroPadraoModel
    {
        public FiltrosOficinaTipoDeOs oficinaTipoDeOs { get; set; }
    }

    public class GravaFiltrosOficinaTipoDeOsExample : IExamplesProvider<GravaFiltrosOficinaTipoDeOs>
    {
        public GravaFiltrosOficinaTipoDeOs GetExamples()
        {
            // The sample fills codigoUsuario and empresaRevenda, which are inherited from
            // GerencialFiltroPadraoModel. empresaRevenda is given as the text "1.1" rather than as
            // numbers.
            return new GravaFiltrosOficinaTipoDeOs()
            {
                codigoUsuario = 0,
                empresaRevenda = "1.1",
                oficinaTipoDeOs = new FiltrosOficinaTipoDeOs()
                {
                    calcularTicketMedioTotal = 0,
                    considerarRevenda = 0,
                    considerarVendasInternas = false,
                    selecaoOsPor = 0,
                    subValorFranquia = false,
                    consultaOSAberta = false
                }
            };
        }
    }
}
