/*
 * Maps HTTP endpoints for follow-up records of vehicles identified by chassis onto module objects
 * that do all the querying and persisting. Almost every action is a thin pass-through: it binds
 * the request body or route values, calls one module method and wraps the result in 200 OK. Every
 * action catches any exception and asks ExceptionManager.RetornaMensagemDeErro for a status code
 * and payload, falling back to 500 when no code is given. The state-selection action is the one
 * exception: it always answers 400 with a message from Conexao. Modules held in fields are shared
 * by all actions of one controller instance, while several actions build a fresh module per call,
 * and the only decision logic is the chassis-based insert-or-update in
 * IncluirFichaSeguimentoSimplificada.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Requests.Oficina.FichaSeguimento;
using MelveLin.DTO.Results.Oficina;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.Model;
using MelveLin.Utils;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/FichaSeguimento")]
    [ApiController]
    public partial class FichaSeguimentoController : ControllerBase
    {
        /// <summary>
        /// These modules are built when the controller is constructed and are reused by every
        /// action that instance runs. ASP.NET Core's default activator creates a new controller for
        /// each request, so these instances live only for that request.
        /// </summary>
        readonly OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
        /// <summary>
        /// Serves the four user/vehicle link actions: list, batch insert, delete and update.
        /// </summary>
        readonly OfiFichaProprietarioUsuarioModulo ofiFichaProprietarioUsuarioModulo = new OfiFichaProprietarioUsuarioModulo();
        readonly OfiFichaOpcionalModulo ofiFichaOpcionalModulo = new OfiFichaOpcionalModulo();
        readonly OfiFichaProprietarioModulo ofiFichaProprietarioModulo = new OfiFichaProprietarioModulo();
        /// <summary>
        /// This is a different type from ofiFichaSeguimentoModulo. It serves the complete-record
        /// read, the vehicle list, the chassis check and the permission check, while the
        /// Ofi-prefixed module handles search, single reads, tab reads and the simplified and
        /// complete writes.
        /// </summary>
        readonly FichaSeguimentoModulo fichaSeguimentoModulo = new FichaSeguimentoModulo();
        readonly OfiFichaSeguroModulo ofiFichaSeguroModulo = new OfiFichaSeguroModulo();
        readonly OfiFichaMultaModulo ofiFichaMultaModulo = new OfiFichaMultaModulo();
        readonly OfiFichaObservacaoModulo ofiFichaObservacaoModulo = new OfiFichaObservacaoModulo();
        /// <summary>
        /// Used only by SelRegistroTipoSeguroCobertura to feed the insurance coverage type
        /// selection.
        /// </summary>
        readonly OfiTipoSeguroUsuarioModulo ofiTipoSeguroUsuarioModulo = new OfiTipoSeguroUsuarioModulo();
        readonly OfiNecessidadeEspecialModulo ofiNecessidadeEspecialModulo = new OfiNecessidadeEspecialModulo();
        /// <summary>
        /// Despite the field name, this holds an OfiVwOsModulo and is used only by the three
        /// VWOrdemServico actions.
        /// </summary>
        readonly OfiVwOsModulo ofiVsOsModulo = new OfiVwOsModulo();
        readonly OfiFichaNecessidadeModulo ofiFichaNecessidadeModulo = new OfiFichaNecessidadeModulo();

        /// <summary>
        /// Every route in this controller starts with '/', so ASP.NET Core treats it as absolute
        /// and does not combine it with the class-level [Route]. Changing the class attribute alone
        /// therefore moves no endpoint; each full path is written out here.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/ProcurarFichaSeguimentos")]
        [ProducesResponseType(200, Type = typeof(IList<ProcurarFichaSeguimentoResult>))]
        [ProducesResponseType(412, Type = typeof(BeltaroParametrosRequestInvalidos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IList<ProcurarFichaSeguimentoResult>> ObterFichasSeguimentos(ProcurarFichaSeguimentosRequest request)
        {
            try
            {
                // The overload of ProcurarFichaSeguimentos is chosen by the argument's
                // compile-time type. This call and the one in Procurar can therefore bind to
                // different module methods even though they share a name.
                return Ok(ofiFichaSeguimentoModulo.ProcurarFichaSeguimentos(request));
            }
            catch (Exception ex)
            {
                // Inside this namespace the bare name ExceptionManager resolves to the
                // MelveLin.ExceptionManager namespace, so the class has to be reached through it.
                // The helper turns the exception into an object carrying a nullable StatusCode and
                // a Value payload.
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Example: a mapped result with StatusCode 412 gives a 412 response with its Value
                // as the body, while a null StatusCode gives 500 with the same Value.
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Runs the same search as ObterFichasSeguimentos, but with the base request type and a
        /// tab-result model list as the documented 200 type. ProducesResponseType only documents
        /// the response and does not check what the module actually returns.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/Procurar")]
        [ProducesResponseType(200, Type = typeof(List<FichaSeguimentoAbaResultadoModel>))]
        [ProducesResponseType(412, Type = typeof(BeltaroParametrosRequestInvalidos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichaSeguimentoAbaResultadoModel>> Procurar(ProcurarFichaSeguimentosBaseRequest request)
        {
            try
            {
                return Ok(ofiFichaSeguimentoModulo.ProcurarFichaSeguimentos(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The paging envelope takes the generic paging filter plus the same search request type
        /// used by ObterFichasSeguimentos, so one body carries both the page settings and the
        /// search criteria.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/ProcurarFichaSeguimentoPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ProcurarFichaSeguimentoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<ProcurarFichaSeguimentoResult>> ObterFichasSeguimentosPaginada(
            SQLPaginacaoRequest<SQLPaginacaoFiltroModel, ProcurarFichaSeguimentosRequest> request)
        {
            try
            {
                // No 412 is documented for this action, but the shared catch can still answer with
                // whatever status the exception manager assigns.
                return Ok(ofiFichaSeguimentoModulo.ProcurarFichaSeguimentosPaginada(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterFichaSeguimento")]
        [ProducesResponseType(200, Type = typeof(OfiFichaSeguimento))]
        [ProducesResponseType(404, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiFichaSeguimento> ObterFichaSeguimento(ObterFichaSeguimentoRequest request)
        {
            try
            {
                // The trailing null and false are fixed here. IncluirFichaSeguimentoSimplificada
                // calls this method with the same pair, so both lookups behave alike.
                var ofiFichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(request, null, false);
                // A null result is the module's not-found signal. It becomes a 404 with a plain
                // text body, kept apart from the exception path, which uses the mapped status or
                // 500.
                if (ofiFichaSeguimento == null)
                {
                    return NotFound("Ficha Seguimento não encontrada");
                }

                return Ok(ofiFichaSeguimento);
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterFichaSeguimentoCompleta")]
        [ProducesResponseType(200, Type = typeof(OfiFichaSeguimentoCompleta))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<OfiFichaSeguimentoCompleta> ObterFichaSeguimentoCompleta(ObterFichaSeguimentoCompletaRequest request)
        {
            try
            {
                // This module returns a wrapper object, so "not found" is judged by its
                // FichaSeguimento property rather than by the wrapper itself.
                var ofiFichaSeguimentoCompleta = fichaSeguimentoModulo.ObterFichaSeguimentoCompleta(request);
                // This branch answers 404 even though the attributes list only 200 and 500, so
                // clients of this route must handle 404 as well.
                if (ofiFichaSeguimentoCompleta.FichaSeguimento == null)
                {
                    return NotFound("Ficha de Seguimento Não Encontrada");
                }
                return Ok(ofiFichaSeguimentoCompleta);
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterListaOfiFichaSeguimentoUsuarioVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<OfiFichaSeguimentoUsuarioVeiculo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiFichaSeguimentoUsuarioVeiculo>> ObterListaOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoBase request)
        {
            try
            {
                // The request's base type serves as the filter, and the module's list is returned
                // as received, including when it is empty.
                return Ok(ofiFichaProprietarioUsuarioModulo.ObterListaOfiFichaSeguimentoUsuarioVeiculo(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The whole batch reaches the module in a single call. The empty 200 is sent only if that
        /// call completes without throwing.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/IncluirOfiFichaSeguimentoUsuarioVeiculoEmLote")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluirOfiFichaSeguimentoUsuarioVeiculoEmLote(OfiFichaSeguimentoUsuarioVeiculoIncluirEmLote registro)
        {
            try
            {
                ofiFichaProprietarioUsuarioModulo.IncluirOfiFichaSeguimentoUsuarioVeiculoEmLote(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Deletion is exposed as POST with a body, as with the other Excluir actions here, so the
        /// key fields travel in JSON rather than in the URL.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/ExcluirOfiFichaSeguimentoUsuarioVeiculo")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoExcluir registro)
        {
            try
            {
                ofiFichaProprietarioUsuarioModulo.ExcluirOfiFichaSeguimentoUsuarioVeiculo(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The update takes the same Incluir type used for insertion, so the caller resends the
        /// full link record and not just the changed fields.
        /// </summary>
        [HttpPut("/Oficina/FichaSeguimento/AlterarOfiFichaSeguimentoUsuarioVeiculo")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarOfiFichaSeguimentoUsuarioVeiculo(OfiFichaSeguimentoUsuarioVeiculoIncluir registro)
        {
            try
            {
                ofiFichaProprietarioUsuarioModulo.AlterarOfiFichaSeguimentoUsuarioVeiculo(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/SelRegistroTipoSeguroCobertura")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoSeguroCobertura(SelRegistroTipoSeguroCobertura pFiltro)
        {
            try
            {
                // Returns the SelRegistro the module builds from the filter, ready for a selection
                // component.
                return Ok(ofiTipoSeguroUsuarioModulo.SelRegistroTipoSeguroCobertura(pFiltro));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/InserirOpcional")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirOpcional(OfiFichaOpcionalModel registro)
        {
            try
            {
                // The body model is passed whole to the module's create method. Only an exception
                // stops the 200.
                ofiFichaOpcionalModulo.CriaRegistroOfiFichaOpcional(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirOpcional")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirOpcional(OfiFichaOpcionalExcluirModel registro)
        {
            try
            {
                // Only these four key fields of the body reach the module, in the order Empresa,
                // Chassi, Modelo, Opcional. Any other property on the exclusion model is ignored
                // here.
                ofiFichaOpcionalModulo.ExcluiRegistroOfiFichaOpcional(registro.Empresa, registro.Chassi, registro.Modelo, registro.Opcional);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Despite the route name, the batch body is an AlteraSituacaoFichaRequest, and it is
        /// handed to AlteraSituacaoFicha on the optionals module.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/AlterarOpcionalEmLote")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarOpcionalEmLote(AlteraSituacaoFichaRequest registro)
        {
            try
            {
                ofiFichaOpcionalModulo.AlteraSituacaoFicha(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Insert and update of the owner share OfiFichaSeguimentoProprietario. Insert is a POST
        /// and the update below is a PUT.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/InserirProprietario")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirProprietario(OfiFichaSeguimentoProprietario registro)
        {
            try
            {
                ofiFichaProprietarioModulo.IncluirProprietario(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPut("/Oficina/FichaSeguimento/AlterarDadosProprietario")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarDadosProprietario(OfiFichaSeguimentoProprietario registro)
        {
            try
            {
                ofiFichaProprietarioModulo.AlterarDadosProprietario(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirProprietario")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirProprietario(OfiFichaSeguimentoProprietarioExcluir model)
        {
            try
            {
                // The owner row is addressed by the Chassi and Cliente pair taken from the body,
                // through the module's Deleta method.
                ofiFichaProprietarioModulo.Deleta(model.Chassi, model.Cliente);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/SelRegistroDependentesProprietario")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDependentesProprietario(SelRegistroDependentesProprietario pFiltro)
        {
            try
            {
                // Returns the selection of the owner's dependents built from the filter.
                return Ok(ofiFichaProprietarioModulo.SelRegistroDependentesProprietario(pFiltro));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The insurance history insert and its update share OfiFichaHistoricoSeguroIncluirModel,
        /// while delete takes a separate exclusion model.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/InserirHistoricoSeguros")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirHistoricoSeguros(OfiFichaHistoricoSeguroIncluirModel registro)
        {
            try
            {
                ofiFichaSeguroModulo.InserirHistoricoSeguros(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPut("/Oficina/FichaSeguimento/AlterarHistoricoSeguros")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarHistoricoSeguros(OfiFichaHistoricoSeguroIncluirModel registro)
        {
            try
            {
                // The same model as the insert is sent via PUT, so the module receives the
                // complete history entry to overwrite.
                ofiFichaSeguroModulo.AlterarHistoricoSeguros(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirHistoricoSeguros")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirHistoricoSeguros(OfiFichaHistoricoSeguroExcluirModel registro)
        {
            try
            {
                // Removal is driven by the exclusion model alone, and it also goes through POST.
                ofiFichaSeguroModulo.ExcluirHistoricoSeguros(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterListaVeiculo")]
        [ProducesResponseType(200, Type = typeof(List<ObterVeiculoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterVeiculoResult>> ObterListaVeiculo(ObterVeiculoRequest request)
        {
            try
            {
                // Reads the vehicle list through FichaSeguimentoModulo, not the Ofi-prefixed
                // module used by the tab reads below.
                return Ok(fichaSeguimentoModulo.ObterListaVeiculo(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Fines follow the same pattern as insurance history: insert and update share
        /// OfiFichaMultaIncluirModel, and delete uses its own model.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/InserirMulta")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirMulta(OfiFichaMultaIncluirModel registro)
        {
            try
            {
                ofiFichaMultaModulo.InserirMulta(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPut("/Oficina/FichaSeguimento/AlterarMulta")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarMulta(OfiFichaMultaIncluirModel registro)
        {
            try
            {
                // A PUT with the full fine record; the module decides which stored row it
                // replaces.
                ofiFichaMultaModulo.AlterarMulta(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirMulta")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirMulta(OfiFichaMultaExcluirModel registro)
        {
            try
            {
                // A POST-based delete with the exclusion model as the only input.
                ofiFichaMultaModulo.ExcluirMulta(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Observations are inserted and updated with the OfiFichaObservacao entity itself, while
        /// delete takes the smaller OfiFichaObservacaoExcluir.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/InserirObservacao")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirObservacao(OfiFichaObservacao registro)
        {
            try
            {
                ofiFichaObservacaoModulo.InserirObservacao(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPut("/Oficina/FichaSeguimento/AlterarObservacao")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarObservacao(OfiFichaObservacao registro)
        {
            try
            {
                // The update receives the same entity type as the insert, sent via PUT.
                ofiFichaObservacaoModulo.AlterarObservacao(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirObservacao")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirObservacao(OfiFichaObservacaoExcluir registro)
        {
            try
            {
                // A POST-based delete; a missing row or any other failure surfaces only as the
                // mapped error status.
                ofiFichaObservacaoModulo.ExcluirObservacao(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// empresa and revenda come from the path segments. With [ApiController], a segment that
        /// does not bind as int yields an automatic 400 before the action body runs.
        /// </summary>
        [HttpGet("/Oficina/FichaSeguimento/ObterPadroesFichaSeguimentoSimplificada/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(PadroesFichaSimplificadaResult))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PadroesFichaSimplificadaResult> ObterPadroesFichaSimplificada(int empresa, int revenda)
        {
            try
            {
                // Builds a fresh FichaSeguimentoModulo for this call instead of using the
                // fichaSeguimentoModulo field of the same type.
                return Ok(new FichaSeguimentoModulo().ObterPadroesFichaSimplificada(empresa, revenda));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/IncluirFichaSeguimentoSimplificada")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluirFichaSeguimentoSimplificada(OfiFichaSeguimento fichaSeguimento)
        {
            try
            {
                // The existence check uses only the chassis. Two submissions with the same Chassi
                // therefore update one record, whatever their other fields hold.
                OfiFichaSeguimento ofiFichaSeguimento = ofiFichaSeguimentoModulo.ObterFichaSeguimento(new ObterFichaSeguimentoRequest { Chassi = fichaSeguimento.Chassi }, null, false);
                if (ofiFichaSeguimento == null)
                {
                    // CarregarDataPrimeiraVendaCadastroSimples runs on the incoming object before
                    // it is persisted. Anything it sets on that object reaches NovaFichaSeguimento
                    // only because of this order.
                    ofiFichaSeguimentoModulo.CarregarDataPrimeiraVendaCadastroSimples(fichaSeguimento);
                    ofiFichaSeguimentoModulo.NovaFichaSeguimento(fichaSeguimento);
                    // Both branches put a text message in the 200 body, although the attribute
                    // declares no response type.
                    return Ok("Ficha de seguimento incluída com sucesso!");
                }
                else
                {
                    // A first-sale date already stored wins over whatever the client sent.
                    // Example: stored date present, so the client's DtaPrimeiraVenda is
                    // overwritten with it; stored date null, so the date is loaded exactly as for
                    // a new record.
                    if (ofiFichaSeguimento.DtaPrimeiraVenda != null)
                    {
                        fichaSeguimento.DtaPrimeiraVenda = ofiFichaSeguimento.DtaPrimeiraVenda;
                    }
                    else
                    {
                        ofiFichaSeguimentoModulo.CarregarDataPrimeiraVendaCadastroSimples(fichaSeguimento);
                    }
                    // The update goes through the simplified updater, and the full update is the
                    // separate AtualizarFichaSeguimentoCompleta endpoint. The first-sale date
                    // settled above is already on the object at this point.
                    ofiFichaSeguimentoModulo.AtualizaFichaSeguimentoSimplificada(fichaSeguimento);
                    return Ok("Ficha de seguimento atualizada com sucesso!");
                }
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/AtualizarFichaSeguimentoCompleta")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarFichaSeguimentoCompleta(OfiFichaSeguimento fichaSeguimento)
        {
            try
            {
                // Unlike the simplified include, this action does no existence lookup and no
                // first-sale-date handling. The record goes to the module as received.
                ofiFichaSeguimentoModulo.AtualizaFichaSeguimentoCompleta(fichaSeguimento);
                return Ok("Ficha de seguimento atualizada com sucesso!");
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// This action and the next four take ObterFichaSeguimentoRequest as the key and each
        /// return one block of data from ofiFichaSeguimentoModulo. None of them returns 400 itself,
        /// so a 400 can only come from model binding or from the exception manager's mapping.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/ObterDadosVeiculo")]
        [ProducesResponseType(200, Type = typeof(FichaSeguimentoVeiculoResult))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FichaSeguimentoVeiculoResult> ObterDadosVeiculo(ObterFichaSeguimentoRequest request)
        {
            try
            {
                return Ok(ofiFichaSeguimentoModulo.ObterDadosVeiculo(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterServicosRealizados")]
        [ProducesResponseType(200, Type = typeof(List<FichaSeguimentoServicosRealizadosResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichaSeguimentoServicosRealizadosResult>> ObterServicosRealizados(ObterFichaSeguimentoRequest request)
        {
            try
            {
                // Returns the list of services performed for the record identified by the request.
                return Ok(ofiFichaSeguimentoModulo.ObterServicosRealizados(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterReparosPendentes")]
        [ProducesResponseType(200, Type = typeof(List<FichaSeguimentoReparosPendentesResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichaSeguimentoReparosPendentesResult>> ObterReparosPendentes(ObterFichaSeguimentoRequest request)
        {
            try
            {
                // Returns the list of pending repairs for the same key.
                return Ok(ofiFichaSeguimentoModulo.ObterReparosPendentes(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterMovimentos")]
        [ProducesResponseType(200, Type = typeof(List<FichaSeguimentoMovimentosResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichaSeguimentoMovimentosResult>> ObterMovimentos(ObterFichaSeguimentoRequest request)
        {
            try
            {
                // Returns the movement list for the same key.
                return Ok(ofiFichaSeguimentoModulo.ObterMovimentos(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ObterOrdensDeServico")]
        [ProducesResponseType(200, Type = typeof(List<FichaSeguimentoOrdemServicoResult>))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FichaSeguimentoOrdemServicoResult>> ObterOrdensDeServico(ObterFichaSeguimentoRequest request)
        {
            try
            {
                // Returns the service orders, which are the data edited by SalvaManutencaoOs
                // below.
                return Ok(ofiFichaSeguimentoModulo.ObterOrdensDeServico(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Salva manutenção para a aba Serviços Detalhados. 
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/Manutencao/OrdemDeServico")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaManutencaoOs(FichaSeguimentoOrdemServicoRequest request)
        {
            // The 400 and 412 in the attributes are never produced by this action directly. They
            // can arise only from model binding or from the exception manager's mapping.
            try
            {
                // The module's string result becomes the 200 body unchanged.
                return Ok(ofiFichaSeguimentoModulo.SalvaManutencaoOs(request));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The bound body is typed as VeiModeloModulo and is handed as the filter to a new instance
        /// of that module. The literal arguments after it are fixed for this endpoint.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/SelRegistroModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModeloConsulta(Veiculo.Modulo.VeiModeloModulo pFiltro)
        {
            try
            {
                // Same call and same fixed arguments as SelRegistroModeloManutencao. The two
                // endpoints differ only in route and in how the type name is written.
                return Ok(new Veiculo.Modulo.VeiModeloModulo().SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModeloManutencao(VeiModeloModulo pFiltro)
        {
            try
            {
                // Written with the short type name through the MelveLin.Veiculo.Modulo import,
                // with the same fixed arguments as the previous action.
                return Ok(new VeiModeloModulo().SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/SelRegistroVeiCor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCor(VeiCorModulo pFiltro)
        {
            try
            {
                // The trailing flags are fixed at false, false, true; their effect is defined
                // inside VeiCorModulo.
                return Ok(new VeiCorModulo().SelRegistroVeiCor(pFiltro, false, false, true));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/SelRegistroCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(VeiCombustivelModulo pFiltro)
        {
            try
            {
                // The arguments 1 and false are fixed; their meaning is defined by
                // VeiCombustivelModulo.
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(pFiltro, 1, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/ListaEdicaoModelo")]
        [ProducesResponseType(200, Type = typeof(List<SelecaoEdicao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelecaoEdicao>> ListaEdicaoModelo(SelecaoEdicaoRequest pFiltro)
        {
            try
            {
                // Only Empresa, Modelo and AnoModelo from the filter are used to list the
                // editions.
                return Ok(new VeiModeloEdicaoModulo().ObterEdicaoLista(pFiltro.Empresa, pFiltro.Modelo, pFiltro.AnoModelo));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// Seleciona parceria ou pacote no componente
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroPacote")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult<SelRegistro> SelRegistroPacote(FiltroSelRegVeiPacote pFiltro)
        {
            // The 500 here is documented as a string, unlike the other actions, yet the error
            // still goes through the same exception manager mapping.
            try
            {
                // A static call: VeiPacoteModulo needs no instance, unlike the other selection
                // actions. The false and 0 are fixed arguments.
                return Ok(VeiPacoteModulo.SelRegistroVeiPacote(pFiltro, false, 0));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroTipoFrota")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoFrota(BuscaSelRegistro pFiltro)
        {
            try
            {
                // A fresh OfiTipoFrotaModulo is built per call, and the generic BuscaSelRegistro
                // filter is passed through as received.
                return Ok(new OfiTipoFrotaModulo().SelRegistroTipoFrota(pFiltro));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(SelRegistroCategoriaVeiculoModel pFiltro)
        {
            try
            {
                // The category selection is called with false and 0 as fixed trailing arguments.
                return Ok(new VeiCategoriaVeiculoModulo().SelRegistroCategoriaVeiculo(pFiltro, false, 0));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// All three ids are bound from the path, and the initialization model is built by a fresh
        /// FichaSeguimentoModulo for that company, branch and user.
        /// </summary>
        [HttpGet("/Oficina/FichaSeguimento/InicializaFichaSeguimento/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(InicializaFichaSeguimentoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaFichaSeguimentoModel> InicializaFichaSeguimento(int empresa, int revenda, int usuario)
        {
            try
            {
                return Ok(new FichaSeguimentoModulo().InicializaFichaSeguimento(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroDetalhamentoEngenharia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDetalhamentoEngenharia(SelRegistroDetalhamentoEngenhariaModel pFiltro)
        {
            try
            {
                // The engineering detail selection is called with a fixed false flag.
                return Ok(new OfiDetalhamentoEngenhariaModulo().SelRegistroDetalhamentoEngenharia(pFiltro, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroCodigoSemiClaro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoSemiClaro(SelRegistroCodigoSemiClaroModel pFiltro)
        {
            try
            {
                // VeiModeloSemiClaroModelo is instantiated and called the same way as the module
                // classes, with a fixed false flag.
                return Ok(new VeiModeloSemiClaroModelo().SelRegistroCodigoSemiClaro(pFiltro, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroRenMolicar")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRenMolicar(BuscaSelRegistro pFiltro)
        {
            try
            {
                // The generic BuscaSelRegistro filter is passed with a fixed false flag.
                return Ok(new RenMolicarModulo().SelRegistroRenMolicar(pFiltro, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/Manutencao/SelRegistroTipoUsoVeiculo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoUsoVeiculo(SelRegistroTipoUsoVeiculoModel pFiltro)
        {
            try
            {
                // The vehicle use type selection is called with a fixed false flag.
                return Ok(new OfiTipoUsoVeiculoModulo().SelRegistroTipoUsoVeiculo(pFiltro, false));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// The action is declared to return ComboGerEstado, and only the filter's Selecionados list
        /// reaches the state module.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/Duplicacao/SelRegistrosGerEstado")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ComboGerEstado> SelRegistrosGerEstado(BuscaSelRegistro pFiltro)
        {
            try
            {
                return Ok(new GerEstadoModulo().SelRegistroGerEstado(pFiltro.Selecionados, false));
            }
            catch (Exception ex)
            {
                // This error path differs from every other action. The message comes from
                // Conexao.GetInstance().RetornaMensagemUsuario with an empty second argument, and
                // the status is always 400, never a mapped code or 500.
                var msgerro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msgerro);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/SelRegistroNecessidadesEspeciais")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNecessidadesEspeciais(SelRegistroNecessidadesEspeciais pFiltro)
        {
            try
            {
                // Served by the field module, while the batch change of the record's needs goes
                // through ofiFichaNecessidadeModulo further down.
                return Ok(ofiNecessidadeEspecialModulo.SelRegistroNecessidadesEspeciais(pFiltro));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// All three VW order service actions, including delete, take the full OfiVwOsBaseModel.
        /// They differ only in HTTP verb and in the module method called.
        /// </summary>
        [HttpPost("/Oficina/FichaSeguimento/InserirVWOrdemServico")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirVWOrdemServico(OfiVwOsBaseModel registro)
        {
            try
            {
                ofiVsOsModulo.InserirVWOrdemServico(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPut("/Oficina/FichaSeguimento/AlterarVWOrdemServico")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarVWOrdemServico(OfiVwOsBaseModel registro)
        {
            try
            {
                // Update via PUT with the same base model as the insert.
                ofiVsOsModulo.AlterarVWOrdemServico(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/ExcluirVWOrdemServico")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirVWOrdemServico(OfiVwOsBaseModel registro)
        {
            try
            {
                // Delete also receives the complete base model rather than a key-only type.
                ofiVsOsModulo.ExcluirVWOrdemServico(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        [HttpPost("/Oficina/FichaSeguimento/AlterarNecessidadeEspecialEmLote")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarNecessidadeEspecialEmLote(OfiFichaNecessidadeAlterar registro)
        {
            try
            {
                // The whole batch of special-needs changes is applied in one module call.
                ofiFichaNecessidadeModulo.AlterarNecessidadeEspecialEmLote(registro);
                return Ok();
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// chassi has no route segment, so [ApiController] binds it from the query string
        /// (…/VerificaChassiCadastrado?chassi=…). A request without it reaches the module with
        /// null.
        /// </summary>
        [HttpGet("/Oficina/FichaSeguimento/VerificaChassiCadastrado")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult VerificaChassiCadastrado(string chassi)
        {
            try
            {
                // The second argument is fixed at null, and the module's result is returned as the
                // 200 body whatever its type.
                return Ok(fichaSeguimentoModulo.VerificaChassiCadastrado(chassi, null));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }

        /// <summary>
        /// usuario comes from the path. The action returns whatever permission value the module
        /// computes for the unfinished-vehicle field.
        /// </summary>
        [HttpGet("/Oficina/FichaSeguimento/VerificaPermissaoVeiInacabado/{usuario}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult VerificaPermissaoVeiInacabado(int usuario)
        {
            try
            {
                return Ok(fichaSeguimentoModulo.ObterPermissaoCampoVeiInacabado(usuario));
            }
            catch (Exception ex)
            {
                var msgerro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msgerro.StatusCode ?? 500, msgerro.Value);
            }
        }
    }
}
