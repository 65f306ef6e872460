/*
 * Reads and updates numerators for an empresa and revenda under the "Cadastro" prefix. The GET
 * maps table 0 of the module's DataSet to models and catches no errors. The PUT depends on the
 * module's boolean result; when the result is false, it reads the module's resultadoMax to explain
 * why the update was rejected.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System.Text.Json;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoNumeradoresController : ControllerBase
    {
        private ManutencaoNumeradoresModulo mNumeradores = new ManutencaoNumeradoresModulo();
        public System.Data.DataSet dataSet { get; private set; }

        [Route("ManutencaoNumeradores/{Empresa}/{Revenda}")]
        [HttpGet]
        public ActionResult GetNumeradores(int Empresa, int Revenda)
        {
            dataSet = mNumeradores.Get(Empresa, Revenda);

            var numeradores = new ManutencaoNumeradoresModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                numeradores[i] = new ManutencaoNumeradoresModels();
                numeradores[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                numeradores[i].revenda = int.Parse(dataSet.Tables[0].Rows[i]["REVENDA"].ToString());
                numeradores[i].numerador = dataSet.Tables[0].Rows[i]["NUMERADOR"].ToString();
                numeradores[i].tabela = dataSet.Tables[0].Rows[i]["TABELA"].ToString();
                // PROXIMO_NUMERO must hold integer text. An empty value makes int.Parse throw, and
                // nothing in this action catches it.
                numeradores[i].proximoNumero = int.Parse(dataSet.Tables[0].Rows[i]["PROXIMO_NUMERO"].ToString());
            }
            return Ok(numeradores);
        }

        [Route("ManutencaoNumeradores")]
        [HttpPut]
        public ActionResult PutNumeradores(ManutencaoNumeradoresModels manutencaoNumeradores)
        {
            var erro = new List<string>();
            // The error list always starts with an empty entry, so a rejected update returns a
            // two-element list: "" followed by the message.
            erro.Add("");

            try
            {
                if (mNumeradores.Put(manutencaoNumeradores) == true)
                {
                    return Ok(String.Format("{0} alterado com sucesso!", "Numerador"));
                }
                else
                {
                    // resultadoMax is read only after Put has returned false on the same module
                    // instance, and it appears in the message as the minimum.
                    string resultado = string.Format("Número menor que o mínimo [{0}] aceitável para esta tabela", mNumeradores.resultadoMax);
                    erro.Add(resultado);

                    return StatusCode(Convert.ToInt32(System.Net.HttpStatusCode.BadRequest), erro);
                }
            }
            catch (Exception ex)
            {
                // Conexao turns an exception into a user message, which is returned with status
                // 400 rather than 500.
                var result = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(Convert.ToInt32(System.Net.HttpStatusCode.BadRequest), result);
            }

        }
    }
}
