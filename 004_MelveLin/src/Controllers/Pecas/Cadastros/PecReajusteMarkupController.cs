using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Handles markup price adjustment ranges. Insert and update check for an overlapping range and
    /// for the order of the two values before writing.
    /// </summary>
    [Route("Pecas/Cadastros/ManutencaoReajustesPrecosMarkup")]
    [ApiController]
    public class PecReajusteMarkupController : ControllerBase
    {
        /// <summary>
        /// A new controller, and so a new module, is created for every request.
        /// </summary>
        private PecReajusteMarkupModulo modulo = new PecReajusteMarkupModulo();

        /// <summary>
        /// [Swagger] - É uma rota para obter os dados que são apresentados na tela de manutenção "Reajustes de Preços Markup".
        /// </summary>
        /// <param name="empresa">Código da Empresa</param> 
        [HttpGet("ManutencaoReajustesPrecosMarkup/{empresa}")]
        public ActionResult<PecReajusteMarkupModel> GetManutencaoReajustesPrecosMarkup(int empresa)
        {
            try
            {
                return Ok(modulo.GetPecManutencaoReajustesPrecosMarkup(empresa));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - É uma rota para inserir os dados de Reajustes de Preço Markup ao Banco de Dados.
        /// </summary>
        /// <param name="model">Objeto de PecReajusteMarkupModel</param>
        [HttpPost("PostManutencaoReajustesPrecosMarkup")]
        public ActionResult PostManutencaoReajustesPrecosMarkup(PecReajusteMarkupModel model)
        {

            // An overlapping range is rejected before the value order is checked, so a model with
            // both faults gets only the overlap message.
            if (modulo.VerificaValoresBanco(model))
            {
                // VerificaRetornaValores runs a second lookup to name the code that already covers
                // the range. These checks sit outside the try block, so an exception from them is
                // not turned into a 400.
                return StatusCode(400, (Conexao.GetInstance().RetornaMensagemWarning($"Atenção! Já existe o código de Reajuste [{modulo.VerificaRetornaValores(model)}] cadastrado para este intervalo de valores.")));
            }

            // A true result means value 1 is greater than value 2; for example 50 and 10 is
            // rejected, while equal values pass this check.
            if (modulo.VerificaValores(model))
            {
                return StatusCode(400, (Conexao.GetInstance().RetornaMensagemWarning("O valor 1 não deve ser maior que o valor 2")));
            }
            
            try
            {
                modulo.PostPecManutencaoReajustesPrecosMarkup(model);
                return Ok($"{"Reajustes de Preços Markup"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - É uma rota para alterar os dados de Reajustes de Preço Markup ao Banco de Dados.
        /// </summary>
        /// <param name="model">Objeto de PecReajusteMarkupModel para Alterar</param>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="codReajustesMarkup">código de reajustes markup</param>
        [HttpPut("PutManutencaoReajustesPrecosMarkup/{empresa}/{codReajustesMarkup}")]
        public ActionResult PutManutencaoReajustesMarkup(PecReajusteMarkupModel model, int empresa, int codReajustesMarkup)
        {
            // The overlap check uses only the model and is not given codReajustesMarkup, so
            // whether the record's own current range counts as a conflict depends on
            // VerificaValoresBanco.
            if (modulo.VerificaValoresBanco(model))
            {
                return StatusCode(400, (Conexao.GetInstance().RetornaMensagemWarning($"Atenção! Já existe o código de Reajuste [{modulo.VerificaRetornaValores(model)}] cadastrado para este intervalo de valores.")));
            }

            if (modulo.VerificaValores(model))
            {
                return StatusCode(400, (Conexao.GetInstance().RetornaMensagemWarning("O valor 1 não deve ser maior que o valor 2")));
            }

            // The existence check comes last here, so a missing code reports range errors first.
            if (!modulo.VerificaBanco(empresa, codReajustesMarkup))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {codReajustesMarkup}");
            }

            try
            {
                modulo.PutPecManutencaoReajustesPrecosMarkup(model, empresa, codReajustesMarkup);
                return Ok($"{"Reajustes de Preços Markup"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// [Swagger] - É uma rota para deletar os dados de Reajuste de Preço Markup ao Banco de Dados.
        /// </summary>
        /// <param name="codReajustesMarkup">código de reajustes markup</param>
        /// <param name="empresa">Código da Empresa</param>
        [HttpDelete("DeletarManutencaoReajustesPrecoMarkup/{empresa}/{codReajustesMarkup}")]
        public ActionResult DeleteManutencaoReajustesPrecosMarkup(int empresa, int codReajustesMarkup)
        {
            // On delete, existence is the only precondition, and it is checked outside the try
            // block.
            if (!modulo.VerificaBanco(empresa, codReajustesMarkup))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {codReajustesMarkup}");
            }
            try
            {
                modulo.DeleteManutencaoReajustesPrecosMarkup(empresa, codReajustesMarkup);
                return Ok($"{"Reajustes de Preços Markup"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, retorno);
            }
        }

    }
}
