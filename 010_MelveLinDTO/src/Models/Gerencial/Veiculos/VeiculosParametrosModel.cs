/*
 * Defines the vehicle parameters filter and its saved-filter wrapper, plus a request for a
 * seller's analytic detail that adds vendedor, nome_vendedor, val_venda and smart_api to
 * GerencialConsultaModel.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    #region CONSULTA
    public class FiltrosVeiculoParametros
    {
        public FiltrosVeiculoParametros()
        {
            // NovoUsado starts at -1 rather than 0, and ImprimirSomentePeriodo starts at true, so
            // a new filter differs on these two fields from one built with type defaults.
            NovoUsado = -1;
            ImprimirSomentePeriodo = true;
            DeptoVeiculo = "";
        }

        public int NovoUsado { get; set; }

        public bool ImprimirSomentePeriodo { get; set; }

        public string DeptoVeiculo { get; set; }
    }

    public class GravaFiltrosParametros : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoParametros veiculoParametros { get; set; }
    }

    public class ConsultaVeiculosVendedorAnaliticoDetalhesModel : GerencialConsultaModel
    {
        public int vendedor { get; set; }

        public string nome_vendedor { get; set; }

        public double val_venda { get; set; }

        public bool smart_api { get; set; }
    }
    #endregion
}
