/*
 * Loads follow-up sheets and, when the company and dealership use the Tordavo integration, fills
 * in each sheet's catalog-link status. Sheets whose VinculadoCatalogo is already set get a status
 * built locally. Sheets where it is null start one async lookup per plate, and all of these
 * lookups are waited on before the list is returned.
 */
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.Tordavo.Modulos;
using MelveLin.Oficina.Modulo;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Application.Oficina.Services
{
    public class OfiFichaSeguimentoService
    {
        private readonly FraParametroModulo fraParametroModulo = new();
        private readonly FraVeiculoService fraVeiculoService = new();
        private readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new();

        public IList<DTO.Results.Oficina.AutoShopOfiFichaSeguimentoModel> ObterFichasSeguimento(AutoShopFichaSeguimentoRequest request)
        {
            var response = ofiFichaSeguimentoModulo.ObterFichasSeguimento(request, true);

            if (fraParametroModulo.UtilizaIntegracaoTordavo(request.Empresa, request.Revenda))
            {
                // "S" maps to green (linked), and any other non-empty value maps to gray (not
                // linked). A value of "" is skipped by this loop and by the null-only loop below.
                foreach (var x in response.Where(x => !string.IsNullOrEmpty(x.VinculadoCatalogo)))
                {
                    if (string.IsNullOrWhiteSpace(x.Placa))
                        continue;

                    x.VeiculoVinculadoCatalogo = new DTO.Responses.Tordavo.FraVeiculoVinculadoCatalogoResponse()
                    {
                        ConsultasRestantesMesTordavo = 0,
                        SemaforoVeiculoTordavo = x.VinculadoCatalogo == "S" ? EnumSemaforoVeiculoTordavo.VerdeVeiculoVinculado : EnumSemaforoVeiculoTordavo.CinzaVeiculoNaoVinculado
                    };
                }

                var listAwaiter = new List<Task>();
                // Each lookup receives the whole response list as well as the plate, and a plate
                // that appears twice is queried twice.
                foreach (var x in response.Where(x => x.VinculadoCatalogo is null).Select(x => x.Placa))
                {
                    if (string.IsNullOrWhiteSpace(x))
                        continue;

                    var request_ = new FraVeiculoRequest() { Empresa = request.Empresa, Revenda = request.Revenda, Placa = x };
                    listAwaiter.Add(fraVeiculoService.ConsultaVeiculoVinculadoCatalogoAsync(request_, response));
                }
                // Blocks the calling thread until every lookup finishes; a failed lookup is raised
                // as an AggregateException.
                Task.WhenAll(listAwaiter).Wait();
            }

            return response;
        }
    }
}
