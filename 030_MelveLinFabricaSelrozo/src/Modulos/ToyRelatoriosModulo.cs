/*
 * Builds a sales-order PDF for one proposal and returns its bytes. PedidoDeVenda loads the dealer
 * and order data and checks the user's permissions and the proposal title. It then maps the
 * dealer, client, vehicle and order into report models. ProcessaPedidoDeVendaPedido adds payment,
 * trade-in and accessory rows to the order model before it is handed to PedidoDeVendaReport. Each
 * method creates its own data modules, so no state is kept between calls. Dates use "dd/MM/yyyy"
 * and amounts use the current culture's "C" currency format.
 */
using System.IO;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using iText.Kernel.Pdf;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Stateless report builder: every call to PedidoDeVenda gathers fresh data for the given
    /// company, dealer and proposal.
    /// </summary>
    public class ToyRelatoriosModulo
    {
        /// <summary>
        /// Throws BeltaroException with code 412 on the first failed check. Checks run in order:
        /// base print permission 363, then 753 for unapproved proposals, then 826 for Firm Order
        /// proposals, then the title.
        /// </summary>
        private void ValidaPermissoesUsuario(DadosPedidoModel dadosPedidoModel, int usuario)
        {
            if (!new FuncoesGerais().PermissaoFuncao(usuario, 363))
                throw new BeltaroException("Usuário não tem permissão para imprimir pedido (363).", null, 412);

            if (dadosPedidoModel.PropostaAprovada == 'N' && !new FuncoesGerais().PermissaoFuncao(usuario, 753))
                throw new BeltaroException("Usuário não tem permissão para imprimir proposta não aprovada (753).", null, 412);

            if (dadosPedidoModel.FirmOrder == 'S' && !new FuncoesGerais().PermissaoFuncao(usuario, 826))
                throw new BeltaroException("Usuário não tem permissão para imprimir proposta Firm Order (826).", null, 412);

            // The message names the missing parameter by approval state: 'N' points to the
            // open-proposal title parameter, and any other value points to the approved one.
            if (string.IsNullOrEmpty(dadosPedidoModel.Titulo))
                throw new BeltaroException("Falta parâmetro [Impressão do Titulo da Proposta " + (dadosPedidoModel.PropostaAprovada == 'N' ? "Aberta (VEI_PARAMETRO.TITULO_PROPOSTA_ABERTA)" : "Aprovada (VEI_PARAMETRO.TITULO_PROPOSTA_APROVADA)") + "].", null, 412);
        }

        /// <summary>
        /// Returns the finished PDF as a byte array. Permission and title failures surface as
        /// BeltaroException 412 before any client, vehicle or payment data is read.
        /// </summary>
        public byte[] PedidoDeVenda(int empresa, int revenda, int proposta, int usuario)
        {
            DadosRevendaModulo dadosRevendaModulo = new DadosRevendaModulo();
            DadosPedidoModulo dadosPedidoModulo = new DadosPedidoModulo();
            // The dealer record is loaded once and reused for the dealer header and for the city
            // in the signature line of the order model.
            DadosRevendaModel dadosRevendaModel = dadosRevendaModulo.Get(empresa, revenda);

            PedidoDeVendaRevendaModel pedidoDeVendaRevenda = RetornaModelPedidoDeVendaRevenda(empresa, revenda, dadosRevendaModel);
            DadosPedidoModel dadosPedidoModel = dadosPedidoModulo.Get(empresa, revenda, proposta);

            // Validation needs the loaded order, because PropostaAprovada, FirmOrder and Titulo
            // decide which checks apply. It runs before the remaining queries, so a rejected user
            // triggers no further lookups.
            ValidaPermissoesUsuario(dadosPedidoModel, usuario);
            
            PedidoVendaPedidoModel pedidoDeVendaPedido = RetornaModelPedidoDeVendaPedido(dadosPedidoModel, dadosRevendaModel);
            // The client is looked up by the order's Contato, not by the proposal number.
            PedidoDeVendaClienteModel pedidoDeVendaCliente = RetornaModelPedidoDeVendaCliente(empresa, revenda, dadosPedidoModel.Contato);
            PedidoVendaVeiculoModel pedidoDeVendaVeiculo = RetornaModelPedidoDeVendaVeiculo(empresa, revenda, proposta);
            
            // This fills the order model's lists in place. It has to run before the report is
            // constructed, because the report receives the same object.
            ProcessaPedidoDeVendaPedido(empresa, revenda, proposta, pedidoDeVendaPedido);
            
            PedidoDeVendaModel pedidoDeVenda = new PedidoDeVendaModel();
            pedidoDeVenda.Revenda = pedidoDeVendaRevenda;
            pedidoDeVenda.Cliente = pedidoDeVendaCliente;
            pedidoDeVenda.Pedido = pedidoDeVendaPedido;
            pedidoDeVenda.Veiculo = pedidoDeVendaVeiculo;

            // The PDF writer outputs into this in-memory stream. ToArray still returns the buffer
            // contents even if the stream was closed along with the document.
            var stream = new MemoryStream();
            PdfDocument pdf1 = new PdfDocument(new PdfWriter(stream));
            
            // Closing the report finishes the PDF into the stream, so the bytes are read only
            // after this call.
            new PedidoDeVendaReport(pedidoDeVenda, pdf1).Close();

            return stream.ToArray();
        }

        /// <summary>
        /// Appends rows to the lists and the Financiadora field of the given order model, in this
        /// order: own-resource payments, summary, financing, used vehicles, other payments,
        /// accessories. Each list gets one row per record returned by its query.
        /// </summary>
        private void ProcessaPedidoDeVendaPedido(int empresa, int revenda, int proposta, PedidoVendaPedidoModel reportPedidoDeVendaPedido)
        {
            DadosPagamentoModulo dadosPagamentoModulo = new DadosPagamentoModulo();
            DadosPedidoAcessorioModulo dadosPedidoAcessorioModulo = new DadosPedidoAcessorioModulo();

            foreach (DadosPagamentoModel dadosPagamentoModel in dadosPagamentoModulo.GetRecursosProprios(empresa, revenda, proposta))
            {
                reportPedidoDeVendaPedido.RecursosProprios.Add(new FormaPagamentoRecursosProprios(
                    dadosPagamentoModel.DescPagamento,
                    dadosPagamentoModel.DataVencimento.ToString("dd/MM/yyyy"),
                    dadosPagamentoModel.ValorPagamento.ToString("C")
                ));
            }

            foreach (DadosPagamentoResumoModel dadosPagamentoResumoModel in dadosPagamentoModulo.GetResumo(empresa, revenda, proposta))
            {
                reportPedidoDeVendaPedido.Resumo.Add(new FormaPagamentoResumo(
                    dadosPagamentoResumoModel.DesCondicao,
                    dadosPagamentoResumoModel.ValPagamento.ToString("C")
                ));
            }

            DadosPagamentoFinanciamentoModel dadosPagamentoFinanciamentoModel = dadosPagamentoModulo.GetFinanciamento(empresa, revenda, proposta);
            // The financing block is set only when a record exists and its amount is positive.
            // Otherwise Financiadora keeps whatever value the model already had.
            if (dadosPagamentoFinanciamentoModel != null && dadosPagamentoFinanciamentoModel.ValPagamento > 0)
            {
                reportPedidoDeVendaPedido.Financiadora = new FormaPagamentoFinanciadora(
                    dadosPagamentoFinanciamentoModel.NomeFinanceira,
                    dadosPagamentoFinanciamentoModel.DataVencimento.ToString("dd/MM/yyyy"),
                    dadosPagamentoFinanciamentoModel.ValPagamento.ToString("C"),
                    dadosPagamentoFinanciamentoModel.ValParcelas.ToString("C"),
                    dadosPagamentoFinanciamentoModel.QtdParcelas.ToString()
                );
            }

            // Each trade-in vehicle becomes one row. Renavam, Modelo, Cor and Chassi turn null or
            // empty into "", while Placa is copied unchanged. The fuel code is translated to a
            // description through ToyCombustivelModulo.
            foreach (DadosPagamentoUsadoModel dadosPagamentoUsadoModel in dadosPagamentoModulo.GetUsados(empresa, revenda, proposta))
            {
                reportPedidoDeVendaPedido.Usados.Add(new FormaPagamentoUsados()
                {
                    Renavam = string.IsNullOrEmpty(dadosPagamentoUsadoModel.Renavam) ? "" : dadosPagamentoUsadoModel.Renavam,
                    Modelo = string.IsNullOrEmpty(dadosPagamentoUsadoModel.Modelo) ? "" : dadosPagamentoUsadoModel.Modelo,
                    ValPagamento = dadosPagamentoUsadoModel.ValPagamento.ToString("C"),
                    AnoFabricacaoModelo = $"{dadosPagamentoUsadoModel.AnoFabricacao}/{dadosPagamentoUsadoModel.AnoModelo}",
                    Cor = string.IsNullOrEmpty(dadosPagamentoUsadoModel.Cor) ? "" : dadosPagamentoUsadoModel.Cor,
                    Combustivel = new ToyCombustivelModulo().ObterDesCombustivel(dadosPagamentoUsadoModel.Combustivel),
                    Placa = dadosPagamentoUsadoModel.Placa,
                    Portas = dadosPagamentoUsadoModel.Portas.ToString(),
                    Chassi = string.IsNullOrEmpty(dadosPagamentoUsadoModel.Chassi) ? "" : dadosPagamentoUsadoModel.Chassi,
                    Kilometragem = dadosPagamentoUsadoModel.Kilometragem.ToString()
                });
            }

            foreach (DadosPagamentoModel dadosPagamentoModel in dadosPagamentoModulo.GetOutros(empresa, revenda, proposta))
            {
                reportPedidoDeVendaPedido.Outros.Add(new FormaPagamentoOutros(
                    dadosPagamentoModel.DescPagamento,
                    dadosPagamentoModel.DataVencimento.ToString("dd/MM/yyyy"),
                    dadosPagamentoModel.ValorPagamento.ToString("C")
                ));
            }

            // Each accessory row is labelled "OpcionalPub - DescOpcional". ValOpcional fills the
            // second and fourth arguments, and the third is always zero in currency format.
            foreach (DadosPedidoAcessorioModel dadosPedidoAcessorioModel in dadosPedidoAcessorioModulo.Get(empresa, revenda, proposta))
            {
                reportPedidoDeVendaPedido.Acessorio.Add(new PedidoVendaPedidoAcessorioItemModel(
                    $"{dadosPedidoAcessorioModel.OpcionalPub} - {dadosPedidoAcessorioModel.DescOpcional}",
                    dadosPedidoAcessorioModel.ValOpcional.ToString("C"),
                    0.ToString("C"),
                    dadosPedidoAcessorioModel.ValOpcional.ToString("C")

                ));
            }
        }

        /// <summary>
        /// Maps the proposal's vehicle record to the report model. Opcionais is always empty here,
        /// and Ano joins manufacture year and model year as "fabrication/model".
        /// </summary>
        private PedidoVendaVeiculoModel RetornaModelPedidoDeVendaVeiculo(int empresa, int revenda, int proposta)
        {
            DadosVeiculoModulo dadosVeiculoModulo = new DadosVeiculoModulo();
            DadosVeiculoModel dadosVeiculoModel = dadosVeiculoModulo.Get(empresa, revenda, proposta);

            return new PedidoVendaVeiculoModel
            {
                NovoUsado = dadosVeiculoModel.NovoUsado,
                Modelo = dadosVeiculoModel.ModeloDesc,
                Marca = dadosVeiculoModel.MarcaDesc,
                Placa = dadosVeiculoModel.Placa,
                Chassi = dadosVeiculoModel.Chassi,
                CorExterna = dadosVeiculoModel.CorExterna,
                CorInterna = dadosVeiculoModel.CorInterna,
                Ano = string.Format("{0}/{1}", dadosVeiculoModel.AnoFabricacao, dadosVeiculoModel.AnoModelo),
                Combustivel = dadosVeiculoModel.Combustivel,
                Portas = dadosVeiculoModel.Portas,
                KM = dadosVeiculoModel.Quilometragem,
                Renavam = dadosVeiculoModel.Renavam,
                NumMotor = dadosVeiculoModel.Motor,
                Opcionais = string.Empty,
                CodigoCombustivel = dadosVeiculoModel.CodigoCombustivel,
            };
        }

        /// <summary>
        /// Builds the client block from the contact record. When EnderecoMala equals 2, address,
        /// district, complement, city/UF and CEP come from the billing fields; any other value uses
        /// the delivery fields.
        /// </summary>
        private PedidoDeVendaClienteModel RetornaModelPedidoDeVendaCliente(int empresa, int revenda, int contato)
        {
            DadosClienteContatoModulo dadosClienteContatoModulo = new DadosClienteContatoModulo();
            DadosClienteContatoModel dadosClienteContatoModel = dadosClienteContatoModulo.Get(empresa, revenda, contato);

            PedidoDeVendaClienteModel pedidoDeVendaCliente = new PedidoDeVendaClienteModel
            {
                Cliente = dadosClienteContatoModel.Cliente,
                Fone = string.Format("{0} - {1}", dadosClienteContatoModel.DDDTelefone, dadosClienteContatoModel.Telefone),
                DataNascFund = dadosClienteContatoModel.DtaNascFundacao?.ToString("dd/MM/yyyy") ?? "",
                Endereco = dadosClienteContatoModel.EnderecoMala == 2 ? dadosClienteContatoModel.EnderecoCobranca : dadosClienteContatoModel.EnderecoEntrega,
                Cel = string.Format("{0} - {1}", dadosClienteContatoModel.DDDCelular, dadosClienteContatoModel.Celular),
                CPFCNPJ = dadosClienteContatoModel.PessoaFisicaJuridica == "F" ? dadosClienteContatoModel.CPF.PadLeft(11, '0') : dadosClienteContatoModel.CNPJ,
                Bairro = dadosClienteContatoModel.EnderecoMala == 2 ? dadosClienteContatoModel.BairroCobranca : dadosClienteContatoModel.BairroEntrega,
                Compl = dadosClienteContatoModel.EnderecoMala == 2 ? dadosClienteContatoModel.ComplementoCobranca : dadosClienteContatoModel.ComplementoEntrega,
                FoneCom = string.Format("{0} - {1}", dadosClienteContatoModel.DDDTelefone, dadosClienteContatoModel.Telefone),
                RGIE = dadosClienteContatoModel.PessoaFisicaJuridica == "F" ? dadosClienteContatoModel.Identidade : dadosClienteContatoModel.InscricaoEstadual,
                Cidade = dadosClienteContatoModel.EnderecoMala == 2 ? dadosClienteContatoModel.MunicipioCobranca + " - " + dadosClienteContatoModel.UFCobranca : dadosClienteContatoModel.MunicipioEntrega + " - " + dadosClienteContatoModel.UFEntrega,
                Contato = dadosClienteContatoModel.ContatoPreferencial,
                CEP = dadosClienteContatoModel.EnderecoMala == 2 ? dadosClienteContatoModel.CEPCobranca : dadosClienteContatoModel.CEPEntrega,
                Email = dadosClienteContatoModel.EmailCasa
            };

            return pedidoDeVendaCliente;
        }

        /// <summary>
        /// Copies order fields into display strings. Every monetary field is formatted as currency
        /// and both dates as day/month/year.
        /// </summary>
        private PedidoVendaPedidoModel RetornaModelPedidoDeVendaPedido(DadosPedidoModel dadosPedidoModel, DadosRevendaModel dadosRevendaModel)
        {
            PedidoVendaPedidoModel pedidoDeVendaPedido = new PedidoVendaPedidoModel();
            pedidoDeVendaPedido.PropostaAprovada = dadosPedidoModel.PropostaAprovada;
            pedidoDeVendaPedido.NumPedido = dadosPedidoModel.NumPedido;
            pedidoDeVendaPedido.DataPedido = dadosPedidoModel.DataPedido.ToString("dd/MM/yyyy");
            // An unset PrevisaoEntrega, the default DateTime that renders as 01/01/0001, prints as
            // " / / " instead of a date.
            pedidoDeVendaPedido.PrevisaoEntrega = dadosPedidoModel.PrevisaoEntrega.ToString("dd/MM/yyyy") != "01/01/0001" ? dadosPedidoModel.PrevisaoEntrega.ToString("dd/MM/yyyy") : " / / ";
            pedidoDeVendaPedido.Vendedor = dadosPedidoModel.Vendedor;
            pedidoDeVendaPedido.TipoVenda = dadosPedidoModel.TipoDeVenda;
            pedidoDeVendaPedido.ValorVeiculo = dadosPedidoModel.ValorVeiculo.ToString("C");
            pedidoDeVendaPedido.ValorSeguro = dadosPedidoModel.ValorSeguro.ToString("C");
            pedidoDeVendaPedido.ValorFrete = dadosPedidoModel.ValorFrete.ToString("C");
            pedidoDeVendaPedido.ValorDesconto = dadosPedidoModel.ValorDesconto.ToString("C");
            pedidoDeVendaPedido.ValorBonus = dadosPedidoModel.ValorBonus.ToString("C");
            pedidoDeVendaPedido.ValorOpcionais = dadosPedidoModel.ValorOpcionais.ToString("C");
            pedidoDeVendaPedido.ValorAcessorios = dadosPedidoModel.ValorAcessorios.ToString("C");
            // Net value adds vehicle, optionals, freight, insurance and accessories, then
            // subtracts bonus and discount. For example, 100000 + 5000 + 1000 + 2000 + 3000 - 4000
            // - 2000 gives 105000 before currency formatting.
            pedidoDeVendaPedido.ValorLiquido = (dadosPedidoModel.ValorVeiculo + dadosPedidoModel.ValorOpcionais + dadosPedidoModel.ValorFrete + dadosPedidoModel.ValorSeguro + dadosPedidoModel.ValorAcessorios - dadosPedidoModel.ValorBonus - dadosPedidoModel.ValorDesconto).ToString("C");
            pedidoDeVendaPedido.Observacoes = dadosPedidoModel.Observacoes;
            // Signature line in the form "Cidade, dd de MMMM de yyyy". The month name comes from
            // the current culture.
            pedidoDeVendaPedido.DataPropostaAssinatura = $"{dadosRevendaModel.Cidade}, {dadosPedidoModel.DataPedido.ToString("dd")} de {dadosPedidoModel.DataPedido.ToString("MMMM")} de {dadosPedidoModel.DataPedido.ToString("yyyy")}";
            pedidoDeVendaPedido.Titulo = dadosPedidoModel.Titulo;

            return pedidoDeVendaPedido;
        }
        
        /// <summary>
        /// Copies the dealer record into the report header. Phone and fax are formatted as "DDD -
        /// number". Brand and logo are fetched separately through GerMarcaModulo and
        /// GerRevendaModulo for the same company and dealer.
        /// </summary>
        private PedidoDeVendaRevendaModel RetornaModelPedidoDeVendaRevenda(int empresa, int revenda, DadosRevendaModel dadosRevendaModel)
        {
            PedidoDeVendaRevendaModel pedidoDeVendaRevenda = new PedidoDeVendaRevendaModel
            {
                Concessionaria = dadosRevendaModel.Concessionaria,
                Endereco = dadosRevendaModel.Endereco,
                Complemento = dadosRevendaModel.Complemento,
                Bairro = dadosRevendaModel.Bairro,
                CEP = dadosRevendaModel.CEP,
                Cidade = dadosRevendaModel.Cidade,
                InscricaoEstadual = dadosRevendaModel.InscricaoEstadual,
                CNPJ = dadosRevendaModel.CNPJ,
                Fone = $"{dadosRevendaModel.DDDTelefone} - {dadosRevendaModel.Telefone}",
                Email = dadosRevendaModel.EmailTrabalho,
                Fax = $"{dadosRevendaModel.DDDFax} - {dadosRevendaModel.Fax}",
                Marca = GerMarcaModulo.ObterMarca(empresa, revenda),
                LogoMarca = GerRevendaModulo.LogoMarca(empresa, revenda)
            };

            return pedidoDeVendaRevenda;
        }

    }
}
