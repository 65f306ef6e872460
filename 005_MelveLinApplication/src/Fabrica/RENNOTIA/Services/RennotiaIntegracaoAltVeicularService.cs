/*
 * Fetches vehicle-alteration records from a RENNOTIA endpoint and drops the ones the module flags
 * for removal. It stores the remaining records in one transaction and writes them to a CSV in the
 * dealer's input directory. Both public entry points end in the private IntegrarAltVeicular.
 * ImportarAltVeicular takes the URL from the request and turns an empty result into an error; the
 * other overload asks the module for the URL and hands back the CSV path. The CRM service supplies
 * the authorised GET request.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using RestSharp;
using System.Net;
using System.Text.Json;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services;

public class RennotiaIntegracaoAltVeicularService : BaseModulo
{
    public const string NOME_ARQUIVO = "AltVeicularImportados.csv";
    private readonly RENNOTIAParametroModulo parametroModulo;
    private readonly RennotiaAltVeicularModulo rennotiaAltVeicularModulo;
    private readonly RennotiaIntegracaoCrmService integracaoCrmService;
    
    public RennotiaIntegracaoAltVeicularService()
    {
        parametroModulo = new RENNOTIAParametroModulo(DbContext);
        rennotiaAltVeicularModulo = new RennotiaAltVeicularModulo(DbContext);
        integracaoCrmService = new RennotiaIntegracaoCrmService(DbContext);
    }

    public string ImportarAltVeicular(RennotiaParametroAgendamentoAltVeicularModel request)
    {
        // The CSV path is discarded. The message reports the count; for example, 3 records give
        // "Encontrado 3 Alteração Veicular."
        var retorno = IntegrarAltVeicular(request, request.UrlAltVeicular, out _);

        if (retorno is null || retorno.Count is 0)
            throw new BeltaroParametrosRequestInvalidos("Nenhuma Alteração Veicular encontrado.");

        return $"Encontrado {retorno.Count} Alteração Veicular.";
    }

    public List<RennotiaAltVeicularModel> IntegrarAltVeicular(RennotiaParametroAgendamentoAltVeicularModel request, out string fullPathArquivoGerado)
    {
        string url = rennotiaAltVeicularModulo.ObterUrl(request);
        return IntegrarAltVeicular(request, url, out fullPathArquivoGerado);
    }

    private List<RennotiaAltVeicularModel> IntegrarAltVeicular(RennotiaParametroAgendamentoAltVeicularModel request, string urlIntegracao, out string fullPathArquivoGerado)
    {
        fullPathArquivoGerado = null;
        
        // A null, empty or whitespace URL throws before any request is made.
        if(string.IsNullOrWhiteSpace(urlIntegracao))
            throw new BeltaroParametrosRequestInvalidos("URL para integração de Alteração Veicular não definido. Acesse Fábrica RENNOTIA => Parâmetros.");
        
        var altVeicularPendente = ObterAltVeicular(urlIntegracao, request);
        
        // RemoveAll drops each item for which RemoverRegistro returns true, so only the rest are
        // saved and exported. A null list skips this step.
        altVeicularPendente?.RemoveAll(item => rennotiaAltVeicularModulo.RemoverRegistro(item));
        
        SalvarAltVeicular(request, altVeicularPendente);
        
        var diretorio = parametroModulo.ObterDiretorioEntrada(request.Empresa, request.Revenda);
        
        // SalvarComoCsv is called even when the list is null or empty, after the save has returned
        // early.
        fullPathArquivoGerado = ExportarArquivoCsvService.SalvarComoCsv(altVeicularPendente, diretorio, NOME_ARQUIVO);
       
        return altVeicularPendente;
    }

    private void SalvarAltVeicular(RennotiaParametroAgendamentoAltVeicularModel request, List<RennotiaAltVeicularModel> registros)
    {
        // Null or empty lists return before a transaction is opened.
        if (registros == null || registros.Count == 0)
            return;

        var transaction = DbContext.BeginTrasaction();

        try
        {
            // Each record is stamped with the request's company and dealer and its own
            // DateTime.Now, then inserted under the one transaction. A failure on any record rolls
            // back every insert and rethrows the original exception.
            registros.ForEach(item =>
            {
                item.Empresa = request.Empresa;
                item.Revenda = request.Revenda;
                item.DataImportacao = DateTime.Now;
                
                rennotiaAltVeicularModulo.CriarRegistro(item, transaction);
            });

            DbContext.CommitTransaction(transaction);
        }
        catch (Exception ex)
        {
            DbContext.RollbackTransaction(transaction);
            Console.WriteLine($"Erro: {ex.Message}");
            throw;
        }
    }

    private List<RennotiaAltVeicularModel> ObterAltVeicular(string url, RennotiaParametroAgendamentoAltVeicularModel model)
    {
        var request = integracaoCrmService.ObterRestRequestAuthorized(model.Empresa, model.Revenda, Method.GET);

        var client = new RestClient(url) { Timeout = -1 };
        var response = client.Execute(request);

        // Any status other than 200 throws and includes the response body in the message.
        if (response.StatusCode != HttpStatusCode.OK)
            throw new BeltaroParametrosRequestInvalidos($"Falha ao importar a Alteração Veicular: {response.Content}");

        var jsonRetorno = response.Content;

        var opcoes = new JsonSerializerOptions
        {
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        };

        var retorno = JsonSerializer.Deserialize<RennotiaAltVeicularRetorno>(jsonRetorno, opcoes);

        // Returns the wrapper's item list, or null when deserialization yields null.
        return retorno?.Itens;
    }

}
