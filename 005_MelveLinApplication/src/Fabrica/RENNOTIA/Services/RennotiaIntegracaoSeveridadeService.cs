/*
 * Fetches Severidade records for one empresa and revenda from a REST endpoint, stores the new ones
 * and writes them to a CSV file. Both entry points end in the private IntegrarSeveridade, which
 * runs fixed steps in order: an authorized GET with JSON parsing in ObterSeveridade, dropping the
 * items that RemoverRegistro flags, saving the rest in one transaction, then exporting that same
 * filtered list. The three modules are built on the base DbContext, so the transaction opened on
 * it covers the module's inserts.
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

public class RennotiaIntegracaoSeveridadeService : BaseModulo
{
    /// <summary>
    /// A fixed file name inside the input directory of the request's empresa and revenda, so every
    /// run for the same pair targets the same path.
    /// </summary>
    public const string NOME_ARQUIVO = "SeveridadeImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaSeveridadeModulo rennotiaSeveridadeModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoSeveridadeService()
        : base()
    {
        this.parametroModulo = new RENNOTIAParametroModulo(base.DbContext);
        this.rennotiaSeveridadeModulo = new RennotiaSeveridadeModulo(base.DbContext);
        this.integracaoCrmService = new RennotiaIntegracaoCrmService(base.DbContext);
    }

    public string ImportarSeveridade(RennotiaParametroAgendamentoSeveridadeModel request)
    {
        // Uses the URL carried on the request rather than asking the module for one, and discards
        // the generated file path.
        var registros = this.IntegrarSeveridade(request, request.UrlSeveridade, out var _);

        // The count is taken after filtering: if the API returns 5 items and RemoverRegistro flags
        // all 5, the call still ends here with an error.
        if (registros == null || registros.Count == 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Nenhum Severidade encontrado.");
        }

        return $"Encontrado {registros.Count} Severidade.";
    }

    /// <summary>
    /// Baixa os Severidade na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    public List<RennotiaSeveridadeModel> IntegrarSeveridade(
        RennotiaParametroAgendamentoSeveridadeModel request,
        out string? fullPathArquivoGerado
    )
    {
        // The URL comes from the module, not from the request. The returned list is null when the
        // response has no item list, so callers must check it.
        var urlAPIIntegracao = this.rennotiaSeveridadeModulo.ObterUrl(request);
        return this.IntegrarSeveridade(request, urlAPIIntegracao, out fullPathArquivoGerado);
    }

    /// <summary>
    /// Baixa os Severidade na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    private List<RennotiaSeveridadeModel> IntegrarSeveridade(
        RennotiaParametroAgendamentoSeveridadeModel request,
        string? urlIntegracao,
        out string? fullPathArquivoGerado
    )
    {
        // An out parameter must be set on every path that returns; it gets a path only once the
        // CSV export has run.
        fullPathArquivoGerado = null;

        if (string.IsNullOrWhiteSpace(urlIntegracao))
        {
            throw new BeltaroParametrosRequestInvalidos($"URL para integração de Severidade não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
        }

        // Obtem a lista dos Severidade na revenda / empresa solicitada
        var registros = this.ObterSeveridade(urlIntegracao, request);

        // Removendo registros já existentes
        registros?.RemoveAll(item => rennotiaSeveridadeModulo.RemoverRegistro(item));

        // Salva registros na base de dados
        this.SalvarSeveridade(request, registros);

        var diretorioEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

        // Cria um arquivo temporário com todos registros
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorioEntrada, NOME_ARQUIVO);

        return registros;
    }

    private void SalvarSeveridade(RennotiaParametroAgendamentoSeveridadeModel request, List<RennotiaSeveridadeModel>? registros)
    {
        // A null or empty list returns before any transaction is opened.
        if (registros == null || registros.Count == 0)
        {
            return;
        }

        // One transaction covers every insert, so either all items are stored or none are.
        var transaction = this.DbContext.BeginTrasaction();

        try
        {
            registros.ForEach(item =>
            {
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // Read per item in local time, so items saved in the same run can differ by
                // milliseconds.
                item.DataImportacao = DateTime.Now;
                this.rennotiaSeveridadeModulo.CriarRegistro(item, transaction);
            });

            // Reached only after every CriarRegistro call has returned; any exception skips the
            // commit.
            this.DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            this.DbContext.RollbackTransaction(transaction);

            Console.WriteLine("Erro: " + ex.Message);

            // Rethrows the original exception with its stack trace, so IntegrarSeveridade stops
            // before the CSV is written.
            throw;
        }
    }

    private List<RennotiaSeveridadeModel>? ObterSeveridade(string url, RennotiaParametroAgendamentoSeveridadeModel model)
    {
        var request = this.integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        // A timeout of -1 removes the client time limit, so a slow endpoint holds this call until
        // it answers.
        var client = new RestClient(url)
        {
            Timeout = -1,
        };

        // Execute reports transport failures through the response instead of throwing; such a
        // response has status 0 and fails the check below.
        var response = client.Execute(request);

        // Only 200 counts as success; a 201 or 204 also throws, with the body, which may be empty,
        // appended to the message.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar o Severidade: " + response.Content);
        }

        var jsonResponse = response.Content;

        var jsonOptions = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        // Names are matched case-sensitively, since PropertyNameCaseInsensitive is not set; a body
        // of the literal null gives a null model.
        var responseModel = JsonSerializer.Deserialize<RennotiaSeveridadeRetorno>(jsonResponse, jsonOptions);

        // Null when the model is null or Itens is absent; an empty array gives an empty list.
        return responseModel?.Itens;
    }
}
