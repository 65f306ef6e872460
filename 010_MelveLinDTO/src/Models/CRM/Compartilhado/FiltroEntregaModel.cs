/*
 * Carries the four keys Contato, Ficha, Empresa and Revenda, plus a Swagger example builder.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroEntregaModel
    {
        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
    }

    /// <summary>
    /// The sample uses fixed values only, with no clock-dependent field, so the documented body is
    /// the same on every build.
    /// </summary>
    public class FiltroEntregaModelExample : IExamplesProvider<FiltroEntregaModel>
    {
        public FiltroEntregaModel GetExamples()
        {
            return new FiltroEntregaModel
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1
            };
        } 
    }
}
