using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Results.Geral.Compartilhado.SelKit;
using MelveLin.DTO.Requests.Geral.Compartilhado.SelKit;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulo.SelKit;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Results.Oficina.Atendimento;

namespace MelveLin.Controllers.Geral
{

    /// <summary>
    /// Every action here follows one pattern: call a module, wrap its result in 200, and turn any
    /// exception into the status and body chosen by ExceptionManager.RetornaMensagemDeErro, falling
    /// back to 500 when it gives no status.
    /// </summary>
    [Route("SelKit")]
    [ApiController]
    public class SelKitController : ControllerBase
    {
        /// <summary>
        /// The modules are created per controller instance, and ASP.NET Core builds a new
        /// controller for each request, so no module state is shared between requests.
        /// </summary>
        private readonly SelKitPreparaModulo preparaSelKitModulo = new SelKitPreparaModulo();
        private readonly SelKitProcurarModulo selKitModulo = new SelKitProcurarModulo();
        private readonly SelKitPecaModulo selKitPecaModulo = new SelKitPecaModulo();
        private readonly SelKitServicoModulo selKitServicoModulo = new SelKitServicoModulo();
        private readonly SelKitInfAdicionalModulo selKitInfAdicionalModulo = new SelKitInfAdicionalModulo();
        private readonly SelKitDadosModulo selKitDadosModulo = new SelKitDadosModulo();
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();
        /// <summary>
        /// AtendimentoOficinaModulo is built with null for its constructor argument; the insert and
        /// delete actions below rely on that instance.
        /// </summary>
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo(null);

