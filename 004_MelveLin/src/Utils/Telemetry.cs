/*
 * Enriches Application Insights event telemetry with dealership and environment properties, and
 * filters what gets sent. The initializer reads Empresa and Revenda from the event and looks up
 * the dealership. For production dealerships it adds the properties plus a "Processar" marker. The
 * processor forwards an item only if it is an event carrying that marker, removing the marker
 * first. This relies on initializers running before processors, which is the Application Insights
 * order.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Seguranca.Modulo;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using System;

namespace MelveLin.Utils
{
    public class MelveLinTelemetryInitializer : ITelemetryInitializer
    {
        public void Initialize(ITelemetry telemetry)
        {
            try
            {
                if (!(telemetry is EventTelemetry))
                    return;

                // Defaults used when the event lacks either key.
                int empresa = 1;
                int revenda = 1;



                ISupportProperties request = telemetry as ISupportProperties;
                if (request != null)
                {
                    if (request.Properties.ContainsKey("Empresa") && request.Properties.ContainsKey("Revenda"))
                    {
                        // TryParse sets the out value to 0 on failure, so a non-numeric Empresa
                        // yields 0, not the default 1.
                        int.TryParse(request.Properties["Empresa"], out empresa);
                        int.TryParse(request.Properties["Revenda"], out revenda);
                    }

                    // The check looks at the event's own properties, but the value is written to
                    // GlobalProperties.
                    if (!request.Properties.ContainsKey("Aplicacao"))
                    {
                        var aplicacao = MelveLin.Utils.ContextRequest.GetContextNomeAplicativo("MelveLin");
                        telemetry.Context.GlobalProperties.Add("Aplicacao", aplicacao);
                    }
                }

                var revendaModulo = new GerRevendaModulo(empresa, revenda);
                var chaveModulo = new ChaveMelveLinModulo();

                // Non-production dealerships return before "Processar" is set, so
                // MelveLinTelemetryProcessor drops their events.
                if (!revendaModulo.RevendaProducao())
                    return;

                var info = new InfoAplicacaoModulo().ObterInfoAplicacao();

                // GlobalProperties.Add throws on an existing key. The catch swallows any
                // exception, and if one occurs before Processar is added, the processor later
                // drops the event.
                telemetry.Context.GlobalProperties.Add("CNPJ", revendaModulo.CNPJ);
                telemetry.Context.GlobalProperties.Add("RazaoSocial", revendaModulo.RetornaRazaoSocial(empresa, revenda));
                telemetry.Context.GlobalProperties.Add("NomeFantasia", revendaModulo.ObterNomeFantasia(empresa, revenda));
                telemetry.Context.GlobalProperties.Add("Marca", revendaModulo.Marca);
                telemetry.Context.GlobalProperties.Add("TipoBanco", info.bancoDados.tipo);
                telemetry.Context.GlobalProperties.Add("VersaoBanco", string.Join(",", info.bancoDados.versao));
                telemetry.Context.GlobalProperties.Add("GerDbVersao", info.bancoDados.versaoSistema);
                telemetry.Context.GlobalProperties.Add("VersaoSO", info.infoSistemaOperacional.versaoSistemaOperacional);
                telemetry.Context.GlobalProperties.Add("VersaoDotNet", info.infoSistemaOperacional.versaoDotNetCore);
                telemetry.Context.GlobalProperties.Add("Autoshop", chaveModulo.PossuiAutoshop(empresa));
                // Set after the earlier lookups, so a failure in the UsaNfe or NfeAmbiente lookup
                // still leaves the event marked for sending.
                telemetry.Context.GlobalProperties.Add("Processar", "true");
                telemetry.Context.GlobalProperties.Add("UsaNfe", revendaModulo.ObterUsaNfe(empresa, revenda));
                telemetry.Context.GlobalProperties.Add("NfeAmbiente", Convert.ToString(revendaModulo.ObterNfeAmbiente(empresa, revenda)));
            }
            catch (Exception)
            {
                // Campo não obrigatório, apenas para telemetria
            }
        }
    }

    public class MelveLinTelemetryProcessor : ITelemetryProcessor
    {
        private ITelemetryProcessor Next { get; set; }

        // Next TelemetryProcessor in the chain is passed in the constructor
        public MelveLinTelemetryProcessor(ITelemetryProcessor next)
        {
            this.Next = next;
        }

        public void Process(ITelemetry item)
        {
            try
            {
                // Non-event items return without calling Next, so they never reach later
                // processors.
                if (!(item is EventTelemetry))
                    return;

                string processar;
                if (item.Context.GlobalProperties.TryGetValue("Processar", out processar) && processar == "true")
                {
                    // The marker is removed so it is not itself sent. Exceptions thrown by
                    // Next.Process are also swallowed by the catch.
                    item.Context.GlobalProperties.Remove("Processar");
                    Next.Process(item);
                }
            }
            catch (Exception)
            {
                // Campo não obrigatório, apenas para telemetria
            }
        }
    }
}
