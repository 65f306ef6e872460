/*
 * Exposes HTTP POST endpoints for the late-issued invoice report. The main route passes the query
 * model to a FiscalNFEmAtrasoModulo and turns any exception into a status code through
 * ExceptionManager. The filter routes load and save a user's filter set under the module's route
 * key. The Selecionar routes build a SelRegistro lookup for users, departments or transaction
 * types, run it with execute() and return it. Between calls, only the module instance held by the
 * controller is kept.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Gerencial.Modulos.Fiscal;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Modulos.Faturamento;
using MelveLin.Modulos.Geral.Cadastro;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.Data;
using MelveLin.Utils;
using Swashbuckle.AspNetCore.Filters;
using Microsoft.Win32.SafeHandles;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc.Filters;

namespace MelveLin.Controllers.Gerencial.Fiscal
{
    [ApiController]
    [Route(rota)]
    public class FiscalNFEmAtrasoController : ControllerBase
    {
        /// <summary>
        /// The module is created with the controller instance. ASP.NET Core creates a controller
        /// for each request by default, so one module serves a single request.
        /// </summary>
        private FiscalNFEmAtrasoModulo modulo = new FiscalNFEmAtrasoModulo();
        private const string rota = "ConsultaGerencial/Fiscal/NFEmAtraso";

        /// <summary>
        /// Retorna informações sobre notas fiscais emitidas em atraso de ENTRE DATAS pelo módulo Fiscal Emitidas em Atraso.
        /// </summary>
        /// <response code="200">
        /// Caso sucesso, registro salvo é retornado, e levantado evento de SUCESSO.
        /// </response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros no objeto de entrada como falta de preenchimento
        /// de campo obrigatório, ou por conta de exceções de sistema. O registro não é salvo quando a resposta 412 é gerada.
        /// </response> 
        [HttpPost("")]
        [ProducesResponseType(200, Type = typeof(List<FiscalNFAtrasoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FiscalNFAtrasoModel>> ConsultaNotasEmAtraso(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                return Ok(modulo.ConsultaFiscalNFAtraso(consultaGerencialConsulta));
            }
            catch (Exception error)
            {
                // The exception manager maps the error to an ObjectResult. Its own status code and
                // body are passed through, and a result with no status code falls back to 500.
                var ObjectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(error);
                return StatusCode(ObjectResult.StatusCode ?? 500, ObjectResult.Value);
            }
        }

        /// <summary>
        /// Essa rota tem o objetivo de trazer as informações necessárias para layout na funcionalidade Fiscal Emitidas em Atraso
        /// </summary>
        [HttpPost("ObterFiltros")]
        public FiltrosFiscalNFEmAtrasoGrupo ObterFiltrosEmAtraso(GerencialFiltroPadraoModel filtro)
        {
            // Saved filters are read with the key from FiscalNFEmAtrasoModulo.GetRota(), not the
            // rota constant. GravaFiltros below writes under the same key, so both must change
            // together or saved filters stop being found.
            return new MelveLin.Geral.GerDefault().ObterDefault<FiltrosFiscalNFEmAtrasoGrupo>(filtro.empresaRevenda, FiscalNFEmAtrasoModulo.GetRota(), filtro.codigoUsuario);
        }

        [HttpPost("GravaFiltros")]
        public bool GravaFiltrosEmAtraso(GravaFiltroFiscalAtraso filtro)
        {
            // Writes the posted NFAtraso object for the given empresaRevenda and user under the
            // key that ObterFiltros reads.
            return GerDefault.GravaDefault(filtro.empresaRevenda, FiscalNFEmAtrasoModulo.GetRota(), filtro.codigoUsuario, filtro.NFAtraso);
        }

        /// <summary>
		/// Retorna o objeto de seleção para usuários
		/// </summary>	
		[HttpPost("SelecionarUsuario")]
        public SelRegistro SelecionarUsuarioRegistroAtraso(UsuariosModulo filtro)
        {
            SelRegistro SelRegistro = UsuariosModulo.SelRegistroBuscaUsuario(filtro);
            // execute() runs the lookup before the object is returned, so the caller receives the
            // SelRegistro after it has run rather than an unrun definition.
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
		/// Retorna o objeto de seleção para departamentos
		/// </summary>	
		[HttpPost("SelecionarDepartamento")]
        public SelRegistro SelecionarDepartamentoManutencaoAtraso(ManutencaoDepartamentosModulo filtro)
        {
            SelRegistro SelRegistro = ManutencaoDepartamentosModulo.SelRegistroBuscaDepartamento(filtro);
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
		/// Retorna o objeto de seleção para Tipos de transação
		/// </summary>	
		[HttpPost("SelecionarTipoTransacao")]
        public SelRegistro SelecionarTipoTransacaoEmAtraso(FatTipoTransacao filtro)
        {
            // The transaction-type lookup is built with the fixed arguments 6 and false, while the
            // other two lookups take only the posted filter.
            SelRegistro SelRegistro = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, false);
            SelRegistro.execute();
            return SelRegistro;
        }




    }
}
