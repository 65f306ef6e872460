/*
 * Serves cost centers and their departments over HTTP, passing each request to one
 * CtbCentroCustoModulo instance. Read actions return the module data directly and let exceptions
 * propagate. Write actions catch any exception and answer with status 400 and the messages that
 * Conexao builds from it. Create and alter share a check on centroSuperior that rejects the record
 * before the module is called.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Contabilidade.Modulo;
using MelveLin.Utils;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Cadastro/CentroCusto")]
    [ApiController]
    public class CtbCentroCustoController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, once per request under ASP.NET Core; every action delegates
        /// to it.
        /// </summary>
        private CtbCentroCustoModulo cCustoModulo = new CtbCentroCustoModulo();

        [AcceptVerbs("GET")]
        [Route("ObterListaCentroCusto/{Empresa}/{Revenda}")]
        public List<CtbCentroCustoModel> GetLista(int Empresa, int Revenda)
        {
            return this.cCustoModulo.GetLista(Empresa, Revenda);
        }

        [AcceptVerbs("GET")]
        [Route("ObterDepartamento/{Empresa}/{Revenda}/{CentroCusto}")]
        public List<DepartamentoPorCusto> Get(int Empresa, int Revenda, int CentroCusto)
        {
            return this.cCustoModulo.Get(Empresa, Revenda, CentroCusto);
        }

        [AcceptVerbs("GET")]
        [Route("ObterListaDepartamentos/{Empresa}/{Revenda}")]
        public ListaDepartamentos[] GetDepartamentos(int Empresa, int Revenda)
        {
            return this.cCustoModulo.GetDepartamentos(Empresa, Revenda);
        }

        [AcceptVerbs("POST")]
        [Route("GravaCentroCusto")]
        public ActionResult Post(CtbCentroCustoModel ctbCentroCusto)
        {
            try
            {
                // centroSuperior is nullable, and a lifted <= against null gives false, so the
                // explicit null test is what lets records with no superior through. For example,
                // superior 10 and centro 25 is saved, while superior 30 and centro 25 gets the
                // warning with status 400.
                if (ctbCentroCusto.centroSuperior <= ctbCentroCusto.centroCusto || ctbCentroCusto.centroSuperior == null)
                {
                    this.cCustoModulo.Post(ctbCentroCusto);

                    return Ok(string.Format("{0} inserido(a) com sucesso!", "Centro de Custo"));
                }
                else
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(string.Format("[Erro 2016] Número do Centro Superior deve ser menor que o número do Centro de Custo.")));
                }
            }
            catch (Exception ex)
            {
                // Any exception from the module becomes a 400 whose body is the list of user
                // messages, and the exception is not rethrown.
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravaDepartamento")]
        public ActionResult PostDepartamentos(Departamentos depto)
        {
            try
            {
                // The departments body is sent to the module as one unit, and the success message
                // is the same however many entries it holds.
                this.cCustoModulo.PostDepartamentos(depto);

                return Ok(string.Format("Departamentos salvos com sucesso!"));
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraCentroCusto/{CentroCustoOriginal}")]
        public ActionResult Put(CtbCentroCustoModel ctbCentroCusto, int CentroCustoOriginal)
        {
            try
            {
                // The same check as on creation, applied to the edited values before anything
                // reaches the module.
                if (ctbCentroCusto.centroSuperior <= ctbCentroCusto.centroCusto || ctbCentroCusto.centroSuperior == null)
                {
                    // CentroCustoOriginal comes from the route and the edited model from the body,
                    // so the module receives both the previous number and the new data.
                    this.cCustoModulo.Put(ctbCentroCusto, CentroCustoOriginal);

                    return Ok(string.Format("{0} alterado com sucesso!", "Centro de Custo"));
                }
                else
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemWarning(string.Format("[Erro 2016] Número do Centro Superior deve ser menor que o número do Centro de Custo.")));
                }
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msg);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarCentroCusto/{Empresa}/{Revenda}/{CentroCusto}")]
        public ActionResult Delete(int Empresa, int Revenda, int CentroCusto)
        {
            try
            {
                // Nothing is checked here before the delete; a refusal shows up only as an
                // exception from the module, which the catch below turns into a 400.
                this.cCustoModulo.Delete(Empresa, Revenda, CentroCusto);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Centro de Custo"));
            }
            catch (Exception ex)
            {
                List<string> msg = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, msg);
            }
        }
    }
}
