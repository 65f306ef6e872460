/*
 * Imports Situação da Proposta records for one empresa and revenda. It reads them from a REST
 * endpoint, keeps those that RemoverRegistro does not flag, stores them in one transaction and
 * writes them to a CSV file in the input directory. ImportarSituacaoProposta and the public
 * IntegrarSituacaoProposta differ only in where the URL comes from; both end in the same private
 * pipeline. ObtemListaSituacaoProposta makes no API call and only forwards a query to the module.
 * All modules share the base DbContext, and with it the transaction opened in
 * SalvarSituacaoProposta.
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

public class RennotiaIntegracaoSituacaoPropostaService : BaseModulo
{
    /// <summary>
    /// File name joined with the directory from ObterDiretorioEntrada; it is the same for every run
    /// of a given empresa and revenda.
    /// </summary>
    public const string NOME_ARQUIVO = "SituacaoPropostaImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaSituacaoPropostaModulo rennotiaSituacaoPropostaModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    public RennotiaIntegracaoSituacaoPropostaService()
        : base()
    {
        this.parametroModulo = new RENNOTIAParametroModulo(base.DbContext);
        this.rennotiaSituacaoPropostaModulo = new RennotiaSituacaoPropostaModulo(base.DbContext);
        this.integracaoCrmService = new RennotiaIntegracaoCrmService(base.DbContext);
    }

    public string ImportarSituacaoProposta(RennotiaParametroAgendamentoSituacaoPropostaModel request)
    {
        // Takes the URL straight from request.UrlSituacaoProposta and ignores the CSV path.
        var registros = this.IntegrarSituacaoProposta(request, request.UrlSituacaoProposta, out var _);

        // Counts what is left after filtering, so an API answer whose items were all flagged by
        // RemoverRegistro ends here as an error. For example, 4 received and 1 flagged returns
        // "Encontrado 3".
        if (registros == null || registros.Count == 0)
        {
            throw new BeltaroParametrosRequestInvalidos($"Nenhum Situação da Proposta encontrada.");
        }

        return $"Encontrado {registros.Count} Situação da Proposta.";
    }

    /// <summary>
    /// Baixa os Situação Proposta na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    public List<RennotiaSituacaoPropostaModel> IntegrarSituacaoProposta(
        RennotiaParametroAgendamentoSituacaoPropostaModel request,
        out string? fullPathArquivoGerado
    )
    {
        // The module works out the URL from the request. The result is null when the response
        // carried no Itens.
        var urlAPIIntegracao = this.rennotiaSituacaoPropostaModulo.ObterUrl(request);
        return this.IntegrarSituacaoProposta(request, urlAPIIntegracao, out fullPathArquivoGerado);
    }

    public List<RennotiaSituacaoPropostaModel> ObtemListaSituacaoProposta(int empresa, int revenda)
    {
        // Forwards empresa and revenda unchanged to the module; nothing is fetched or saved here.
        return rennotiaSituacaoPropostaModulo.ObterListaSituacaoProposta(empresa, revenda);
    }

    /// <summary>
    /// Baixa os Situação Proposta na API da RENNOTIA e salva como um arquivo CSV
    /// </summary>
    private List<RennotiaSituacaoPropostaModel> IntegrarSituacaoProposta(
        RennotiaParametroAgendamentoSituacaoPropostaModel request,
        string? urlIntegracao,
        out string? fullPathArquivoGerado
    )
    {
        // Set before any step that can throw, since every path that returns must assign it; it
        // holds a path only after the export.
        fullPathArquivoGerado = null;

        if (string.IsNullOrWhiteSpace(urlIntegracao))
        {
            throw new BeltaroParametrosRequestInvalidos($"URL para integração de Situação da Proposta não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
        }

        // Obtem a lista dos Situação da Proposta na revenda / empresa solicitada
        var registros = this.ObterSituacaoProposta(urlIntegracao, request);

        // Removendo registros já existentes
        registros?.RemoveAll(item => rennotiaSituacaoPropostaModulo.RemoverRegistro(item));

        // Salva registros na base de dados
        this.SalvarSituacaoProposta(request, registros);

        // Looked up only after a successful save, so a failed transaction leaves no CSV.
        var diretorioEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);

        // Cria um arquivo temporário com todos registros
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, diretorioEntrada, NOME_ARQUIVO);

        return registros;
    }

    private void SalvarSituacaoProposta(RennotiaParametroAgendamentoSituacaoPropostaModel request, List<RennotiaSituacaoPropostaModel>? registros)
    {
        // Nothing to store on null or empty, and no transaction is begun.
        if (registros == null || registros.Count == 0)
        {
            return;
        }

        // A single transaction spans all CriarRegistro calls, which receive it explicitly.
        var transaction = this.DbContext.BeginTrasaction();

        try
        {
            registros.ForEach(item =>
            {
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // Local time, taken per item rather than once per batch.
                item.DataImportacao = DateTime.Now;
                this.rennotiaSituacaoPropostaModulo.CriarRegistro(item, transaction);
            });

            this.DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            // Undoes every insert made so far in this batch before the exception goes back up.
            this.DbContext.RollbackTransaction(transaction);

            Console.WriteLine("Erro: " + ex.Message);

            // Bare throw keeps the original stack trace for the caller.
            throw;
        }
    }

    private List<RennotiaSituacaoPropostaModel>? ObterSituacaoProposta(string url, RennotiaParametroAgendamentoSituacaoPropostaModel model)
    {
        var request = this.integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        // With -1 the client applies no time limit to the request.
        var client = new RestClient(url)
        {
            Timeout = -1,
        };

        var response = client.Execute(request);

        // A network failure gives status 0, not an exception from Execute, so it also lands here
        // with an empty body in the message.
        if (response.StatusCode != HttpStatusCode.OK)
        {
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar a Situação da Proposta: " + response.Content);
        }

        var jsonResponse = response.Content;

        var jsonOptions = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

        // JSON names must match the model's property names case-sensitively; malformed JSON throws
        // JsonException.
        var responseModel = JsonSerializer.Deserialize<RennotiaSituacaoPropostaRetorno>(jsonResponse, jsonOptions);

        // Null if the whole body is null or the Itens property is missing.
        return responseModel?.Itens;
    }
}
