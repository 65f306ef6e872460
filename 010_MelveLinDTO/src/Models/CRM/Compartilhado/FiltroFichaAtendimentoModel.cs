/*
 * Serves as the four-key base class that AtualizaFollowUpModel and AtualizaLiberacaoModel extend,
 * plus its Swagger example.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class FiltroFichaAtendimentoModel
    {
        /// <summary>
        /// Adding, renaming or retyping a property here changes the JSON shape of both derived
        /// models as well.
        /// </summary>
        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
    }

    public class FiltroFichaAtendimentoModelExample : IExamplesProvider<FiltroFichaAtendimentoModel>
    {
        public FiltroFichaAtendimentoModel GetExamples()
        {
            return new FiltroFichaAtendimentoModel
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1
            };
        } 
    }
}
