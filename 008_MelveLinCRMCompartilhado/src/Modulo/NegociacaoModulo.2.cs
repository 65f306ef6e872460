/*
 * Builds a vehicle purchase proposal as a PDF for one order (Proposta). It checks the user's
 * rights, then reads dealer, order, client, vehicle, payment and accessory data through separate
 * data modules and maps each into a print model, with dates as dd/MM/yyyy and money as
 * current-culture currency strings. The print models are combined into one PedidoDeVendaModel,
 * which PropostaCompraVeiculoReport writes into a memory stream, and the bytes are returned with
 * an attachment header. The order lookup must come before the 753, 826 and title checks because
 * they read its fields. The client lookup must come before the LGPD lookup because that uses the
 * client's CodCliente.
 */
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using iText.Kernel.Pdf;
using iText.Layout.Element;
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.VeiculoCompartilhado.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Text;
using DoubleExtensions = MelveLin.Utils.Extensions.DoubleExtensions;

namespace MelveLin.CRM.Compartilhado.Modulo
{
    public partial class NegociacaoModulo
    {
        /// <summary>
        /// Builds the purchase-proposal PDF from the order behind the proposal. Each permission
        /// check throws with status 412 before any report data is loaded.
        /// </summary>
        public ImprimirPropostaCompraVeiculoResponse ObterPropostaCompraVeiculoPDF(ImprimirPropostaCompraVeiculoRequest request)
        {

            // Right 363 is checked before any module is created or any lookup runs, so a user
            // without it causes no reads at all.
            if (!new FuncoesGerais().PermissaoFuncao(request.Usuario, 363, null))
                throw new BeltaroException("Usuário não tem permissão para imprimir pedido (363).", "", null, 412);

            // Each module is created once and reused for every read of its kind below, and
            // dadosPagamentoModulo serves five payment queries.
            var dadosRevendaModulo = new DadosRevendaModulo();
            var dadosPedidoModulo = new DadosPedidoModulo();
            var dadosClienteContatoModulo = new DadosClienteContatoModulo();
            var dadosVeiculoModulo = new DadosVeiculoModulo();
            var dadosPagamentoModulo = new DadosPagamentoModulo();
            var dadosPedidoAcessorioModulo = new DadosPedidoAcessorioModulo();


            // The dealer is read by Empresa and Revenda only, and the result's properties are read
            // directly with no null test.
            var dadosRevendaDB = dadosRevendaModulo.Get(request.Empresa, request.Revenda);

            // Phone and fax are joined as "DDD - number": DDD 11 and number 5555-1234 give "11 -
            // 5555-1234", and empty parts still leave " - ". Marca is looked up again later for
            // the brand test.
            var dadosRevenda = new PedidoDeVendaRevendaModel
            {
                Concessionaria = dadosRevendaDB.Concessionaria,
                Endereco = dadosRevendaDB.Endereco,
                Complemento = dadosRevendaDB.Complemento,
                Bairro = dadosRevendaDB.Bairro,
                CEP = dadosRevendaDB.CEP,
                Cidade = dadosRevendaDB.Cidade,
                InscricaoEstadual = dadosRevendaDB.InscricaoEstadual,
                CNPJ = dadosRevendaDB.CNPJ,
                Fone = string.Format("{0} - {1}", dadosRevendaDB.DDDTelefone, dadosRevendaDB.Telefone),
                Email = dadosRevendaDB.EmailTrabalho,
                Fax = string.Format("{0} - {1}", dadosRevendaDB.DDDFax, dadosRevendaDB.Fax),
                Marca = GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda),
                LogoMarca = GerRevendaModulo.LogoMarca(request.Empresa, request.Revenda)
            };

            // The order is keyed by the proposal number, and the client and vehicle are then
            // reached through it.
            var dadosPedido = dadosPedidoModulo.Get(request.Empresa, request.Revenda, request.Proposta);

            // The order is the only lookup checked for null. If the client or vehicle lookups
            // return nothing, the property reads below will fail.
            if (dadosPedido == null)
                throw new BeltaroException("Não foi encontado dados do pedido (CAC_ATIVIDADE).", "", null, 412);

            // Two further rights apply: 753 to print an unapproved proposal and 826 to print a
            // firm order.
            if (dadosPedido.PropostaAprovada == 'N' && !new FuncoesGerais().PermissaoFuncao(request.Usuario, 753, null))
                throw new BeltaroException("Usuário não tem permissão para imprimir proposta não aprovada (753).", "", null, 412);

