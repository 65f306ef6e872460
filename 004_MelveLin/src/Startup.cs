/*
 * Sets up the ASP.NET Core host: the pt-BR culture, MVC and SignalR with JSON that keeps property
 * names as declared, one Swagger document per module, Bearer token authentication, and the request
 * pipeline. Which background hosted services exist is settled once in ConfigureServices by
 * querying brands and integration parameters in the database, so a change there takes effect only
 * after a restart. The Integra* probes turn any failure into false, leaving that integration off.
 * Configure runs after the container is built and depends on singletons registered in
 * ConfigureServices, then hands the HTTP context accessor, hub context and telemetry client to
 * static holders.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.BeltaroPromo;
using MelveLin.Conventions;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro;
using MelveLin.Fabrica.Obvavex.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Filters;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Middleware;
using MelveLin.Modulos.Faturamento.Belrorix;
using MelveLin.Modulos.Financeiro;
using MelveLin.Modulos.Financeiro.PagarMe;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Mobile.Modulo;
using MelveLin.Recapagem.Modulos;
using MelveLin.Seguranca;
using MelveLin.Seguranca.Modulo;
using MelveLin.Services;
using MelveLin.Services.Fabrica.PRIRALOR;
using MelveLin.Services.Fabrica.GM;
using MelveLin.Services.Fabrica.Renault;
using MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi;
using MelveLin.Services.Fabrica.VWB;
using MelveLin.ServicesSignalR;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Authorization;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using Newtonsoft.Json.Serialization;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using FacadeRequest = MelveLin.Utils.FacadeRequest;

namespace MelveLin
{
    public class Startup
    {
        /// <summary>
        /// Read when Startup is constructed, before ConfigureServices runs, so both the Swagger
        /// document list and the document inclusion predicate see the same module names.
        /// </summary>
        readonly List<string> modulosDocumentacao = AssemblyUtils.ObterModulos();
        private readonly string MyAllowSpecificOrigins = "_myAllowSpecificOrigins";

        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public void ConfigureServices(IServiceCollection services)
        {
            // Setting the default thread cultures affects every thread that has not set its own
            // culture, including pool threads serving requests; for example, 1.5 formats as "1,5"
            // and dates print day first.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("pt-BR");
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;

            services.AddCors(options =>
            {
                options.AddPolicy("AllowSpecificOrigin", builder =>
                {
                    builder.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader().WithExposedHeaders("Content-Disposition", "downloadfilename");
                });
            });

            services.AddTransient<TokenMiddleware>();
            // The Produces filter declares application/json as the response type of every action.
            // Turning off endpoint routing is what allows app.UseMvc in Configure, which throws
            // while endpoint routing is on.
            services.Configure<MvcOptions>(options => { options.Filters.Add(new ProducesAttribute("application/json")); options.EnableEndpointRouting = false; });

            services.AddMvc(c =>
            {
                c.Conventions.Add(new AgruparSwaggerPorNamespaceConvention());
                c.Conventions.Add(new ObtemAPISwagger());

                // The global authorize filter is skipped only when the DESABILITA_TOKEN parameter
                // reads "true" in any letter case; for example, "True" disables it, while an empty
                // value, "1" or "yes" keeps it.
                var tokenNaoValidaSql = ConexaoDatModelFactory.TagConexaoDatParam("DESABILITA_TOKEN");
                var desabilitaTokenValidacao = !string.IsNullOrEmpty(tokenNaoValidaSql) && tokenNaoValidaSql.ToLower() == "true";

                if (!desabilitaTokenValidacao)
                {
                    // Added as a global filter, this policy requires an authenticated Bearer user
                    // on every MVC action, except actions that opt out with AllowAnonymous.
                    var authPolicy = new AuthorizationPolicyBuilder()
                        .AddAuthenticationSchemes("Bearer")
                        .RequireAuthenticatedUser()
                        .Build();

                    c.Filters.Add(new AuthorizeFilter(authPolicy));
                }
            }).AddNewtonsoftJson(options =>
            {
                // A plain DefaultContractResolver replaces the camelCase resolver that
                // AddNewtonsoftJson uses by default, so JSON property names match the C# names
                // exactly.
                options.SerializerSettings.ContractResolver = new DefaultContractResolver();
            }).AddJsonOptions(options =>
            {
                // The System.Text.Json options are kept in line with Newtonsoft's: no naming
                // policy and case-insensitive reading.
                options.JsonSerializerOptions.PropertyNameCaseInsensitive = true;
                options.JsonSerializerOptions.PropertyNamingPolicy = null;
            });

            services.AddSwaggerGen(c =>
            {
                // Creates one Swagger document per module name, each titled with that name; the
                // inclusion predicate below fills each document with the matching actions.
                modulosDocumentacao.ForEach(modulo => c.SwaggerDoc(modulo, new OpenApiInfo { Title = modulo }));
                AdicionaDocumentacao(c);
                // Full type names are used as schema ids so that two DTOs with the same short name
                // in different namespaces don't clash, which Swashbuckle otherwise rejects.
                c.CustomSchemaIds(tipo => tipo.FullName);
                // The generator refuses a route with no HTTP verb (one of FatEfdEvtinfocontriController's) and, from 6.6 on, an IFormFile
                // marked [FromForm] (six upload actions; 6.5 takes them, but reads the XML comments far too slowly): those stay out.
                // A document takes its module's actions and those tagged [MethodGroup] with its name (the catalogue documents).
                c.DocInclusionPredicate((documento, acao) => (acao.GroupName == documento || acao.ActionDescriptor.EndpointMetadata.OfType<MethodGroupAttribute>().Any(g => g.GroupName == documento))
                    && acao.HttpMethod != null
                    && !acao.ActionDescriptor.Parameters.Any(p => p.ParameterType == typeof(IFormFile) && p.BindingInfo?.BindingSource == BindingSource.Form));
                c.OperationFilter<ProducesResponseTypeHandler>();
                // ExampleFilters only finds example providers that are registered, which is why
                // the AddSwaggerExamplesFromAssemblyOf call follows.
                c.ExampleFilters();
            });
            services.AddSwaggerExamplesFromAssemblyOf<Startup>();

            services.AddInfraDependencies(this.Configuration);

            services.AddSignalR().AddJsonProtocol(options =>
            {
                // Uses the same naming as the MVC JSON settings, so hub payloads and HTTP
                // responses share property names.
                options.PayloadSerializerOptions.PropertyNamingPolicy = null;
                options.PayloadSerializerOptions.PropertyNameCaseInsensitive = true;
            });

            // The signing key is the ASCII encoding of TokenProvider.SecurityKey; any character
            // outside ASCII is encoded as '?'.
            var key = Encoding.ASCII.GetBytes(TokenProvider.SecurityKey);
            services.AddAuthentication(x =>
            {
                // With Bearer as both the default authenticate and challenge scheme, a request
                // that fails the authorize filter gets the JWT bearer 401 challenge.
                x.DefaultAuthenticateScheme = "Bearer";
                x.DefaultChallengeScheme = "Bearer";

            })
                .AddJwtBearer(x =>
                {
                    x.RequireHttpsMetadata = false;
                    // SaveToken keeps the raw token in the authentication properties, so later
                    // code can read it back with GetTokenAsync.
                    x.SaveToken = true;
                    x.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuerSigningKey = false,
                        IssuerSigningKey = new SymmetricSecurityKey(key),
                        ValidateIssuer = false,
                        ValidateAudience = false,
                    };
                });

            services.AddCors();
            services.AddAuthorization(auth =>
            {
                // Named policy "Bearer" for endpoints that ask for it by name; its requirements
                // are the same as the global filter's.
                auth.AddPolicy("Bearer", new AuthorizationPolicyBuilder()
                  .AddAuthenticationSchemes("Bearer")
                  .RequireAuthenticatedUser().Build());

                foreach (var modulo in ModulosSistemaModulo.ModulosSistema())
                {
                    auth.AddPolicy("ModuloContrado",
                        policy => policy.RequireClaim("ModuloContrado", modulo));
                }
            });

            // Sits outside the Release check, so this service is registered whenever the brand
            // check matches, in every build.
            if (GerMarcaModulo.PossuiMarcas("'HOND'"))
                services.AddHostedService<IntegracaoLornerenService>();

            // Only a release build schedules the database update and registers the background
            // workers in this block. Any other build gets only the SignalR services registered
            // after the block and no Application Insights telemetry.
            if (new InfoAplicacaoModulo().Release)
            {
                // Returns at its first await, so registration continues right away and the update
                // runs about ten seconds later on a pool thread.
                AtualizarBaseNaInicializacao();

                // The generic host starts hosted services in the order they are registered here.
                services.AddHostedService<ObterNovidadesService>();
                services.AddHostedService<ExcluiInformacoesMonitorService>();
                services.AddHostedService<ObterSqlSelectService>();
                services.AddHostedService<ExecutarSqlSelectService>();
                services.AddHostedService<ObterSqlScriptsService>();
                services.AddHostedService<AgendaProcessoService>();
                services.AddHostedService<TriggerDuplicaInformacoesService>();
                services.AddHostedService<AtualizaQuantidadeDisponivelService>();
                services.AddHostedService<ExecutaScriptsGUIDService>();
                services.AddHostedService<IntegracaoECommerceService>();
                services.AddHostedService<IntegracaoEcommerceControleService>();

                // Each PossuiMarcas check queries the database once at startup; a brand added
                // later gets its worker only after a restart.
                if (GerMarcaModulo.PossuiMarcas("'CUMI'"))
                    services.AddHostedService<CumpasInserirPedidosService>();

                if (GerMarcaModulo.PossuiMarcas("'HOND'"))
                    services.AddHostedService<IntegracaoLornerenService>();

                if (GerMarcaModulo.PossuiMarcas("'RENNOTIA'"))
                    services.AddHostedService<RennotiaEnviaMbcvServices>();

                if (GerMarcaModulo.PossuiMarcas("'TOYO','LX'"))
                {
                    services.AddHostedService<ResgateContatosService>();
                    services.AddHostedService<LeadsSelrozoService>();
                    services.AddHostedService<ToyCampanhaService>();
                }

                if (GerMarcaModulo.PossuiMarcas("PRIRALOR"))
                {
                    services.AddHostedService<IntegracaoAuthenticationService>();
                    services.AddHostedService<IntegracaoAddressService>();
                    services.AddHostedService<IntegracaoDealerService>();
                    services.AddHostedService<IntegracaoProductPriceService>();
                    services.AddHostedService<IntegracaoLeadsService>();
                    services.AddHostedService<IntegracaoRetailOrderService>();
                    services.AddHostedService<IntegracaoStockService>();
                }

                // The Integra* helpers catch every exception and return false, so a database that
                // cannot be reached at startup leaves each gated worker unregistered.
                if (IntegraAlvodor())
                {
                    services.AddHostedService<IntegracaoAlvodorService>();
                    services.AddHostedService<IntegracaoAlvodorLimiteCreditoService>();
                }

                if (IntegraRennotiaPortalClientes())
                {
                    services.AddHostedService<IntegracaoRennotiaPortalClientesService>();
                }

                services.AddHostedService<IntegracaoGalrarenService>();

                services.AddHostedService<ReshopSyncPackageService>();

                services.AddHostedService<ConsultaPagamentoService>();

                services.AddHostedService<SisLogCleanerService>();

                if (IntegraEqualsCore())
                {
                    services.AddHostedService<IntegracaoEqualsCoreUploadService>();
                    services.AddHostedService<IntegracaoEqualsCoreDownloadService>();
                }

                if (IntegraCredere())
                {
                    services.AddHostedService<AtualizarPropostasCredereService>();
                    services.AddHostedService<BilhetagemIntegracaoCredereService>();
                }

                services.AddHostedService<IntegracaoGnreService>();

                if (GerMarcaModulo.PossuiMarcas("'NISS'"))
                {
                    services.AddHostedService<UpdateStatusSBDrabetixService>();
                }

                if (IntegraDatamartObvavex())
                {
                    services.AddHostedService<IntegracaoDatamartObvavexService>();
                }

                // Telemetry is set up here, inside the release block; failures are handled within
                // AddApplicationInsights and never stop startup.
                AddApplicationInsights(services);

                if (PossuiMarcaDrabetix())
                {
                    services.AddHostedService<NisServiceTabletAtualizaRecallService>();
                    services.AddHostedService<NisDealerAtualizaDadosService>();
                    services.AddHostedService<NisIntegracaoAgendamentoTestDriveService>();
                }

                if (GerMarcaModulo.PossuiMarcas("'SCA'"))
                {
                    services.AddHostedService<IntegracaoScaniaDDService>();
                    services.AddHostedService<ObterMensagensKafkaService>();
                }

                if (GerMarcaModulo.PossuiMarcas("'RENA'"))
                {
                    services.AddHostedService<RenIntegracaoRenewServices>();
                    RenIntegracaoPlrApiServicesConfiguration.AddRenIntegracaoPlrApiServices(services);
                }

                if (GerMarcaModulo.PossuiMarcas("'GM'"))
                {
                    services.AddHostedService<GmcOutboundingService>();
                }

                services.AddHostedService<SincronizacaoApplicationInsightsAcessoMenuService>();

                services.AddHostedService<RenaveService>();
                services.AddHostedService<RENNOTIAOrdemDeServicoServices>();
                services.AddHostedService<RenaveEnviaChaveService>();

                if (IntegraBeltaroPromo())
                {
                    services.AddHostedService<IntegracaoBeltaroPromoService>();
                }

                // Singletons are built on first resolution; Configure resolves both right away so
                // their connections open at startup. Because they are registered only in this
                // block, the Configure lookups return null in other builds and nothing is created.
                services.AddSingleton<IOpenBankingProxyWS, OpenBankingProxyWebSocket>();
                services.AddSingleton<IPagarMeProxyWebSocket, PagarMeProxyWebSocket>();

                if (IntegraDDACadastrarConta())
                {
                    services.AddHostedService<DDASituacaoService>();
                }

                if (IntegraDDASituacao())
                {
                    services.AddHostedService<DDAImportaService>();
                }

                if (IntegraDDACodBarras())
                {
                    services.AddHostedService<DDAIntegraCodBarrasService>();
                }

                if (RevendaPodeSubirAprovacao())
                {
                    services.AddHostedService<SubirAprovacaoService>();
                }

                services.AddHostedService<TimeoutQRBeltaroService>();

                if (IntegracaoAutoServiceVW())
                {
                    services.AddHostedService<IntegracaoVwAutoServiceNfe>();
                    services.AddHostedService<IntegracaoVwAutoServiceCk3>();
                    services.AddHostedService<IntegracaoVwAutoServiceCk4>();
                    services.AddHostedService<IntegracaoVwAutoServiceCk5>();
                    services.AddHostedService<IntegracaoVwAutoServiceCk6>();
                    services.AddHostedService<IntegracaoVwAutoServiceCk7>();
                }

                if (IntegraEL())
                {
                    services.AddHostedService<IntegracaoELService>();
                }

                services.AddHostedService<ExecuteProcessService>();

                services.AddHostedService<PreditivoVersaoBancoService>();

                services.AddHostedService<PreditivoAgendaFordService>();

                if (MelveLin.Geral.Modulos.GerMarcaModulo.PossuiMarcas("'PRIRALOR'"))
                {
                    services.AddHostedService<IntegracaoAuthenticationService>();
                    services.AddHostedService<IntegracaoAddressService>();
                    services.AddHostedService<IntegracaoDealerService>();
                    services.AddHostedService<IntegracaoProductPriceService>();
                    services.AddHostedService<IntegracaoLeadsService>();
                    services.AddHostedService<IntegracaoRetailOrderService>();
                    services.AddHostedService<IntegracaoStockService>();
                }
            }

            // Registered in every build, outside the release block.
            services.AddHostedService<CorreioSignalRService>();
            services.AddHostedService<NotificaMaisSignalRService>();
            services.AddHostedService<AprovacoesSignalRService>();
            services.AddHostedService<PermissaoRemotaSignalRService>();
            services.AddHostedService<SocketImpressoraService>();
            services.AddHostedService<BeltaroAutoIntegradorService>();

            DependencyInjection.AddDependencyInjection(services);

            // Must be registered before Configure, where GetRequiredService reads it for
            // AppContext and throws if it is missing.
            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();

            // Necessario para ver acentos em Html-to-pdf
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Returns at its first await, so ConfigureServices finishes at once and the startup
            // log entry is written about ten seconds later.
            GravarLogInicializacaoDoSistema();
        }

        /// <summary>
        /// Registers Application Insights in a try block so a bad connection string or build
        /// version cannot abort service registration; a failure is logged instead.
        /// </summary>
        private void AddApplicationInsights(IServiceCollection services)
        {
            try
            {
                // Turns off the automatic collection modules, so requests, dependencies, counters
                // and heartbeats are not gathered on their own. What gets sent comes from explicit
                // telemetry calls, after the processor and initializer registered below have
                // handled it, and adaptive sampling limits the volume.
                services.AddApplicationInsightsTelemetry(new Microsoft.ApplicationInsights.AspNetCore.Extensions.ApplicationInsightsServiceOptions
                {
                    ApplicationVersion = new InfoAplicacaoModulo().ObterVersaoBuild(),
                    ConnectionString = DadosSecretosModel.ConnectionStringAppInsights,
                    EnableQuickPulseMetricStream = false,
                    EnablePerformanceCounterCollectionModule = false,
                    EnableRequestTrackingTelemetryModule = false,
                    EnableAppServicesHeartbeatTelemetryModule = false,
                    EnableAzureInstanceMetadataTelemetryModule = false,
                    EnableDependencyTrackingTelemetryModule = false,
                    EnableEventCounterCollectionModule = false,

                    // Explicitly enabling the adaptive sampling. 
                    // 'EnableAdaptiveSampling' is 'true' by default, added for explicitly enabling.
                    EnableAdaptiveSampling = true,

                    // Disabling Heartbeat since we have NotificaMaisSignalRService
                    EnableHeartbeat = false,

                    // Disabling DiagnosticsTelemetryModule
                    EnableDiagnosticsTelemetryModule = false,

                    EnableDebugLogger = false,
                });

                // A telemetry processor sits in the send chain, sees each item before it leaves
                // and can drop or change it.
                services.AddApplicationInsightsTelemetryProcessor<MelveLinTelemetryProcessor>();
                // The SDK applies every registered ITelemetryInitializer to each telemetry item,
                // so registering this one as a singleton is enough to enrich all of them.
                services.AddSingleton<Microsoft.ApplicationInsights.Extensibility.ITelemetryInitializer, MelveLinTelemetryInitializer>();
            }
            catch (Exception)
            {
                // Logging is wrapped in its own try so that a failure while reporting the failure
                // still cannot escape ConfigureServices; the console is the last fallback.
                try
                {
                    new InfoAplicacaoModulo().ObterInfoAplicacao();
                    var sisLogModel = new SisLogBaseModel
                    {
                        Processo = MelveLin.DTO.Models.SisLog.EnumListaProcessos.Sistema,
                        Operacao = 1,
                        Descricao = "Falha na configuração do ApplicationInsights"
                    };
                    SisLogSingleton.GravarLogAsync(sisLogModel, MelveLin.DTO.Models.SisLog.EnumListaSeveridades.Information);
                }
                catch (Exception e)
                {
                    Console.Write(e.Message);
                }
            }
        }

        /// <summary>
        /// As an async void method it gives the caller no task, so an exception would not reach
        /// ConfigureServices. The try inside handles errors from building and writing the log
        /// entry.
        /// </summary>
        private async void GravarLogInicializacaoDoSistema()
        {
            await Task.Delay(TimeSpan.FromSeconds(10));

            try
            {
                var dados = new InfoAplicacaoModulo().ObterInfoAplicacao();
                var sisLogModel = new SisLogBaseModel
                {
                    Processo = MelveLin.DTO.Models.SisLog.EnumListaProcessos.Sistema,
                    Operacao = 1,
                    Descricao = "Inicialização do servidor (" + dados.diretorioAplicacao + ")"
                };
                // Logged at Verbose severity, with the application directory in the description so
                // entries from different installations can be told apart.
                SisLogSingleton.GravarLogAsync(sisLogModel, MelveLin.DTO.Models.SisLog.EnumListaSeveridades.Verbose);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Runs fire-and-forget from the release branch. Its steps run in sequence, and an
        /// exception in any step skips the rest and is logged with Operacao 3.
        /// </summary>
        private async void AtualizarBaseNaInicializacao()
        {
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(10));

                //Atualiza as licenças atuais
                if (!new GerDBVersaoModulo(null).ExecutandoScripts())
                {
                    AtualizarBase.AtualizarGUID(false);
                }

                //Deleta registros com mais de 90 dias
                AtualizarBase.LimpaTabelaSqlErros(DateTime.Now.AddDays(-90));

                AtualizarEstruturaMobileNaInicializacao();
            }
            catch (Exception ex)
            {
                var sisLogModel = new SisLogBaseModel
                {
                    Descricao = "Falha ao atualizar base de dados na inicialização do DMS",
                    Processo = MelveLin.DTO.Models.SisLog.EnumListaProcessos.Sistema,
                    Operacao = 3
                };
                SisLogSingleton.GravarLogExcecaoAsync(sisLogModel, ex);
            }
        }

        /// <summary>
        /// Called only from AtualizarBaseNaInicializacao, so an exception here is caught and logged
        /// there.
        /// </summary>
        private void AtualizarEstruturaMobileNaInicializacao()
        {
            var licenceModulo = new MobileLicenceModulo();
            licenceModulo.AtualizaNovoRegravaVisoes();
        }
        /// <summary>
        /// True when at least one account's SituacaoDDA equals "AUTORIZADO" exactly, case included.
        /// A null list from BuscaListaContasStone throws inside the try and so gives false.
        /// </summary>
        private bool IntegraDDASituacao()
        {
            try
            {
                var modulo = new FinContaStoneModulo();
                var contasStone = new List<FinContaStoneModel>();
                contasStone = modulo.BuscaListaContasStone();
                return contasStone.Exists(c => c.SituacaoDDA == "AUTORIZADO");
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Counts only accounts that have a CadastrarContaDDA value but are not yet "AUTORIZADO".
        /// One account falls on one side only, but across several accounts this and
        /// IntegraDDASituacao can both be true; for example, one authorized account plus one
        /// pending account enables both workers.
        /// </summary>
        private bool IntegraDDACadastrarConta()
        {
            try
            {
                var modulo = new FinContaStoneModulo();
                var contasStone = new List<FinContaStoneModel>();
                contasStone = modulo.BuscaListaContasStone();
                return contasStone.Exists(c => !string.IsNullOrEmpty(c.CadastrarContaDDA) && c.SituacaoDDA != "AUTORIZADO");
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when any account has IntegrarCodBarrasAutomatico set to exactly "S"; "s" or "Sim"
        /// don't count.
        /// </summary>
        private bool IntegraDDACodBarras()
        {
            try
            {
                var modulo = new FinContaStoneModulo();
                var contasStone = new List<FinContaStoneModel>();
                contasStone = modulo.BuscaListaContasStone();
                return contasStone.Exists(c => c.IntegrarCodBarrasAutomatico == "S");
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Any JunParametro row at all turns the integration on; the row contents are not looked
        /// at.
        /// </summary>
        private bool IntegraAlvodor()
        {
            try
            {
                var modulo = new JunParametroModulo();
                var alvodor = new List<DTO.Models.Recapagem.JunParametroModel>();
                alvodor = modulo.ObterListaCompletaJunParametro();
                return alvodor.Count > 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when at least one company is returned by ObterListaEmpresaComIntegracaoEquals.
        /// </summary>
        private bool IntegraEqualsCore()
        {
            try
            {
                return new GerRevendaModulo().ObterListaEmpresaComIntegracaoEquals().Count > 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when at least one parameter row comes back from
        /// ObterListaRennotiaParametroUtilizaPortalClientes.
        /// </summary>
        private bool IntegraRennotiaPortalClientes()
        {
            try
            {
                var modulo = new RENNOTIAParametroModulo();
                var consultaModulo = new List<MelveLin.DTO.Models.Fabrica.RENNOTIA.RennotiaParametroModel>();
                consultaModulo = modulo.ObterListaRennotiaParametroUtilizaPortalClientes();
                return consultaModulo.Count > 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Only the first entry's Status is checked, and it must equal "Autenticado" exactly; for
        /// example, entries ["Erro", "Autenticado"] give false. An empty list also gives false.
        /// </summary>
        private bool IntegraCredere()
        {
            try
            {
                var modulo = new IntegracaoCredereModulo();
                List<RetornoIntegracaoMoldel> consulta_credere = modulo.GetIntegracaoCredere();
                if (consulta_credere.Count > 0)
                {
                    return consulta_credere[0].Status == "Autenticado";
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when RetornarListaDeEmpresasRevendasDiretorios returns at least one entry.
        /// </summary>
        private bool IntegraEL()
        {
            try
            {
                var modulo = new FatBelrorixNotaFiscalModulo();
                return modulo.RetornarListaDeEmpresasRevendasDiretorios().Count > 0;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Makes the same brand check as a direct PossuiMarcas call, except that an exception here
        /// yields false instead of leaving ConfigureServices.
        /// </summary>
        private bool PossuiMarcaDrabetix()
        {
            try
            {
                return MelveLin.Geral.Modulos.GerMarcaModulo.PossuiMarcas("'NISS'");
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns ValidaIntegracaoAtiva's answer; an exception counts as inactive.
        /// </summary>
        private bool IntegraBeltaroPromo()
        {
            try
            {
                return new GerParametroBeltaroPromoModulo().ValidaIntegracaoAtiva();
            }
            catch
            {
                return false;
            }
        }
        private bool IntegraScania()
        {
            try
            {
                var parametroModulo = new ScaParametroService();
                return parametroModulo.ExecutaIntegracadoDigitalDealer();
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The null-conditional makes a null list compare as false, so both null and empty mean no
        /// approval worker; for example, a list of two active entries gives true.
        /// </summary>
        private bool RevendaPodeSubirAprovacao()
        {
            try
            {
                var aprovacoesModulo = new SubirAprovacoesModulo();
                var aprovacoes = aprovacoesModulo.ConsultaRevendasAprovacoesAtiva();
                return aprovacoes?.Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Middleware order matters: rewriting happens first, so later stages see the rewritten
        /// path.
        /// </summary>
        public void Configure(IApplicationBuilder app, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env)
        {
            var rewriteOptions = new RewriteOptions();
            rewriteOptions.Rules.Add(new RewriteRulesUtils());
            app.UseRewriter(rewriteOptions);

            app.UseCors(MyAllowSpecificOrigins);

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                // Outside development, HSTS headers tell browsers to keep using HTTPS for this
                // host.
                app.UseHsts();
            }

            // The inline policy allows any origin, method and header, and exposes
            // Content-Disposition and downloadfilename so browser scripts can read download file
            // names.
            app.UseCors(option =>
            {
                option.AllowAnyOrigin().AllowAnyMethod().AllowAnyHeader().WithExposedHeaders("Content-Disposition", "downloadfilename");
            });

            app.UseRouting();
            // When a request matches the /brokerhub endpoint, the endpoint middleware handles it
            // and ends the pipeline, so hub traffic never reaches TokenMiddleware, Swagger or MVC.
            app.UseEndpoints(route =>
            {
                route.MapHub<BrokerHubSignalR>("/brokerhub");
            });
            // Runs for requests not taken by the hub endpoint, after rewriting, CORS and routing,
            // and before Swagger and the MVC actions.
            app.UseMiddleware<TokenMiddleware>();
            app.UseSwagger();
            // Conventional MVC routing; this works only because EnableEndpointRouting was set to
            // false in ConfigureServices.
            app.UseMvc();
            app.UseAuthentication();

            // Configura acesso ao request
            AppContext.Configure(app.ApplicationServices.GetRequiredService<IHttpContextAccessor>());

            // Seta interface para Request get e set
            ContextRequest.Init(new FacadeRequest());

            // Inicia os WebSockets na inicialização
            app.ApplicationServices.GetService<IOpenBankingProxyWS>();
            app.ApplicationServices.GetService<IPagarMeProxyWebSocket>();

            // Stores the hub context, resolved from the built container, in
            // ControlSignalR.HubContext; this can only happen here, once the container exists.
            ControlSignalR.HubContext = app.ApplicationServices.GetRequiredService<IHubContext<BrokerHubSignalR>>();

            try
            {
                // GetService returns null when Application Insights was not registered, which
                // happens in any build that is not a release, so a null client is passed in that
                // case.
                SisLogSingleton.SetTelemetryClient(app.ApplicationServices.GetService<Microsoft.ApplicationInsights.TelemetryClient>());

                // Logs one InicializouAplicacao event per production dealer, with its last
                // movement date. Any exception stops the loop at that dealer, and startup goes on
                // without a trace.
                new GerRevendaModulo().ObterRevendasProducao(false).ForEach(revenda =>
                {
                    SisLogSingleton.GravaEvento(revenda.Empresa, revenda.Revenda, "InicializouAplicacao", new Dictionary<string, string> { { "DataUltimoMovimento", new FatMovimentoCapaModulo().BuscarUltimoMovimento(revenda.Empresa, revenda.Revenda) } });
                });
            }
            catch (Exception)
            {
            }
        }

        protected static string GetXmlCommentsPath()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(baseDirectory, "XmlDocument.xml");
        }

        /// <summary>
        /// Adds every file matching *.XML under the base directory, subfolders included, as an XML
        /// comments source for Swagger; each one found is read while the generator is being
        /// configured.
        /// </summary>
        protected static void AdicionaDocumentacao(Swashbuckle.AspNetCore.SwaggerGen.SwaggerGenOptions sgo)
        {
            foreach (var caminho in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.XML", SearchOption.AllDirectories))
                sgo.IncludeXmlComments(caminho);
        }

        /// <summary>
        /// True when DatamartObvavexModulo returns at least one parameter; an empty list or any
        /// exception gives false.
        /// </summary>
        private bool IntegraDatamartObvavex()
        {
            try
            {
                var modulo = new DatamartObvavexModulo();
                var parametros = modulo.ObterListaParametros();
                if (parametros.Count > 0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Same pattern for the VW Autoservice parameters; when it returns true, ConfigureServices
        /// registers all six IntegracaoVwAutoService workers together.
        /// </summary>
        private static bool IntegracaoAutoServiceVW()
        {
            try
            {
                var modulo = new AutoserviceModulo();
                var parametros = modulo.ObterListaParametros();
                if (parametros.Count > 0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }

        }
    }
}
