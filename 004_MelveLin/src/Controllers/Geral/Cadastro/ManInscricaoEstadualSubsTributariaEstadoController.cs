/*
 * Maintains tax-substitution state registrations keyed by Empresa, Revenda and UF through
 * ManInscricaoEstadualSubsTributariaEstadoModulo. The GET maps the first table of the module's
 * DataSet into model objects. Insert, update and delete pass straight to the module. Writes answer
 * 200 with a fixed message or 400 with text from Conexao.GetInstance().RetornaMensagemUsuario. The
 * GET has no try/catch, so its failures propagate unhandled.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class ManInscricaoEstadualSubsTributariaEstadoController : ControllerBase
    {
        ManInscricaoEstadualSubsTributariaEstadoModulo manInscricao = new ManInscricaoEstadualSubsTributariaEstadoModulo();
        /// <summary>
        /// The GET reassigns this field before reading it, so the initial empty DataSet is never
        /// read.
        /// </summary>
        DataSet dataSet = new DataSet();

        [AcceptVerbs("GET")]
        [Route("InscEstSubstTribPorEstado/{Empresa}/{Revenda}")]
        public ManInscricaoEstadualSubsTributariaEstadoModels[] GetManutencaoEstadualTributaria(int Empresa, int Revenda)
        {
            dataSet = manInscricao.Get(Empresa, Revenda);
            // The array is sized to the row count of Tables[0], so an empty table yields an empty
            // array. A DataSet with no tables makes Tables[0] throw.
            var model = new ManInscricaoEstadualSubsTributariaEstadoModels[dataSet.Tables[0].Rows.Count];
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                model[i] = new ManInscricaoEstadualSubsTributariaEstadoModels();
                // EMPRESA and REVENDA are parsed from their text form. A null column gives an
                // empty string, and int.Parse then throws FormatException.
                model[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                model[i].revenda = int.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                // UF is upper-cased, so 'sp' becomes 'SP'; a null UF becomes an empty string.
                model[i].UF = dataSet.Tables[0].Rows[i]["UF"].ToString().ToUpper();
                // Only the registration column goes through GeralUtils.StringNull instead of
                // ToString.
                model[i].inscricaoEstadualST = GeralUtils.StringNull(dataSet.Tables[0].Rows[i]["INSCRICAO_ESTADUAL_ST"]);
            }
            return model;
        }

        [AcceptVerbs("POST")]
        [Route("InscEstSubstTribPorEstado")]
        public ActionResult PostManutencaoEstadualTributaria(ManInscricaoEstadualSubsTributariaEstadoModels opTribut)
        {
            try
            {
                manInscricao.Post(opTribut);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Inscrição Estadual Substituição Tributária"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("PUT")]
        [Route("InscEstSubstTribPorEstado/{UFOriginal}")]
        public ActionResult PutManutencaoEstadualTributaria(ManInscricaoEstadualSubsTributariaEstadoModels opTribut, string UFOriginal)
        {
            try
            {
                // UFOriginal from the route is passed alongside the body model, so the key in the
                // path can differ from the UF inside opTribut.
                manInscricao.Put(opTribut, UFOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Inscrição Estadual Substituição Tributária"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("InscEstSubstTribPorEstado/{Empresa}/{Revenda}/{UF}")]
        public ActionResult<ManInscricaoEstadualSubsTributariaEstadoModels> DeleteManutencaoEstadualTributaria(int Empresa, int Revenda, string UF)
        {
            // Only a true VerificaBanco result reaches the delete. A false result answers 404 with
            // the UF in the text, so UF 'MG' gives a message naming MG. The check runs outside the
            // try.
            if (manInscricao.VerificaBanco(Empresa, Revenda,UF))
            {
                try
                {
                    manInscricao.Delete(Empresa, Revenda, UF);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Inscrição Estadual Substituição Tributária"));
                }
                catch (Exception ex)
                {
                    return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex));
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + UF + " para excluí-lo.");
            }
        }
    }
}
