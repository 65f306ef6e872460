/*
 * Serves the CRM screen for exchange periods over HTTP. Four POST endpoints each build a generic
 * selector (SelRegistro) for brands, family groups, models or families, execute it and return it.
 * The other endpoints list periods, load field data, and insert, update or delete periods, all
 * through the one ManutencaoPeriodoTrocaModulo held in a field. Insert, update and delete catch
 * any exception and answer 400 with user messages built by Conexao; the selector and list
 * endpoints have no try/catch, so their errors leave the action unhandled.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.Data;
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Modulos.CRM.Cadastros;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastro")]
    [ApiController]
    public class ManutencaoPeriodoTrocaController : ControllerBase
    {
        /// <summary>
        /// Created along with the controller instance; every period action below goes through this
        /// one module object.
        /// </summary>
        ManutencaoPeriodoTrocaModulo pTroca = new ManutencaoPeriodoTrocaModulo();

        [AcceptVerbs("POST")]
        [Route("SelecionaListaMarcas")]
        public SelRegistro SelecionarMarca(SelRegistroMarcasModulo marca)
        {
            // Both flags are always passed as false, so callers cannot change them through this
            // endpoint.
            SelRegistro selRegistro = SelRegistroMarcasModulo.SelRegistroListaMarcas(marca, false, false);
            // The selector is executed before it is returned, so the response carries an already
            // executed SelRegistro rather than one the caller must run.
            selRegistro.execute();
            return selRegistro;
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaListaGrupoFamilia")]
        public SelRegistro SelecionarListaFamiliaGrupo(SelRegistroGrupoFamiliasModulo gFamilia)
        {
            SelRegistro selRegistro = SelRegistroGrupoFamiliasModulo.SelRegistroListaGrupoFamilias(gFamilia);
            selRegistro.execute();
            return selRegistro;
        }
        [AcceptVerbs("POST")]
        [Route("SelecionaListaModelo")]
        public SelRegistro SelecionarListaModelos(SelRegistroModelosModulo mModulo)
        {
            SelRegistro selRegistro = SelRegistroModelosModulo.SelRegistroListaModelos(mModulo);
            selRegistro.execute();
            return selRegistro;
        }
        [AcceptVerbs("POST")]
        [Route("SelecionaListaFamilia")]
        public SelRegistro SelecionarFamilia(SelRegistroFamiliasModulo mPeriodo)
        {
            // Unlike the other selectors, a new SelRegistroFamiliasModulo is built from only
            // empresa, marca and familiaGrupo, so any other values posted in the body are not
            // passed to SelRegistroListaFamilia.
            SelRegistro selRegistro = SelRegistroFamiliasModulo.SelRegistroListaFamilia(new SelRegistroFamiliasModulo(mPeriodo.empresa, mPeriodo.marca, mPeriodo.familiaGrupo));
            selRegistro.execute();
            return selRegistro;
        }

        [AcceptVerbs("GET")]
        [Route("ManutencaoPeriodoTroca/{Empresa}/{Revenda}")]
        public List<ManutencaoPeriodoTrocaModels> GetLista(int Empresa, int Revenda)
        {
            return pTroca.GetLista(Empresa, Revenda);
        }

        [AcceptVerbs("GET")]
        [Route("CarregaCampos/{Empresa}/{Revenda}")]
        public string[,] GetCampos(int Empresa, int Revenda)
        {
            // The two-dimensional string array from GetPeriodoConsiderado is returned as is, with
            // no error handling.
            return pTroca.GetPeriodoConsiderado(Empresa, Revenda);
        }

        [AcceptVerbs("POST")]
        [Route("ManutencaoPeriodoTroca")]
        public ActionResult Post(ManutencaoPeriodoTrocaModels periodoTroca)
        {
            try
            {
                // familia and familiaGrupo go through GeralUtils.NumberToString and
                // verificaKMVeiculo through CharToString, so the module receives them as strings;
                // no periodoTroca code is passed on insert.
                pTroca.Post(periodoTroca.empresa, periodoTroca.revenda, periodoTroca.desPeriodo, periodoTroca.marca,
                    periodoTroca.modelo, GeralUtils.NumberToString(periodoTroca.familia), GeralUtils.NumberToString(periodoTroca.familiaGrupo), periodoTroca.tipoPeriodo, periodoTroca.periodo, GeralUtils.CharToString(periodoTroca.verificaKMVeiculo));
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção Período Troca"));
            }
            catch (Exception e)
            {
                // RetornaMensagemUsuario turns the exception into a list of user messages, called
                // with an empty second argument; that list becomes the 400 body instead of the
                // exception leaving the action.
                List<string> mensagemPersonalizadaTratamentoErro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagemPersonalizadaTratamentoErro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("ManutencaoPeriodoTroca")]
        public ActionResult Put(ManutencaoPeriodoTrocaModels periodoTroca)
        {
            try
            {
                // Same conversions as Post, plus periodoTroca, which identifies the record to
                // change.
                pTroca.Put(periodoTroca.empresa, periodoTroca.revenda, periodoTroca.periodoTroca, periodoTroca.desPeriodo, periodoTroca.marca,
                periodoTroca.modelo, GeralUtils.NumberToString(periodoTroca.familia), GeralUtils.NumberToString(periodoTroca.familiaGrupo), periodoTroca.tipoPeriodo, periodoTroca.periodo, GeralUtils.CharToString(periodoTroca.verificaKMVeiculo));
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção Período Troca"));
            }
            catch (Exception e)
            {
                List<string> mensagemPersonalizadaTratamentoErro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagemPersonalizadaTratamentoErro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ManutencaoPeriodoTroca/{Empresa}/{Revenda}/{PeriodoTroca}")]
        public ActionResult Delete(int Empresa, int Revenda, int PeriodoTroca)
        {
            try
            {
                pTroca.Delete(Empresa, Revenda, PeriodoTroca);
                // The fixed success text is returned whenever Delete finishes without throwing.
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção Período Troca"));
            }
            catch (Exception e)
            {
                List<string> mensagemPersonalizadaTratamentoErro = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagemPersonalizadaTratamentoErro);
            }
        }
    }
}
