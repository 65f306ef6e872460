/*
 * Serves one read endpoint that builds the ToyGerencialPecasModel for an Empresa, Revenda and
 * ItemEstoque. It first obtains a week period and the configured factory parts supplier. If either
 * is unavailable it returns a warning; otherwise the parts module builds the model from both
 * values.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;

namespace MelveLin.Controllers.Fabrica.Selrozo.Cadastros
{
    [Route("Fabrica/Selrozo/Cadastro/GerencialPecas")]
    [ApiController]
    public class ToyGerencialPecasController : ControllerBase
    {
        [HttpGet]
        [Route("ObterConsultaGerencialPecas/{Empresa}/{Revenda}/{ItemEstoque}")]
		public ActionResult<ToyGerencialPecasModel> Get(int Empresa, int Revenda, int ItemEstoque)
		{
            try
			{
                ToyGerencialPecasModulo toyGerencialPecasModulo = new ToyGerencialPecasModulo(Empresa, Revenda, ItemEstoque);
                ToyDataSemanaModulo toyDataSemanaModulo = new ToyDataSemanaModulo();
                ToyParametroModulo toyParametroModulo = new ToyParametroModulo(Empresa, Revenda);

                // The period is checked before the supplier lookup, so a period error is reported
                // even when the supplier parameter is also missing.
                PeriodoSemanas periodo = toyDataSemanaModulo.RetornaPeriodoSemanas(Empresa, Revenda, 24);
                if (periodo.temErro) return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(periodo.msgErro));


                int fornecedorPecasFabrica = toyParametroModulo.RetornaFornecedorPecasFabrica();
                // A supplier value of 0 is treated as not configured and stops the request before
                // the model is built.
                if(fornecedorPecasFabrica == 0) return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Falta o Fornecedor de Peças (Fabrica) nos parametros"));

                ToyGerencialPecasModel toyGerencialPecasModel = toyGerencialPecasModulo.GetToyGerencialPecas(periodo, fornecedorPecasFabrica);

                return Ok(toyGerencialPecasModel);
            }
            catch (Exception ex)
            {
                // Any exception here, including one thrown by a module constructor, becomes a 400
                // carrying the user message derived from it.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }
    }
}
