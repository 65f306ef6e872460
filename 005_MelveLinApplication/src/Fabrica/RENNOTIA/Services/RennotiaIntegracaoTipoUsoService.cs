/*
 * Loads Tipo de Uso records for one empresa and revenda from a REST endpoint, stores the new ones
 * and exports them to CSV. The public methods differ only in the URL source and both run the
 * private IntegrarTipoUso, whose order is fixed: fetch and parse, filter through RemoverRegistro,
 * save in one transaction, then write the file. Because the list is filtered in place, what is
 * saved, exported, returned and counted is always the same set. The modules share the base
 * DbContext and the transaction begun on it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System.Net;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

public class RennotiaIntegracaoTipoUsoService : BaseModulo
{
    /// <summary>
    /// CSV name inside the input directory for the request's empresa and revenda.
    /// </summary>
    public const string NOME_ARQUIVO = "TipoUsoImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaTipoUsoModulo rennotiaTipoUsoModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoTipoUsoService()
        : base()
    {
        this.parametroModulo = new RENNOTIAParametroModulo(base.DbContext);
        this.rennotiaTipoUsoModulo = new RennotiaTipoUsoModulo(base.DbContext);
        this.integracaoCrmService = new RennotiaIntegracaoCrmService(base.DbContext);
    }

    public string ImportarTipoUso(RennotiaParametroAgendamentoTipoUsoModel request)
    {
        // Takes request.UrlTipoUso directly; the generated file path is thrown away.
        var registros = this.IntegrarTipoUso(request, request.UrlTipoUso, out var _);

        // If every fetched item was flagged by RemoverRegistro, the list is empty and this throws,
        // even though the API call succeeded.
        if (registros == null || registros.Count == 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Nenhum Tipo de Uso encontrado.");
        }

        return $"Encontrado {registros.Count} Tipo de Uso.";
    }

    /// <summary>
    /// Baixa os Tipo de Uso na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    public List<RennotiaTipoUsoModel> IntegrarTipoUso(
        RennotiaParametroAgendamentoTipoUsoModel request,
        out string? fullPathArquivoGerado
    )
    {
        // URL resolved by the module. The list returned is null when the response had no Itens.
        var urlAPIIntegracao = this.rennotiaTipoUsoModulo.ObterUrl(request);
        return this.IntegrarTipoUso(request, urlAPIIntegracao, out fullPathArquivoGerado);
    }

    /// <summary>
    /// Baixa os Tipo de Uso na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    private List<RennotiaTipoUsoModel> IntegrarTipoUso(
        RennotiaParametroAgendamentoTipoUsoModel request,
        string? urlIntegracao,
        out string? fullPathArquivoGerado
    )
    {
        // Required for an out parameter on every returning path; it stays null until the export
        // runs.
        fullPathArquivoGerado = null;

        if (string.IsNullOrWhiteSpace(urlIntegracao))
        {
            throw new BeltaroParametrosRequestInvalidos($"URL para integração de Tipo de Uso não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
        }

        // Obtem a lista dos Tipo de Uso na revenda / empresa solicitada
        var registros = this.ObterTipoUso(urlIntegracao, request);

        // Removendo registros já existentes
        registros?.RemoveAll(item => rennotiaTipoUsoModulo.RemoverRegistro(item));

        // Salva registros na base de dados
        this.SalvarTipoUso(request, registros);

        // Only reached after a successful save, so a rollback leaves no CSV.
        var diretorioEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

        // Cria um arquivo temporário com todos registros
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorioEntrada, NOME_ARQUIVO);

        return registros;
    }

    private void SalvarTipoUso(RennotiaParametroAgendamentoTipoUsoModel request, List<RennotiaTipoUsoModel>? registros)
    {
        // Nothing to insert and no transaction opened for null or empty input.
        if (registros == null || registros.Count == 0)
        {
            return;
        }

        // One transaction for the whole batch: either all items are stored or none are.
        var transaction = this.DbContext.BeginTrasaction();

        try
        {
            registros.ForEach(item =>
            {
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // Local time read per item.
                item.DataImportacao = DateTime.Now;
                this.rennotiaTipoUsoModulo.CriarRegistro(item, transaction);
            });

            this.DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            // Reverts inserts already made in this batch.
            this.DbContext.RollbackTransaction(transaction);

            Console.WriteLine("Erro: " + ex.Message);

            // Bare throw preserves the stack trace and stops IntegrarTipoUso before the export.
            throw;
        }
    }

    private List<RennotiaTipoUsoModel>? ObterTipoUso(string url, RennotiaParametroAgendamentoTipoUsoModel model)
    {
        var request = this.integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        // -1 removes the client-side time limit.
        var client = new RestClient(url)
        {
            Timeout = -1,
        };

        var response = client.Execute(request);

        // Only 200 passes; a transport failure shows up as status 0 and throws here too.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar o Tipo de Uso: " + response.Content);
        }

        var jsonResponse = response.Content;

        var jsonOptions = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        // Property names match case-sensitively; invalid JSON throws JsonException.
        var responseModel = JsonSerializer.Deserialize<RennotiaTipoUsoRetorno>(jsonResponse, jsonOptions);

        // Null when the model or its Itens is absent; an empty array becomes an empty list.
        return responseModel?.Itens;
    }
}
