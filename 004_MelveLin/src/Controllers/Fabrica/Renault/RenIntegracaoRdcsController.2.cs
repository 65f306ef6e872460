/*
 * Provides four actions over the file integration for a given numeroDN: listing, downloading,
 * uploading and a VMF lookup by chassi. Each action builds a RenIntegracaoRdcsArquivosModulo for
 * the DN and checks that its ParametrosRDCS exist with HabilitaIntegracaoRdcs set to 'S'. Only
 * then does it call the matching module method and return that result with 200. Otherwise it
 * throws a BeltaroException carrying FraseErro, and no action here catches exceptions.
 */
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Renault;

public partial class RenIntegracaoRdcsController
{
    /// <summary>
    /// A shared message for the disabled-integration case, joined at compile time from two
    /// literals.
    /// </summary>
    private const string FraseErro = "Integração Renault RDCS não habilitada," +
                    "A integração que você está tentando acessar não está habilitada. conferir em [Fabrica > Renault > Parametros > RDCS]";
                     
    /// <summary>
    /// Listar arquivos disponíveis
    /// </summary>
    [HttpGetBeltaro]
    [Route("ObterListaArquivosRDCSDisponiveis/{numeroDN}/{operacao}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RenIntegracacaoRdcsArquivosModel> ListarArquivos(int numeroDN, EnumListaOperacoesIntegracaoRenaultRdcs operacao, string filtro = "")
    {
        // The module has to exist before the gate, because the check reads ParametrosRDCS from it
        // for this DN.
        var modulo = new RenIntegracaoRdcsArquivosModulo(numeroDN);

        // Both conditions are required. A missing parameter set short-circuits before
        // HabilitaIntegracaoRdcs is read, and the char comparison is exact, so 's' or 'N' both
        // fall to the error branch.
        if (modulo.ParametrosRDCS != null && modulo.ParametrosRDCS.HabilitaIntegracaoRdcs == 'S')
        {
            // filtro is not in the route template, so it is read from the query string and takes
            // its empty default when omitted.
            var retorno = modulo.ObterListaArquivos(operacao,filtro);
            return Ok(retorno);
        }
        else
        {
            // A BeltaroException with no status code is thrown for the shared error handling to
            // map; the same check and message repeat in all four RDCS actions.
            throw new BeltaroException(FraseErro, new StackTrace(), null, "");
        }            
        
    }    
    /// <summary>
    /// DowloadArquivosRDCS
    /// </summary>
    /// <param name="numeroDN"></param>
    /// <param name="operacao"></param>
    /// <param name="fileId"></param>
    [HttpGetBeltaro]
    [Route("DownloadArquivosRDCS/{numeroDN}/{operacao}/{fileId}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> DownloadArquivosRDCS(int numeroDN, EnumListaOperacoesIntegracaoRenaultRdcs operacao, string fileId)
    {
        var modulo = new RenIntegracaoRdcsArquivosModulo(numeroDN);

        // Repeats the same enablement gate, checked on each request because the module is created
        // anew each time.
        if (modulo.ParametrosRDCS != null && modulo.ParametrosRDCS.HabilitaIntegracaoRdcs == 'S')
        {
            // fileId is a route segment passed as text, and the module result goes out unchanged
            // inside Ok.
            var retorno = modulo.DownloadArquivosRDCS(operacao, fileId);
            return Ok(retorno);    
        }
        else
        {
            throw new BeltaroException(FraseErro, new StackTrace(), null, "");
        }    
    }
    /// <summary>
    /// UploadArquivosRDCS
    /// </summary>
    /// <param name="numeroDN"></param>
    /// <param name="operacao"></param>
    /// <param name="dadosArquivo"></param>
    [HttpPostBeltaro]
    [Route("UploadArquivosRDCS/{numeroDN}/{operacao}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> UploadArquivosRDCS(int numeroDN, EnumListaOperacoesIntegracaoRenaultRdcs operacao, DataModelArquivoUpload dadosArquivo)
    {
        var modulo = new RenIntegracaoRdcsArquivosModulo(numeroDN);

        if (modulo.ParametrosRDCS != null && modulo.ParametrosRDCS.HabilitaIntegracaoRdcs == 'S')
        {
            // dadosArquivo is dereferenced here to get ArquivoBase64, which goes to the module
            // beside the model itself, so the request must bind a model.
            var retorno = modulo.UploadArquivosRDCS(operacao, dadosArquivo, dadosArquivo.ArquivoBase64);
            return Ok(retorno);    
        }
        else
        {
            throw new BeltaroException(FraseErro, new StackTrace(), null, "");
        }     
    }
    /// <summary>
    /// BuscarDadosVMF_RDCS
    /// </summary>
    /// <param name="numeroDN"></param>
    /// <param name="operacao"></param>
    /// <param name="chassi"></param>
    [HttpGetBeltaro]
    [Route("BuscarDadosVMFRDCS/{numeroDN}/{operacao}/{chassi}")]
    [ProducesResponseType(200, Type = typeof(object))]
    [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RenIntegracacaoRdcsVmfModel> BuscarDadosVMF_RDCS(int numeroDN, EnumListaOperacoesIntegracaoRenaultRdcs operacao, string chassi)
    {
        var modulo = new RenIntegracaoRdcsArquivosModulo(numeroDN);

        if (modulo.ParametrosRDCS != null && modulo.ParametrosRDCS.HabilitaIntegracaoRdcs == 'S')
        {
            // chassi comes from the route as text and is forwarded unchanged along with the
            // operacao value.
            var retorno = modulo.BuscarDadosVmfRDCS(operacao, chassi);
            return Ok(retorno);       
        }
        else
        {
            throw new BeltaroException(FraseErro, new StackTrace(), null, "");
        }      
    }
}
