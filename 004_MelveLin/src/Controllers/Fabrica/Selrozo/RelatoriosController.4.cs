/*
 * Builds dealership PDF documents and streams them inline: technical delivery checklist, delivery
 * release, plate registration term, test drive form and used vehicle evaluation form. Each action
 * reads dealership, customer, vehicle or test drive data through module objects created in the
 * constructor. It copies the needed fields into a report model, has a report class render it, and
 * returns the bytes as application/pdf with the same two headers. Three reports draw into an iText
 * PdfDocument over a MemoryStream that must be closed before it is read. The checklist renders its
 * own bytes, and the evaluation form is a fixed embedded PDF.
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
    public partial class RelatoriosController
    {
        private readonly MelveLin.Fabrica.Selrozo.Modulo.DadosRevendaModulo _dadosRevenda;
        private readonly MelveLin.Fabrica.Selrozo.Modulo.DadosClienteModulo _dadosCliente;
        private readonly MelveLin.Fabrica.Selrozo.Modulos.DadosClienteContatoModulo _dadosClienteContato;
        private readonly MelveLin.Fabrica.Selrozo.Modulos.DadosCarroModulo _dadosCarro;
        private readonly MelveLin.Fabrica.Selrozo.Modulos.DadosFormularioTestDriveModulo _dadosTestDrive;

        /// <summary>
        /// Creates every data module up front, so each controller instance carries its own set and
        /// the actions never construct them.
        /// </summary>
        public RelatoriosController()
        {
            _dadosRevenda = new MelveLin.Fabrica.Selrozo.Modulo.DadosRevendaModulo();
            _dadosCliente = new MelveLin.Fabrica.Selrozo.Modulo.DadosClienteModulo();
            _dadosClienteContato = new MelveLin.Fabrica.Selrozo.Modulos.DadosClienteContatoModulo();
            _dadosCarro = new MelveLin.Fabrica.Selrozo.Modulos.DadosCarroModulo();
            _dadosTestDrive = new MelveLin.Fabrica.Selrozo.Modulos.DadosFormularioTestDriveModulo();
            _toyAgendaSGMP = new MelveLin.Fabrica.Selrozo.Modulos.ToyAgendaSGMPModulo();
        }
        [HttpGet]
        [Route("FormularioAvaliacaoVeiculoUsado")]
        public IActionResult FormularioAvaliacaoVeiculoUsado()
        {
            try
            {
                // Nothing is generated here: a Base64 constant is decoded to bytes, so every call
                // returns the same document. A malformed constant would throw FormatException,
                // which the catch answers with 400.
                byte[] byteArray = Convert.FromBase64String(AVALIACAO_VEICULO_USADO_REPORT);

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"testDriveReport.pdf",
                    Inline = true
                };

                // File() is called without a file name, so Content-Disposition is added here.
                // nosniff keeps the browser from reinterpreting the content type.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                return File(byteArray, "application/pdf");

            }
            catch (Exception erro)
            {
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }

        [HttpGet]
        [Route("CheckListEntregaTecnica/{empresa}/{revenda}/{ficha}")]
        public ActionResult CheckListEntregaTecnica(int empresa, int revenda, long ficha)
        {
            try
            {
                // Dealership address and the customer interest for the card (ficha) are loaded
                // first. A null result would throw NullReferenceException in the initializer
                // below, and the catch answers that with 400.
                DadosRevendaModel AddressRevenda = _dadosRevenda.Get(empresa, revenda);

                DadosClienteInteresseModel clienteInteresse = _dadosCliente.GetClienteInteresse(empresa, revenda, ficha);


                // Address and phone fields come from the dealership. Cliente, Consultor, Modelo,
                // Chassi and Familia come from the customer interest.
                CheckListEntregaTecnicaModel checkListEntregaTecnica = new CheckListEntregaTecnicaModel
                {
                    Bairro = AddressRevenda.Bairro,
                    CEP = AddressRevenda.CEP,
                    Cidade = AddressRevenda.Cidade,
                    Cliente = clienteInteresse.Cliente,
                    Complemento = AddressRevenda.Complemento,
                    Concessionaria = AddressRevenda.Concessionaria,
                    Consultor = clienteInteresse.Consultor,
                    DDDFax = AddressRevenda.DDDFax,
                    DDDTelefone = AddressRevenda.DDDTelefone,
                    Email = AddressRevenda.Email,
                    Endereco = AddressRevenda.Endereco,
                    Fax = AddressRevenda.Fax,
                    Modelo = clienteInteresse.Modelo,
                    Telefone = AddressRevenda.Telefone,
                    Chassi = clienteInteresse.Chassi,
                    Familia = clienteInteresse.Familia,
                };

                CheckListEntregaTecnicaReport checkListEntregaTecnicaReport = new CheckListEntregaTecnicaReport(empresa, revenda, ficha);
                var checkList = checkListEntregaTecnicaReport.BuscarCheckListEntregaTecnica();

                // A null or empty section list means the card's model has no released checklist.
                // The action then stops with a 400 warning instead of rendering an empty PDF.
                if (checkList.Sessoes == null || checkList.Sessoes.Count == 0)
                {
                    return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemWarning("Modelo da Ficha não possuí Check-List Liberado."));
                }

                // This report returns finished bytes itself, so no PdfDocument or stream is
                // managed in this action.
                var byteArray = checkListEntregaTecnicaReport.CreatePDF(checkListEntregaTecnica, checkList);

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"checkListEntregaTecnica_{ficha.ToString()}.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(byteArray, "application/pdf");
            }
            catch (Exception erro)
            {
                var message = MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro);
                return StatusCode(400, message);
            }

        }

        [HttpGet]
        [Route("LiberacaoDeEntrega/{empresa}/{revenda}/{contato}/{ficha}")]
        public FileResult LiberacaoDeEntrega(int empresa, int revenda, long contato, long ficha)
        {
            try
            {
                // Unlike the checklist, this uses the plain customer record and also loads the
                // vehicle by contato, so the route needs both contato and ficha.
                DadosRevendaModel AddressRevenda = _dadosRevenda.Get(empresa, revenda);

                DadosClienteModel clienteInteresse = _dadosCliente.Get(empresa, revenda, ficha);

                DadosCarroModel carro = _dadosCarro.Get(empresa, revenda, contato);

                MelveLin.CRM.Compartilhado.Modulo.LiberacaoModulo liberacaoModulo = new MelveLin.CRM.Compartilhado.Modulo.LiberacaoModulo(empresa, revenda, contato, ficha);
                MelveLin.DTO.Models.CRM.Compartilhado.LiberacaoModel liberacao = liberacaoModulo.Obter();
                // Financial release is true only for the code C; N, null or any other value gives
                // false.
                var LiberacaoFinanceiro = liberacao.LiberacaoFinanceiro == "C";
                // Used vehicle documentation has three states: C gives true, N gives false, and
                // anything else, including null, leaves it null, so a missing answer stays
                // distinct from N.
                bool? DocumentacaoDoUsadoTroca = liberacao.DocumentacaoUsado switch
                {
                    "C" => true,
                    "N" => false,
                    _ => null
                };

                // The header mixes three sources: address from the dealership; Cliente, Consultor
                // and Modelo from the customer; Chassi and CorExterna from the vehicle. Marca
                // comes from a separate static lookup by company and dealership.
                LiberacaoDeEntregaModel liberacaoDeEntregaModel = new LiberacaoDeEntregaModel
                {
                    Bairro = AddressRevenda.Bairro,
                    CEP = AddressRevenda.CEP,
                    Cidade = AddressRevenda.Cidade,
                    Cliente = clienteInteresse.Cliente,
                    Complemento = AddressRevenda.Complemento,
                    Concessionaria = AddressRevenda.Concessionaria,
                    Consultor = clienteInteresse.Consultor,
                    DDDFax = AddressRevenda.DDDFax,
                    DDDTelefone = AddressRevenda.DDDTelefone,
                    Email = AddressRevenda.Email,
                    Endereco = AddressRevenda.Endereco,
                    Fax = AddressRevenda.Fax,
                    Modelo = clienteInteresse.Modelo,
                    Telefone = AddressRevenda.Telefone,
                    LiberacaoFinanceiro = LiberacaoFinanceiro,
                    DocumentacaoDoUsadoTroca = DocumentacaoDoUsadoTroca,
                    Chassi = carro.Chassi,
                    CorExterna = carro.CorExterna,
                    Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(empresa, revenda)
                };
                // The PDF is written into this in-memory stream through an iText writer, and the
                // report receives the open PdfDocument to draw into.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                LiberacaoDeEntregaReport liberacacaoDeEntrega = new LiberacaoDeEntregaReport(liberacaoDeEntregaModel, pdf);


                // Close must come before ms.ToArray, because iText writes the end of the file only
                // when the document is closed. MemoryStream.ToArray still works after the writer
                // has closed the stream.
                liberacacaoDeEntrega.Close();

                byte[] byteArray = ms.ToArray();

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"checkListEntregaTecnica_{contato.ToString()}.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(byteArray, "application/pdf");
            }
            catch (Exception)
            {
                // The catch only rethrows, so errors here reach the framework unchanged instead of
                // becoming a 400 as in the checklist. The FileResult return type leaves no room
                // for an error body.
                throw;
            }
        }

        [HttpGet]
        [Route("TermoEmplacamento/{empresa}/{revenda}/{contato}")]
        public FileResult TermoEmplacamento(int empresa, int revenda, int contato)
        {
            try
            {
                DadosClienteContatoModel ContatoCliente = _dadosClienteContato.Get(empresa, revenda, contato);

                // EnderecoMala chooses the address: 2 picks the billing (Cobranca) fields and any
                // other value picks the delivery (Entrega) fields. Each is formatted as address,
                // space, city, " - ", state; for example, address X, city Y and state Z give "X Y
                // - Z".
                TermoEmplacamentoModel termoEmplacamento = new TermoEmplacamentoModel
                {
                    Cliente = ContatoCliente.Cliente,
                    RG = ContatoCliente.Identidade,
                    CPF = ContatoCliente.CPF,
                    Endereco = ContatoCliente.EnderecoMala == 2 ? $"{ContatoCliente.EnderecoCobranca} {ContatoCliente.MunicipioCobranca} - {ContatoCliente.UFCobranca}" : $"{ContatoCliente.EnderecoEntrega} {ContatoCliente.MunicipioEntrega} - {ContatoCliente.UFEntrega}",
                    Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(empresa, revenda)

                };
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                TermoEplacamentoReport termoEplacamentoReport = new TermoEplacamentoReport(termoEmplacamento, pdf);


                // Closed before the stream is read, for the same reason as the delivery release.
                termoEplacamentoReport.Close();

                byte[] byteArray = ms.ToArray();

                var cd = new System.Net.Mime.ContentDisposition
                {
                    FileName = $"TermoEmplacamento_{contato.ToString()}.pdf",
                    Inline = true
                };

                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                return File(byteArray, "application/pdf");
            }
            catch (Exception)
            {
                throw;
            }
        }

        [HttpGet]
        [Route("TestDriveCompletoReport/{empresa}/{revenda}/{cliente}")]
        public IActionResult TestDriveCompletoReport(int empresa, int revenda, int cliente)
        {
            try
            {

                // The route's cliente is passed as the third key to the test drive lookup.
                DadosTestDriveModel DadosTD = _dadosTestDrive.Get(empresa, revenda, cliente);

                TestDriveCompletoModel TDCompleto = new TestDriveCompletoModel()
                {
                    Nome = DadosTD.Cliente,
                    Habilitacao = DadosTD.Habilitacao,
                    Validade = DadosTD.HabilitacaoValidade,
                    VeiculoTestado = DadosTD.Veiculo,
                    PLaca = DadosTD.Placa,
                    Cor = DadosTD.CorExterna,
                    Marca = MelveLin.Geral.Modulos.GerMarcaModulo.ObterMarca(empresa, revenda)
                };

                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                PdfDocument pdf = new PdfDocument(new PdfWriter(ms));

                FormularioTestDriveCompletoReport formulario = new FormularioTestDriveCompletoReport(TDCompleto, pdf);

                // Closed before the stream is read; without this, the returned bytes would be an
                // incomplete PDF.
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
                // Unlike the two reports above, errors here are caught and answered with 400 and
                // the user messages.
                return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(erro));
            }
        }
    }
}
