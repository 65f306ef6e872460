/*
 * Serves a management report of issued invoice counts under ConsultaGerencial/Fiscal/QtdNFEmitida.
 * It also has endpoints that load and save a user's default filters and that feed selection lists
 * for users, departments and transaction types. Saved filters are keyed by empresaRevenda, the
 * route constant and the user code, so ObterFiltros reads back what GravaFiltros stored for the
 * same three values.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Fiscal;
using MelveLin.Gerencial.Modulos.Fiscal;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Modulos.Faturamento;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Fiscal
{
    [Route("ConsultaGerencial/Fiscal/QtdNFEmitida")]
    [ApiController]
    public class FiscalQtdNFEmitidaController : ControllerBase
    {
        /// <summary>
        /// Used as the storage key for filter defaults in both ObterFiltros and GravaFiltros;
        /// changing it leaves previously saved defaults under the old key.
        /// </summary>
        private const string rota = "ConsultaGerencial/Fiscal/QtdNFEmitida";


        FiscalQtdNFEmitidasModulo modulo = new FiscalQtdNFEmitidasModulo();

        [HttpPost]
        [Route("")]
        public ActionResult<FiscalQtdNFEmitidasModel> ConsultaQtdNotasEmitidas(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                 return Ok(modulo.ConsultaQtdNFEmitidas(consultaGerencialConsulta));
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }
        }

        #region --  Filtros de parametrizacao dos relatórios

        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public FiltrosFiscalQtdNFEmitidas ObterFiltrosQtdEmitida(GerencialFiltroPadraoModel filtro)
        {
            GerDefault modulo = new GerDefault();
            // The type argument tells ObterDefault which filter model to return for this key.
            FiltrosFiscalQtdNFEmitidas retorno = modulo.ObterDefault<FiltrosFiscalQtdNFEmitidas>(filtro.empresaRevenda, rota,
                filtro.codigoUsuario);
            return retorno;
        }

        [HttpPost]
        [Route("GravaFiltros")]
        public bool GravaFiltrosQtdEmitida(GravaFiltroQtdNFEmitidas filtro)
        {
            // Only the QtdNFEmitidas part of the request is saved; the bool from GravaDefault is
            // returned as is.
            var ret = GerDefault.GravaDefault(filtro.empresaRevenda, rota, filtro.codigoUsuario, filtro.QtdNFEmitidas);
            return ret;
        }



        [HttpPost]
        [Route("SelecionarUsuario")]
        public SelRegistro SelecionarUsuarioQtdEmitida(UsuariosModulo filtro)
        {
            // Each Selecionar action builds a SelRegistro from the bound filter and calls
            // execute() before returning, so the client receives a selection that has already run.
            SelRegistro ret = UsuariosModulo.SelRegistroBuscaUsuario(filtro);
            ret.execute();
            return ret;
        }


        [HttpPost]
        [Route("SelecionarDepartamento")]
        public SelRegistro SelecionarDepartamentoQtdEmitida(ManutencaoDepartamentosModulo filtro)
        {
            SelRegistro ret = ManutencaoDepartamentosModulo.SelRegistroBuscaDepartamento(filtro);
            ret.execute();
            return ret;
        }


        [HttpPost]
        [Route("SelecionarTipoTransacao")]
        public SelRegistro SelecionarTipoTransacaoQtdEmitida(FatTipoTransacao filtro)
        {
            // The literal 6 and false are passed through to SelRegistroFatTipoTransacao unchanged.
            SelRegistro ret = FatTipoTransacao.SelRegistroFatTipoTransacao(filtro, 6, false);
            ret.execute();
            return ret;
        }


        #endregion

    }
}
