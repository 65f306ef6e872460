/*
 * Exposes this controller's POST, GET and PUT endpoints for VendaPerdida registration, removal of
 * a selected item, ExcluirAtendimento permission checks and the reads and writes behind the Aba…
 * routes. No action holds business logic of its own. Each forwards its route values or JSON body
 * to one module call and wraps the result in a 200 response; SelRegistroVendedores also calls
 * execute on its result. The calls go to static CompartilhadoPecasCRMModulo methods, to the static
 * AtendimentoBalcaoModulo.GetVendedorSelecionado, or to the controller's atendimentoBalcao and
 * contato members. Every action ends in the same catch block, which lets ExceptionManager choose
 * the status code and body of a failure.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        /// <summary>
        /// Removes one selected item. The removal data comes in the JSON body, while numeroDeOrdem
        /// and indiceItem come from the route. All three are passed unchanged to the static
        /// ExcluiItemSelecionadoDoAtendimentoBalcao, and its string result becomes the 200 body.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ExcluiItemSelecionado/{numeroDeOrdem}/{indiceItem}")]
        public ActionResult<string> ExcluiItemSelecionado(ParametrosRegistroVendaPerdidaModel dadosRemocao, int numeroDeOrdem, int indiceItem)
        {
            try
            {
                return Ok(CompartilhadoPecasCRMModulo.ExcluiItemSelecionadoDoAtendimentoBalcao(dadosRemocao, numeroDeOrdem, indiceItem));
            }
            catch (Exception e)
            {
                // Any exception from the delegated call is turned into an ObjectResult by
                // ExceptionManager.RetornaMensagemDeErro. The status and body of the response are
                // copied from that result, so the code, such as 412 or 500, is chosen by the
                // helper rather than fixed here.
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // GetValueOrDefault(500) covers a helper result whose StatusCode is null. For
                // example, a result carrying 412 answers 412, while one with no code answers 500.
                // Every action below ends with these same two steps.
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Registers a VendaPerdida from the posted ParametrosRegistroVendaPerdidaModel.
        /// contadorItem is nullable and not in the route template, so it is bound from another
        /// source such as the query string. When the request leaves it out, it reaches
        /// RegistraVendaPerdidaAtendimentoBalcao as null.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("VendaPerdida")]
        public ActionResult<string> RegistraVendaPerdida(ParametrosRegistroVendaPerdidaModel dadosVendaPerdida, int? contadorItem)
        {
            try
            {
                return Ok(CompartilhadoPecasCRMModulo.RegistraVendaPerdidaAtendimentoBalcao(dadosVendaPerdida, contadorItem));
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Calls a module method with the same name as the previous action. The
        /// ParametrosRegistroAtendimentoPerdidoModel argument selects a different overload by
        /// parameter type, one that takes no item counter.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("VendaPerdidaAtendimento")]
        public ActionResult<string> RegistraVendaPerdidaAtendimento(ParametrosRegistroAtendimentoPerdidoModel dadosVendaPerdida)
        {
            try
            {
                return Ok(CompartilhadoPecasCRMModulo.RegistraVendaPerdidaAtendimentoBalcao(dadosVendaPerdida));
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Reads the cancel-button state through atendimentoBalcao.VerificaStatusBotaoCancelar.
        /// Contato is bound as a long here, while the other routes in this file bind it as int.
        /// Values above int.MaxValue can therefore bind only on this endpoint.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(StatusBotaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("VerificaStatusBotaoCancelar/{Empresa}/{Revenda}/{Usuario}/{Contato}")]
        public ActionResult<StatusBotaoModel> VerificaStatusBotao(int Empresa, int Revenda, int Usuario, long Contato)
        {
            try
            {
                return Ok(atendimentoBalcao.VerificaStatusBotaoCancelar(Empresa, Revenda, Usuario, Contato));
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Marked Obsolete in favour of the ExcluirAtendimento/VerificaPermissoes route below. Both
        /// take the same body and optional dataProcessamento. This one returns the plain string
        /// from TestaCondicoesParaCancelar, while the other returns a
        /// PermissaoExcluirAtendimentoModel. A caller moving to the newer route must read a
        /// structured object instead of text.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Obsolete("Substituir pelo end-point ExcluirAtendimento/VerificaPermissoes")]
        [Route("ExcluirAtendimento/VerificaPermissao")]
        public ActionResult<string> VerificaSePodeExcluirAtendimento(DadosIdentificacaoAtendimentoModel dadosDoAtendimento, DateTime? dataProcessamento)
        {
            try
            {
                string retorno = atendimentoBalcao.TestaCondicoesParaCancelar(dadosDoAtendimento, dataProcessamento);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Checks whether the identified atendimento may be deleted. dataProcessamento is forwarded
        /// unchanged to TestaCondicoesParaCancelarAtendimento, including when it is null because
        /// the request omitted it.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(PermissaoExcluirAtendimentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ExcluirAtendimento/VerificaPermissoes")]
        public ActionResult<PermissaoExcluirAtendimentoModel> TestaCondicoesParaCancelarAtendimento(DadosIdentificacaoAtendimentoModel dadosDoAtendimento, DateTime? dataProcessamento)
        {
            try
            {
                return Ok(atendimentoBalcao.TestaCondicoesParaCancelarAtendimento(dadosDoAtendimento, dataProcessamento));
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Reads the observation text for the contact through the contato member, keyed by the
        /// three route values.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaObservacao/Obter/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<string> Get(int Empresa, int Revenda, int Contato)
        {
            try
            {
                string obs = contato.GetObservacao(Empresa, Revenda, Contato);
                // The string is wrapped in an anonymous object, so the JSON body is an object with
                // a single obs property, for example {"obs":"texto"}, rather than a bare string. A
                // client reading this endpoint must unwrap that property.
                return Ok(new { obs });
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Saves the posted ObservacaoModel through contato.PutObservacao.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("AbaObservacao/Alterar")]
        public ActionResult<string> Put(ObservacaoModel obs)
        {
            try
            {
                contato.PutObservacao(obs);
                // The interpolation only joins two literals, so the success message is the same
                // fixed text whatever was saved. If PutObservacao throws, control jumps to the
                // catch and this line never runs.
                return Ok($"{"Observação"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Returns the aggregated sellers for a contact and user. The body is the whole List
        /// produced by GetVendedorAgregado, serialized as a JSON array.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(VendedorAgregadoRequest))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaVendedorAgregado/Obter/{Empresa}/{Revenda}/{Contato}/{CodigoUsuario}")]
        public ActionResult<VendedorAgregadoRequest> GetVendedorAgregado(int Empresa, int Revenda, int Contato, int CodigoUsuario)
        {
            try
            {
                List<VendedorAgregadoRequest> model = atendimentoBalcao.GetVendedorAgregado(Empresa, Revenda, Contato, CodigoUsuario);
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Builds the seller selection list. Only Empresa, Revenda and Contato are copied from the
        /// posted module into a fresh AtendimentoBalcaoModulo, so any other values in the request
        /// body have no effect on the result.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<MotivoVendaPerdidaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("AbaVendedorAgregado/SelRegistro")]
        public ActionResult<SelRegistro> SelRegistroVendedores(AtendimentoBalcaoModulo modulo)
        {
            try
            {
                AtendimentoBalcaoModulo atendimento = new AtendimentoBalcaoModulo(modulo.Empresa, modulo.Revenda, modulo.Contato);
                SelRegistro model = atendimentoBalcao.ObterVendedores(atendimento);
                // execute() runs on the SelRegistro before Ok wraps it, so the serialized response
                // carries whatever state that call sets up.
                model.execute();
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Persists the seller selection posted as a SelRegistroModel through
        /// GravaSelecionadosVendedor. The answer is a fixed confirmation text, while an exception
        /// from the save goes to the shared error path instead.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("AbaVendedorAgregado")]
        public ActionResult<string> PutVendedorAgregado(SelRegistroModel vendedor)
        {
            try
            {
                atendimentoBalcao.GravaSelecionadosVendedor(vendedor);
                return Ok($"{"Vendedor"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Lists warehouse parts for the contact by passing the three route keys straight to
        /// GetListaPecasArmazem and returning its list as the body.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PecArmazemModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaPecasArmazem/ObterLista/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<List<PecArmazemModel>> GetListaPecasArmazem(int Empresa, int Revenda, int Contato)
        {
            try
            {
                List<PecArmazemModel> model = atendimentoBalcao.GetListaPecasArmazem(Empresa, Revenda, Contato);
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Loads the credit tab fields. CodigoCliente and CodigoUsuario come from the route
        /// alongside the contact keys, and all five are passed to GetAbaCredito in route order.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(AbaCreditoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaCredito/ObterCampos/{Empresa}/{Revenda}/{Contato}/{CodigoCliente}/{CodigoUsuario}")]
        public ActionResult<AbaCreditoModel> GetAbaCredito(int Empresa, int Revenda, int Contato, int CodigoCliente, int CodigoUsuario)
        {
            try
            {
                AbaCreditoModel model = atendimentoBalcao.GetAbaCredito(Empresa, Revenda, Contato, CodigoCliente, CodigoUsuario);
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Unlike the other tab reads, this one is keyed only by client and user, not by Empresa,
        /// Revenda or Contato. The body is the list returned by GetAlteracoesCredito.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(AlteracaoCreditoResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaCredito/ObterAlteracoesCredito/{CodigoCliente}/{CodigoUsuario}")]
        public ActionResult<AlteracaoCreditoResponse> GetAlteracoesCredito(int CodigoCliente, int CodigoUsuario)
        {
            try
            {
                List<AlteracaoCreditoResponse> model = atendimentoBalcao.GetAlteracoesCredito(CodigoCliente, CodigoUsuario);
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Looks up an existing invoice for the posted FatMovimentoCapaRequest.
        /// GetNotaFiscalExistente always receives true as its second argument here, and callers
        /// cannot change it through this endpoint.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(NotaFiscalComplementarModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("AbaNFComplementar/VerificarNF")]
        public ActionResult<NotaFiscalComplementarModel> VerificaNF(FatMovimentoCapaRequest model)
        {
            try
            {
                var retorno = atendimentoBalcao.GetNotaFiscalExistente(model, true);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Reads who is in the atendimento for the contact. LiberaAtendimento is a route segment,
        /// so the URL must carry a boolean such as true or false in that position, and its value
        /// goes straight to GetEmAtendimento.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(AbaAtendimentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaEmAtendimento/{Empresa}/{Revenda}/{Contato}/{Usuario}/{LiberaAtendimento}")]
        public ActionResult<AbaAtendimentoModel> GetUsuarioAtendimento(int Empresa, int Revenda, int Contato, int Usuario, bool LiberaAtendimento)
        {
            try
            {
                AbaAtendimentoModel model = atendimentoBalcao.GetEmAtendimento(Empresa, Revenda, Contato, Usuario, LiberaAtendimento);
                return Ok(model);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Assigns the atendimento through AtribuiUsuarioEmAtendimento, using
        /// model.UsuarioSolicitante as the user, and returns that call's string.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("AbaEmAtendimento/LiberaAtendimento")]
        public ActionResult<string> LiberaAtendimento(AbaAtendimentoModel model, bool botoesHabilitados = true)
        {
            try
            {
                // botoesHabilitados is mapped to an integer flag. Omitting it or sending true
                // passes 1, and sending false passes -1; the last argument is always true. A null
                // model throws on model.Empresa inside the try, so it ends in the shared error
                // response.
                return Ok(atendimentoBalcao.AtribuiUsuarioEmAtendimento(model.Empresa, model.Revenda, model.UsuarioSolicitante, model.Contato, botoesHabilitados ? 1 : -1, true));
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }

        /// <summary>
        /// Unlike most reads in this file, this one calls the static
        /// AtendimentoBalcaoModulo.GetVendedorSelecionado rather than the atendimentoBalcao member.
        /// It therefore does not go through that member's instance.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(VendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        [Route("AbaGeral/Vendedor/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<VendedorModel> GetVendedorSelecionado(int Empresa, int Revenda, int Contato)
        {
            try
            {
                VendedorModel vendedor = AtendimentoBalcaoModulo.GetVendedorSelecionado(Empresa, Revenda, Contato);
                return Ok(vendedor);
            }
            catch (Exception e)
            {
                ObjectResult listaErroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(listaErroRetorno.StatusCode.GetValueOrDefault(500), listaErroRetorno.Value);
            }
        }
    }
}
