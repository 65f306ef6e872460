/*
 * Carries the user, company, dealer, contact, form number, evaluation, a nullable type string and
 * a contact-form code, and supplies a fixed sample instance for Swagger documentation.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// PROC SP_VEI_AVALIACAO_FICHA
    /// </summary>
    public class VeiAvaliacaoFichaModel
    {
        public int CodigoUsuario { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long Contato { get; set; }

        public long Ficha { get; set; }

        public int Avaliacao { get; set; }

        public string? Tipo { get; set; }

        public int FormaContato { get; set; }
    }

    public class VeiAvaliacaoFichaModelExample : IExamplesProvider<VeiAvaliacaoFichaModel>
    {
        /// <summary>
        /// Builds a fresh sample on each call: user 0, company 1, dealer 1, contact 45908, form 12,
        /// evaluation 7, type A and contact form 1.
        /// </summary>
        public VeiAvaliacaoFichaModel GetExamples()
        {
            return new VeiAvaliacaoFichaModel
            {
                CodigoUsuario = 0,
                Empresa = 1,
                Revenda = 1,
                Contato = 45908,
                Ficha = 12,
                Avaliacao = 7,
                Tipo = "A",
                FormaContato = 1
            };
        }
    }
}
