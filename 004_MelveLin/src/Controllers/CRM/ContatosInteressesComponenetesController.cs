/*
 * Serves CRM lookup data over HTTP: each action builds or reuses a business module from the
 * MelveLin libraries, calls one query method on it and returns the result with 200 OK. Most POST
 * actions take a filter object bound from the JSON body and return a SelRegistro selection result.
 * Most GET actions take no input, or a few integers from the route, and return plain lists or
 * single values. The actions share no state except the revenda module field, and no action calls
 * another. Every action has the same try/catch shape, so an exception never escapes to the
 * framework; ExceptionManager turns it into a status code and a body instead.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.CRM;
using MelveLin.Seguranca;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using System.Net;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Modulos.CRM.Cadastros;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Controllers.CRM
{
    /// <summary>
    /// Every route below is appended to this prefix, e.g. CRM/SelRegistroUsuario. ApiController
    /// makes complex parameters bind from the request body and simple ones from the route or query
    /// string. It also answers 400 when model binding fails, before the action body runs, so those
    /// failures never reach the catch blocks below.
    /// </summary>
    [Route("CRM")]
    [ApiController]
    public class ContatosInteressesComponenetesController : ControllerBase
    {
        /// <summary>
        /// This is the only instance field, and only SelRegistroGetRevenda uses it; every other
        /// action creates its module inside the call. ASP.NET Core creates a controller per request
        /// by default, so this module normally lives for a single request.
        /// </summary>
        private readonly GerRevendaModulo revendaModulo = new GerRevendaModulo();

        /// <summary>
        /// Seleciona informações de um usuario
        /// </summary>

        [HttpPost]
        [Route("SelRegistroUsuario")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroUsuario(GerUsuarioSelRegistroModel filtro)
        {
            // Construction of the module sits inside the try as well as the query, so a failure
            // while building the module is mapped the same way as a failure in the query itself.
            try
            {
                GerUsuario usuarioModulo = new GerUsuario();
                // The two trailing arguments are fixed literals, so a client can shape the query
                // only through filtro. Changing these literals changes the result for every caller
                // of this endpoint.
                return Ok(usuarioModulo.GerUsuarioSelRegistro(filtro, false, 6));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides both the status and the body, so the 500 in the
                // attributes is only the documented case; the code actually sent is whatever it
                // maps the exception to. The name is fully qualified because, inside the MelveLin
                // namespaces, the bare name ExceptionManager resolves first to the namespace
                // MelveLin.ExceptionManager.
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped status is cast to int for ControllerBase.StatusCode(int, object), and
                // returnObj.Value becomes the response body as is.
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Seleciona informações de um status do contato
        /// </summary>

        [HttpPost]
        [Route("SelRegistroCacStatusContato")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacStatusContato(SelRegistroCacStatusContato model)
        {
            try
            {
                ManutencaoStatusContatoModulo tipoContatoModulo = new ManutencaoStatusContatoModulo();

                // Only the body model comes from the client. The second argument is fixed at 0 and
                // cannot be changed per request.
                return Ok(tipoContatoModulo.SelRegistroCacStatusContato(model, 0));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroCacTipoContato.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SelRegistroCacTipoContato/{empresa}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacTipoContato(int empresa)
        {
            try
            {
                // empresa is taken from the last URL segment, e.g. GET
                // CRM/SelRegistroCacTipoContato/3 passes 3. A non-numeric segment fails binding,
                // and ApiController answers 400 without running this body.
                var objetoRetorno = new CacTipoContatoModulo().SelRegistroCacTipoContato(empresa);

                return Ok(objetoRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// POST CRM/SelRegistroCacOrigemTrafego reads its filter from the body and calls the
        /// ContatosInteresses variant on CacOrigemTrafegoModulo. The maintenance endpoint further
        /// down returns origem trafego through a different module and method, so the two can
        /// diverge.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCacOrigemTrafego")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacOrigemTrafego(SelRegistroOrigemTrafegoRequest filtro)
        {
            try
            {
                return Ok(new CacOrigemTrafegoModulo().SelRegistroOrigemTrafegoContatosInteresses(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelFormaContato.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroFormaContato")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelFormaContato(CacFormaContatoModulo filtro)
        {
            try
            {
                // The body is bound into a CacFormaContatoModulo instance, which is then passed to
                // a static method of that same class. Both boolean flags are fixed at false, so
                // callers cannot switch them.
                var objetoRetorno = CacFormaContatoModulo.SelRegistroFormaContato(filtro, false, false);

                return Ok(objetoRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna get subtipo trafego.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroSubtipoTrafegoOrigem")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroSubtipoTrafegoOrigem(SelRegistroSubTipoTrafego filtro)
        {
            try
            {
                // The filter from the body is passed on unchanged, and the module's result is
                // returned without post-processing.
                return Ok(new CacSubtipoTrafegoModulo().SelRegistroSubtipoTrafegoOrigem(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroCacTipoTrafego.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCacTipoTrafego")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacTipoTrafego(SelRegistroCacTipoTrafegoRequest filtro)
        {
            try
            {
                // The shape is the same as the other SelRegistro POSTs: a new
                // ManutencaoTipoTrafegoModulo per request, with the filter forwarded untouched.
                return Ok(new ManutencaoTipoTrafegoModulo().SelRegistroCacTipoTrafego(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroCacTipoAtendimento.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCacTipoAtendimento")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacTipoAtendimento(SelRegistroCacTipoAtendimentoRequest filtro)
        {
            try
            {
                // The tipo atendimento lookup comes from ManutencaoTipoAtendimentoModulo; the
                // request type is specific to this endpoint, so changing it affects no other
                // action here.
                return Ok(new ManutencaoTipoAtendimentoModulo().SelRegistroCacTipoAtendimento(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroCacCanalAcesso.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCacCanalAcesso")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacCanalAcesso(SelRegistroCacCanalAcessoRequest filtro)
        {
            try
            {
                // The canal acesso lookup creates a CacCanalAcessoModulo per call; whatever
                // selection object it returns is serialized directly.
                return Ok(new CacCanalAcessoModulo().SelRegistroCacCanalAcesso(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Seleciona informações de departamento
        /// </summary>        
        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                // This is a static call whose second argument is fixed at 2 and whose third is
                // null. Only pFiltro comes from the request.
                return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 2, null));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }
        /// <summary>
        /// Retorna Lista fixa de Subtipo de providencia
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaFixaSubtipoProvidencia")]
        [ProducesResponseType(typeof(List<ListaFixaSubtipoProvidenciaResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ListaFixaSubtipoProvidenciaResult>> RetornaListaFixaSubtipoProvidencia()
        {
            try
            {
                // No request data reaches the module, so the response depends only on what
                // RetornaListaFixaSubtipoProvidencia produces.
                var objetoRetorno = new CacProvidenciaModulo().RetornaListaFixaSubtipoProvidencia();
                return Ok(objetoRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }
        /// <summary>
        /// Retorna algo do banco de dados para montar o combo da Cor
        /// </summary>	
        [HttpPost]
        [Route("SelregistroCor")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelecionaCor(MelveLin.Veiculo.Modulo.VeiCorModulo pFiltro)
        {
            try
            {
                // pFiltro is a VeiCorModulo bound from the body. A second, freshly constructed
                // VeiCorModulo runs the query, using pFiltro as its filter, and the false flag is
                // fixed here.
                return Ok(new MelveLin.Veiculo.Modulo.VeiCorModulo().SelRegistroVeiCorDisponiveis(pFiltro, false));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroCacStatusSms.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCacStatusSms")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacStatusSms(SelRegistroCacStatusSmsRequest filtro)
        {
            try
            {
                // A new CacStatusSmsModulo is created per request and given the body filter
                // unchanged.
                return Ok(new CacStatusSmsModulo().SelRegistroCacStatusSms(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna SelRegistroTipoSms.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTipoSms")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoSms(SelRegistroCacStatusSmsRequest filtro)
        {
            try
            {
                // This shares the request type and module class with SelRegistroCacStatusSms but
                // calls SelRegistroTipoSms. A change to SelRegistroCacStatusSmsRequest therefore
                // affects both endpoints.
                return Ok(new CacStatusSmsModulo().SelRegistroTipoSms(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna algo do banco de dados para montar a Revenda
        /// </summary>	
        [HttpPost]
        [Route("SelregistroRevendaCrmGm")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroGetRevenda(GerRevendaModulo filtro, int usuario)
        {
            // filtro binds from the body. usuario is a simple type that is not in the route
            // template, so it is read from the query string, e.g. POST
            // CRM/SelregistroRevendaCrmGm?usuario=10. If it is missing, it stays at the default of
            // 0.
            try
            {
                // This uses the controller's field instead of a new module, and the third argument
                // is fixed at true.
                return Ok(revendaModulo.SelRegistroGetRevenda(filtro, usuario, true));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna ofitipofrotamodel.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ComboBoxTipoFrota")]
        [ProducesResponseType(typeof(List<OfiTipoFrotaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiTipoFrotaModel>> GetOfiTipoFrota()
        {
            try
            {
                // The fleet-type list from OfiTipoFrotaModulo is returned as a
                // List<OfiTipoFrotaModel> without filtering or reordering.
                var objetoRetorno = new OfiTipoFrotaModulo().GetOfiTipoFrota();

                return Ok(objetoRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Monta o grupo RadioButtonSistematica.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RadioButtonSistematica")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaRadioButtonSistematica()
        {
            try
            {
                // Every combo and radio endpoint that calls RetornaComboBoxesContatosInteresse
                // differs only in the EnumComboBoxesContatosInteresse member it passes. A new list
                // therefore needs a new enum member and an endpoint of this same shape.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.RadioButtonSistematica);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// The route string is the public contract for POST CRM/SelRegistroOrgiemTrafegoManutencao,
        /// and clients must match it exactly. Renaming it breaks existing callers even if the
        /// method name stays the same.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOrgiemTrafegoManutencao")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroOrgiemTrafegoManutencao(SelRegistroCacOrigemTrafegoModel filtro)
        {
            try
            {
                // This origem trafego query lives on CacSubtipoTrafegoModulo, unlike
                // SelRegistroCacOrigemTrafego above, which uses CacOrigemTrafegoModulo.
                return Ok(new CacSubtipoTrafegoModulo().SelRegistroCacOrigemTrafego(filtro));
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna sub tipos de oontato cadastrados no sistema para uma empresa, via de parêmetro.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxSubTipoContato/{empresa}/{tipoContato}")]
        [ProducesResponseType(typeof(List<CacSubTipoContatoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<CacSubTipoContatoModel>> RetornaSubTipoContato(int empresa, int tipoContato)
        {
            try
            {
                // Both values come from URL segments in order, e.g. GET
                // CRM/RetornaComboBoxSubTipoContato/1/5 gives empresa 1 and tipoContato 5. Both
                // segments are required for the route to match.
                var objetoRetorno = new CacSubTipoContatoModulo().GetSubTiposContato(empresa, tipoContato);

                return Ok(objetoRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Origem.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxOrigem")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxOrigem()
        {
            try
            {
                // The Origem member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.Origem);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Motivo do Contato.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxMotivodoContato")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxMotivodoContato()
        {
            try
            {
                // The MotivoContato member selects the list for the contact reason combo.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.MotivoContato);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Monta o grupo RadioButtonSituacaoComplementar.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaRadioButtonSituacaoComplementar")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaRadioButtonSituacaoComplementar()
        {
            try
            {
                // The items have the combo model type but feed a radio group; the module is asked
                // for SituacaoComplementar.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.SituacaoComplementar);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Iniciativa.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxIniciativa")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxIniciativa()
        {
            try
            {
                // The Iniciativa member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.Iniciativa);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Situação.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxSituacao")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxSituacao()
        {
            try
            {
                // The Situacao member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.Situacao);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Sexo.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxSexo")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxSexo()
        {
            try
            {
                // The Sexo member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.Sexo);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista Insterresses Pojos para montar o ComboBox Maior Utilizacao.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxMaiorUtilizacao")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxMaiorUtilizacao()
        {
            try
            {
                // The MaiorUtilizacao member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.MaiorUtilizacao);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista da Principal Usuario
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxPrincipalUsuario")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxPrincipalUsuario()
        {
            try
            {
                // The PrincipalUsuario member selects the list.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.PrincipalUsuario);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Retorna lista do Tipo Sms
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaComboBoxTipoSms")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaComboBoxTipoSms()
        {
            try
            {
                // This TipoSMS list comes from the combo helper. Unlike SelRegistroTipoSms above,
                // it takes no filter and does not use CacStatusSmsModulo.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.TipoSMS);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Monta o grupo RadioButtonsTemperatura.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaRadioButtonsTemperatura")]
        [ProducesResponseType(typeof(List<ComboBoxContatosInteressesModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboBoxContatosInteressesModel>> RetornaRadioButtonsTemperatura()
        {
            try
            {
                // RadioButtonTemperatura selects the list; like the other radio endpoints, it
                // returns the same combo model type.
                var listaRetorno = new ContatosInteressesModulo().RetornaComboBoxesContatosInteresse(EnumComboBoxesContatosInteresse.RadioButtonTemperatura);

                return Ok(listaRetorno);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }
        /// <summary>
        /// The route template sits inside HttpPost, so the URL is CRM/SelRegistroCampanha, while
        /// the method is named SelRegistroCacCampanhaComIntervalo.
        /// </summary>
        [HttpPost("SelRegistroCampanha")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCacCampanhaComIntervalo(SelRegistroCacCampanhaModel pFiltro)
        {
            try
            {
                // The static builder runs with its flag fixed at false and returns a SelRegistro
                // that this action then executes.
                Utils.CNPComponentes.SelRegistro retornoSelect = CacCampanhaModulo.SelRegistroCacCampanhaComIntervalo(pFiltro, false);
                // This is the only action here that calls execute() itself before responding. The
                // call runs inside the try, so an exception from it is mapped by ExceptionManager
                // like any other.
                retornoSelect.execute();
                return Ok(retornoSelect);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }
        /// <summary>
        /// Retorna seleção de registro da tabela REN_TABELA
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SelregistroHorarioAtendimento")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroRenTabela()
        {
            // The URL is CRM/SelregistroHorarioAtendimento, while the method is named
            // SelRegistroRenTabela; clients address it by the route. It takes no parameters and
            // calls a static module method.
            try
            {
                return Ok(MelveLin.Fabrica.Renault.Modulo.RenTabelaInternaModulo.SelRegistroRenTabela());
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// This body never produces the documented 412 itself; it returns only Ok or the status
        /// chosen by RetornaMensagemDeErro. A 412 can therefore only arrive through that mapping of
        /// the exception thrown by the module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SaidaCampoNroOsContatosInteresse")]
        [ProducesResponseType(typeof(int?), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<int?> SaidaCampoNroOsContatosInteresse(SaidaCampoNroOsModel parametros)
        {
            try
            {
                // The result is int? and is handed to Ok as is, null included.
                var result = new ContatosInteressesModulo().SaidaCampoNroOsContatosInteresse(parametros);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// cliente comes from the URL. All checks happen in
        /// ContatosInteressesModulo.ValidaCamposIdadeCliente, and the CamposIdadeModel it returns
        /// is sent back untouched.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ValidaCamposIdadeCliente/{cliente}")]
        [ProducesResponseType(typeof(CamposIdadeModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<CamposIdadeModel> ValidaCamposIdadeCliente(int cliente)
        {
            try
            {
                var result = new ContatosInteressesModulo().ValidaCamposIdadeCliente(cliente);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

        /// <summary>
        /// Three route segments bind by name, e.g. GET CRM/RetornaDepartamentoPadrao/1/2/30 gives
        /// empresa 1, revenda 2 and usuario 30.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaDepartamentoPadrao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> RetornaDepartamentoPadrao(int empresa, int revenda, int usuario)
        {
            try
            {
                // This delegates to FatVendedorModulo with the fourth argument fixed at null. The
                // int it returns becomes the response body.
                return Ok(new FatVendedorModulo().ObterDepartamento(empresa, revenda, usuario, null));
            }
            catch (Exception ex)
            {
                // The same error mapping as every other action applies, so a failure inside
                // ObterDepartamento reaches the client as ExceptionManager's status and body,
                // never as an int.
                var returnObj = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((int)returnObj.StatusCode, returnObj.Value);
            }
        }

    }

}