        /// <summary>
        /// Método responsável por obter a empresa e validar quais validações de seleção de kit deverão ser executadas
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna os dados de preparação da tela de seleção de kit</returns>  
        /// <response code="200">Retorna os dados de preparação da tela</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("PreparaTela")]
        [ProducesResponseType(200, Type = typeof(SelKitPreparaResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitPreparaResult> PreparaTela(SelKitPreparaRequest Request)
        {
            // Only the module call sits in the try, so a failure anywhere in CarregaDados reaches
            // the client as the mapped error instead of an unhandled 500 page.
            try
            {
                return Ok(preparaSelKitModulo.CarregaDados(Request));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides both status and body; the declared 400, 412 and
                // 500 responses only arise through it, never from this controller directly.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode may be null, and the null-coalescing operator then picks 500, so an
                // unmapped exception still returns a server error with the mapped body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por exibir os kits incluídos, exceto pelos que estão como Selecionado = Desativado
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna os kits encontrados</returns>  
        /// <response code="200">Retorna os kits encontrados</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("Procurar")]
        [ProducesResponseType(200, Type = typeof(SelKitProcurarResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitProcurarResult> Procurar(SelKitProcurarRequest Request)
        {
            try
            {
                // A fresh FuncoesGeraisOficinaApplicationModulo is created for each call with null
                // passed to its constructor; this action and several below share that pattern.
                return Ok(selKitModulo.Procurar(Request,
                        new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null)));
            }
            catch (Exception ex)
            {
                // The declared 412 for this route can only come from the status returned here,
                // since the action itself never sets it.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por onde deve ser analisado a validação das datas e consistências e fazer a seleção do kit associando com a Peça
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna as peças do kit</returns>  
        /// <response code="200">Retorna as peças do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("Pecas")]
        [ProducesResponseType(200, Type = typeof(SelKitPecaResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitPecaResult> Pecas(SelKitPecaRequest Request)
        {
            try
            {
                // The second argument is null and the last is true; ObterSelKitPecas receives both
                // exactly as written, so changing either changes what the module is asked to do
                // for every caller of this route.
                return Ok(selKitPecaModulo.ObterSelKitPecas(Request, null,
                        new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null), true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por onde deve ser analisado a validação das datas e consistências e fazer a seleção do kit associando com o Serviço
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna os serviços do kit</returns>  
        /// <response code="200">Retorna os serviços do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("Servicos")]
        [ProducesResponseType(200, Type = typeof(SelKitServicoResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitServicoResult> Servicos(SelKitServicoRequest Request)
        {
            // Same error mapping as the other actions; Servicos adds no checks of its own before
            // the module call.
            try
            {
                // The second argument to ObterSelKitServicos is null, matching the null passed in
                // the same position by Pecas.
                return Ok(selKitServicoModulo.ObterSelKitServicos(Request, null));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por onde deve ser analisado a validação das datas e consistências e fazer a seleção do kit associando com as informações adicionais
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna as informações adicionais do kit</returns>  
        /// <response code="200">Retorna as informações adicionais do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("InfAdicionais")]
        [ProducesResponseType(200, Type = typeof(SelKitInfAdicionalResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitInfAdicionalResult> InfAdicionais(SelKitInfAdicionalRequest Request)
        {
            // InfAdicionais hands the request straight to the module with no extra arguments.
            try
            {
                return Ok(selKitInfAdicionalModulo.ObterSelKitInfAdicionais(Request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter os dados de atendimento e devolver as informações dos campos de kit, atendimento e alerta de kit
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna os dados do kit e do atendimento</returns>  
        /// <response code="200">Retorna os dados do kit e do atendimento</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("Dados")]
        [ProducesResponseType(200, Type = typeof(SelKitDadosResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelKitDadosResult> Dados(SelKitDadosRequest Request)
        {
            try
            {
                // featureFlagSelKitInfAdicional is fixed to true here, so this route always asks
                // the module to include the extra details; it cannot be switched off per request.
                return Ok(selKitDadosModulo.ObterSelKitDados(Request,
                        new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null),
                        featureFlagSelKitInfAdicional: true));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter os kits inseridos a solicitação de serviço
        /// </summary>
        /// <returns> Retorna a lista de kits da solicitação de serviço</returns>  
        /// <response code="200">Retorna a lista de kits</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpGet]
        [Route("ManutencaoAtendimento/ObterKits/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}/{CodigoOrigem}/{TipoServicoOS}")]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoAtendimentoKit>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterKits(int Empresa, int Revenda, long Contato, int NroSolicitacao,int CodigoOrigem, string TipoServicoOS)
        {
            // Route values are bound by position from the URL; a segment that does not parse as
            // int or long fails model binding before this try is reached.
            try
            {
                // The sixth argument is null and TipoServicoOS goes in seventh; keep this order if
                // the module signature changes, since both positions take reference types and a
                // swap would still compile.
                return Ok(selKitDadosModulo.ObterManutencaoAtendimentoKit(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, null, TipoServicoOS,
                    new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null),
                    null));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter as peças dos kits inseridos a solicitação de serviço
        /// </summary>
        /// <returns> Retorna a lista de peças do kit</returns>  
        /// <response code="200">Retorna a lista de peças do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpGet]
        [Route("ManutencaoAtendimento/ObterKit/Pecas/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}/{CodigoOrigem}/{Kit}")]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoAtendimentoKitPeca>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterKitPecas(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit)
        {
            // This route and the two after it take the same key, Empresa, Revenda, Contato,
            // NroSolicitacao, CodigoOrigem and Kit, and differ only in which ofiAtendimentoModulo
            // method they call.
            try
            {
                // Parts are read through ofiAtendimentoModulo, not selKitDadosModulo, even though
                // the kit list route above uses selKitDadosModulo.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoKitPecas(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, Kit, null));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter os serviços dos kits inseridos a solicitação de serviço
        /// </summary>
        /// <returns> Retorna a lista de serviços do kit</returns>  
        /// <response code="200">Retorna a lista de serviços do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpGet]
        [Route("ManutencaoAtendimento/ObterKit/Servicos/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}/{CodigoOrigem}/{Kit}")]
        [ProducesResponseType(200, Type = typeof(List<ManutencaoAtendimentoKitServico>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ManutencaoAtendimentoObterKitServicos(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit)
        {
            try
            {
                // Same key and null trailing argument as the parts route; only the module method
                // differs.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoKitServicos(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, Kit, null));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter as inftormações adicionais dos kits inseridos a solicitação de serviço
        /// </summary>
        /// <returns> Retorna os dados do kit</returns>  
        /// <response code="200">Retorna os dados do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpGet]
        [Route("ManutencaoAtendimento/ObterKit/Dados/{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}/{CodigoOrigem}/{Kit}")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoKitDados))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManutencaoAtendimentoKitDados> ManutencaoAtendimentoObterKitDados(int Empresa, int Revenda, long Contato, int NroSolicitacao, int CodigoOrigem, int Kit)
        {
            try
            {
                // Returns a single ManutencaoAtendimentoKitDados, not a list, unlike the parts and
                // services routes.
                return Ok(ofiAtendimentoModulo.ObterManutencaoAtendimentoKitDados(Empresa, Revenda, Contato, NroSolicitacao, CodigoOrigem, Kit, null));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por obter as inftormações adicionais dos kits inseridos a solicitação de serviço
        /// </summary>
        /// <param name="Request">Parâmetros passados no corpo do POST</param>
        /// <returns> Retorna os dados do kit</returns>  
        /// <response code="200">Retorna os dados do kit</response>
        /// <response code="500">Retorno inesperado na consulta</response>
        [HttpPost]
        [Route("ManutencaoAtendimento/ObterKit/ObterManutencaoAtendimentoObterKitDados")]
        [ProducesResponseType(200, Type = typeof(ManutencaoAtendimentoKitDados))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManutencaoAtendimentoKitDados> ObterManutencaoAtendimentoObterKitDados(SelKitManutencaoAtendimentoKitDadosRequest Request)
        {
            // This POST returns the same type as the GET Dados route but takes its key from the
            // request body and goes through selKitDadosModulo with a general functions module.
            try
            {
                // Unlike the GET variant, this passes a FuncoesGeraisOficinaApplicationModulo
                // instead of a trailing null.
                return Ok(selKitDadosModulo.ObterManutencaoAtendimentoKitDados(Request,
                        new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null)));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por inserir o kit a solicitação de serviço
        /// </summary>
        /// <param name="Kit">Kit passado no corpo do POST</param>
        /// <returns> Retorna a mensagem de sucesso</returns>  
        /// <response code="200">Kit incluído com sucesso</response>
        /// <response code="500">Retorno inesperado na inclusão</response>
        [HttpPost]
        [Route("ManutencaoAtendimento/Kit/Inserir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirKit(ManutencaoAtendimentoKit Kit)
        {
            // The success message is returned only after InserirKit finishes without throwing, so
            // a 200 means the module accepted the insert.
            try
            {
                // InserirKit is given null as its second argument and a new general functions
                // module as its third.
                atendimentoOficinaModulo.InserirKit(Kit, null,
                        new MelveLin.Application.Oficina.Modulo.FuncoesGeraisOficinaApplicationModulo(null));
                // The body is a fixed string; clients get no data about the inserted kit.
                return Ok("Kit incluído com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por excluir o kit da solicitação de serviço
        /// </summary>
        /// <param name="Kit">Kit passado no corpo do POST</param>
        /// <returns> Retorna a mensagem de sucesso</returns>  
        /// <response code="200">Kit removido com sucesso</response>
        /// <response code="500">Retorno inesperado na exclusão</response>
        [HttpPost]
        [Route("ManutencaoAtendimento/Kit/Excluir")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirKit(ManutencaoAtendimentoKit Kit)
        {
            // ExcluirKit takes the full ManutencaoAtendimentoKit, while ExcluirKitOficina below
            // takes ManutencaoAtendimentoKitPadrao and calls a different module method.
            try
            {
                // Only when this returns without an exception is the fixed success message sent.
                atendimentoOficinaModulo.ExcluirKit(Kit, null);
                return Ok("Kit removido com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Método responsável por excluir o kit da solicitação de serviço
        /// </summary>
        /// <param name="Kit">Kit passado no corpo do POST</param>
        /// <returns> Retorna a mensagem de sucesso</returns>  
        /// <response code="200">Kit removido com sucesso</response>
        /// <response code="500">Retorno inesperado na exclusão</response>
        [HttpPost]
        [Route("ManutencaoAtendimento/Kit/ExcluirOficina")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirKitOficina(ManutencaoAtendimentoKitPadrao Kit)
        {
            // Declares 412 rather than 400; either status comes only from the exception mapping.
            try
            {
                // ExcluirKitAtendimentoOfi receives null as its second argument, the same as
                // ExcluirKit above.
                atendimentoOficinaModulo.ExcluirKitAtendimentoOfi(Kit, null);
                return Ok("Kit removido com sucesso!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
