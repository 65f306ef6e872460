/*
 * Registers five interface-to-implementation pairs as scoped services, so within one scope (one
 * request in ASP.NET Core) each interface resolves to a single shared instance. The collection is
 * returned so the call can be chained at startup.
 */
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.SuportePreditivo;
using MelveLin.Application.SuportePreditivo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.DependencyInjection;

namespace MelveLin.Utils
{
    public static class DependencyInjection
    {
        public static IServiceCollection AddDependencyInjection(this IServiceCollection services)
        {
            services.AddScoped<IGerMonitoramentoServicoModulo, GerMonitoramentoServicoModulo>();
            services.AddScoped<IInfoAplicacaoModulo, InfoAplicacaoModulo>();
            services.AddScoped<IPreditivoModulo, PreditivoModulo>();
            services.AddScoped<IPreditivoVersaoBancoModulo, PreditivoVersaoBancoModulo>();
            services.AddScoped<IPreditivoAgendaFordModulo, PreditivoAgendaFordModulo>();
            return services;
        }
    }
}
