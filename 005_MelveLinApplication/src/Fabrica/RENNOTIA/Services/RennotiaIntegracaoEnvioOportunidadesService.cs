using MelveLin.Application.Geral;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

/// <summary>
/// Sends the evolution of the RENNOTIA leads' opportunities (status recorded on the follow-ups) to
/// the maker's API one at a time, marks the follow-ups sent and exports the result to CSV in the
/// output directory.
/// </summary>
public class RennotiaIntegracaoEnvioOportunidadesService : BaseModulo
{
    public const string NOME_ARQUIVO = "EnvioOportunidades.csv";
    private const string FORMATO_DATA = "yyyy-MM-ddTHH:mm:ss.fffZ";

    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly CacProvidenciaModulo cacProvidenciaModulo;
    private readonly RennotiaLeadsEntradaModulo leadsEntradaModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoEnvioOportunidadesService()
    {
        parametroModulo = new RENNOTIAParametroModulo(DbContext);
        cacProvidenciaModulo = new CacProvidenciaModulo(DbContext);
        leadsEntradaModulo = new RennotiaLeadsEntradaModulo(DbContext);
        integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
    }

    /// <summary>
    /// Send asked from the parameters screen: the follow-ups not yet sent in the request's date
    /// range (manual) or since the start set in the parameters, to the request's URL.
    /// </summary>
    public string ExportarOportunidades(RennotiaParametroEnvioOportunidadesModel request)
    {
        var inicioEnvio = parametroModulo.ObterParametrosEnvioOportunidades(request.Empresa, request.Revenda)?.InicioEnvioOportunidades;

        var retorno = EnviarOportunidades(inicioEnvio, request, false, out _);

        if (retorno is null || retorno.Count is 0)
            throw new BeltaroParametrosRequestInvalidos("Nenhuma oportunidade encontrada.");

        return $"Enviado {retorno.Count} oportunidade(s).";
    }

    /// <summary>
    /// With envioPeloContato the opportunity of the request's lead (IdLeadRennotia) with the
    /// request's status is sent; otherwise the follow-ups not yet sent since inicioEnvio (or in
    /// the request's date range, for a manual send).
    /// </summary>
    public List<RennotiaObterRegistrosEnvioOportunidadesModel> EnviarOportunidades(DateTime? inicioEnvio, RennotiaParametroEnvioOportunidadesModel request, bool envioPeloContato, out string fullPathArquivoGerado)
    {
        fullPathArquivoGerado = null;

        if (string.IsNullOrWhiteSpace(request.UrlEnvioOportunidades))
            throw new BeltaroParametrosRequestInvalidos("URL para integração do Envio de Oportunidades não definido. Acesse Fábrica RENNOTIA => Parâmetros => Envio Oportunidades API: URL para Endpoint de Envio Oportunidades");

        var registros = envioPeloContato
            ? leadsEntradaModulo.ObterRegistrosEnvioOportunidadesPeloContato(request)
            : cacProvidenciaModulo.ObterRegistrosEnvioOportunidades(inicioEnvio.GetValueOrDefault(), request);

        if (registros is null || registros.Count == 0) return registros;

        foreach (var registro in registros)
        {
            var requisicao = integracaoCrmService.ObterRestRequestAuthorized(request.Empresa, request.Revenda, Method.POST);

            requisicao.AddJsonBody(JsonConvert.SerializeObject(MontaEnvio(registro), new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));

            var client = new RestClient(request.UrlEnvioOportunidades) { Timeout = -1 };
            var response = client.Execute(requisicao);

            // The raw answer goes to the CSV line of the record.
            registro.Status = response.Content;

            // Only a follow-up (contact and number known) is marked sent; a lead sent by its id
            // has none.
            if (response.IsSuccessful && registro.Contato.HasValue && registro.Providencia.HasValue)
            {
                cacProvidenciaModulo.AtualizarEnvioOportunidadesRennotia(registro.Empresa, registro.Revenda, registro.Contato.Value, registro.Providencia.Value);
            }
        }

        var diretorio = parametroModulo.ObterDiretorioSaida(request.Empresa, request.Revenda);

        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorio, NOME_ARQUIVO);

        return registros;
    }

    private static EnvioOportunidadesRequest MontaEnvio(RennotiaObterRegistrosEnvioOportunidadesModel registro)
    {
        return new EnvioOportunidadesRequest
        {
            Cr093Name = registro.Nome,
            Cr093Atualizacao = registro.DescricaoOportunidade,
            Cr093DataContato = registro.DataUltimoContato.ToString(FORMATO_DATA),
            Cr093DataEvolucao = registro.DataEvolucao.ToString(FORMATO_DATA),
            Cr093IdOportunidade = new OportunidadeModel { Id = registro.IdLeadRennotia, Name = registro.Nome },
            Cr093StatOportunidade = new StatusOportunidadeEnvioModel { Id = registro.IdStatusOportunidade, Name = registro.DescricaoOportunidade }
        };
    }
}
