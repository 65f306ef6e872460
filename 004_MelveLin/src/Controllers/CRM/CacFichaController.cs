using System;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM
{
    /// <summary>
    /// Read and write errors here return 400 with a readable message instead of an exception
    /// status.
    /// </summary>
    [ApiController]
    [Route("FluxoAtendimento/CacFicha")]
    public class CacFichaController : ControllerBase
    {
        readonly CacFichaModulo CacFicha = new CacFichaModulo();

        #region StatusFirmOrder

        /// <summary>
        /// Método responsável por obter StatusAprovacaoWsAtual.
        /// </summary>
        /// <param name="Empresa">Empresa.</param>
        /// <param name="Revenda">Revenda.</param>
        /// <param name="Ficha">Ficha.</param>
        /// <returns>Retorna ActionResult Ok com o status ou BadRequest em caso de erro.</returns>
        [AcceptVerbs("GET")]
        [Route("ObterStatusFirmOrder/{Empresa}/{Revenda}/{Ficha}")]
        public ActionResult<StatusFirmOrder> ObterStatusFirmOrder(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                return Ok(new FirmOrderModulo().ObterStatusFirmOrder(Empresa, Revenda, Ficha));
            }
            catch (Exception e)
            {
                // A status failure uses the warning form of the user message, unlike the other
                // actions in this controller.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuarioWarning(e));
            }
        }

		#endregion StatusFirmOrder

		#region CacFicha
		/// <summary>
		/// Método responsável por obter a informação entrega.
		/// </summary>
		/// <param name="Ficha">Ficha - uma ficha</param>
		/// <returns>Retorna ActionResult DataEntregaModel</returns>
		[AcceptVerbs("GET")]
        [Route("InformacoesEntrega/{Empresa}/{Revenda}/{Ficha}/{Contato}")]
        public ActionResult<DataEntregaModel> Get(int Empresa, int Revenda, long Ficha,long Contato)
        {
            try
            {
                // ObsParaFicha is true, so the registration date is read whether the registration is
                // still scheduled or already done.
                PrevisaoEmplacamentoModel previsaoEmplacamentoModel = new PrevisaoEmplacamentoModulo(Empresa, Revenda, Contato, Ficha).Obter(ObsParaFicha: true);
                var dataLiberacao = CacFicha.GetInfoEntrega(Empresa, Revenda, Ficha, Contato);
				DataEntregaModel model = new() { Empresa = Empresa, Revenda = Revenda, Ficha = Ficha, ContatoPrincipal = Contato, DataLiberacao = dataLiberacao, PrevisaoEmplacamento = previsaoEmplacamentoModel.DataEmplacamentoDate };

                return Ok(model);
            }
            catch (Exception e)
            {
                // Only the raw exception message is returned here, without the formatting used by
                // the PUT and POST actions.
                return StatusCode(400, e.Message);
            }

        }
        /// <summary>
        /// Método responsável por alterar o informação entrega.
        /// </summary>
        /// <param name="prazo">prazo - registro a ser alterado</param>
        /// <returns>Retorna ActionResult mensagem de sucesso caso alterado com sucesso ou mensagem de erro caso ocorra algum erro.</returns>
        [AcceptVerbs("PUT")]
        [Route("AlterarInformacoesEntrega")]
        public ActionResult Put(DataEntregaModel prazo)
        {
            try
            {
                // The delivery info is saved before the plate forecast; if the forecast update
                // throws, the delivery change is not rolled back by this code.
                CacFicha.AtualizaInfoEntrega(prazo);
                new PrevisaoEmplacamentoModulo(
                     prazo.Empresa,
                     prazo.Revenda,
                     prazo.ContatoPrincipal,
                     prazo.Ficha).Atualiza(
                                    Operacao: 0,
                                    DataOperacao: prazo.PrevisaoEmplacamento,
                                    FormaContato: prazo.FormaContato,
                                    CodigoUsuario: prazo.CodigoUsuario);

                return Ok(string.Format("{0} alterado com sucesso!", "Informações de Entrega"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Método responsável por inserir o informação CacFicha.
        /// </summary>
        /// <param name="prazo">prazo - registro a ser inserido</param>
        /// <returns>Retorna ActionResult mensagem de sucesso caso inserido com sucesso ou mensagem de erro caso ocorra algum erro.</returns>
        [AcceptVerbs("POST")]
        [Route("IncluirCacFicha")]
        public ActionResult Post(CacFichaModel prazo)
        {
            try
            {
                CacFicha.PostCacFicha(prazo);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Prazo de Compra"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

		#endregion CacFicha
	}
}
