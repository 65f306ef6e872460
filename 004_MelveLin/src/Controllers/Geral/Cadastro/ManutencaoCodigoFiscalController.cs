/*
 * Exposes HTTP endpoints under the "Cadastro" route prefix to read, insert, change and delete
 * fiscal operation codes and their per-state CFOP rows, plus lookup lists of codes and standard
 * observations. Each action hands its work to the single ManutencaoCodigoFiscalModulo held in a
 * field and wraps the call in try/catch, turning failures into an HTTP status. The two list
 * actions store the module's DataSet in the dataSet property, then map each row of its first table
 * into a DTO array by column name. Error replies differ by action: a plain 400 with the exception
 * message, a status and body from ExceptionManager, or a 400 carrying Conexao's user message.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Linq;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral.Modulos;
using System.Net.Http;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public partial class ManutencaoCodigoFiscalController : ControllerBase
    {
        /// <summary>
        /// All actions reach the data layer through this one module instance; none of them create
        /// another.
        /// </summary>
        private ManutencaoCodigoFiscalModulo codFiscal = new ManutencaoCodigoFiscalModulo();

        /// <summary>
        /// Written only by GetListaCodigoFiscal and GetObservacaoPadrao just before mapping, so it
        /// holds whichever DataSet the latest of those calls loaded on this instance.
        /// </summary>
        public DataSet dataSet { get; private set; }



        [HttpGet]
        [Route("ManutencaoCodigoFiscal/{Empresa}/{Revenda}/{codFiscalOperacao}")]
        public ActionResult<ManutencaoCodigoFiscalModels> Get(int Empresa, int Revenda, int codFiscalOperacao)
        {
            try
            {
                ManutencaoCodigoFiscalModels dados = codFiscal.GetCodigoFiscal(Empresa, Revenda, codFiscalOperacao);

                return Ok(dados);

            }
            catch (Exception e)
            {
                // Every exception, whatever its cause, becomes 400 with only the message text, so
                // clients cannot tell a missing record from a database failure by status.
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("ListaCodigoFiscal/{Empresa}/{Revenda}")]
        public ActionResult<ManutencaoCodigoFiscalModels[]> GetListaCodigoFiscal(int Empresa, int Revenda)
        {
            try
            {

                dataSet = codFiscal.GetListaCodigoFiscal(Empresa, Revenda);

                // The array is sized to the first table's row count, so an empty result gives an
                // empty array and 200; a DataSet with no tables throws here and ends as 400.
                MelveLin.DTO.Models.Geral.Cadastro.ListaCodigoFiscal[] dados = new MelveLin.DTO.Models.Geral.Cadastro.ListaCodigoFiscal[dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {

                    // int.Parse reads the column through ToString: a stored 12 becomes "12" and
                    // then 12, while a NULL becomes "" and throws FormatException, failing the
                    // whole list with 400 rather than skipping the row.
                    dados[i] = new MelveLin.DTO.Models.Geral.Cadastro.ListaCodigoFiscal()
                    {
                        //codigo do codfiscal_operacao
                        codFiscalOperacao = int.Parse(dataSet.Tables[0].Rows[i]["CODFISCAL_OPERACAO"].ToString())

                        , desCodFiscalOperacao = (dataSet.Tables[0].Rows[i]["DES_CODFISCAL_OPERACAO"]).ToString()

                    };

                };

                return Ok(dados);

            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("ListaObservacaoPadrao/{Empresa}/{Revenda}")]
        public ActionResult<ListaObservacaoPadrao[]> GetObservacaoPadrao(int Empresa, int Revenda)
        {
            try
            {

                dataSet = codFiscal.GetObservacaoPadrao(Empresa, Revenda);

                // Same mapping pattern as the code list, over the first table of the observation
                // query.
                MelveLin.DTO.Models.Geral.Cadastro.ListaObservacaoPadrao[] dados = new MelveLin.DTO.Models.Geral.Cadastro.ListaObservacaoPadrao[dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {

                    dados[i] = new MelveLin.DTO.Models.Geral.Cadastro.ListaObservacaoPadrao()
                    {
                        observacaoPadrao = int.Parse(dataSet.Tables[0].Rows[i]["OBSERVACAO_PADRAO"].ToString()),

                        abreviada = (dataSet.Tables[0].Rows[i]["ABREVIADA"]).ToString()
                    };

                };

                return Ok(dados);

            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpPost]
        [Route("SelRegistroEstados")]
        public SelRegistro SelecionarEstado(GerListaEstados estados)
        {
            // The posted filter becomes a selection object, which is executed and then returned as
            // the response body; with no try/catch, any exception reaches the framework's handling
            // instead of becoming 400.
            SelRegistro regs = GerListaEstados.SelRegistroListaEstados(estados, true);
            regs.execute();

            return regs;

        }


        [HttpPost]
        [Route("ManutencaoCodigoFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ManutencaoCodigoFiscalModels> Post(ManutencaoCodigoFiscalModels CodigoFiscal)
        {
            try
            {
                codFiscal.PostCodigoFiscal(CodigoFiscal);

                // The body is a message string, not the model, even though the declared result
                // type names the model.
                return Ok($"{"Código Fiscal de Operação"} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                // The error helper builds an ObjectResult from the exception; when it carries no
                // status code, the reply falls back to 500.
                ObjectResult exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionMessage.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionMessage.Value);

            }
        }

        [HttpPut("ManutencaoCodigoFiscal/{Codigo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ManutencaoCodigoFiscalModels> Put(ManutencaoCodigoFiscalModels CodigoFiscal, int Codigo)
        {
            try
            {
                // The code to change comes from the route as Codigo and is passed next to the
                // body, so both reach the module.
                codFiscal.PutCodigoFiscal(CodigoFiscal, Codigo);

                return Ok($"{"Código Fiscal de Operação"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult exceptionMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(exceptionMessage.StatusCode ?? StatusCodes.Status500InternalServerError, exceptionMessage.Value);

            }
        }

        [HttpDelete]
        [Route("ManutencaoCodigoFiscal/{Empresa}/{Revenda}/{Codigo}")]
        public ActionResult<ManutencaoCodigoFiscalModels> Delete(int Empresa, int Revenda, int Codigo)
        {
            try
            {

                codFiscal.DeleteCodigoFiscal(Empresa, Revenda, Codigo);

                return Ok($"{"Código Fiscal de Operação"} excluído(s) com sucesso!");

            }
            catch (Exception e)
            {
                // Unlike Get, the delete reply carries Conexao's user-facing message for the
                // exception, always with status 400.
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        [HttpGet]
        [Route("ObterListaCFOP/{Empresa}/{Revenda}/{CodFiscalOperacao}")]
        public ActionResult<FatCfopUfModelOld[]> ObterListaCFOP(int Empresa, int Revenda, int CodFiscalOperacao)
        {

            try
            {
                // The module already returns model objects here, so no DataSet mapping happens in
                // this action.
                FatCfopUfModelOld[] CfopUf = codFiscal.GetTabelaCFOP(Empresa, Revenda, CodFiscalOperacao);

                return Ok(CfopUf);

            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpPost]
        [Route("IncluirUfCFOP")]
        public ActionResult PostUfCFOP(FatCfopUfModelOld UfCfop)
        {
            try
            {
                codFiscal.PostUfCFOP(UfCfop);

                return Ok($"{"UF do CFOP"} inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        [HttpPut]
        [Route("AlterarUfCFOP/{CodFiscalOperacao}/{Uf}")]
        public ActionResult PutUfCFOP(FatCfopUfModelOld UfCfop, int CodFiscalOperacao, string Uf)
        {
            try
            {
                // The row is identified by CodFiscalOperacao and Uf from the route, passed along
                // with the body.
                codFiscal.PutUfCFOP(UfCfop, CodFiscalOperacao, Uf);

                return Ok($"{"UF do CFOP"} alterado com sucesso!");
            }
            catch (Exception e)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        [HttpDelete]
        [Route("DeletarUfCFOP/{Empresa}/{Revenda}/{CodFiscalOperacao}/{Uf}")]
        public ActionResult DeletarUfCFOP(int Empresa, int Revenda, int CodFiscalOperacao, string Uf)
        {
            try
            {

                // Deletion uses all four route values as the row key.
                codFiscal.DeleteUfCFOP(Empresa, Revenda, CodFiscalOperacao, Uf);

                return Ok($"{"UF do CFOP"} excluído(s) com sucesso!");

            }
            catch (Exception e)
            {
                var listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }


    }

}
