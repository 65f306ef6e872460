/*
 * Pulls CIG application records from the CRM with an authorized GET and drops those
 * RemoverRegistro flags. The rest are stored for the requesting company and dealer in one
 * transaction and written as a CSV in the dealer's input directory. ImportarAplicacaoCig and the
 * public IntegrarAplicacaoCig differ only in where the URL comes from, and both go through the
 * private IntegrarAplicacaoCig.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

/// <summary>
/// Imports the CIG applications from the CRM, stamps them with the dealer, saves the new ones and
/// writes them as a CSV in the input directory.
/// </summary>
public class RennotiaIntegracaoAplicacaoCigService : BaseModulo
{
    public const string NOME_ARQUIVO = "AplicacaoCigImportados.csv";

    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaAplicacaoCigModulo aplicacaoCigModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;

    /// <summary>
    /// All three collaborators get the same DbContext, so the transaction opened in
    /// SalvarAplicacaoCig belongs to the context the record writes use.
    /// </summary>
    public RennotiaIntegracaoAplicacaoCigService()
    {
        parametroModulo = new RENNOTIAParametroModulo(DbContext);
        aplicacaoCigModulo = new RennotiaAplicacaoCigModulo(DbContext);
        integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
    }

    /// <summary>
    /// Uses the URL supplied in the request; the other overload reads it from the parameters.
    /// </summary>
    public string ImportarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigModel request)
    {
        // Stored records are filtered out first, so a run where the CRM returns only
        // already-imported records also ends in the not-found exception. The count in the message
        // covers only new records.
        var registros = IntegrarAplicacaoCig(request, request.UrlAplicacaoCig, out _);
        if (registros == null || registros.Count == 0)
            throw new BeltaroParametrosRequestInvalidos("Nenhuma Aplicação CIG encontrada.");
        return $"Encontrado {registros.Count} Aplicação CIG.";
    }

    public List<RennotiaAplicacaoCigModel> IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigModel request, out string fullPathArquivoGerado)
    {
        // ObterUrl derives the URL from the request. A blank result is rejected by the private
        // overload before any CRM call is made.
        var url = aplicacaoCigModulo.ObterUrl(request);
        return IntegrarAplicacaoCig(request, url, out fullPathArquivoGerado);
    }

    private List<RennotiaAplicacaoCigModel> IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigModel request, string urlIntegracao, out string fullPathArquivoGerado)
    {
        // Assigned at once because an out parameter must be set on every path that returns
        // normally.
        fullPathArquivoGerado = null;
        if (string.IsNullOrWhiteSpace(urlIntegracao))
            throw new BeltaroParametrosRequestInvalidos("URL para integração da Aplicação CIG não definido. Acesse Fábrica RENNOTIA => Parâmetros.");

        var registros = ObterAplicacaoCig(urlIntegracao, request);

        // Records already stored (or without an id) are neither saved again nor written to the CSV.
        registros?.RemoveAll(item => aplicacaoCigModulo.RemoverRegistro(item));
        SalvarAplicacaoCig(request, registros);

        var dirEntrada = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
        // Runs after the save even when the filtered list is empty or null, and the CSV path is
        // handed back through the out parameter.
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(registros, dirEntrada, NOME_ARQUIVO);

        return registros;
    }

    /// <summary>
    /// Every record is stored under the requesting company and dealer; the batch is all or nothing.
    /// </summary>
    private void SalvarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigModel request, List<RennotiaAplicacaoCigModel> registros)
    {
        if (registros == null || registros.Count == 0)
            return;

        var transaction = DbContext.BeginTrasaction();
        try
        {
            registros.ForEach(item =>
            {
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                // DateTime.Now is read per record, so records in one batch can carry slightly
                // different import times.
                item.DataImportacao = DateTime.Now;
                aplicacaoCigModulo.CriarRegistro(item, transaction);
            });

            DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            // The rollback comes before the rethrow, and throw; keeps the original stack trace for
            // the caller.
            DbContext.RollbackTransaction(transaction);
            Console.WriteLine("Erro: " + ex.Message);
            throw;
        }
    }

    private List<RennotiaAplicacaoCigModel> ObterAplicacaoCig(string url, RennotiaParametroAgendamentoAplicacaoCigModel model)
    {
        var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);
        // A timeout of -1 lets the request wait with no client-side limit.
        var client = new RestClient(url) { Timeout = -1 };
        IRestResponse response = client.Execute(request);

        // Only 200 counts as success. Any other status, including other 2xx codes, throws with the
        // response body in the message.
        if (response.StatusCode != HttpStatusCode.OK)
            throw new BeltaroParametrosRequestInvalidos("Falha ao importar a Aplicação CIG: " + response.Content);

        var options = new JsonSerializerOptions() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };
        var retorno = JsonSerializer.Deserialize<AplicacaoCigRetorno>(response.Content, options);
        // A null result object gives a null list, which the callers' null checks treat as nothing
        // found.
        return retorno?.AplicacaoCig;
    }
}
