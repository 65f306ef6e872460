/*
 * Brings Status Oportunidade entries for one empresa and revenda from a REST endpoint into the
 * database and into a CSV file. Control flows from either public method into the private
 * IntegrarStatusOportunidade, which checks the URL, calls ObterStatusOportunidade, drops the
 * entries flagged by RemoverStatusOportunidade, saves the rest with SalvarStatusOportunidade and
 * exports them. Saving happens before exporting, so a failed transaction stops the run before any
 * CSV is produced. The modules are built on the base DbContext, which owns the transaction.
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

public class RennotiaIntegracaoStatusOportunidadeService : BaseModulo
{
    /// <summary>
    /// Name of the generated CSV; the directory part comes from the empresa and revenda parameters.
    /// </summary>
    public const string NOME_ARQUIVO_STATUS_OPORTUNIDADE = "StatusOportunidadesImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaStatusOportunidadeModulo statusOportunidadeModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoStatusOportunidadeService()
        : base()
    {
        this.parametroModulo = new RENNOTIAParametroModulo(base.DbContext);
        this.statusOportunidadeModulo = new RennotiaStatusOportunidadeModulo(base.DbContext);
        this.integracaoCrmService = new RennotiaIntegracaoCrmService(base.DbContext);
    }

    public string ImportarStatusOportunidade(RennotiaParametroAgendamentoStatusOportunidadeModel request)
    {
        // The URL is read from request.UrlStatusOportunidade, unlike the public
        // IntegrarStatusOportunidade, which asks the module.
        var registros = this.IntegrarStatusOportunidade(request, request.UrlStatusOportunidade, out var _);

        // Registros counts only entries that survived filtering; e.g. 10 returned with 10 flagged
        // yields this error, not "Encontrado 0".
        if (registros == null || registros.Count == 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Nenhum Status encontrado.");
        }

        return $"Encontrado {registros.Count} Status.";
    }

    /// <summary>
    /// Baixa os Status Oportunidade na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    public List<RennotiaStatusOportunidadeModel> IntegrarStatusOportunidade(
        RennotiaParametroAgendamentoStatusOportunidadeModel request,
        out string? fullPathArquivoGerado
    )
    {
        // ObterUrlStatusOportunidade builds the URL from the request. The returned list may be
        // null when the response had no StatusOportunidade array.
        var urlAPIIntegracao = this.statusOportunidadeModulo.ObterUrlStatusOportunidade(request);
        return this.IntegrarStatusOportunidade(request, urlAPIIntegracao, out fullPathArquivoGerado);
    }

    /// <summary>
    /// Baixa os Status Oportunidade na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    private List<RennotiaStatusOportunidadeModel> IntegrarStatusOportunidade(
        RennotiaParametroAgendamentoStatusOportunidadeModel request,
        string? urlStatusOportunidade,
        out string? fullPathArquivoGerado
    )
    {
        // Must be assigned before the method can return; it receives the real path only at the
        // end.
        fullPathArquivoGerado = null;

        // Whitespace-only URLs are rejected too, before any request is made.
        if (string.IsNullOrWhiteSpace(urlStatusOportunidade))
        {
            throw new BeltaroParametrosRequestInvalidos($"URL para integração de Status Oportunidade não definido. Acesse Fábrica RENNOTIA => Parâmetros => Status Oportunidade API: URL para Endpoint de Status Oportunidade");
        }

        // Obtem a lista dos Status Oportunidade na revenda / empresa solicitada
        var registros = this.ObterStatusOportunidade(urlStatusOportunidade, request);

        // Removendo registros já existentes
        registros?.RemoveAll(item => statusOportunidadeModulo.RemoverStatusOportunidade(item));

        // Salva registros na base de dados
        this.SalvarStatusOportunidade(request, registros);

        // Reached only when saving succeeded or had nothing to save.
        var diretorioEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

        // Cria um arquivo temporário com todos registros
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorioEntrada, NOME_ARQUIVO_STATUS_OPORTUNIDADE);

        return registros;
    }

    private void SalvarStatusOportunidade(RennotiaParametroAgendamentoStatusOportunidadeModel request, List<RennotiaStatusOportunidadeModel>? statusOportunidade)
    {
        // Empty or null input skips the database entirely.
        if (statusOportunidade == null || statusOportunidade.Count == 0)
        {
            return;
        }

        // Opened once for the whole batch and passed to every CriarStatusOportunidade call.
        var transaction = this.DbContext.BeginTrasaction();

        try
        {
            statusOportunidade.ForEach(item =>
            {
                // Empresa and Revenda are overwritten with the request's values regardless of what
                // the API sent.
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // Local clock, read once per entry.
                item.DataImportacao = DateTime.Now;
                this.statusOportunidadeModulo.CriarStatusOportunidade(item, transaction);
            });

            // Only reached if no insert threw, making the batch all-or-nothing.
            this.DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            this.DbContext.RollbackTransaction(transaction);

            Console.WriteLine("Erro: " + ex.Message);

            // Rethrow keeps the original exception type and trace for the caller.
            throw;
        }
    }

    private List<RennotiaStatusOportunidadeModel>? ObterStatusOportunidade(string url, RennotiaParametroAgendamentoStatusOportunidadeModel model)
    {
        // Authorization is resolved per empresa and revenda by the CRM service.
        var request = this.integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        // -1 means the client waits without a time limit.
        var client = new RestClient(url)
        {
            Timeout = -1,
        };

        var response = client.Execute(request);

        // Anything but 200 fails, including other 2xx codes and transport errors, which Execute
        // reports as status 0.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar o Status Oportunidade: " + response.Content);
        }

        var jsonResponse = response.Content;

        var jsonOptions = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        // Case-sensitive name matching; malformed JSON raises JsonException.
        var responseModel = JsonSerializer.Deserialize<StatusOportunidadeRetorno>(jsonResponse, jsonOptions);

        // The list is under StatusOportunidade rather than Itens; null if that property or the
        // whole body is absent.
        return responseModel?.StatusOportunidade;
    }
}
