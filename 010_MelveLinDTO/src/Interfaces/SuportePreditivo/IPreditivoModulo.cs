/*
 * Declares predictive-support calls: fetching company and branch codes asynchronously, and posting
 * any reference-type body to a named endpoint.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Interfaces.SuportePreditivo
{
    public interface IPreditivoModulo
    {
        Task<IEnumerable<CodEmpresaRevendaModel>> ObterRevendasAsync();

        /// <summary>
        /// The class constraint on T limits the body to reference types.
        /// </summary>
        Task PostAsync<T>(T body, string endpoint) where T : class;
    }
}
