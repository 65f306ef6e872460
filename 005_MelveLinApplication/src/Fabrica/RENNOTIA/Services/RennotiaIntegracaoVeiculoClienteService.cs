/*
 * Imports Veiculo Cliente records for one empresa and revenda from a REST endpoint, saving the new
 * ones and writing them to a CSV file. Either public method leads to the private
 * IntegrarVeiculoCliente, which validates the URL and calls ObterVeiculoCliente for an authorized
 * GET and JSON parsing. It then removes the items that RemoverRegistro flags, inserts the rest in
 * one transaction and exports them. The modules share the base DbContext, so the transaction
 * covers the module's inserts, and a failure there stops the run before the file is written.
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

public class RennotiaIntegracaoVeiculoClienteService : BaseModulo
{
    /// <summary>
    /// Fixed file name placed in the directory from ObterDiretorioEntrada, so reruns for one
    /// empresa and revenda aim at the same path.
    /// </summary>
    public const string NOME_ARQUIVO = "VeiculoClienteImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaVeiculoClienteModulo rennotiaVeiculoClienteModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoVeiculoClienteService()
        : base()
    {
        this.parametroModulo = new RENNOTIAParametroModulo(base.DbContext);
        this.rennotiaVeiculoClienteModulo = new RennotiaVeiculoClienteModulo(base.DbContext);
        this.integracaoCrmService = new RennotiaIntegracaoCrmService(base.DbContext);
    }

    public string ImportarVeiculoCliente(RennotiaParametroAgendamentoVeiculoClienteModel request)
    {
        // Uses request.UrlVeiculoCliente directly and drops the CSV path.
        var registros = this.IntegrarVeiculoCliente(request, request.UrlVeiculoCliente, out var _);

        // The count reflects filtering: with 6 received and 2 flagged, the message reads
        // "Encontrado 4"; with all 6 flagged, this throws.
        if (registros == null || registros.Count == 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Nenhum Veiculo Cliente encontrado.");
        }

        return $"Encontrado {registros.Count} Veiculo Cliente.";
    }

    /// <summary>
    /// Baixa os Veiculo Cliente na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    public List<RennotiaVeiculoClienteModel> IntegrarVeiculoCliente(
        RennotiaParametroAgendamentoVeiculoClienteModel request,
        out string? fullPathArquivoGerado
    )
    {
        // The module supplies the URL. A null list comes back when the response had no Itens.
        var urlAPIIntegracao = this.rennotiaVeiculoClienteModulo.ObterUrl(request);
        return this.IntegrarVeiculoCliente(request, urlAPIIntegracao, out fullPathArquivoGerado);
    }

    /// <summary>
    /// Baixa os Veiculo Cliente na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    private List<RennotiaVeiculoClienteModel> IntegrarVeiculoCliente(
        RennotiaParametroAgendamentoVeiculoClienteModel request,
        string? urlIntegracao,
        out string? fullPathArquivoGerado
    )
    {
        // Assigned up front because an out parameter must be set before any return.
        fullPathArquivoGerado = null;

        // Null, empty or whitespace-only URLs fail before any HTTP call.
        if (string.IsNullOrWhiteSpace(urlIntegracao))
        {
            throw new BeltaroParametrosRequestInvalidos($"URL para integração de Veiculo Cliente não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
        }

        // Obtem a lista dos Veiculo Cliente na revenda / empresa solicitada
        var registros = this.ObterVeiculoCliente(urlIntegracao, request);

        // Removendo registros já existentes
        registros?.RemoveAll(item => rennotiaVeiculoClienteModulo.RemoverRegistro(item));

        // Salva registros na base de dados
        this.SalvarVeiculoCliente(request, registros);

        // Looked up after the save, so it runs only when the transaction committed or was skipped.
        var diretorioEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

        // Cria um arquivo temporário com todos registros
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorioEntrada, NOME_ARQUIVO);

        return registros;
    }

    private void SalvarVeiculoCliente(RennotiaParametroAgendamentoVeiculoClienteModel request, List<RennotiaVeiculoClienteModel>? registros)
    {
        // Returns without opening a transaction when there is nothing to store.
        if (registros == null || registros.Count == 0)
        {
            return;
        }

        // All CriarRegistro calls receive this one transaction.
        var transaction = this.DbContext.BeginTrasaction();

        try
        {
            registros.ForEach(item =>
            {
                // Request values replace whatever Empresa and Revenda the API returned.
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // Local time, read separately for each item.
                item.DataImportacao = DateTime.Now;
                this.rennotiaVeiculoClienteModulo.CriarRegistro(item, transaction);
            });

            // Reached only if every insert returned normally.
            this.DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            this.DbContext.RollbackTransaction(transaction);

            Console.WriteLine("Erro: " + ex.Message);

            // Rethrows the original exception with its trace after the rollback.
            throw;
        }
    }

    private List<RennotiaVeiculoClienteModel>? ObterVeiculoCliente(string url, RennotiaParametroAgendamentoVeiculoClienteModel model)
    {
        var request = this.integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        // With -1 the client waits without a time limit.
        var client = new RestClient(url)
        {
            Timeout = -1,
        };

        var response = client.Execute(request);

        // Any status other than 200 throws, including status 0 for a transport failure, which has
        // no body to show.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar o Veiculo Cliente: " + response.Content);
        }

        var jsonResponse = response.Content;

        var jsonOptions = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        // Case-sensitive name matching; malformed JSON raises JsonException.
        var responseModel = JsonSerializer.Deserialize<RennotiaVeiculoClienteRetorno>(jsonResponse, jsonOptions);

        // Null when the body is the literal null or Itens is missing.
        return responseModel?.Itens;
    }
}
