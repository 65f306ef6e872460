/*
 * Exposes one POST action that creates a new FatTipoTransacaoModulo for each call and returns its
 * transaction-type SelRegistro for the given filter. Any exception is mapped by ExceptionManager
 * to its status code, or 500, and its value.
 */
using MelveLin.Application.Veiculo.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    public partial class VendaDiretasFabricaController
    {
		[HttpPost("SelRegistroTransacao")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroTransacao(BuscaSelRegistro pFiltro)
		{
			try
			{
				// Unlike the searches in VeiParametroController, this overload takes only the
				// filter, with no entry/exit kind and no flag.
				var SelTipoTransacao = new FatTipoTransacaoModulo().SelRegistroTipoTransacao(pFiltro);
				return Ok(SelTipoTransacao);
			}
			catch (System.Exception ex)
			{
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
			}
		}
    }
}
