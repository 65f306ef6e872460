/*
 * Carries the company, dealer and evaluation codes that identify an evaluation selection, and
 * supplies a fixed sample instance for Swagger documentation through the example provider.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC SP_VEI_AVALIACAO_CONFIRMA_SELECAO
    /// </summary>
    public class ConfirmaSelecaoModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Avaliacao { get; set; }
    }

    public class ConfirmaSelecaoModelExample : IExamplesProvider<ConfirmaSelecaoModel>
    {
        /// <summary>
        /// Returns a new instance on each call with company 1, dealer 1 and evaluation 7.
        /// </summary>
        public ConfirmaSelecaoModel GetExamples()
        {
            return new ConfirmaSelecaoModel
            {
                Empresa = 1,
                Revenda = 1,
                Avaliacao = 7,
            };
        }
    }
}
