/*
 * Registers the six scheduled PLR API loads as hosted services, each running its own independent
 * loop; their times are staggered by 30 minutes, from 20:00 for Carga Inicial to 22:30 for the
 * credit limit load.
 */
namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public static class RenIntegracaoPlrApiServicesConfiguration
    {
        public static IServiceCollection AddRenIntegracaoPlrApiServices(this IServiceCollection services)
        {
            return services
                .AddHostedService<RenIntegracaoPlrApiServicesCargaInicial>()
                .AddHostedService<RenIntegracaoPlrApiServicesCargaAnalise>()
                .AddHostedService<RenIntegracaoPlrApiServicesCargaNotas>()
                .AddHostedService<RenIntegracaoPlrApiServicesVeiculos>()
                .AddHostedService<RenIntegracaoPlrApiServicesOrdemServico>()
                .AddHostedService<RenIntegracaoPlrApiServicesLimiteCredito>();
        }
    }
}
