/*
 * Exposes the stock policy verification report in two parallel sets of endpoints. The plain routes
 * build ToyPoliticaEstocagemModulo with false, and the Lexus routes build it with true; the code
 * is otherwise the same. Each set lists families, returns the screen parameters for an Empresa and
 * Revenda, and turns posted parameters into a file. The report bytes are sent as an .xls when
 * tipoRelatorio is E and as a PDF otherwise, and a null result is reported as no data found.
 */
using System;
using MelveLin.Fabrica.Selrozo.Modulos;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyPoliticaEstocagemModel;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{

    [Route("Fabrica/Selrozo/Relatorios/ToyPoliticaEstocagem")]
    [ApiController]
    public class ToyPoliticaEstocagemController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("SelecionaPoliticaEstocagemFamilia/{Empresa}/{Revenda}")]
        public ActionResult<ToyPolEstParTelaFamilia> SelecionaPoliticaEstocagemFamilia(int Empresa, int Revenda)
        {
            // The module is built before the try block, so an exception thrown by its constructor
            // is not turned into the Conexao message below.
            ToyPoliticaEstocagemModulo modulo = new(Empresa, Revenda, false);
            try
            {
                var retorno = modulo.CarregaListaFamilias();
                return Ok(new
                {
                    dados = retorno
                });
            }
            catch (Exception ex)
            {
                // Errors from loading the families come back as 400 with the user message, not as
                // a 500.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterParametrosPoliticaEstocagem/{Empresa}/{Revenda}")]
        public ToyPolEstParTela ObterParametros(int Empresa, int Revenda)
        {
            // There is no try/catch here, so any exception escapes to the framework instead of
            // being formatted by Conexao like the other actions.
            return new ToyPoliticaEstocagemModulo(Empresa, Revenda, false).GetParametros();
        }

        [AcceptVerbs("POST")]
        [Route("ObterRelatorioVerificacaoPoliticaEstocagem")]
        public ActionResult ObterRelatorioVerificacaoPoliticaEstocagem(ToyPolEstParTela Parametros)
        {
            try
            {
                byte[] bytesRelatorio = new ToyPoliticaEstocagemModulo(Parametros, false).GetRelatorio();

                // GetRelatorio returning null is treated as no data found, not as an error, and
                // produces a 400 warning.
                if (bytesRelatorio == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));
                }
                else if (Parametros.tipoRelatorio == "E")
                {
                    // The file name is built from opcao: for example, opcao A with tipoRelatorio E
                    // gives PoliticaEstocagemAnalitico.xls, and opcao S gives
                    // PoliticaEstocagemSintetico.xls.
                    return File(bytesRelatorio, "application/octet-stream", "PoliticaEstocagem" + (Parametros.opcao == "A" ? "Analitico" : "Sintetico") + ".xls");
                }
                else
                {
                    // The PDF branch uses the same Analitico or Sintetico naming with a .pdf
                    // extension and the application/pdf content type.
                    return File(bytesRelatorio, "application/pdf", "PoliticaEstocagem" + (Parametros.opcao == "A" ? "Analitico" : "Sintetico") + ".pdf");
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelecionaPoliticaEstocagemFamiliaLexus/{Empresa}/{Revenda}")]
        public ActionResult<ToyPolEstParTelaFamilia> SelecionaPoliticaEstocagemFamiliaLexus(int Empresa, int Revenda)
        {
            // The same as the plain family list, except that the module is built with true. As
            // there, a constructor exception escapes the catch.
            ToyPoliticaEstocagemModulo modulo = new(Empresa, Revenda, true);
            try
            {
                var retorno = modulo.CarregaListaFamilias();
                return Ok(new
                {
                    dados = retorno
                });
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterParametrosPoliticaEstocagemLexus/{Empresa}/{Revenda}")]
        public ToyPolEstParTela ObterParametrosLexus(int Empresa, int Revenda)
        {
            // Like ObterParametros, this has no error handling, and it differs only in the true
            // flag.
            return new ToyPoliticaEstocagemModulo(Empresa, Revenda, true).GetParametros();
        }

        [AcceptVerbs("POST")]
        [Route("ObterRelatorioVerificacaoPoliticaEstocagemLexus")]
        public ActionResult ObterRelatorioVerificacaoPoliticaEstocagemLexus(ToyPolEstParTela Parametros)
        {
            try
            {
                // The posted parameters go to the true-flag module; null handling, file type and
                // naming match the plain report action.
                byte[] bytesRelatorio = new ToyPoliticaEstocagemModulo(Parametros, true).GetRelatorio();

                if (bytesRelatorio == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Não gerou o relatório, nenhum dado encontrado."));
                }
                else if (Parametros.tipoRelatorio == "E")
                {
                    return File(bytesRelatorio, "application/octet-stream", "PoliticaEstocagem" + (Parametros.opcao == "A" ? "Analitico" : "Sintetico") + ".xls");
                }
                else
                {
                    return File(bytesRelatorio, "application/pdf", "PoliticaEstocagem" + (Parametros.opcao == "A" ? "Analitico" : "Sintetico") + ".pdf");
                }
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex));
            }
        }
    }
}
