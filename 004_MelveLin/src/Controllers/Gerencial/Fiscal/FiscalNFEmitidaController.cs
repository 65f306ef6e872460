/*
 * Serves the issued-invoices report and its lookups over HTTP POST. The main route passes the
 * query model to FiscalNFEmitidasModulo and returns its list, or a 400 with a message built by
 * Conexao when anything throws. ObterFiltros and GravaFiltros read and write a user's saved
 * filters through GerDefault, keyed by this controller's route path. The Selecionar routes build a
 * SelRegistro, run it and return it.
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
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc.Filters;

namespace MelveLin.Controllers.Gerencial.Fiscal
{
    [ApiController]
    [Route(rota)]
    public class FiscalNFEmitidaController : ControllerBase
    {
        private FiscalNFEmitidasModulo modulo = new FiscalNFEmitidasModulo();
        /// <summary>
        /// This string is both the base route and the key under which filters are stored, so
        /// renaming the route also leaves filters already saved under the old path unreachable.
        /// </summary>
        private const string rota = "ConsultaGerencial/Fiscal/NFEmitida";

        /// <summary>
        /// Retorna informações sobre notas fiscais emitidas de ENTRE DATAS pelo módulo Fiscal Emitidas
        /// </summary>
        /// <response code="200">
        /// Caso sucesso, registro salvo é retornado, e levantado evento de SUCESSO.
        /// </response>
        /// <response code="412">
        /// Precondition Failed - Essa falha pode ser causada por erros no objeto de entrada como falta de preenchimento
        /// de campo obrigatório, ou por conta de exceções de sistema. O registro não é salvo quando a resposta 412 é gerada.
        /// </response> 
        [HttpPost("")]
        public ActionResult<List<FiscalNFEmitidasModel>> ConsultaNotasEmitidas(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                return Ok(modulo.ConsultaNFEmitidas(consultaGerencialConsulta));
            }
            catch (Exception error)
            {
                // Every failure, whatever its type, becomes a 400 whose body is the text
                // RetornaMensagemUsuario builds from the exception.
                var ms = Conexao.GetInstance().RetornaMensagemUsuario(error, "");
                return StatusCode(400, ms);
            }
        }

        /// <summary>
        /// Essa rota tem o objetivo de trazer as informações necessárias para layout na funcionalidade Fiscal Emitidas
        /// </summary>
        [HttpPost("ObterFiltros")]
        public FiltrosFiscalNFEmitidas ObterFiltrosNotaEmtida(GerencialFiltroPadraoModel filtro)
        {
            return new MelveLin.Geral.GerDefault().ObterDefault<FiltrosFiscalNFEmitidas>(filtro.empresaRevenda, rota, filtro.codigoUsuario);
        }

        [HttpPost("GravaFiltros")]
        public bool GravaFiltrosNotaEmtida(GravaFiltroNFEmitidas filtro)
        {
            // Writes under the same rota key that ObterFiltros reads, for the user and
            // empresaRevenda in the posted model.
            return MelveLin.Geral.GerDefault.GravaDefault(filtro.empresaRevenda, rota, filtro.codigoUsuario, filtro.NFEmitidas);
        }

        /// <summary>
		/// Retorna o objeto de seleção para usuários
		/// </summary>	
		[HttpPost("SelecionarUsuario")]
        public SelRegistro SelecionarUsuarioRegistroEmitida(UsuariosModulo filtro)
        {
            SelRegistro SelRegistro = UsuariosModulo.SelRegistroBuscaUsuario(filtro);
            // execute() is run before returning, as in the other Selecionar routes.
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
		/// Retorna o objeto de seleção para departamentos
		/// </summary>	
		[HttpPost("SelecionarDepartamento")]
        public SelRegistro SelecionarDepartamentoEmitida(ManutencaoDepartamentosModulo filtro)
        {
            SelRegistro SelRegistro = ManutencaoDepartamentosModulo.SelRegistroBuscaDepartamento(filtro);
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
		/// Retorna o objeto de seleção para Tipos de transação
		/// </summary>	
		[HttpPost("SelecionarTipoTransacao")]
        public SelRegistro SelecionarTipoTransacaoEmitida(FatTipoTransacao filtro)
        {
            // Uses the same fixed arguments 6 and false as the late-invoice controller's
            // transaction-type lookup.
            SelRegistro SelRegistro = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, false);
            SelRegistro.execute();
            return SelRegistro;
        }




    }
}
