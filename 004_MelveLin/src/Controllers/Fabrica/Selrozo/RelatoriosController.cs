/*
 * Serves report endpoints for the Selrozo area. Three TestDriveReport overloads build a PDF in
 * memory: DadosFormularioTestDriveModulo.GetDadosRelatorio supplies the data,
 * FormularioTestDriveReport writes it into a PdfDocument over a MemoryStream, and the stream's
 * bytes are returned inline. PedidoDeVenda returns PDF bytes that ToyRelatoriosModulo builds in
 * full, and UsuarioPodeImprimirPedido reports a permission flag. The remaining GET endpoints
 * return lookup lists, and two POST endpoints return spreadsheets built by
 * AtendimentoAoClienteReport and QualidadeDeEntregaReport. Every action creates its own module
 * objects per request, so no state is shared between calls, and each action maps its own errors to
 * a status response.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios;
using MelveLin.Data;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Compartilhado.Modulo;
using iText.Kernel.Pdf;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    public partial class RelatoriosController : ControllerBase
    {
        /// <summary>
        /// The parameterless GET passes no filter object and zero for both Empresa and Revenda, so
        /// it differs from the routed overload only in those arguments.
        /// </summary>
        [HttpGet]
        [Route("TestDriveReport")]
        public ActionResult TestDriveReport()
        {
            try
            {

                // The writer targets this MemoryStream, so the whole PDF is held in memory and
                // nothing touches disk.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                FormularioTestDriveReport formulario = new FormularioTestDriveReport(new MelveLin.Fabrica.Selrozo.Modulos.DadosFormularioTestDriveModulo().GetDadosRelatorio(null, 0, 0), pdf);

                // The stream is read only after this Close, once the form has finished writing
                // into pdf; MemoryStream.ToArray still returns the buffer even after the stream
                // itself has been closed.
                formulario.Close();

                byte[] byteArray = ms.ToArray();

                // Inline makes the header read "inline" instead of "attachment", so a browser
                // shows the PDF and uses the file name only if the user saves it.
                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"testDriveReport.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff keeps browsers from guessing a content type other than the declared
                // application/pdf.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(byteArray, "application/pdf");

            }
            catch (Exception erro)
            {
                // Any failure, whether in data loading or in PDF writing, is returned as 400 with
                // the raw exception message.
                return StatusCode(400, erro.Message);
            }
        }

        /// <summary>
        /// The route values go straight to GetDadosRelatorio with no filter object; they are not
        /// validated here.
        /// </summary>
        [HttpGet]
        [Route("TestDriveReport/{Empresa}/{Revenda}")]
        public ActionResult TestDriveReport(int Empresa, int Revenda)
        {
            try
            {

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                FormularioTestDriveReport formulario = new FormularioTestDriveReport(new MelveLin.Fabrica.Selrozo.Modulos.DadosFormularioTestDriveModulo().GetDadosRelatorio(null, Empresa, Revenda), pdf);

                formulario.Close();

                byte[] byteArray = ms.ToArray();

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"testDriveReport.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(byteArray, "application/pdf");

            }
            catch (Exception erro)
            {
                return StatusCode(400, erro.Message);
            }
        }

        /// <summary>
        /// The posted filter is passed on with zero for both ids, so this route cannot combine a
        /// filter with a specific Empresa or Revenda.
        /// </summary>
        [HttpPost]
        [Route("TestDriveReport")]
        public ActionResult TestDriveReport(RelatorioTestDriveFiltroModel Filtros)
        {
            try
            {
                // The check runs only when a validity date is sent. DateTime.Now includes the time
                // of day, so a date of today at 00:00 already counts as earlier than now at any
                // later hour of that day.
                if (Filtros.CarteiraHabilitacaoValidade != null && Filtros.CarteiraHabilitacaoValidade < DateTime.Now)
                {
                    // This exception is caught below and returned as 400 with this text before any
                    // PDF work starts.
                    throw new Exception("Data de validade da CNH menor que a data atual.");
                }

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                FormularioTestDriveReport formulario = new FormularioTestDriveReport(new MelveLin.Fabrica.Selrozo.Modulos.DadosFormularioTestDriveModulo().GetDadosRelatorio(Filtros, 0, 0), pdf);

                formulario.Close();

                byte[] byteArray = ms.ToArray();

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"testDriveReport.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(byteArray, "application/pdf");

            }
            catch (Exception erro)
            {
                return StatusCode(400, erro.Message);
            }
        }

        /// <summary>
        /// The module returns finished PDF bytes. The file name embeds the proposta number, so
        /// proposta 1520 gives PedidoDeVenda_1520.pdf.
        /// </summary>
        [HttpGet("PedidoDeVenda/{empresa}/{revenda}/{proposta}/{usuario}")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        public ActionResult PedidoDeVenda(int empresa, int revenda, int proposta, int usuario)
        {
            try
            {
                ToyRelatoriosModulo relatoriosModulo = new ToyRelatoriosModulo();

                byte[] byteArray = relatoriosModulo.PedidoDeVenda(empresa, revenda, proposta, usuario);

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"PedidoDeVenda_{proposta.ToString()}.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(byteArray, "application/pdf");
            }
            catch (Exception erro)
            {
                // BadRequest returns 400 with the exception message as it stands.
                return BadRequest(erro.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("UsuarioPodeImprimirPedido/{Usuario}")]
        public ActionResult UsuarioPodeImprimirPedido(int Usuario)
        {
            try
            {
                // The boolean from PermissaoFuncao for the fixed code 363 is wrapped as {
                // Autorizado }, so the client receives a JSON object rather than a bare value.
                var pode = new FuncoesGerais().PermissaoFuncao(Usuario, 363);
                return Ok(new { Autorizado = pode });
            }
            catch (Exception erro)
            {
                // Unlike the test-drive actions, the message goes through RetornaMensagemUsuario
                // on the shared Conexao instance before it is sent.
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        [HttpPost("AtendimentoAoCliente/Lista/SelecionaRevenda")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), StatusCodes.Status200OK)]
        public IActionResult SelRegistroFiliais(SelRegistroSelecionaRevenda pFiltro)
        {
            // There is no try/catch here, so exceptions are not mapped by this action and leave it
            // to the framework pipeline.
            return Ok(new GerRevendaModulo().SelRegistroGerRevenda(pFiltro));
        }

        [HttpGet("AtendimentoAoCliente/Lista/Familia/{Empresa}")]
        public ActionResult<List<VeiFamiliaModel>> SelecionaFamilia(int Empresa)
        {
            try
            {
                // Only Empresa varies with the request; the other four arguments are the same on
                // every call.
                return Ok(new MelveLin.Veiculo.Modulo.VeiFamiliaModulo().SelecionarFamilia(Empresa, -1, true, true, "TODAS"));
            }
            catch (Exception erro)
            {
                return StatusCode(400, erro.Message);
            }
        }

        [HttpGet("AtendimentoAoCliente/Lista/Ocorrencia")]
        public ActionResult<List<AtendimentoAoClienteOcorrenciaResult>> ObterOcorrencias()
        {
            try
            {
                return Ok(new AtendimentoAoClienteReport().ObterOcorrencias());
            }
            catch (Exception erro)
            {
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        [HttpGet("AtendimentoAoCliente/Lista/Interesse")]
        public ActionResult<List<AtendimentoAoClienteInteresseResult>> ObterInteresses()
        {
            try
            {
                return Ok(new AtendimentoAoClienteReport().ObterInteresses("TODOS"));
            }
            catch (Exception erro)
            {
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        [HttpPost("AtendimentoAoCliente")]
        public ActionResult AtendimentoAoCliente(AtendimentoAoClienteRequest Filtros)
        {
            try
            {
                // Returning File with a download name makes ASP.NET Core send the spreadsheet as
                // an attachment named nomeArquivo.
                var planilha = new AtendimentoAoClienteReport().GeraPlanilhaExcel(Filtros);
                return File(planilha.arquivoExcel, "application/octet-stream", planilha.nomeArquivo);
            }
            catch (Exception erro)
            {
                // RetornaMensagemDeErro supplies both the status and the body; when it gives no
                // status, 500 is used.
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [HttpGet("QualidadeDeEntrega/Lista/SelecionarVendedores/{Empresa}/{Revenda}/{Usuario}")]
        public ActionResult<List<FatVendedorModel>> SelecionarVendedores(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                // Only statuses "A" and "G" receive the full vendor list for the Empresa and
                // Revenda. Any other status, including null, gets a one-item list built from the
                // caller's own id and name with an empty disponibilidade. For example, status "V"
                // yields just the requesting user.
                var usuarioStatus = GerUsuario.BuscaStatus(Usuario);
                var listaRetorno = new List<FatVendedorModel>();
                if (usuarioStatus == "A" || usuarioStatus == "G")
                {
                    listaRetorno.AddRange(new MelveLin.Faturamento.Modulo.FatVendedorModulo().SelecionarVendedores(Empresa, Revenda, true, "TODOS"));
                }
                else
                {
                    listaRetorno.Add(new FatVendedorModel{ usuario = Usuario, nome = GerUsuario.BuscaNome(Usuario), disponibilidade = ""});
                }
                return Ok(listaRetorno);
            }
            catch (Exception erro)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [HttpGet("QualidadeDeEntrega/Lista/TipoFicha")]
        public ActionResult<List<QualidadeDeEntregaTipoFichaResult>> ObterTipoFicha()
        {
            try
            {
                // The list comes straight from QualidadeDeEntregaReport, and errors are mapped the
                // same way as in the other spreadsheet actions.
                return Ok(new QualidadeDeEntregaReport().ObterTipoFicha());
            }
            catch (Exception erro)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

        [HttpPost("QualidadeDeEntrega")]
        public ActionResult QualidadeDeEntrega(QualidadeDeEntregaRequest Filtros)
        {
            try
            {
                // The request filters go unchanged to GeraPlanilhaExcel, and its bytes and file
                // name are sent as an attachment, as in AtendimentoAoCliente.
                var planilha = new QualidadeDeEntregaReport().GeraPlanilhaExcel(Filtros);
                return File(planilha.arquivoExcel, "application/octet-stream", planilha.nomeArquivo);
            }
            catch (Exception erro)
            {
                var objRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objRetorno.StatusCode ?? 500, objRetorno.Value);
            }
        }

    }
}
