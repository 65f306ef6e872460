/*
 * Serves the HTTP endpoints of the parts-kit registration screen under the Pecas/Cadastro/PecKit
 * route. They cover the kit header (grid query, detail, insert, update, delete, duplication,
 * prices) and the kit's parts, services, checklists, resale links, service-order descriptions,
 * e-commerce integration, tags and flags. Each action hands its bound request to one of the module
 * objects held in the fields below and sends back what the module returns, adding at most a fixed
 * confirmation text. Most actions share one try/catch shape that turns an exception into a status
 * code and body through ExceptionManager.RetornaMensagemDeErro. GetPrecoTotal and the three
 * actions that return SelRegistro directly handle errors differently. No data is kept between
 * calls apart from these module instances.
 */
using System;
using System.Collections.Generic;
using MelveLin.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros;

[Route("Pecas/Cadastro/PecKit")]
[ApiController]
public partial class PecKitController : ControllerBase
{
    /// <summary>
    /// Module behind most kit-level actions: grid query, detail, insert, update and delete,
    /// duplication, price calculation, e-commerce integration, integration lookup and model search.
    /// Like the other fields, it is created with the controller object, which ASP.NET Core by
    /// default builds once per request, so module instances are not shared across requests.
    /// </summary>
    private PecKitModulo modulo = new PecKitModulo();
    /// <summary>
    /// Used by GetRevendaUtilizado and IncluiExcluiRevendasUtilizadasKits to read and change the
    /// resale links of a kit.
    /// </summary>
    private PecKitRevendaModulo moduloKitRevenda = new PecKitRevendaModulo();
    /// <summary>
    /// Used by the three checklist actions: read, reorder, and include or exclude.
    /// </summary>
    private PecKitChecklistModulo moduloKitChecklist = new PecKitChecklistModulo();
    /// <summary>
    /// Used by every action that touches the parts of a kit: list, include, delete, total
    /// recalculation and single-part update.
    /// </summary>
    private PecPecasKitModulo moduloPecasKit = new PecPecasKitModulo();
    /// <summary>
    /// Used by every action that touches the services of a kit: list, include list, delete, total
    /// recalculation and single-service update.
    /// </summary>
    private PecKitServicoModulo moduloKitServico = new PecKitServicoModulo();
    /// <summary>
    /// Used by the three Lorneren description actions: read, include and delete.
    /// </summary>
    private PecKitDescOsModulo moduloKitDescOs = new PecKitDescOsModulo();
    /// <summary>
    /// Reads and writes e-commerce tags per resale item for BuscaEcommerceTags and
    /// IncluiExcluiTagItemRevenda.
    /// </summary>
    private PecTagItemRevendaModulo pecTagItemRevendaModulo = new PecTagItemRevendaModulo();
    /// <summary>
    /// Reads and writes e-commerce flags per resale item for BuscaEcommerceFlags and
    /// IncluiExcluiFlagItemRevenda.
    /// </summary>
    private PecFlagsItemRevendaModulo pecFlagsItemRevendaModulo = new PecFlagsItemRevendaModulo();
    /// <summary>
    /// Backs the SelRegistroFlagItem search grid.
    /// </summary>
    private PecFlagItemEstoqueModulo pecFlagItemEstoqueModulo = new PecFlagItemEstoqueModulo();
    /// <summary>
    /// Backs the SelRegistroTagItem search grid.
    /// </summary>
    private PecTagItemEstoqueModulo pecTagItemEstoqueModulo = new PecTagItemEstoqueModulo();
    /// <summary>
    /// Built without arguments and used only by SelRegistroRevendaUtilizado. SelRegistroEmpresa
    /// instead builds its own instance from the filter's Empresa and Revenda.
    /// </summary>
    private GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
    private PecIntegracoesModulo pecIntegracoesModulo = new PecIntegracoesModulo();
    /// <summary>
    /// Instance on which SelRegistroCheckList runs its search. The filter it receives is a separate
    /// object of the same type.
    /// </summary>
    private PecCheckListModulo pecCheckListModulo = new PecCheckListModulo();

