/*
 * Serves vehicle family records over HTTP through one VeiFamiliasVeiculoModulo. The main read maps
 * the rows of a returned DataSet into VeiFamiliasVeiculoModels, and other actions write, update,
 * delete and return a simplified family list. Helper lookups cover group selection, IcaMarca
 * selection and a revenda-level value. Post, Put, ExcluirFamilia, ObterLista and Obter turn any
 * exception into a user message from Conexao and answer 400. ObterInputVisiveis and
 * SelRegistroICarros use ExceptionManager with a 500 fallback. The two simplified-family endpoints
 * also log the request URL, their parameters and the serialized result or error message through
 * CNPUtils.GravaLogRequest.
 */
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.Utils.Geral;
using MelveLin.Modulos.Veiculo.Cadastro;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Cadastro")]
    [ApiController]
    public partial class VeiFamiliasVeiculoController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller object, used by GetFiltroVeiculo, Post, Put,
        /// ExcluirFamilia, ObterLista and Obter.
        /// </summary>
        private VeiFamiliasVeiculoModulo veiculoFamilia = new VeiFamiliasVeiculoModulo();
        /// <summary>
        /// Holds the DataSet from the latest GetFiltroVeiculo call on this instance. It is set only
        /// there and stays null until that action runs.
        /// </summary>
        public DataSet dataSet { get; private set; }

        [HttpGet]
        [Route("ObterInputVisiveisFamilia/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {
            try
            {
                // The value is returned wrapped in an anonymous object, so the JSON body has a
                // single integ_icarros property.
                var retorno = new GerRevendaModulo().integralCarros(Empresa, Revenda);
                return Ok(new
                {
                    integ_icarros = retorno
                });
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }


        [HttpGet]
        [Route("FamiliasVeiculo/{Empresa}")]
        public MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels[] GetFiltroVeiculo(int Empresa)
        {
            dataSet = veiculoFamilia.GetFamilias(Empresa);
            // The result array is sized from the first table's row count, so an empty table yields
            // an empty array rather than null.
            MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels[] familia_retorno = new MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels[dataSet.Tables[0].Rows.Count];

            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                familia_retorno[i] = new MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels();
                // EMPRESA and FAMILIA go through int.Parse, so a null or non-numeric value in
                // either column throws out of the action. Every other numeric column below uses
                // TryParse instead and falls back to null.
                familia_retorno[i].empresa = int.Parse(dataSet.Tables[0].Rows[i]["EMPRESA"].ToString());
                familia_retorno[i].familia = int.Parse(dataSet.Tables[0].Rows[i]["FAMILIA"].ToString());
                familia_retorno[i].descricaoFamilia = dataSet.Tables[0].Rows[i]["DES_FAMILIA"].ToString();
                familia_retorno[i].marca = dataSet.Tables[0].Rows[i]["MARCA"].ToString();
                familia_retorno[i].novoUsado = dataSet.Tables[0].Rows[i]["NOVO_USADO"].ToString();
                familia_retorno[i].tipoFamilia = dataSet.Tables[0].Rows[i]["TIPO_FAMILIA"].ToString();
                // Each TryParse pattern turns a database null or unparsable text into a null
                // property. For example, a FAMILIA_GRUPO of 7 becomes 7, while a null column
                // becomes null.
                familia_retorno[i].familiaGrupo = int.TryParse(dataSet.Tables[0].Rows[i]["FAMILIA_GRUPO"].ToString(), out int familiaGrupo) ? (int?)familiaGrupo : null;
                // char.TryParse succeeds only for text of exactly one character, so a longer
                // stored value is also read as null.
                familia_retorno[i].tempoEstoqueDif = char.TryParse(dataSet.Tables[0].Rows[i]["TEMPO_ESTOQUE_DIF"].ToString(), out char tempoEstoque) ? (char?)tempoEstoque : null;
                familia_retorno[i].quantidadeDiasIniPreto = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_INI_PRETO"].ToString(), out int diasIni) ? (int?)diasIni : null;
                familia_retorno[i].quantidadeDiasFimPreto = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_FIM_PRETO"].ToString(), out int diasFim) ? (int?)diasFim : null;
                familia_retorno[i].quantidadeDiasIniVerde = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_INI_VERDE"].ToString(), out int diasIniVerde) ? (int?)diasIniVerde : null;
                familia_retorno[i].quantidadeDiasFimVerde = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_FIM_VERDE"].ToString(), out int diasFimVerde) ? (int?)diasFimVerde : null;
                familia_retorno[i].quantidadeDiasIniVermelho = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_INI_VERMELHO"].ToString(), out int diasIniVermelho) ? (int?)diasIniVermelho : null;
                familia_retorno[i].quantidadeDiasFimVermelho = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_FIM_VERMELHO"].ToString(), out int diasFimVermelho) ? (int?)diasFimVermelho : null;
                familia_retorno[i].quantidadeDiasIniCinza = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_INI_CINZA"].ToString(), out int diasIniCinza) ? (int?)diasIniCinza : null;
                familia_retorno[i].quantidadeDiasFimCinza = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_FIM_CINZA"].ToString(), out int diasFimCinza) ? (int?)diasFimCinza : null;
                familia_retorno[i].quantidadeDiasIniAzul = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_INI_AZUL"].ToString(), out int diasIniAzul) ? (int?)diasIniAzul : null;
                familia_retorno[i].quantidadeDiasFimAzul = int.TryParse(dataSet.Tables[0].Rows[i]["QTD_DIAS_FIM_AZUL"].ToString(), out int diasFimAzul) ? (int?)diasFimAzul : null;
                familia_retorno[i].classeRENNOTIA = dataSet.Tables[0].Rows[i]["CLASSE_RENNOTIA"].ToString();
                familia_retorno[i].IDICarros = int.TryParse(dataSet.Tables[0].Rows[i]["ID_ICARROS"].ToString(), out int idicarros) ? (int?)idicarros : null;
                // decimal.TryParse uses the current culture, as does the ToString that produced
                // the text, so a stored value such as 12.5 comes back as 12.5 as long as both run
                // under the same culture.
                familia_retorno[i].percentualLucro = decimal.TryParse(dataSet.Tables[0].Rows[i]["PERC_LUCRO"].ToString(), out decimal valorPorcentagem) ? (decimal?)valorPorcentagem : null;
                familia_retorno[i].valorLucro = decimal.TryParse(dataSet.Tables[0].Rows[i]["VAL_LUCRO"].ToString(), out decimal valorLucroBD) ? (decimal?)valorLucroBD : null;
            }

            return familia_retorno;
        }
        [HttpPost]
        [Route("FamiliasVeiculo")]
        public IActionResult Post(MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels familias)
        {
            try
            {
                // Arguments are positional, and their order differs from the read order above:
                // Cinza comes before Verde and Vermelho, and valorLucro before percentualLucro, so
                // any new field must sit where PostFamilias expects it. Nullable numbers and chars
                // are first turned into strings through GeralUtils.
                veiculoFamilia.PostFamilias(familias.empresa, familias.familia, familias.marca,
                    familias.descricaoFamilia,
                    GeralUtils.CharToString(familias.novoUsado), GeralUtils.CharToString(familias.tipoFamilia),
                    GeralUtils.NumberToString(familias.familiaGrupo), GeralUtils.CharToString(familias.tempoEstoqueDif),
                    GeralUtils.NumberToString(familias.quantidadeDiasIniPreto), GeralUtils.NumberToString(familias.quantidadeDiasFimPreto),
                    GeralUtils.NumberToString(familias.quantidadeDiasIniCinza), GeralUtils.NumberToString(familias.quantidadeDiasFimCinza),
                    GeralUtils.NumberToString(familias.quantidadeDiasIniVerde), GeralUtils.NumberToString(familias.quantidadeDiasFimVerde),
                    GeralUtils.NumberToString(familias.quantidadeDiasIniVermelho), GeralUtils.NumberToString(familias.quantidadeDiasFimVermelho),
                    GeralUtils.NumberToString(familias.quantidadeDiasIniAzul), GeralUtils.NumberToString(familias.quantidadeDiasFimAzul), GeralUtils.CharToString(familias.classeRENNOTIA), GeralUtils.NumberToString(familias.IDICarros),
                    GeralUtils.NumberToString(familias.valorLucro), GeralUtils.NumberToString(familias.percentualLucro));

                return Ok($"{"Familia"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                // Any failure, whatever its cause, is answered with 400 and the message Conexao
                // derives from the exception.
                var mensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemUsuario);
            }
        }
        [HttpPut]
        [Route("FamiliasVeiculo/{familiaAlterado}")]
        public IActionResult Put(MelveLin.DTO.Models.Veiculo.Cadastro.VeiFamiliasVeiculoModels familias, int familiaAlterado)
        {
            try
            {
                // The body model and the family number from the route are handed to PutFamilias as
                // separate arguments.
                veiculoFamilia.PutFamilias(familias,
                    familiaAlterado);
                return Ok($"{"Familia"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemUsuario);
            }
        }
        [HttpDelete]
        [Route("FamiliasVeiculo/{empresa}/{familia}")]
        public IActionResult ExcluirFamilia(int empresa, int familia)
        {
            try
            {
                // Deletion is keyed by the company and family numbers from the route, and success
                // returns a fixed confirmation text.
                veiculoFamilia.Delete(empresa, familia);

                return Ok($"{"Familia"} {"excluído(s)"} com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemUsuario);
            }
        }
        [HttpGet]
        [Route("SelecionaGrupoFamilia/{Empresa}")]
        public SelRegistro SelecionarFamilia(int Empresa)
        {
            var registros = SelRegistroFamiliasModulo.SelRegistroGrupoFamilia(Empresa);
            // execute is called on the selection object before it is returned, so the response
            // serializes the object as it stands after that call.
            registros.execute();

            return registros;
        }
        [HttpPost]
        [Route("SelRegistroICarrosFamilia")]
        public IActionResult SelRegistroICarros(MelveLin.Veiculo.Modulo.IcaMarcaModulo pFiltro)
        {
            try
            {
                // The filter is bound from the body as an IcaMarcaModulo and handed to a fresh
                // IcaMarcaModulo instance, whose SelRegistroIcaMarca result becomes the 200 body.
                var icaMarcaModulo = new MelveLin.Veiculo.Modulo.IcaMarcaModulo();
                return Ok(icaMarcaModulo.SelRegistroIcaMarca(pFiltro));

            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The leading slash makes this route absolute, so it ignores the class-level Cadastro
        /// prefix and is served at /Veiculo/Familia/ObterLista/{Empresa}.
        /// </summary>
        [HttpGet]
        [Route("/Veiculo/Familia/ObterLista/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiFamiliaSimplesModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiFamiliaSimplesModel>> ObterLista(int Empresa)
        {
            try
            {
                var retorno = veiculoFamilia.ObterLista(Empresa);

                // The result is serialized with Newtonsoft.Json only for the log entry, and Ok
                // serializes it again for the response.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), $"Empresa: {Empresa}", Newtonsoft.Json.JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var mensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                // The user message is joined with "; " to fit the log's text argument, and the
                // same message goes back as the 400 body.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), $"Empresa: {Empresa}", string.Join("; ", mensagemUsuario));

                return BadRequest(mensagemUsuario);
            }
        }

        /// <summary>
        /// This route is also absolute, and its company and family segments select one simplified
        /// family.
        /// </summary>
        [HttpGet]
        [Route("/Veiculo/Familia/Obter/{Empresa}/{Familia}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(VeiFamiliaSimplesModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiFamiliaSimplesModel> Obter(int Empresa, int Familia)
        {
            try
            {
                var retorno = veiculoFamilia.Obter(Empresa, Familia);

                // Logged the same way as in ObterLista, with both keys in the parameter text.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), $"Empresa: {Empresa} / Família: {Familia}", Newtonsoft.Json.JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var mensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), $"Empresa: {Empresa} / Família: {Familia}", string.Join("; ", mensagemUsuario));

                return BadRequest(mensagemUsuario);
            }
        }
    }
}