            // The firm-order right is checked only when FirmOrder is 'S', so any other value skips
            // it.
            if(dadosPedido.FirmOrder == 'S' && !new FuncoesGerais().PermissaoFuncao(request.Usuario, 826, null))
                throw new BeltaroException("Usuário não tem permissão para imprimir proposta Firm Order (826).", "", null, 412);

            // The title comes from a parameter that depends on the approval state, and the error
            // message names the parameter that is missing.
            if (string.IsNullOrEmpty(dadosPedido.Titulo))
                throw new BeltaroException("Falta parâmetro [Impressão do Titulo da Proposta " + (dadosPedido.PropostaAprovada == 'N' ? "Aberta (VEI_PARAMETRO.TITULO_PROPOSTA_ABERTA)" : "Aprovada (VEI_PARAMETRO.TITULO_PROPOSTA_APROVADA)") + "].");


            // An unset PrevisaoEntrega is the default DateTime, which formats as 01/01/0001, so it
            // prints as " / / ". ValorLiquido is vehicle + optionals + freight + insurance − bonus
            // − discount, and accessories are left out: 100,000 + 5,000 + 2,000 + 1,000 − 3,000 −
            // 4,000 = 101,000. The signature line combines the dealer's city with the day, the
            // full month name in the current culture and the year.
            var dadosPedidoVendaPedido = new PedidoVendaPedidoModel
            {
                PropostaAprovada = dadosPedido.PropostaAprovada,
                NumPedido = dadosPedido.NumPedido,
                DataPedido = dadosPedido.DataPedido.ToString("dd/MM/yyyy"),
                PrevisaoEntrega = (dadosPedido.PrevisaoEntrega.ToString("dd/MM/yyyy") != "01/01/0001" ? dadosPedido.PrevisaoEntrega.ToString("dd/MM/yyyy") : " / / "),
                Vendedor = dadosPedido.Vendedor,
                TipoVenda = dadosPedido.TipoDeVenda,
                ValorVeiculo = dadosPedido.ValorVeiculo.ToString("C"),
                ValorSeguro = dadosPedido.ValorSeguro.ToString("C"),
                ValorFrete = dadosPedido.ValorFrete.ToString("C"),
                ValorDesconto = dadosPedido.ValorDesconto.ToString("C"),
                ValorBonus = dadosPedido.ValorBonus.ToString("C"),
                ValorOpcionais = dadosPedido.ValorOpcionais.ToString("C"),
                ValorAcessorios = dadosPedido.ValorAcessorios.ToString("C"),
                ValorLiquido = (dadosPedido.ValorVeiculo + dadosPedido.ValorOpcionais + dadosPedido.ValorFrete + dadosPedido.ValorSeguro - dadosPedido.ValorBonus - dadosPedido.ValorDesconto).ToString("C"),
                Observacoes = dadosPedido.Observacoes,
                DataPropostaAssinatura = string.Format("{0}, {1} de {2} de {3}", dadosRevenda.Cidade, dadosPedido.DataPedido.ToString("dd"), dadosPedido.DataPedido.ToString("MMMM"), dadosPedido.DataPedido.ToString("yyyy")),
                Titulo = dadosPedido.Titulo
            };

            // The client is found through the order's Contato, not through any field of the
            // request.
            int contato = dadosPedido.Contato;
            // Only the order lookup is null-checked, so a missing contact makes the property reads
            // of the next statement throw.
            var dadosCliente = dadosClienteContatoModulo.Get(request.Empresa, request.Revenda, contato);
            // EnderecoMala 2 selects all billing address fields, and any other value selects
            // delivery fields. For PessoaFisicaJuridica "F", the CPF is left-padded with zeros to
            // 11 digits, so a 9-digit value gains two leading zeros, and RGIE takes Identidade.
            // Otherwise CNPJ and InscricaoEstadual are used. Fone and FoneCom come from the same
            // phone fields, and a null birth or foundation date prints as empty.
            var dadosPedidoVendaCliente = new PedidoDeVendaClienteModel
            {
                Cliente = dadosCliente.Cliente,
                Fone = string.Format("{0} - {1}", dadosCliente.DDDTelefone, dadosCliente.Telefone),
                DataNascFund = (dadosCliente.DtaNascFundacao != null ? dadosCliente.DtaNascFundacao.Value.ToString("dd/MM/yyyy") : ""),
                Endereco = dadosCliente.EnderecoMala == 2 ? dadosCliente.EnderecoCobranca : dadosCliente.EnderecoEntrega,
                Cel = string.Format("{0} - {1}", dadosCliente.DDDCelular, dadosCliente.Celular),
                CPFCNPJ = dadosCliente.PessoaFisicaJuridica == "F" ? dadosCliente.CPF.PadLeft(11, '0') : dadosCliente.CNPJ,
                Bairro = dadosCliente.EnderecoMala == 2 ? dadosCliente.BairroCobranca : dadosCliente.BairroEntrega,
                Compl = dadosCliente.EnderecoMala == 2 ? dadosCliente.ComplementoCobranca : dadosCliente.ComplementoEntrega,
                FoneCom = string.Format("{0} - {1}", dadosCliente.DDDTelefone, dadosCliente.Telefone),
                RGIE = dadosCliente.PessoaFisicaJuridica == "F" ? dadosCliente.Identidade : dadosCliente.InscricaoEstadual,
                Cidade = dadosCliente.EnderecoMala == 2 ? dadosCliente.MunicipioCobranca + " - " + dadosCliente.UFCobranca : dadosCliente.MunicipioEntrega + " - " + dadosCliente.UFEntrega,
                Contato = dadosCliente.ContatoPreferencial,
                CEP = dadosCliente.EnderecoMala == 2 ? dadosCliente.CEPCobranca : dadosCliente.CEPEntrega,
                Email = dadosCliente.EmailCasa
            };