    /// <summary>
    /// Obtem os dados da grid kit
    /// </summary>
    /// <param name="pFiltro">Parametros de Pesquisa da Grid</param>
    /// <returns>Tela Kit</returns>
    [HttpPost("ConsultaResultadoKit")]
    [ProducesResponseType(typeof(List<PecKitModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult ConsultaResultadoKit(ConsultaKit pFiltro)
    {
        // GetPecKit receives six positional boolean flags whose meaning is defined inside the
        // module, so keep their order if this call changes. Whatever list comes back, an empty one
        // included, is sent as 200.
        try
        {
            return Ok(modulo.GetPecKit(pFiltro, true, false, true, false, false, true));
        }
        catch (Exception ex)
        {
            // RetornaMensagemDeErro turns the exception into a result whose StatusCode may be
            // unset. GetValueOrDefault(500) sends such a result as 500, and the result's Value
            // becomes the body. The same pattern closes almost every action below.
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Detalhe do Kit, retorna o cabeçalho os itens e serviços
    /// </summary>
    /// <param name="filtro">Código da Empresa e do Kit</param>
    /// <returns></returns>
    [HttpPost("DetalheKit")]
    [ProducesResponseType(typeof(DetalhePecKitModel), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DetalheKit(DetalheKit filtro)
    {
        try
        {
            // Kit is nullable on the request, and the ! only silences the compiler. If the body
            // omits Kit, .Value throws InvalidOperationException, which the catch maps like any
            // other failure. The trailing null is the same third argument that the other per-kit
            // reads in this controller pass.
            return Ok(modulo.GetDetalhePecKit(filtro.Empresa, filtro.Kit!.Value, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Serviço para calcular e atualizar o preço do kit
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("AtualizaPrecoKitECommerce")]
    [ProducesResponseType(typeof(List<AtualizaPrecoKitECommerce>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult AtualizaPrecoKitECommerce(AtualizaPrecoKitECommerceRequestModel pFiltro)
    {
        try
        {
            // Pricing is computed and saved entirely inside AtualizaPrecoKitECommerce. The action
            // returns that call's result unchanged, declared as a list of
            // AtualizaPrecoKitECommerce.
            return Ok(modulo.AtualizaPrecoKitECommerce(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Obtem os modelos de veiculos para exibição no cadastro de kits
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <returns></returns>
    [HttpGet("GetModelo/{Empresa}")]
    [ProducesResponseType(typeof(VeiModeloModel[]), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetModelo(int Empresa)
    {
        try
        {
            // This action creates the vehicle-model module on each call instead of holding it in a
            // field, so nothing from the kit modules is involved.
            Veiculo.Modulo.VeiModeloModulo modeloModulo = new();

            // Empresa comes from the URL. A non-numeric segment fails model binding, and
            // [ApiController] then answers 400 before this body runs. The same holds for every int
            // or char route parameter in this controller.
            return Ok(modeloModulo.GetModelo(Empresa));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Obtem o preço do kit
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <returns></returns>
    [HttpGet("ObterCalculaPreco/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> ObterCalculaPreco(int Empresa, int Kit)
    {
        try
        {
            // ObterCalculaPreco's result is declared as a string and goes back as is. The trailing
            // null matches the third argument used by the other per-kit reads.
            return Ok(modulo.ObterCalculaPreco(Empresa, Kit, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }


    #region Revenda

    /// <summary>
    /// Seleciona registros(Pesquisa o nome da tabela do componente de pesquisa e calcula a página onde o registro está)
    /// </summary>
    /// <param name="pFiltro">filtros do componente de select registro de revenada</param>
    /// <returns></returns>
    [HttpPost("SelRegistroRevenda")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public SelRegistro SelRegistroEmpresa(GerRevendaModulo pFiltro)
    {
        // The filter is bound into a GerRevendaModulo. A fresh module is built from its Empresa
        // and Revenda, and the whole filter is then passed back into the search together with the
        // positional 4 and true. Clients reach this through the route SelRegistroRevenda even
        // though the method is named SelRegistroEmpresa. There is no catch, so an exception is not
        // shaped by ExceptionManager and goes to the framework's own error handling.
        GerRevendaModulo revendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
        return revendaModulo.SelRegistroGerRevenda(pFiltro, 4, true);
    }


    #endregion Revenda

    #region Métodos CRUD

    /// <summary>
    /// Inclui uma nova Kit de Peça
    /// </summary>
    /// <param name="model">Objeto no qual deseja inserir</param>
    /// <returns>Retorna o código do registro incluido, caso ocorra algum erro retorna o erro</returns>
    [HttpPost("PostKitPecas")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult PostKitPecas(DetalhePecKitModel model)
    {
        try
        {
            // PostKit returns the code of the kit it created. That code goes back with the message
            // as an anonymous object with members codigoKit and mensagem. For example, a new kit
            // 57 yields codigoKit 57 and mensagem "Kit inserido(a) com sucesso!".
            int codigoKit = modulo.PostKit(model);
            string mensagem = string.Format("{0} inserido(a) com sucesso!", "Kit");
            return Ok(new { codigoKit, mensagem });
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Atualiza uma Kit de Peças
    /// </summary>
    /// <param name="model">Objeto no qual deseja atualizar</param>
    /// <returns></returns>
    [HttpPut("PutKitPecas")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult PutKitPecas(DetalhePecKitModel model)
    {
        try
        {
            // PutKit's outcome is not inspected. Reaching the next line counts as success, so any
            // failure has to arrive as an exception to reach the client.
            modulo.PutKit(model);
            return Ok(string.Format("{0} alterado com sucesso!", "Kit"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Deleta uma Kit de Peça
    /// </summary>
    /// <param name="Empresa">Código da empresa</param>
    /// <param name="Kit">Código da Kit</param>
    /// <returns></returns>
    [HttpDelete("DeleteKitPecas/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeleteKitPecas(int Empresa, int Kit)
    {
        try
        {
            // A false result is reported as the kit not being found, yet it still answers 200;
            // only the text differs. For example, Kit 12 gives "Não foi possível excluir o Kit
            // [12]. Item não encontrado." Clients must read the message, not the status, to tell
            // the two cases apart.
            var retorno = modulo.DeleteKit(Empresa, Kit);

            if (retorno)
            {
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Kit"));
            }
            else
            {
                return Ok(string.Format("Não foi possível excluir o Kit [{0}]. Item não encontrado.", Kit));
            }
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion Métodos CRUD

    #region Peça

    /// <summary>
    /// Consulta os itens de kit-peça
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <param name="Kit">Código do Kit</param>
    /// <returns>Lista de itens de peça</returns>
    [HttpGet("GetPecasKit/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(List<PecPecasKitPecItemEstoqueRequest>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetPecasKit(int Empresa, int Kit)
    {
        try
        {
            // A null or empty result is answered with a 200 plain-text message instead of an empty
            // array. A client therefore receives either a list or a string under the same status,
            // unlike GetServicosKit, which returns an empty list as is.
            var resultado = moduloPecasKit.ListasPecasKit(Empresa, Kit, null);

            if (resultado != null && resultado.Count > 0)
                return Ok(resultado);
            else
                return Ok("Nenhum registro foi encontrado para as opções informadas.");
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Inclui itens de peça no kit
    /// </summary>
    /// <param name="model">Dados do kit-peça</param>
    /// <returns></returns>
    [HttpPost("IncluiPecasKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiPecasKit(PecPecasKitModel model)
    {
        try
        {
            // The module receives the whole PecPecasKitModel. The reply is the fixed text "Peça
            // inserido(a) com sucesso!" whenever no exception is thrown.
            moduloPecasKit.IncluiPecasKit(model);

            return Ok(string.Format("{0} inserido(a) com sucesso!", "Peça"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Deleta item de peça do kit
    /// </summary>
    /// <param name="filtro">Dados para localização da peça</param>
    /// <returns></returns>
    [HttpPost("DeletePecasKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeletePecasKit(DeletePecasKitModel filtro)
    {
        try
        {
            // As in DeleteKitPecas, a false result still answers 200. Here the message names
            // filtro.ItemEstoque, so for item 345 it reads "Não foi possível excluir a Peça [345].
            // Item não encontrado."
            var retorno = moduloPecasKit.DeletePecasKit(filtro);

            if (retorno)
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Peça"));
            else
                return Ok(string.Format("Não foi possível excluir a Peça [{0}]. Item não encontrado.", filtro.ItemEstoque));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion Peça

    #region Serviço

    /// <summary>
    /// Consulta os itens de kit-serviço
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <param name="Kit">Código do Kit</param>
    /// <returns>Lista de itens de serviço</returns>
    [HttpGet("GetServicosKit/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(List<PecServicosKitRequest>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetServicosKit(int Empresa, int Kit)
    {
        try
        {
            // The module's result goes straight back, so an empty service list arrives as an empty
            // body value with 200 rather than as a message.
            return Ok(moduloKitServico.GetServicosKit(Empresa, Kit, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Inclui itens de serviço no kit
    /// </summary>
    /// <param name="model">Dados do kit-serviço</param>
    /// <returns></returns>
    [HttpPost("IncluiListaKitServico")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiListaKitServico(List<PecKitServicoModel> model)
    {
        try
        {
            // The whole list is handed to the module in one call. The reply text is the same
            // however many services the list holds.
            moduloKitServico.IncluiListaKitServico(model);

            return Ok(string.Format("{0} inserido(a) com sucesso!", "Serviço"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Deleta item de serviço do kit
    /// </summary>
    /// <param name="Empresa"></param>
    /// <param name="Kit"></param>
    /// <param name="Servico"></param>
    /// <returns></returns>
    [HttpDelete("DeleteServicosKit/{Empresa}/{Kit}/{Servico}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeleteServicosKit(int Empresa, int Kit, int Servico)
    {
        try
        {
            // All three keys come from the URL. A false result is answered with 200 and a text
            // naming the Servico code, for example "Não foi possível excluir o Serviço [8].
            // Serviço não encontrado."
            var retorno = moduloKitServico.DeletePecKitServico(Empresa, Kit, Servico);

            if (retorno)
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Serviço"));
            else
                return Ok(string.Format("Não foi possível excluir o Serviço [{0}]. Serviço não encontrado.", Servico));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion

    #region Revenda

    /// <summary>
    /// Consulta os itens de kit-revenda
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <param name="Kit">Código do Kit</param>
    /// <returns>Lista de itens de revenda</returns>
    [HttpGet("GetRevendaUtilizado/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(List<PecKitRevendaGerEmpresaResponse>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetRevendaUtilizado(int Empresa, int Kit)
    {
        try
        {
            // Returns the resale links recorded for the kit. The trailing null follows the same
            // convention as the other per-kit reads.
            return Ok(moduloKitRevenda.GetRevendasUtilizadasKits(Empresa, Kit, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion

    #region CheckList

    /// <summary>
    /// Obtem a lista de checklist do kit
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <param name="Kit">Código do Kit</param>
    /// <returns></returns>
    [HttpGet("GetPecKitChecklist/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(List<PecKitChecklistModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetPecKitChecklist(int Empresa, int Kit)
    {
        try
        {
            // The checklist list is returned as the module builds it, including its order, which
            // AlteraOrdemChecklist changes.
            return Ok(moduloKitChecklist.GetPecKitChecklist(Empresa, Kit, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Seleciona registros(Pesquisa o nome da tabela do componente de pesquisa e calcula a página onde o registro está)
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("SelRegistroCheckList")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public SelRegistro SelRegistroCheckList(PecCheckListModulo pFiltro)
    {
        // The request body is bound into a PecCheckListModulo and used as the search filter on the
        // field instance. Like the other SelRegistro actions that return SelRegistro directly,
        // this one has no catch.
        return pecCheckListModulo.SelRegistroCheckList(pFiltro, true);
    }

    /// <summary>
    /// Atualiza uma lista de Checklist do Kit
    /// </summary>
    /// <param name="lista">Objeto no qual deseja atualizar</param>
    /// <returns></returns>
    [HttpPost]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    [Route("AlteraOrdemChecklist")]
    public ActionResult AlteraOrdemChecklist(List<PecKitChecklistRequestModel> lista)
    {
        // A bare [HttpPost] combined with [Route("AlteraOrdemChecklist")] produces the same path
        // as HttpPost("AlteraOrdemChecklist") under the controller route.
        try
        {
            // The full list goes to the module in one call, so the new order is taken from the
            // items the client sends. On success the reply is "Ordem CheckList alterado com
            // sucesso!".
            moduloKitChecklist.AlteraOrdemChecklist(lista);
            return Ok(string.Format("{0} alterado com sucesso!", "Ordem CheckList"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Inclui ou deleta um checklist no kit
    /// </summary>
    /// <param name="model">Checklist que deseja incluir ou deletar</param>
    /// <returns></returns>
    [HttpPost("IncluiExcluiCheckList")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiCheckList(InserePecKitChecklistModel model)
    {
        try
        {
            // One endpoint serves both inclusion and exclusion. Which of the two happens is
            // decided inside IncluiExcluiCheckList from the model, and its return value is sent
            // back unchanged.
            return Ok(moduloKitChecklist.IncluiExcluiCheckList(model));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion

    #region Descrição Lorneren

    /// <summary>
    /// Consulta os itens da lista de descrições os da Lorneren
    /// </summary>
    /// <param name="Empresa">Código da Empresa</param>
    /// <param name="Kit">Código do Kit</param>
    /// <returns>Lista de descrições lorneren solução</returns>
    [HttpGet("DescricaoServicoLorneren/{Empresa}/{Kit}")]
    [ProducesResponseType(typeof(List<PecKitDescOsModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DescricaoServicoLorneren(int Empresa, int Kit)
    {
        try
        {
            // Reads the service-order descriptions of the kit. The trailing null follows the same
            // convention as the other per-kit reads.
            return Ok(moduloKitDescOs.GetPecKitDescOs(Empresa, Kit, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Inclui itens de serviço
    /// </summary>
    /// <param name="model">Dados do kit-serviço</param>
    /// <returns></returns>
    [HttpPost("IncluiDescricaoServicoLorneren")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiDescricaoServicoLorneren(IncluiPecKitDescOsModel model)
    {
        try
        {
            // The module's return, if any, is ignored. Success is signalled only by the fixed
            // "Descrição inserido(a) com sucesso!" text.
            moduloKitDescOs.IncluiDescricaoServicoLorneren(model);

            return Ok(string.Format("{0} inserido(a) com sucesso!", "Descrição"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Deleta item de serviço do kit
    /// </summary>
    /// <param name="Empresa"></param>
    /// <param name="Kit"></param>
    /// <param name="SequencialDesOs"></param>
    /// <returns></returns>
    [HttpDelete("DeleteDescricaoServicoLorneren/{Empresa}/{Kit}/{SequencialDesOs}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeleteDescricaoServicoLorneren(int Empresa, int Kit, int SequencialDesOs)
    {
        try
        {
            // Unlike the other deletes here, the module's result is not read. Every call that does
            // not throw answers "Descrição excluído(s) com sucesso!", even when the
            // SequencialDesOs did not match a row.
            moduloKitDescOs.DeletePecKitDescOs(Empresa, Kit, SequencialDesOs);

            return Ok(string.Format("{0} excluído(s) com sucesso!", "Descrição"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion

    #region Preco Total

    /// <summary>
    /// Retorna preco total em cima de um kit já cadastrado
    /// </summary>
    /// <param name="Empresa">Empresa de referência -  kit - secao revenda</param>
    /// <param name="Revenda">Revenda que o usuario esta trabalhando a tela</param>
    /// <param name="Kit">codigo de um kit cadastrado no sistema</param>
    /// <param name="CalculaPreco">Atualizaçao do preço calculado</param>
    /// <returns></returns>
    [HttpGet("GetPrecoTotal/{Empresa}/{Revenda}/{Kit}/{CalculaPreco}")]
    [ProducesResponseType(typeof(PrecoKit), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetPrecoTotal(int Empresa, int Revenda, int Kit, char CalculaPreco)
    {
        try
        {
            // CalculaPreco binds from a single-character URL segment. A segment longer than one
            // character does not bind to char and is rejected with 400 before this body runs. The
            // flag is passed through to GetPrecos without interpretation.
            return Ok(modulo.GetPrecos(Empresa, Revenda, Kit, CalculaPreco));
        }
        catch (Exception ex)
        {
            // This catch differs from the rest of the controller. Every failure becomes a 400
            // whose body comes from Conexao.GetInstance().RetornaMensagemUsuario, and
            // ExceptionManager's status codes are not used.
            return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
        }
    }



    #endregion

    /// <summary>
    /// Seleciona registros de kit.
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns>Retorna os filtros de um kit.</returns>
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [HttpPost("SelRegistroKit")]
    public ActionResult<SelRegistro> ConsultaResultadoKit(SelRegistroKitModel pFiltro)
    {
        try
        {
            // This overload shares its C# name with the grid query above. ASP.NET Core tells them
            // apart only by their routes, SelRegistroKit versus ConsultaResultadoKit.
            return Ok(modulo.SelRegistroKit(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Duplica um kit para modelos de veiculos, recebe como parametro a empresa,o código do kit, a lista de modelos e se o preco esta ativo
    /// </summary>
    /// <param name="model"></param>
    /// <returns>Mensagem de sucesso/falha.</returns>
    [HttpPost("DuplicaKitModelo")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DuplicaKitModelo(DuplicaKitModeloRequestModel model)
    {
        try
        {
            // The request carries the company, the kit, the target vehicle models and the price
            // flag. The module's message or result is returned as is.
            return Ok(modulo.DuplicaKitModelo(model));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Duplica um kit
    /// </summary>
    /// <param name="model"></param>
    /// <returns>Mensagem de sucesso/falha.</returns>
    [HttpPost("DuplicarKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DuplicarKit(DuplicaKitRequestModel model)
    {
        try
        {
            // DuplicarKit copies a kit through the module and returns its result unchanged. This
            // action adds no text of its own.
            return Ok(modulo.DuplicarKit(model));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }


    #region Kit Ecommerce

    /// <summary>
    /// Serviço para incluir integração E-commerce do Kit Peças
    /// </summary>
    /// <param name="pfiltro"></param>
    /// <returns></returns>
    [HttpPost("SalvarIntegracaoEcommerceKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult SalvarIntegracaoEcommerceKit(SalvarIntegracaoEcommerceKitRequestModel pfiltro)
    {
        try
        {
            // The trailing null is the same second argument used in other module calls in this
            // controller. The module's return value becomes the body.
            return Ok(modulo.SalvarIntegracaoEcommerceKit(pfiltro, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Serviço para exclusão da integração E-commerce
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("DeleteIntegracaoEcommerceKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult DeleteIntegracaoEcommerceKit(DeleteIntegracaoEcommerceKitRequestModel filtro)
    {
        try
        {
            // DeleteIntegracaoEcommerceKit's result, not a fixed message, is the response body, so
            // success and not-found wording come from the module.
            return Ok(modulo.DeleteIntegracaoEcommerceKit(filtro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Serviço para obter a integração E-commerce do Kit - Publicação de integração / Epcp
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("ObterEcommerceKit")]
    [ProducesResponseType(typeof(List<ObterIntegracaoEcommerceKitResponseModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult ObterEcommerceKit(ObterIntegracaoEcommerceKitRequestModel filtro)
    {
        try
        {
            // Returns the kit's integration entries, declared as a list of
            // ObterIntegracaoEcommerceKitResponseModel. An empty list still answers 200.
            return Ok(modulo.ObterEcommerceKit(filtro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Busca tags por revenda e item estoque
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("BuscaEcommerceTags")]
    [ProducesResponseType(typeof(List<PecTagItemRevendaModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult BuscaEcommerceTags(GetPecTagItemRevendaRequestModel filtro)
    {
        try
        {
            // Looks up the tags by the filter's codes. The trailing null follows the same
            // convention as the other reads.
            return Ok(pecTagItemRevendaModulo.GetTagsItemRevendaByCodigo(filtro, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Inclusão e exclusão de tags selecionadas pelo usuário
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("IncluiExcluiTagItemRevenda")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiTagItemRevenda(FiltroDadosEcommerceListaTagsModel filtro)
    {
        try
        {
            // Both inclusion and exclusion of the user's tag selection happen in one module call,
            // and its return value becomes the body.
            return Ok(pecTagItemRevendaModulo.IncluiExcluiTagItemRevenda(filtro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Busca flags por revenda e item de estoque
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("BuscaEcommerceFlags")]
    [ProducesResponseType(typeof(List<PecFlagItemEstoqueModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<List<PecFlagItemEstoqueModel>> BuscaEcommerceFlags(GetPecFlagItemRevendaRequestModel filtro)
    {
        try
        {
            // The flags come from the resale-item flag module. An empty result is returned as is,
            // with 200.
            return Ok(pecFlagsItemRevendaModulo.GetFlagsItemRevendaByCodigo(filtro, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Incluir e excluir flags
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("IncluiExcluiFlagItemRevenda")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiFlagItemRevenda(FiltroDadosEcommerceListaFlagsModel filtro)
    {
        try
        {
            // As with tags, one call applies both additions and removals, and the module's reply
            // is passed through.
            return Ok(pecFlagsItemRevendaModulo.IncluiExcluiFlagItemRevenda(filtro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Busca dados referente ao grid inclusão e exclusão da flag
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("SelRegistroFlagItem")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<SelRegistro> SelRegistroFlagItem(PecFlagItemEstoqueModulo filtro)
    {
        try
        {
            // The filter is bound into a PecFlagItemEstoqueModulo and searched on the field
            // instance with the positional true. Unlike the other SelRegistro actions here, errors
            // are caught and mapped.
            return Ok(pecFlagItemEstoqueModulo.SelRegistroFlagItem(filtro, true));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Selecionar as flags para tela do grid.
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("SelRegistroTagItem")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<SelRegistro> SelRegistroTagItem(PecTagItemEstoqueModulo filtro)
    {
        try
        {
            // Same shape as SelRegistroFlagItem, but it runs against the tag item module.
            return Ok(pecTagItemEstoqueModulo.SelRegistroTagItem(filtro, true));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Retornar a Formação do Preço do Kit
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("GetFormacaoPrecoKitECommerce")]
    [ProducesResponseType(typeof(List<FormatacaoPrecoKitEcommerceModel>), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult GetFormacaoPrecoKitECommerce(GetFormacaoPrecoKitECommerceRequestModel pFiltro)
    {
        try
        {
            // The price breakdown is computed by GetFormacaoPrecoKitECommerce. This action only
            // relays its list.
            return Ok(modulo.GetFormacaoPrecoKitECommerce(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Seleciona registros(Pesquisa o nome da tabela do componente de pesquisa e calcula a página onde o registro está)
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("SelRegistroRevendaUtilizado")]
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public SelRegistro SelRegistroRevendaUtilizado(SelRegistroRevendaUtilizadoRequestModel pFiltro)
    {
        // Runs on the parameterless gerRevendaModulo field, with the request passed as the filter.
        // There is no catch, so exceptions go to the framework's default handling rather than
        // ExceptionManager.
        return gerRevendaModulo.SelRegistroRevendaUtilizado(pFiltro, true);
    }

    /// <summary>
    /// Inclui ou deleta uma lista de revendas utilizadas no kit
    /// </summary>
    /// <param name="model">Revendas que deseja incluir ou deletar</param>
    /// <returns></returns>
    [HttpPost("IncluiExcluiRevendasUtilizadasKits")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult IncluiExcluiRevendasUtilizadasKits(InserePecKitChecklistModel model)
    {
        // The request type is InserePecKitChecklistModel, the same shape IncluiExcluiCheckList
        // binds, so clients send resale data in that structure.
        try
        {
            // The module decides per item whether to include or exclude the resale link, and its
            // result is returned unchanged.
            return Ok(moduloKitRevenda.IncluiExcluiRevendasUtilizadasKits(model));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Obtém a lista de integrações aceitando filtro pelo nome da integração.
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    [HttpPost("ListaObterIntegracoesNome")]
    [ProducesResponseType(typeof(List<ObterIntegracoesResponseModel>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<ObterIntegracoesResponseModel>> ListaObterIntegracoesNome(ObterIntegracoesRequestModel request)
    {
        try
        {
            // The integration-name filter is applied inside ObterIntegracoes on the kit module. An
            // empty result still answers 200.
            return Ok(modulo.ObterIntegracoes(request));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Atualiza o total de pecas do Kit
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("AtualizaTotalPecas")]
    [ProducesResponseType(typeof(AtualizaTotalPecasResponseModel), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult AtualizaTotalPecas(AtualizaTotalPecasRequestModel pFiltro)
    {
        try
        {
            // The totals of the kit's parts are recalculated in the module. The response is the
            // AtualizaTotalPecasResponseModel it returns.
            return Ok(moduloPecasKit.AtualizaTotalPecas(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Atualiza o total dos Serviços do Kit
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [HttpPost("AtualizaTotalServicos")]
    [ProducesResponseType(typeof(AtualizaTotalServicosResponseModel), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult AtualizaTotalServicos(AtualizaTotalServicosRequestModel pFiltro)
    {
        try
        {
            // Mirrors AtualizaTotalPecas for services, returning the module's
            // AtualizaTotalServicosResponseModel.
            return Ok(moduloKitServico.AtualizaTotalServicos(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Updates a single part row of a kit through moduloPecasKit. The client sees either the fixed
    /// confirmation text or the mapped error.
    /// </summary>
    [HttpPost("AtualizaPecaKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> AtualizaPecaKit(AtualizaPecaKitRequest pFiltro)
    {
        try
        {
            // The module's return, if any, is not used. Only the absence of an exception leads to
            // "Peça do kit alterado com sucesso!".
            moduloPecasKit.AtualizaPecaKit(pFiltro);
                
            return Ok(string.Format("{0} alterado com sucesso!", "Peça do kit"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Updates a single service row of a kit through moduloKitServico, with the same two possible
    /// outcomes as AtualizaPecaKit.
    /// </summary>
    [HttpPost("AtualizaServicoKit")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> AtualizaServicoKit(AtualizaServicoKitRequest pFiltro)
    {
        try
        {
            // Success is assumed whenever AtualizaServicoKit returns without throwing, and the
            // reply is "Serviço do kit alterado com sucesso!".
            moduloKitServico.AtualizaServicoKit(pFiltro);

            return Ok(string.Format("{0} alterado com sucesso!", "Serviço do kit"));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Seleciona registros(Pesquisa o nome da tabela do componente de pesquisa e calcula a página onde o registro está)
    /// </summary>
    /// <param name="pFiltro"></param>
    /// <returns></returns>
    [ProducesResponseType(typeof(SelRegistro), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [HttpPost("SelRegistroModelo")]
    public ActionResult<SelRegistro> ConsultaResultadoModelos(SelRegistroBaseModel pFiltro)
    {
        try
        {
            // Searches vehicle models for the kit screen through the kit module, not through
            // VeiModeloModulo as GetModelo does. The route is SelRegistroModelo, and the C# name
            // is ConsultaResultadoModelos.
            return Ok(modulo.SelRegistroModelo(pFiltro));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    #endregion
}
