/*
 * Maintains optional-content entries, each a numeric code with a description, at
 * Cadastro/ManutencaoConteudoOpcionais. GET turns the first table of the DataSet from
 * VeiConteudoOpcionaisVeiculoModulo into an array of models. POST, PUT and DELETE pass plain
 * values to the same module and answer with a fixed confirmation. The three write actions turn
 * exceptions into a 400 carrying Conexao's user messages, while GET has no catch of its own.
 */
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using System.Data;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Cadastro")]
    [ApiController]
    public class VeiConteudoOpcionaisVeiculoController : ControllerBase
    {
        #region Variáveis
        /// <summary>
        /// Only Get uses this field, and it overwrites the field with the module's result on each
        /// call.
        /// </summary>
        DataSet dataSet = new DataSet();
        VeiConteudoOpcionaisVeiculoModulo ConteudoOpcionais = new VeiConteudoOpcionaisVeiculoModulo();
        #endregion

        #region Get
        /// <summary>
        /// Cadastro de Conteudo Opcionais Veiculos.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ManutencaoConteudoOpcionais")]
        public VeiConteudoOpcionaisVeiculoModels[] Get()
        {
            dataSet = ConteudoOpcionais.GetConteudoOpcionais();
            // The array is sized to the table's row count, so a table with no rows gives an empty
            // array.
            VeiConteudoOpcionaisVeiculoModels[] conteudoOp = new VeiConteudoOpcionaisVeiculoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                conteudoOp[i] = new VeiConteudoOpcionaisVeiculoModels();
                // The column value is read as text and parsed: 12 in CONTEUDO becomes 12, and text
                // that is not a whole number makes int.Parse throw.
                conteudoOp[i].conteudo = int.Parse(dataSet.Tables[0].Rows[i]["CONTEUDO"].ToString());
                conteudoOp[i].desConteudo = dataSet.Tables[0].Rows[i]["DES_CONTEUDO"].ToString();
            }
            return conteudoOp;
        }
        #endregion

        #region Inserir
        /// <summary>
        /// Cadastro de Conteudo Opcionais Veiculos.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ManutencaoConteudoOpcionais")]
        public ActionResult<VeiConteudoOpcionaisVeiculoModels> Post(VeiConteudoOpcionaisVeiculoModels conteudoOp)
        {
            try
            {
                // Only the code and the description are passed on, not the model itself.
                ConteudoOpcionais.PostConteudoOpcionais(conteudoOp.conteudo, conteudoOp.desConteudo);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Conteúdo Opcional"));
            }
            catch (Exception e)
            {
                List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, msgUsuario);
            }
        }
        #endregion

        #region Alterar
        /// <summary>
        /// Cadastro de Conteudo Opcionais Veiculos.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("ManutencaoConteudoOpcionais/{ConteudoOriginal}")]
        public ActionResult<VeiConteudoOpcionaisVeiculoModels> Put(VeiConteudoOpcionaisVeiculoModels conteudoOp, int ConteudoOriginal)
        {
            try
            {
                // The route value names the row to change while the body carries its new values,
                // so the code itself may change. PUT ManutencaoConteudoOpcionais/5 with conteudo 7
                // calls the module with 5, 7 and the description.
                ConteudoOpcionais.PutConteudoOpcionais(ConteudoOriginal, conteudoOp.conteudo, conteudoOp.desConteudo);
                return Ok(string.Format("{0} alterado com sucesso!", "Conteúdo Opcional"));
            }
            catch (Exception e)
            {
                List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, msgUsuario);
            }
        }
        #endregion

        #region Excluir
        /// <summary>
        /// Cadastro de Conteudo Opcionais Veiculos.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ManutencaoConteudoOpcionais/{Conteudo}")]
        public ActionResult<VeiConteudoOpcionaisVeiculoModels> Delete(int Conteudo)
        {
            try
            {
                // The single code from the route is all the module receives to remove the entry.
                ConteudoOpcionais.DeleteConteudoOpcionais(Conteudo);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Conteúdo Opcional"));
            }
            catch (Exception e)
            {
                List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, msgUsuario);
            }
        }
        #endregion
    }
}