            // Vehicle data is read by proposal. Ano prints as "manufacture/model" year, and
            // Opcionais is always left empty here.
            var dadosVeiculo = dadosVeiculoModulo.Get(request.Empresa, request.Revenda, request.Proposta);
            var dadosPedidoVendaVeiculo = new PedidoVendaVeiculoModel
            {
                NovoUsado = dadosVeiculo.NovoUsado,
                Modelo = dadosVeiculo.ModeloDesc,
                Marca = dadosVeiculo.MarcaDesc,
                Placa = dadosVeiculo.Placa,
                Chassi = dadosVeiculo.Chassi,
                CorExterna = dadosVeiculo.CorExterna,
                CorInterna = dadosVeiculo.CorInterna,
                Ano = string.Format("{0}/{1}", dadosVeiculo.AnoFabricacao, dadosVeiculo.AnoModelo),
                Combustivel = dadosVeiculo.Combustivel,
                Portas = dadosVeiculo.Portas,
                KM = dadosVeiculo.Quilometragem,
                Renavam = dadosVeiculo.Renavam,
                NumMotor = dadosVeiculo.Motor,
                Opcionais = "",
                CodigoCombustivel = dadosVeiculo.CodigoCombustivel
            };

            // Each own-funds payment becomes a line of description, due date and amount. The
            // RecursosProprios, Resumo, Usados, Outros and Acessorio lists are not created in this
            // method, so the model must supply them.
            var dadosPagamentoRecursosProprios = dadosPagamentoModulo.GetRecursosProprios(request.Empresa, request.Revenda, request.Proposta);
            foreach (DadosPagamentoModel value in dadosPagamentoRecursosProprios)
            {
                dadosPedidoVendaPedido.RecursosProprios.Add(new FormaPagamentoRecursosProprios(value.DescPagamento, value.DataVencimento.ToString("dd/MM/yyyy"), value.ValorPagamento.ToString("C")));
            }
            // The summary holds only a condition description and an amount, with no date.
            var dadosPagamentoResumo = dadosPagamentoModulo.GetResumo(request.Empresa, request.Revenda, request.Proposta);
            foreach (DadosPagamentoResumoModel value in dadosPagamentoResumo)
            {
                dadosPedidoVendaPedido.Resumo.Add(new FormaPagamentoResumo(value.DesCondicao, value.ValPagamento.ToString("C")));
            }
            // Financing is a single record rather than a list, so it may come back null.
            var dadosPagamentoFinanciadora = dadosPagamentoModulo.GetFinanciamento(request.Empresa, request.Revenda, request.Proposta);
            // Financing is printed only when a financing record exists and its amount is positive.
            if (dadosPagamentoFinanciadora != null && dadosPagamentoFinanciadora.ValPagamento > 0)
                dadosPedidoVendaPedido.Financiadora = new FormaPagamentoFinanciadora(dadosPagamentoFinanciadora.NomeFinanceira, dadosPagamentoFinanciadora.DataVencimento.ToString("dd/MM/yyyy"), 
                    dadosPagamentoFinanciadora.ValPagamento.ToString("C"), dadosPagamentoFinanciadora.ValParcelas.ToString("C"), dadosPagamentoFinanciadora.QtdParcelas.ToString());
            
