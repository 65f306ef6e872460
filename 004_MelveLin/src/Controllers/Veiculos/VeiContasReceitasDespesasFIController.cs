using MelveLin.DTO.Models.Cadastro;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Responses.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Veiculos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Cadastros/ContasReceitasDespesasFI")]
    [ApiController]
    public class VeiContasReceitasDespesasFIController : ControllerBase
    {
        #region Variáveis
        /// <summary>
        /// One module instance serves every action of the controller instance, and Delete and Put
        /// rely on it for both the existence check and the change.
        /// </summary>
        private VeiContasReceitasDespesaFIModulo veiContasReceitasDespesasFI = new VeiContasReceitasDespesaFIModulo();
        #endregion

        [AcceptVerbs("GET")]
        [Route("{empresa}")]
        public ActionResult GetData(int empresa)
        {
            try
            {
                // Whatever the module returns for the company is serialized as the 200 body.
                return Ok(veiContasReceitasDespesasFI.Get(empresa));
            }
            catch (Exception e)
            {
                // Any failure is 500, with only the user-facing message in the body.
                List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(500, msgUsuario);
            }
        }

        #region Inserir
        /// <summary>
        /// Cadastro Veículos Contas de Receitas / Despesas.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirRegistro")]
        public ActionResult Post(VeiContasReceitasDespesaFI veiContasReceitasDespesaFIModel)
        {
            try
            {
                veiContasReceitasDespesasFI.Post(veiContasReceitasDespesaFIModel);
                // The entity label is fixed text formatted into the message, so every successful
                // insert returns the same sentence.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Veículos Contas de Receitas / Despesas F&I"));
            }
            catch (Exception e)
            {
                List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, msgUsuario);
            }
        }
        #endregion

        #region Selecionar Tipo Retorno
        [HttpPost("SelecionarTipoRetorno")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelecionarTipoRetorno(TipoRetornoSelRegistroRequestModel filtro)
        {

            try
            {
                // The returned SelRegistro converts implicitly to ActionResult<SelRegistro>, which
                // gives a 200 response carrying that record.
                return new TipoRetornoModulo().SelRegistroTipoRetorno(filtro);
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
        /// Cadastro Veículos Contas de Receitas / Despesas.
        /// </summary>
        [Route("DeletarRegistro/{empresa}/{conta}")]
        [AcceptVerbs("DELETE")]
        public ActionResult Delete(int empresa, int conta)
        {
            // When the check returns false, the module's Delete is never called and the request
            // falls through to the fixed 400 text below. For example, empresa 1 with conta 99 and
            // no matching record yields "Valores Empresa 1 e Conta 99 ...".
            if (veiContasReceitasDespesasFI.VerificaBanco(empresa, conta))
            {
                try
                {
                    veiContasReceitasDespesasFI.Delete(empresa, conta);
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "Veículos Contas de Receitas / Despesas F&I"));
                }
                catch (Exception e)
                {
                    List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                    return StatusCode(400, msgUsuario);
                }
            }
            return StatusCode(400, $"Valores Empresa {empresa} e Conta {conta} não foram encontrados para atualização.");
        }

        #endregion

        #region Put
        /// <summary>
        /// Cadastro Veículos Contas de Receitas / Despesas.
        /// </summary>
        [Route("AlterarRegistro")]
        [AcceptVerbs("PUT")]
        public ActionResult Put(VeiContasDespesasFIRequest veiContasDespesasFIResponse)
        {
            // The request's empresa and conta both locate the record and are echoed in the 400
            // text when it is absent.
            if (veiContasReceitasDespesasFI.VerificaBanco(veiContasDespesasFIResponse.empresa, veiContasDespesasFIResponse.conta))
            {
                try
                {
                    veiContasReceitasDespesasFI.Put(veiContasDespesasFIResponse);
                    return Ok(string.Format("{0} alterado com sucesso!", "Veículos Contas de Receitas / Despesas F&I"));
                }
                catch (Exception e)
                {
                    List<string> msgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(e);
                    return StatusCode(400, msgUsuario);
                }
            }
            return StatusCode(400, $"Valores Empresa {veiContasDespesasFIResponse.empresa} e Conta {veiContasDespesasFIResponse.conta} não foram encontrados para atualização.");
        }
        #endregion
    }
}
