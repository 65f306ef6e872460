using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Filter identifying one record by company, dealership, contact and record number, used to
    /// fetch its follow-up history.
    /// </summary>
    public class FiltroObterAcompanhamentoModel
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_FICHA.EMPRESA</br>
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_FICHA.REVENDA</br>
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do Contato
        /// <br>Campo CAC_FICHA.CONTATO</br>
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Código da Ficha
        /// <br>Campo CAC_FICHA.FICHA</br>
        /// </summary>
        public long Ficha { get; set; }
    }

    /// <summary>
    /// Supplies the sample request shown in the documentation for the follow-up lookup route.
    /// </summary>
    public class FiltroObterAcompanhamentoModelExample : Swashbuckle.AspNetCore.Filters.IExamplesProvider<FiltroObterAcompanhamentoModel>
    {
        /// <summary>
        /// Retorna um objeto de exemplo que é utilizado na documentação da rota /obterAcompanhamento
        /// </summary>
        /// <returns></returns>
        public FiltroObterAcompanhamentoModel GetExamples()
        {
            // Uses the same contact and record numbers as the other samples so the documented
            // routes line up.
            return new FiltroObterAcompanhamentoModel()
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1
            };
        }
    }
}