            // For each trade-in vehicle, empty or null texts become "", Placa is passed as it is,
            // and the fuel code is turned into a description by a new ToyCombustivelModulo per
            // vehicle.
            var dadosPagamentoUsados = dadosPagamentoModulo.GetUsados(request.Empresa, request.Revenda, request.Proposta);
            foreach(DadosPagamentoUsadoModel value in dadosPagamentoUsados)
            {
                dadosPedidoVendaPedido.Usados.Add(new FormaPagamentoUsados()
                {
                    Renavam = string.IsNullOrEmpty(value.Renavam) ? "" : value.Renavam,
                    Modelo = string.IsNullOrEmpty(value.Modelo) ? "" : value.Modelo,
                    ValPagamento = value.ValPagamento.ToString("C"),
                    AnoFabricacaoModelo = $"{value.AnoFabricacao}/{value.AnoModelo}",
                    Cor = string.IsNullOrEmpty(value.Cor) ? "" : value.Cor,
                    Combustivel = new ToyCombustivelModulo().ObterDesCombustivel(value.Combustivel),
                    Placa = value.Placa,
                    Portas = value.Portas.ToString(),
                    Chassi = string.IsNullOrEmpty(value.Chassi) ? "" : value.Chassi,
                    Kilometragem = value.Kilometragem.ToString()
                });
            }
            // Other payments are mapped the same way as own funds, with description, due date and
            // amount.
            var dadosPagamentoOutros = dadosPagamentoModulo.GetOutros(request.Empresa, request.Revenda, request.Proposta);
            foreach (DadosPagamentoModel value in dadosPagamentoOutros)
            {
                dadosPedidoVendaPedido.Outros.Add(new FormaPagamentoOutros(value.DescPagamento, value.DataVencimento.ToString("dd/MM/yyyy"), value.ValorPagamento.ToString("C")));
            }
            // Each accessory is labelled "OpcionalPub - DescOpcional". Its value is passed twice,
            // with a zero formatted as currency between them.
            var dadosPedidoAcessorio = dadosPedidoAcessorioModulo.Get(request.Empresa, request.Revenda, request.Proposta);
            foreach (DadosPedidoAcessorioModel value in dadosPedidoAcessorio)
            {
                dadosPedidoVendaPedido.Acessorio.Add(new PedidoVendaPedidoAcessorioItemModel(
                    string.Format("{0} - {1}", value.OpcionalPub, value.DescOpcional),
                    value.ValOpcional.ToString("C"),
                    0.ToString("C"),
                    value.ValOpcional.ToString("C")));
            }
            // Other brands keep these defaults, so Lgpd stays null and GerarPrazoEntrega stays
            // false.
            PropFatClienteLGPDModel propostaGeralLGPD = null;
            bool gerarPrazoEntrega = false;
            // Only the "RENA" brand adds the LGPD consent data and the delivery-deadline section.
            if(GerMarcaModulo.ObterMarca(request.Empresa, request.Revenda) == "RENA")
            {
               // This call needs dadosCliente.CodCliente, so it depends on the client lookup above
               // having succeeded.
               propostaGeralLGPD = new PropostaGeralModulo().BuscaDadosLGPD(request.Empresa, request.Revenda, request.Proposta, dadosCliente.CodCliente);
                gerarPrazoEntrega = true;
            }

            // All print models come together here, and the report reads only this object.
            var relatorio = new PedidoDeVendaModel()
            {
                Revenda = dadosRevenda,
                Cliente = dadosPedidoVendaCliente,
                Pedido = dadosPedidoVendaPedido,
                Veiculo = dadosPedidoVendaVeiculo,
                Lgpd = propostaGeralLGPD,
                GerarPrazoEntrega = gerarPrazoEntrega
            };

            // The response is filled with the PDF bytes first and the header second.
            var response = new ImprimirPropostaCompraVeiculoResponse();

            using MemoryStream stream = new MemoryStream();
            // Close finishes the PDF into the stream, so the bytes must be read after it and not
            // before.
            new PropostaCompraVeiculoReport(relatorio, new PdfDocument(new PdfWriter(stream))).Close();
            // MemoryStream.ToArray returns the written contents even after the stream has been
            // closed.
            response.File = stream.ToArray();
            // ContentDisposition makes the response a downloadable attachment named after the
            // proposal number.
            var header = new ContentDisposition
            {
                FileName = $"{"PropostaCompraVeiculo_"}{request.Proposta.ToString()}.pdf",
                DispositionType = DispositionTypeNames.Attachment
            };
            // For proposal 1234, the header reads along the lines of attachment;
            // filename=PropostaCompraVeiculo_1234.pdf.
            response.Header = header.ToString();

            return response;
        }
    }
}
