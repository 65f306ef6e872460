/*
 * Declares the same four keys as FiltroEntregaModel and FiltroFichaAtendimentoModel in a separate
 * type, so a change to one reaches neither of the others.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroNegociacaoModel
    {
        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Builds a fixed Swagger sample with the same key values as FiltroEntregaModelExample.
    /// </summary>
    public class FiltroNegociacaoModelExample : IExamplesProvider<FiltroNegociacaoModel>
    {
        public FiltroNegociacaoModel GetExamples()
        {
            return new FiltroNegociacaoModel
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1
            };
        } 
    }
}
