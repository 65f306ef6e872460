/*
 * Confirms a vehicle sale proposal and queues it at the cashier (frente de caixa), and answers the
 * sales screen's reads: proposal data, invoice totals, eligible transaction types, the invoice
 * address and start-up flags. ConfirmarVenda validates in a fixed order. Most checks throw a 412
 * BeltaroException at once, while field-level checks add messages to one list that
 * VerificarPendencias throws together. Only after every check passes does it open a transaction on
 * DbContext and hand it to the write helpers, committing at the end or logging, rolling back and
 * rethrowing on any exception. Many branches depend on the dealership's brand code and on whether
 * the vehicle is new.
 */
using MelveLin.Contabilidade.Modulo.AtivoFixo;
using MelveLin.DTO;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Fabrica.Valvivia;
using MelveLin.DTO.Models.Fabrica.Citroen;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Models.Fabrica.Zentemex;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Faturamento.Models;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Citroen.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.Zentemex.Modulo;
using MelveLin.Fabrica.Valvivia.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.VeiculoCompartilhado.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using FatClienteModel = MelveLin.DTO.Models.Faturamento.FatClienteModel;

namespace MelveLin.Veiculo.Modulo
{
    public class VendaVeiculosApplicationModulo : BaseModulo
    {
        /// <summary>
        /// Marker that starts the alienation block inside a vehicle description. The financing and
        /// consortium description updates search for it to cut off earlier alienation text before
        /// appending new text, so repeated confirmations do not stack blocks. MontaArrendatario and
        /// the consortium path write text containing this same string, which is what lets later
        /// searches find it.
        /// </summary>
        private const string Alienacao = "ALIENAÇÃO==>";

        /// <summary>
        /// Collaborator modules built once in the constructor over this instance's DbContext. Other
        /// modules are created on the spot inside the methods that need them, some with DbContext
        /// and some through their parameterless constructor.
        /// </summary>
        private readonly VeiPagamentoModulo _veiPagamentoModulo;
        private readonly VeiParametroModulo _veiParametroModulo;
        private readonly VeiVeiculoModulo _veiVeiculoModulo;
        private readonly FatClienteModulo _fatClienteModulo;
        private readonly AfxBaixaModulo _afxBaixaModulo;
        private readonly AfxIntegracaoModulo _afxIntegracaoModulo;
        private readonly MelveLin.Fabrica.Zentemex.Modulo.ZentemexAvisoVendaModulo _zentemexAvisoVendaModulo;
        private readonly AudVeiculoVendidoModulo _audVeiculoVendidoModulo;
        private readonly MelveLin.Financeiro.Modulos.FinCoafDetalhamentoModulo _finCoafDetalhamentoModulo;
        private readonly CacContatoModulo _cacContatoModulo;
        private readonly HonParametroModulo _honParametroModulo;
        private readonly SelPecaPaiSelectionModulo _selPecaPaiSelectionModulo;
        private readonly OfiFichaSeguimentoModulo _ofiFichaSeguimentoModulo;
        private readonly ToyListaEventosModulo _toyListaEventosModulo;
        private readonly VeiAvaliacaoModulo _veiAvaliacaoModulo;
        private readonly VeiPedidoModulo _veiPedidoModulo;
        private readonly OfiAtendimentoModulo _ofiAtendimentoModulo;
        private readonly VeiAcessorioNegociacaoModulo _veiAcessorioNegociacaoModulo;
        private readonly FinParametroModulo _finParametroModulo;

        /// <summary>
        /// The optional context goes to BaseModulo, and the DbContext property read below is what
        /// each field module receives. Field creation therefore has to stay after the base call.
        /// Writes inside ConfirmarVenda's transaction still receive the transaction object
        /// explicitly as an argument.
        /// </summary>
        public VendaVeiculosApplicationModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            _veiPagamentoModulo = new VeiPagamentoModulo(DbContext);
            _veiParametroModulo = new VeiParametroModulo(DbContext);
            _fatClienteModulo = new FatClienteModulo(DbContext);
            _veiVeiculoModulo = new VeiVeiculoModulo(DbContext);
            _afxBaixaModulo = new AfxBaixaModulo(DbContext);
            _afxIntegracaoModulo = new AfxIntegracaoModulo(DbContext);
            _finCoafDetalhamentoModulo = new MelveLin.Financeiro.Modulos.FinCoafDetalhamentoModulo(DbContext);
            _zentemexAvisoVendaModulo = new MelveLin.Fabrica.Zentemex.Modulo.ZentemexAvisoVendaModulo(DbContext);
            _audVeiculoVendidoModulo = new AudVeiculoVendidoModulo(DbContext);
            _cacContatoModulo = new CacContatoModulo(DbContext);
            _honParametroModulo = new HonParametroModulo(DbContext);
            _selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(DbContext);
            _ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            _toyListaEventosModulo = new ToyListaEventosModulo(DbContext);
            _veiAvaliacaoModulo = new VeiAvaliacaoModulo(DbContext);
            _veiPedidoModulo = new VeiPedidoModulo(DbContext);
            _ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            _veiAcessorioNegociacaoModulo = new VeiAcessorioNegociacaoModulo(DbContext);
            _finParametroModulo = new FinParametroModulo(DbContext);
        }

        /// <summary>
        /// Validates a proposal and, if every check passes, writes the sale data and queues the
        /// proposal at the cashier. The result carries alerts: messages about open internal service
        /// orders, notices returned by SalvarValoresAdicionais and a final confirmation line.
        /// Validation failures surface as BeltaroException with status 412, the HTTP Precondition
        /// Failed code, before anything is written. Failures during the writes are logged under the
        /// company and dealership, rolled back and rethrown.
        /// </summary>
        public ResponseConfirmaVendaModel ConfirmarVenda(RequestConfimarVendaModel model)
        {
            // Runs first, so a request without a transaction type fails before any database
            // lookup.
            ValidarTipoTransacao(model);

            var retorno = new ResponseConfirmaVendaModel();
            var proposta = new VeiPropostaModulo();
            var modeloModulo = new VeiModeloModulo();
            var revendaModulo = new GerRevendaModulo();

            // The proposal supplies the vehicle, seller, contact and final negotiation number used
            // by nearly every later step, so a missing proposal or vehicle ends the request here
            // with 412.
            var dadosProposta = proposta.GetVeiProposta(model.Empresa, model.Revenda, model.Proposta) ?? throw new BeltaroException("Proposta inválida!", statusCode: 412);
            var dadosVeiculo = _veiVeiculoModulo.ObterVeiculo(model.Empresa, dadosProposta.Veiculo) ?? throw new BeltaroException("Veículo inválido!", statusCode: 412);
            // The model record can be null; VerificarLotacaoVeiculo skips its check in that case.
            // The same record is reused below as modeloVeiculo for its FINAME code.
            var dadosModeloVeiculo = modeloModulo.ObterRegistroVeiModelo(model.Empresa, dadosVeiculo.Modelo);

            VerificarLotacaoVeiculo(model, dadosModeloVeiculo);

            // The cash register linked to this user at this dealership. The next check rejects a
            // null, which is why SalvarDadosFrenteCaixa can later be given
            // caixaUsuarioRevenda.Value.
            int? caixaUsuarioRevenda = new UsuariosModulo().BuscaCaixaUsuarioRevenda(model.Empresa, model.Revenda, model.Usuario);

            VerificarCaixaVinculadoAoUsuario(caixaUsuarioRevenda);

            // Delegates the check of transactions already linked to this vehicle for the requested
            // type to FuncoesGeraisVeiculoModulo; any exception it throws aborts the confirmation
            // before writes.
            new FuncoesGeraisVeiculoModulo().VerificaTransacoesVinculadas(model.Empresa, dadosProposta.Veiculo, model.TipoTransacao);

            ValidarDataSaidaNotaFiscal(model);

            // Looks up the proposal's seller among the active sellers. The record feeds
            // ValidarVendedorAtivo, the seller CPF check for the "RENNOTIA" code and the internal
            // service-order check, which uses its Usuario.
            var vendedor = new FatVendedorModulo(DbContext).ObterNomeVendedorAtivo(model.Empresa, model.Revenda, dadosProposta.Vendedor);

            ValidarVendedorAtivo(dadosProposta.Vendedor, vendedor);

            // Resolves the billing customer of the proposal through ObterClienteProposta. The full
            // customer record then drives the prospect, other-type and foreign-customer checks and
            // is written as billing customer at save time.
            var cliente = ObterClienteProposta(model.Empresa, model.Revenda, model.Proposta);
            var clienteRetorno = _fatClienteModulo.GetFatCliente(cliente);

            VerificarClienteProspecao(clienteRetorno);

            // Parameter-gated NCM check, placed before the brand checks so a vehicle without
            // fiscal position fails early.
            VerificarNcmNaoInformado(model, dadosVeiculo);

            // Brand code and brand type of the dealership. Every brand-specific branch below
            // compares these strings exactly, so a code that differs in case or spacing matches no
            // branch and runs none of its checks or writes.
            var dadosMarca = revendaModulo.ObterDadosMarca(model.Empresa, model.Revenda);
            var modeloVeiculo = dadosModeloVeiculo;

            // The four registration checks from here to the seller CPF check throw immediately
            // rather than adding to the validation list, each naming the missing customer or
            // seller fields for its brand codes.
            VerificarPendenciaCadastroClienteRenault(model, cliente, dadosMarca.Marca);

            VerificarPendenciaCadastroClienteDrabetix(cliente, dadosMarca.Marca);

            VerificarPendenciaCadastroClienteLanreria(model, cliente, dadosMarca.Marca);

            VerificarPendenciasMitsubishiSuzuki(model, dadosMarca, dadosVeiculo, dadosProposta.Vendedor);

            VerificarPendenciasRennotia(dadosMarca, vendedor, dadosVeiculo);

            // Confirms that the user's group may use the chosen transaction type, with the third
            // argument passed as true. It runs after the registration checks, so a user lacking
            // permission who also has incomplete customer data sees the registration error first.
            var fatTransacao = new FatTipoTransacaoModulo(DbContext);
            fatTransacao.ValidaTransacaoGrupoUsuario(model.Usuario, model.TipoTransacao, true);
            var gerRevenda = revendaModulo.ObterGerRevenda(model.Empresa, model.Revenda);

            // The SQL-backed checks from here to the card payment check each query for one
            // blocking condition and throw 412 with a message naming the offending invoice,
            // payment or title.
            VerificarBloqueioEmissaoNfClienteOutros(model, gerRevenda, clienteRetorno);

            VerificaSituacaoAutorizadaNotaFiscalEntrada(model.Empresa, dadosVeiculo.Veiculo);

            VerificaSituacaoEmitidaNotaFiscalEntradaUsado(model.Empresa, model.Revenda, model.Proposta);

            // NegociacaoFinal is cast to int; the boleto check inspects only payments of this
            // final negotiation.
            VerificaBoletoPendenteCondicaoPgtoAdiantamentoContaReceber(model.Empresa, model.Revenda, model.Proposta, (int)dadosProposta.NegociacaoFinal);

            VerificaAdiantamentoCancelado(model.Empresa, model.Revenda, model.Proposta);

            // Blocks a second confirmation of the same vehicle: SalvarDadosFrenteCaixa writes the
            // cashier row with situation 'P', and this query finds any such pending row for the
            // vehicle at this dealership.
            VerificaNotaPendenteVeiculoFrenteCaixa(model.Empresa, model.Revenda, dadosVeiculo.Veiculo);

            VerificaSituacaoLancamentoPagamentoCartao(model.Empresa, model.Revenda, model.Proposta);

            // Item2 of the returned tuple holds messages that become alerts of the response rather
            // than errors. The two numbers are passed through as given.
            var mensagensVerificarOs = _veiVeiculoModulo.VerificarOsInternaAberta(model, dadosVeiculo, gerRevenda, vendedor.Usuario, dadosProposta.Contato, 375, 376);
            retorno.Alerts.AddRange(mensagensVerificarOs.Item2);

            // Checks the vehicle's situation code against those allowed for sale; an unavailable
            // vehicle throws here, before the field checks run.
            _veiVeiculoModulo.VerificarVeiculoDisponivelVenda(model.Empresa, dadosVeiculo.Situacao);

            // Collector for field-level problems. Each check below adds a message instead of
            // throwing, so the user sees every missing field in one error from
            // VerificarPendencias. Only a missing brand section object, such as an absent
            // AvisoVenda block, throws at once.
            var validacoes = new List<string>();

            // A vehicle registered to another dealership is reported together with the missing
            // fields instead of being rejected on its own.
            VerificarRevendaDoVeiculo(model, dadosVeiculo, ref validacoes);

            // The return value tells the save step whether to write the Lorneren Infovendas data.
            var marcaLorneren = OutrasValidacoesLorneren(model, dadosMarca, dadosVeiculo, ref validacoes);

            // Each brand check runs for every sale but returns at once unless the dealership's
            // brand code matches, and most of them also require a new vehicle.
            VerificarDadosAdicionaisGm(model, dadosMarca, dadosVeiculo, ref validacoes);

            // Natural-person data of the customer, null when the customer has none. The shared
            // customer contact checks and the CPF check treat null as no data.
            var dadosClientePessoaFisica = new FatPessoaFisicaModulo(DbContext).ObterPessoaFisica(clienteRetorno.Cliente);
            VerificarDadosAdicionaisVw(model, dadosMarca, dadosVeiculo, clienteRetorno, dadosClientePessoaFisica, ref validacoes);

            VerificarDadosAdicionaisValvivia(model, dadosMarca, dadosVeiculo, clienteRetorno, dadosClientePessoaFisica, ref validacoes);

            OutrasValidacoesCitroen(model, dadosMarca, dadosVeiculo, ref validacoes);

            OutrasValidacoesDrabetixRenault(model, dadosMarca, ref validacoes);

            // Loaded after the brand checks with false as last argument. Its Alienacao flag ('S')
            // drives the alienation check, and the record is reused by SalvarValoresAdicionais for
            // freight, insurance and financial charges and by the financing description step.
            var negociacao = new VeiNegociacaoModulo().GetVeiNegociacao(model.Empresa, model.Revenda, model.Proposta, (int)dadosProposta.NegociacaoFinal, false);

            VerificarPendenciasDeAlienacao(model, negociacao.Alienacao == 'S', ref validacoes);
            // Legal-person data of the customer. Only its Cgc is needed by the document check,
            // while the whole record goes to the description step that prints CNPJ and state
            // registration.
            var dadosClientePessoaJuridica = new FatPessoaJuridicaModulo(DbContext).ObterPessoaJuridica(clienteRetorno.Cliente);

            ValidarClienteEstrangeiro(clienteRetorno, dadosClientePessoaFisica, dadosClientePessoaJuridica?.Cgc, ref validacoes);

            // Parameter KM_MEDIA_PROPOSTA set to "S" makes a positive average mileage mandatory.
            var kmMediaObrigatorio = _veiParametroModulo.ObterParametro<string>(model.Empresa, model.Revenda, "KM_MEDIA_PROPOSTA");
            ValidarKmMedia(model, kmMediaObrigatorio, ref validacoes);

            // Throws once with all collected messages. Nothing has been written yet, so a rejected
            // request leaves the database unchanged by this method.
            VerificarPendencias(validacoes);

            // Runs only once the collected list is empty. The asset check is made with contact 0.
            VerificarPendenciasDoControlePatrimonial(model);

            var calcCusto = new CalculoCustoVeiculoModulo(DbContext);

            try
            {
                // Every write below receives this transaction. Any exception between here and the
                // commit reaches the catch, which logs, rolls back and rethrows, so a partial
                // confirmation is not committed.
                var transaction = DbContext.BeginTrasaction();

                // Stores the four tax codes chosen on the screen on the vehicle before cost and
                // invoice data are written; ObterPropostaVendaVeiculo reads the same four codes
                // back.
                _veiVeiculoModulo.AtualizarDadosTributacaoVeiculo(new DadosTributacaoVeiculoModel
                {
                    Empresa = model.Empresa,
                    Veiculo = dadosVeiculo.Veiculo,
                    TributaVeiculo = model.Veiculo.CodigoTributacaoVeiculo,
                    TributaFrete = model.Veiculo.CodigoTributacaoFrete,
                    TributaOpcionais = model.Veiculo.CodigoTributacaoOpcionais,
                    TributaSeguro = model.Veiculo.CodigoTributacaoSeguro
                }, transaction);

                // Recalculates the vehicle's cost at the current time inside the transaction; the
                // two zero arguments are passed as given.
                calcCusto.CalculoCustoVeiculo(dadosVeiculo.Veiculo, DateTime.Now, model.Empresa, model.Revenda, 0, 0, transaction);

                // Replaces the contact's service record, since SalvarAtendimento deletes the
                // existing one first. The NF customer falls back to the billing customer when the
                // request gives none.
                SalvarAtendimento(model.Empresa, model.Revenda, dadosProposta.Contato, clienteRetorno.Cliente, model.Usuario, model.DadosProposta.ClienteEmissaoNf, transaction);

                // Writes the additional invoice data and returns informational notices, such as
                // the default concession act type, which become alerts rather than errors.
                retorno.Alerts.AddRange(SalvarValoresAdicionais(model, negociacao, dadosVeiculo, dadosProposta.Contato, modeloVeiculo.CodigoFiname, transaction));

                AtualizarDadosProposta(model, transaction);

                // Creates the pending cashier row. caixaUsuarioRevenda has a value here because
                // VerificarCaixaVinculadoAoUsuario threw otherwise.
                SalvarDadosFrenteCaixa(model, dadosProposta.Contato, clienteRetorno.Cliente, caixaUsuarioRevenda.Value, model.DadosProposta?.ClienteEmissaoNf, transaction);

                // The invoice address is stored for the NF customer when the request names one,
                // otherwise for the billing customer, and only when an address number was sent.
                SalvarEnderecoEmissaoNf(model, dadosProposta.Contato, model.DadosProposta?.ClienteEmissaoNf ?? clienteRetorno.Cliente, transaction);

                // Clears and then reapplies the used-vehicle payable links on the payments of the
                // final negotiation.
                SalvarTituloVeiculoDadoTroca(model, (int)dadosProposta.NegociacaoFinal, transaction);

                AtualizarDadosNfCanceladaIndevidamente(model, dadosProposta.Contato, transaction);

                // marcaLorneren, returned by OutrasValidacoesLorneren, is true only when the
                // Infovendas data was required and checked, so the Infovendas update runs in
                // exactly those cases.
                SalvarInformacoesAdicionaisDasMarcas(model, dadosMarca, dadosVeiculo, clienteRetorno.Cliente, marcaLorneren, transaction);

                // Rebuilds the proposal's cost history rows for this vehicle.
                SalvarHistoricoCusteio(model, dadosVeiculo.Veiculo, transaction);

                // Average mileage goes to the vehicle's tracking sheet only when positive; null or
                // zero leaves the sheet untouched.
                if (model.DadosAdicionais.OutrasInformacoes?.KmMedia > 0)
                {
                    _ofiFichaSeguimentoModulo.AtualizarKmMedia(dadosVeiculo.Chassi, model.DadosAdicionais.OutrasInformacoes.KmMedia.Value, transaction);
                }

                // The Coaf detail is saved only when its text has a non-blank character; empty or
                // whitespace-only text is skipped.
                if (!string.IsNullOrWhiteSpace(model.Coaf?.InformacoesAdicionais))
                {
                    SalvarDetalhamentoCoaf(model, dadosProposta.Contato, transaction);
                }

                // Rewrites the lessee or alienation text on the vehicle description or on the
                // proposal, taking the financing path when a financing company is set and the
                // consortium path otherwise.
                AtualizarDadosFinanciamento(model, dadosVeiculo.Veiculo, clienteRetorno, dadosClientePessoaFisica, dadosClientePessoaJuridica, negociacao, transaction);

                // For code "CHRY" the order is always updated; for "JEEP" only when
                // ChrParametroModulo's check returns true inside this transaction. The order
                // status sent is OperacaoPedido.StatusVendido.
                if (dadosMarca.Marca == "CHRY" || (dadosMarca.Marca == "JEEP" && new ChrParametroModulo(DbContext).UtilizaSalesForceChr(model.Empresa, model.Revenda, transaction)))
                {
                    new FuncoesSalesForceChryslerBD(DbContext).SalesChrAtualizaPedido(model.Empresa, model.Revenda, model.Proposta, OperacaoPedido.StatusVendido, transaction);
                }

                // Selrozo sales take different paths. Used vehicles record an event for the
                // approved appraisal, and new vehicles update the factory order.
                if (dadosMarca.Marca == "TOYO")
                {
                    if (dadosVeiculo.NovoUsado == (int)EnumVeiculoNovoUsado.Usado)
                    {
                        // SalvarListaEventosSelrozo writes an event only when an approved
                        // appraisal and its approved sheet both exist for the chassis.
                        SalvarListaEventosSelrozo(model, dadosVeiculo.Chassi, dadosProposta.Contato, transaction);
                    }
                    else if (dadosVeiculo.NovoUsado == (int)EnumVeiculoNovoUsado.Novo)
                    {
                        _veiPedidoModulo.AtualizarDadosPedidoSelrozo(model.Empresa, model.Revenda, dadosVeiculo.Chassi, transaction);
                    }
                }

                // The Lorneren sales report is written here for every new Lorneren vehicle, apart from
                // the Infovendas write in SalvarInformacoesAdicionaisDasMarcas.
                if (dadosMarca.Marca == "HOND" && dadosVeiculo.NovoUsado == (int)EnumVeiculoNovoUsado.Novo)
                {
                    // Stores the sale modality and installment count from DadosInformeVenda on the
                    // vehicle.
                    _veiVeiculoModulo.AtualizarInformeVenda(model.Empresa, dadosVeiculo.Veiculo, model.DadosInformeVenda.ModalidadeVendaLorneren, model.DadosInformeVenda.QtdParcelas, transaction);
                }

                // The commit follows every write, so the confirmation alert below is added only
                // for a fully saved confirmation.
                DbContext.CommitTransaction();

                retorno.Alerts.Add("Solicitação enviada para o frente de caixa.");
                return retorno;
            }
            catch (Exception e)
            {
                // The error message is logged under this company and dealership before the
                // rollback, and the bare throw rethrows the original exception with its stack
                // trace.
                var funcoesGerais = new FuncoesGerais();

                funcoesGerais.GravaLogErro(model.Empresa, model.Revenda, "Erro ao gravar venda de veículo", "VendaVeiculos", "ConfirmarVenda: " + e.Message);
                DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Rejects a null request as well as an empty transaction type, because the
        /// null-conditional yields null and IsNullOrEmpty treats it as empty.
        /// </summary>
        private static void ValidarTipoTransacao(RequestConfimarVendaModel model)
        {
            if (string.IsNullOrEmpty(model?.TipoTransacao))
            {
                throw new BeltaroException("Necessário informar transação.", statusCode: 412);
            }
        }

        /// <summary>
        /// When parameter OBRIGAR_LOTACAO is "S", the vehicle model needs a positive passenger
        /// capacity; a null or zero Lotacao throws. A missing model record skips the check. The
        /// message interpolates the model object itself, so its text depends on that type's
        /// ToString.
        /// </summary>
        private void VerificarLotacaoVeiculo(RequestConfimarVendaModel model, VeiModeloCompletoModel dadosModeloVeiculo)
        {
            var verificarLotacaoVeiculo = _veiParametroModulo.ObterParametro<string>(model.Empresa, model.Revenda, "OBRIGAR_LOTACAO");
            if (verificarLotacaoVeiculo == "S" && dadosModeloVeiculo != null)
            {
                if (dadosModeloVeiculo.Lotacao.GetValueOrDefault() <= 0)
                {
                    throw new BeltaroException(
                        $@"A parametrização de veículos obriga a informar o número de passageiros no arquivo xml da nota fiscal, mas esta 
                                      informação não foi preenchida no 'Cadastro de Modelos'. Por favor, acesse esta tela para preencher o numero de 
                                      passageiros do modelo [{dadosModeloVeiculo}] e tente novamente ", statusCode: 412);
                }
            }
        }

        /// <summary>
        /// Throwing here is what makes the later caixaUsuarioRevenda.Value read in ConfirmarVenda
        /// hold a value.
        /// </summary>
        private static void VerificarCaixaVinculadoAoUsuario(int? caixaUsuarioRevenda)
        {
            if (!caixaUsuarioRevenda.HasValue)
            {
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].", statusCode: 412);
            }
        }

        /// <summary>
        /// The exit date must lie between today and today plus 30 days, both ends allowed. Example:
        /// today 1 March gives a limit of 31 March at midnight; 31 March passes and 1 April fails.
        /// A null date passes, since lifted comparisons with null are false.
        /// </summary>
        private static void ValidarDataSaidaNotaFiscal(RequestConfimarVendaModel model)
        {
            if (model.DadosAdicionais.OutrasInformacoes.DataSaidaNfe < DateTime.Today || model.DadosAdicionais.OutrasInformacoes.DataSaidaNfe > DateTime.Today.AddDays(30))
            {
                throw new BeltaroException("A 'Data Saída NFe(dhSaiEnt)' não pode ser inferior a data de emissão e superior a 30 dias.", statusCode: 412);
            }
        }

        /// <summary>
        /// Only an explicit 'N' blocks. A null seller record or any other flag value passes this
        /// check.
        /// </summary>
        private static void ValidarVendedorAtivo(int codigoVendedor, NomeVendedorAtivoModel vendedor)
        {
            if (vendedor?.Ativo == 'N')
            {
                throw new BeltaroException($"Vendedor [{codigoVendedor}] - [{vendedor.Nome}] está inativo.\r\nVendas não podem ser realizadas por vendedor inativo!", statusCode: 412);
            }
        }

        /// <summary>
        /// Customers of type 'P' stop the sale until their registration is completed; a null record
        /// passes.
        /// </summary>
        private static void VerificarClienteProspecao(FatClienteModel cliente)
        {
            if (cliente?.Tipocli == 'P')
            {
                throw new BeltaroException("Cliente Prospecção. É necessário completar o cadastro.", statusCode: 412);
            }
        }

        /// <summary>
        /// Parameter OBRIGA_NCM_RECEB_VENDA set to "S" requires a fiscal position (NCM) on the
        /// vehicle.
        /// </summary>
        private void VerificarNcmNaoInformado(RequestConfimarVendaModel model, VeiVeiculoModel dadosVeiculo)
        {
            var verificarNcmNaoInformado = _veiParametroModulo.ObterParametro<string>(model.Empresa, model.Revenda, "OBRIGA_NCM_RECEB_VENDA");
            if (verificarNcmNaoInformado == "S")
            {
                if (!dadosVeiculo.PosicaoFiscal.HasValue)
                {
                    throw new BeltaroException("É necessário informar o NCM para continuar a operação.", statusCode: 412);
                }
            }
        }

        /// <summary>
        /// For code "RENA", screen fields are checked first, then the customer registration.
        /// Missing screen fields are gathered as ", name" pieces and the leading separator is
        /// trimmed: both missing gives "Forma de Aquisição, Arrendatário". Arrendatário is demanded
        /// only for acquisition forms D, L and C and only when it is an empty string. The
        /// registration check runs only after the screen fields pass.
        /// </summary>
        private void VerificarPendenciaCadastroClienteRenault(RequestConfimarVendaModel model, int codigoCliente, string marca)
        {
            if (marca == "RENA")
            {
                var campos = "";
                if (string.IsNullOrEmpty(model.DadosAdicionais.Crm?.FormaAquisicao))
                {
                    campos += ", Forma de Aquisição";
                }

                if (model.DadosAdicionais.Crm?.FormaAquisicao == "D" && model.DadosAdicionais.Crm?.Arrendatario == "" ||
                    model.DadosAdicionais.Crm?.FormaAquisicao == "L" && model.DadosAdicionais.Crm?.Arrendatario == "" ||
                    model.DadosAdicionais.Crm?.FormaAquisicao == "C" && model.DadosAdicionais.Crm?.Arrendatario == "")
                {
                    campos += ", Arrendatário";
                }

                if (!string.IsNullOrEmpty(campos))
                {
                    campos = campos.TrimStart(',', ' ');
                    throw new BeltaroException($"[Erro 2385] É necessário preencher o(s) campo(s) {campos}.", statusCode: 412);
                }

                // CamposObrNaoPreenchidosCli returns the customer's missing registration fields
                // for this brand as text; an empty result means the registration is complete.
                campos = _fatClienteModulo.CamposObrNaoPreenchidosCli(codigoCliente, marca, true);

                if (!string.IsNullOrEmpty(campos))
                {
                    throw new BeltaroException(
                        $"Para a Renault os campos listados a seguir devem ser preenchidos no cadastro do cliente em razão do processo de envio de dados de clientes para a montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste. \r\nCampos faltantes:\r\n[{campos}]",
                        statusCode: 412);
                }
            }
        }

        /// <summary>
        /// Same registration check for code "NISS", without the screen fields.
        /// </summary>
        private void VerificarPendenciaCadastroClienteDrabetix(int codigoCliente, string marca)
        {
            if (marca == "NISS")
            {
                var campos = _fatClienteModulo.CamposObrNaoPreenchidosCli(codigoCliente, marca, true);

                if (!string.IsNullOrEmpty(campos))
                {
                    throw new BeltaroException(
                        $"Para a Drabetix os campos listados a seguir devem ser preenchidos no cadastro do cliente em razão do processo de envio de dados de clientes para a montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste. \r\nCampos faltantes:\r\n[{campos}]",
                        statusCode: 412);
                }
            }
        }

        /// <summary>
        /// For codes "RALRETOR", "CHRY" and "JEEP", registration fields are checked through the
        /// same customer module call as the other brands.
        /// </summary>
        private void VerificarPendenciaCadastroClienteLanreria(RequestConfimarVendaModel model, int codigoCliente, string marca)
        {
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
            {
                var service = new LanreriaParametroModulo(DbContext);
                // For LANRERIA brands, registration fields are required only when the dealership uses
                // WCD.
                if (service.UtilizaWCD(model.Empresa, model.Revenda))
                {
                    var campos = _fatClienteModulo.CamposObrNaoPreenchidosCli(codigoCliente, marca, true);
                    if (!string.IsNullOrEmpty(campos))
                    {
                        throw new BeltaroException(
                            $"Para a LANRERIA os campos listados a seguir devem ser preenchidos no cadastro do cliente em função de definição da montadora. O contato só poderá ser enviado para o Frente de Caixa após este ajuste.\r\nCampos faltantes:\r\n[{campos}]",
                            statusCode: 412);
                    }
                }
            }
        }

        /// <summary>
        /// For codes "MITS" and "SUZU", only new vehicles require the seller, manager and
        /// dealer-number data checked by ValidarCamposObrigatoriosMitsSuzu.
        /// </summary>
        private void VerificarPendenciasMitsubishiSuzuki(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, int vendedorProposta)
        {
            if (dadosMarca.Marca == "MITS" || dadosMarca.Marca == "SUZU")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    ValidarCamposObrigatoriosMitsSuzu(model.Empresa, model.Revenda, vendedorProposta, dadosMarca.Marca);
                }
            }
        }

        /// <summary>
        /// For code "RENNOTIA" with brand type "C", the seller needs a CPF and the vehicle's
        /// tracking sheet needs both segment and fleet type. Other brands or types skip all of
        /// this.
        /// </summary>
        private void VerificarPendenciasRennotia(GerRevendaDadosMarcaModel dadosMarca, NomeVendedorAtivoModel vendedor, VeiVeiculoModel dadosVeiculo)
        {
            if (dadosMarca.Marca == "RENNOTIA" && dadosMarca.TipoMarca == "C")
            {
                if (!vendedor.Cpf.HasValue)
                {
                    throw new BeltaroException("Para concessionárias Mercedes-Benz Caminhões, o CPF do Vendedor é obrigatório. Favor preencher em seu cadastro para prosseguir com a Venda do Veículo.", statusCode: 412);
                }

                //Buscar seguimento

                var fichaSeguimento = _ofiFichaSeguimentoModulo.ObterFichaSeguimento(dadosVeiculo.Chassi);

                if (!fichaSeguimento.Seguimento.HasValue || !fichaSeguimento.TipoFrota.HasValue)
                {
                    throw new BeltaroException("Para concessionárias Mercedes-Benz Caminhões, o Tipo de Frota e o Seguimento é obrigatório. Favor preencher em seu cadastro para prosseguir com a Venda do Veículo.", statusCode: 412);
                }
            }
        }

        /// <summary>
        /// Runs only when the dealership's BloqClienteOutros flag is 'S', with null read as 'N'. It
        /// blocks non-foreign customers whose Fisjur is 'O'. The proposal customer is tested first;
        /// only when that one passes and a different NF customer is set is the NF customer loaded
        /// and tested as well.
        /// </summary>
        private void VerificarBloqueioEmissaoNfClienteOutros(RequestConfimarVendaModel model, GerRevendaCompleto dadosRevenda, FatClienteModel cliente)
        {
            var bloqueiaPorClienteOutros = false;

            if ((dadosRevenda.BloqClienteOutros ?? 'N') == 'S')
            {
                if (cliente.ClienteEstrangeiro != 'S' && cliente.Fisjur == 'O')
                {
                    bloqueiaPorClienteOutros = true;
                }
                else if (model.DadosProposta.ClienteEmissaoNf != null && (cliente.Cliente != model.DadosProposta.ClienteEmissaoNf.Value))
                {
                    var clienteEmissaoNf = _fatClienteModulo.GetFatCliente((int)model.DadosProposta.ClienteEmissaoNf);
                    if (clienteEmissaoNf.ClienteEstrangeiro != 'S' && clienteEmissaoNf.Fisjur == 'O')
                    {
                        bloqueiaPorClienteOutros = true;
                    }
                }
            }

            if (bloqueiaPorClienteOutros)
            {
                throw new BeltaroException("Não é possível enviar um contato para cliente do tipo Outros e não estrangeiros para o Frente de Caixa devido a marcação do parâmetro [Bloquear emissão de notas fiscais para o tipo de clientes Outros] em Configuração - Cadastros - Empresas e Revendas, aba [Parâmetros], subaba [Geral].", statusCode: 412);
            }
        }

        /// <summary>
        /// Compares the vehicle's origin dealership with the request's dealership.
        /// </summary>
        private static void VerificarRevendaDoVeiculo(RequestConfimarVendaModel model, VeiVeiculoModel dadosVeiculo, ref List<string> validacoes)
        {
            if (dadosVeiculo.RevendaOrigem != model.Revenda)
            {
                validacoes.Add($"Veículo pertence a filial nr. [{dadosVeiculo.RevendaOrigem}]");
            }
        }

        /// <summary>
        /// Returns whether AtualizarInformeVendas must run at save time. It returns true for every
        /// matching new vehicle even when messages were added, since VerificarPendencias then stops
        /// the flow before any save. A missing InformeVendas section throws at once. Modality 4
        /// needs installments: QtdParcelas 0 adds a message, while null does not equal 0 and
        /// passes.
        /// </summary>
        private bool OutrasValidacoesLorneren(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, ref List<string> validacoes)
        {
            // Read before the brand test, so this parameter query runs for every brand.
            var lornerenUtilizaInfovendas = LornerenUtilizaInfovendas(model.Empresa, model.Revenda);

            // Infovendas data is required only for Lorneren brand type "M", when the dealership has
            // Infovendas on and the vehicle is new.
            if (dadosMarca.Marca == "HOND" && dadosMarca.TipoMarca == "M" && lornerenUtilizaInfovendas)
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    if (model.DadosAdicionais.InformeVendas == null)
                    {
                        throw new BeltaroException("Dados da aba Proposta -> Dados Adicionais -> Informe de Vendas deve ser preenchido!", statusCode: 412);
                    }

                    if (!model.DadosAdicionais.InformeVendas.ModalidadeVenda.HasValue)
                    {
                        validacoes.Add("Modalidade de Venda");
                    }
                    else if (model.DadosAdicionais.InformeVendas.ModalidadeVenda == 4 && model.DadosAdicionais.InformeVendas.QtdParcelas == 0)
                    {
                        validacoes.Add($"Modalidade de Venda / {model.DadosAdicionais.InformeVendas.QtdParcelas}");
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For code "GM" and a new vehicle the AvisoVenda section is mandatory, and its absence
        /// throws without a status code, unlike most checks here. A missing sale type, a mismatched
        /// payment form and the leasing contract add messages, while the transfer rule below throws
        /// at once.
        /// </summary>
        private static void VerificarDadosAdicionaisGm(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, ref List<string> validacoes)
        {
            if (dadosMarca.Marca == "GM")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    if (model.DadosAdicionais.AvisoVenda == null)
                    {
                        throw new BeltaroException("Dados da aba Proposta -> Dados Adicionais -> Aviso de Venda deve ser preenchido!");
                    }

                    if (!model.DadosAdicionais.AvisoVenda.TipoVenda.HasValue)
                    {
                        validacoes.Add("Tipo de venda");
                    }

                    ValidarFormaPagamentoGm(model, ref validacoes);

                    ValidarDadosLeasingGm(model, ref validacoes);

                    // Transfer code and invoice number go together, both or neither. Example: a
                    // transfer code without an invoice number throws, and so does an invoice
                    // number without a code.
                    if ((string.IsNullOrEmpty(model.DadosAdicionais.AvisoVenda.CodigoTransfConcessionaria) && model.DadosAdicionais.AvisoVenda.NumeroNotaFiscalGmb.HasValue) ||
                        (!string.IsNullOrEmpty(model.DadosAdicionais.AvisoVenda.CodigoTransfConcessionaria) && !model.DadosAdicionais.AvisoVenda.NumeroNotaFiscalGmb.HasValue))
                    {
                        throw new BeltaroException("Para Aviso de Vendas com Transferência entre Filiais, o Número da Nota Fiscal GMB e o Código de Transferência entre Concessionárias devem ser informados.", statusCode: 412);
                    }
                }
            }
        }

        /// <summary>
        /// Sale type and payment form must pair: type 1 with form 3, type 4 with form 1, and forms
        /// 1 and 3 are reserved for those types. Example: type 2 with form 2 passes; type 1 with
        /// form 2 fails; type 2 with form 3 fails. A null form always fails.
        /// </summary>
        private static void ValidarFormaPagamentoGm(RequestConfimarVendaModel model, ref List<string> validacoes)
        {
            if (!model.DadosAdicionais.AvisoVenda.FormaPagamento.HasValue || (model.DadosAdicionais.AvisoVenda.TipoVenda == 1 && model.DadosAdicionais.AvisoVenda.FormaPagamento != 3)
                    || (model.DadosAdicionais.AvisoVenda.TipoVenda == 4 && model.DadosAdicionais.AvisoVenda.FormaPagamento != 1) ||
                    (model.DadosAdicionais.AvisoVenda.FormaPagamento == 1 && model.DadosAdicionais.AvisoVenda.TipoVenda != 4) ||
                    (model.DadosAdicionais.AvisoVenda.FormaPagamento == 3 && model.DadosAdicionais.AvisoVenda.TipoVenda != 1))
            {
                validacoes.Add("Forma de Pagamento");
            }
        }

        /// <summary>
        /// A leasing contract number is required for sale type 1 and must be absent for any other
        /// type, null included.
        /// </summary>
        private static void ValidarDadosLeasingGm(RequestConfimarVendaModel model, ref List<string> validacoes)
        {
            if ((model.DadosAdicionais.AvisoVenda.TipoVenda == 1 && string.IsNullOrEmpty(model.DadosAdicionais.AvisoVenda.NumeroContratoLeasing)) ||
                (model.DadosAdicionais.AvisoVenda.TipoVenda != 1 && !string.IsNullOrEmpty(model.DadosAdicionais.AvisoVenda.NumeroContratoLeasing)))
            {
                validacoes.Add("Contrato Leasing");
            }
        }

        /// <summary>
        /// For code "VW" and a new vehicle the Tsa1Tsa2 section must exist; the payment check and
        /// the shared customer contact checks then add messages.
        /// </summary>
        private static void VerificarDadosAdicionaisVw(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, ref List<string> validacoes)
        {
            if (dadosMarca.Marca == "VW")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    if (model.DadosAdicionais.Tsa1Tsa2 == null)
                    {
                        throw new BeltaroException("Dados da aba Proposta -> Dados Adicionais -> TSA1/TSA2 deve ser preenchido!");
                    }

                    ValidarTipoPagamentoVw(model, ref validacoes);

                    ValidarDadosClienteVwValvivia(cliente, dadosClientePessoaFisica, ref validacoes);
                }
            }
        }

        /// <summary>
        /// A payment type is required, and any type other than 1 also needs a financial agent.
        /// Example: type 1 without an agent passes; type 2 without one fails.
        /// </summary>
        private static void ValidarTipoPagamentoVw(RequestConfimarVendaModel model, ref List<string> validacoes)
        {
            if (!model.DadosAdicionais.Tsa1Tsa2.TipoPagamento.HasValue)
            {
                validacoes.Add("Tipo de Pagamento");
            }
            else
            {
                if (model.DadosAdicionais.Tsa1Tsa2.TipoPagamento != 1)
                {
                    if (!model.DadosAdicionais.Tsa1Tsa2.AgenteFinanceiro.HasValue)
                    {
                        validacoes.Add("Agente Financeiro");
                    }
                }
            }
        }

        /// <summary>
        /// Shared by two brand checks. Foreign customers ('S') skip all three checks. The business
        /// phone and sex checks run only when natural-person data exists, so a customer without it
        /// is checked for the main phone alone.
        /// </summary>
        private static void ValidarDadosClienteVwValvivia(FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, ref List<string> validacoes)
        {
            if (cliente.ClienteEstrangeiro != 'S')
            {
                if (!cliente.DDDTelefone.HasValue || !cliente.Telefone.HasValue)
                {
                    validacoes.Add("DDD/Telefone");
                }
            }

            if (dadosClientePessoaFisica != null)
            {
                if (cliente.ClienteEstrangeiro != 'S')
                {
                    if (!dadosClientePessoaFisica.DddComercial.HasValue || !dadosClientePessoaFisica.TelefoneComercial.HasValue)
                    {
                        validacoes.Add("DDD/Telef. Comercial");
                    }
                }

                if (cliente.ClienteEstrangeiro != 'S')
                {
                    if (!dadosClientePessoaFisica.Sexo.HasValue)
                    {
                        validacoes.Add("Sexo do Cliente");
                    }
                }
            }
        }

        /// <summary>
        /// Same shape as the check above, for code "VALVIVIA": a mandatory section, a payment type
        /// and the shared customer checks.
        /// </summary>
        private static void VerificarDadosAdicionaisValvivia(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, ref List<string> validacoes)
        {
            if (dadosMarca.Marca == "VALVIVIA")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    if (model.DadosAdicionais.AvisoVendaValvivia == null)
                    {
                        throw new BeltaroException("Dados da aba Proposta -> Dados Adicionais -> Aviso de Venda Valvivia deve ser preenchido!");
                    }

                    if (!model.DadosAdicionais.AvisoVendaValvivia.TipoPagamento.HasValue)
                    {
                        validacoes.Add("Tipo de Pagamento");
                    }

                    ValidarDadosClienteVwValvivia(cliente, dadosClientePessoaFisica, ref validacoes);
                }
            }
        }

        /// <summary>
        /// For code "CITR" and a new vehicle the DeclaracaoVenda section is required, and choosing
        /// extended warranty requires its number.
        /// </summary>
        private static void OutrasValidacoesCitroen(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, ref List<string> validacoes)
        {
            if (dadosMarca.Marca == "CITR")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    if (model.DadosAdicionais.DeclaracaoVenda == null)
                    {
                        throw new BeltaroException("Dados da aba Proposta -> Dados Adicionais -> Declaração Venda deve ser preenchido!");
                    }

                    if (model.DadosAdicionais.DeclaracaoVenda.GarantiaEstendida && string.IsNullOrEmpty(model.DadosAdicionais.DeclaracaoVenda.NumeroGarantia))
                    {
                        validacoes.Add("Número da Garantia");
                    }
                }
            }
        }

        /// <summary>
        /// For codes "NISS" and "RENA", whether the vehicle is new or used. The trade-in pair must
        /// be complete: a Molicar code needs a year, and a year needs a code.
        /// </summary>
        private static void OutrasValidacoesDrabetixRenault(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, ref List<string> validacoes)
        {
            if (dadosMarca.Marca == "NISS" || dadosMarca.Marca == "RENA")
            {
                if (string.IsNullOrEmpty(model.DadosAdicionais.Crm.FormaAquisicao))
                {
                    validacoes.Add("Forma de Aquisição");
                }

                if (!string.IsNullOrEmpty(model.DadosAdicionais.Crm.CodigoMolicarVeiculoTroca))
                {
                    if (!model.DadosAdicionais.Crm.AnoVeiculoTroca.HasValue)
                    {
                        validacoes.Add("Ano");
                    }
                }

                if (model.DadosAdicionais.Crm.AnoVeiculoTroca.HasValue && string.IsNullOrEmpty(model.DadosAdicionais.Crm.CodigoMolicarVeiculoTroca))
                {
                    validacoes.Add("Cód Molicar");
                }
            }
        }

        /// <summary>
        /// With alienation flagged, a financing company is required. A missing Financiamento
        /// section counts as a missing company: null?.HasValue gives null, and ?? true turns it
        /// into a failing test.
        /// </summary>
        private static void VerificarPendenciasDeAlienacao(RequestConfimarVendaModel model, bool veiculoAlienado, ref List<string> validacoes)
        {
            if (veiculoAlienado)
            {
                if (!model.DadosNegociacao.Financiamento?.Financeira.HasValue ?? true)
                {
                    validacoes.Add("Veículo com Alienação Necessita uma Financeira.");
                }
            }
        }

        /// <summary>
        /// Non-foreign customers need either a non-zero CPF in natural-person data or a non-empty
        /// CNPJ; a customer with a CNPJ passes even without natural-person data.
        /// </summary>
        private static void ValidarClienteEstrangeiro(FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, string cnpj, ref List<string> validacoes)
        {
            if (cliente.ClienteEstrangeiro != 'S')
            {
                if ((dadosClientePessoaFisica == null || dadosClientePessoaFisica.Cpf == 0) && string.IsNullOrEmpty(cnpj))
                {
                    validacoes.Add("Cliente não possui CNPJ/CPF cadastrado.");
                }
            }
        }

        /// <summary>
        /// A null mileage counts as 0 and fails when the parameter requires it.
        /// </summary>
        private static void ValidarKmMedia(RequestConfimarVendaModel model, string kmMediaObrigatorio, ref List<string> validacoes)
        {
            if (kmMediaObrigatorio == "S")
            {
                if (model.DadosAdicionais.OutrasInformacoes.KmMedia.GetValueOrDefault(0) <= 0)
                {
                    validacoes.Add("É necessário informar a Km média do veículo.");
                }
            }
        }

        /// <summary>
        /// IsAny checks for at least one message; after a blank line, the messages are joined with
        /// CRLF so each shows on its own line.
        /// </summary>
        private static void VerificarPendencias(IEnumerable<string> validacoes)
        {
            if (validacoes.IsAny())
            {
                throw new BeltaroException("Verificar as seguintes informações:\r\n\r\n" + string.Join("\r\n", validacoes), statusCode: 412);
            }
        }

        /// <summary>
        /// The transaction type decides whether asset control applies. When it does, the asset
        /// section is required and the chosen asset and aggregate are checked against the asset's
        /// situation today.
        /// </summary>
        private void VerificarPendenciasDoControlePatrimonial(RequestConfimarVendaModel model)
        {
            if (VerificaUtilizacaoControlePatimonial(model.TipoTransacao))
            {
                if (model.DadosAdicionais.ControlePatrimonial == null)
                {
                    throw new BeltaroException("Necessário informar os dados da Baixa do Bem em Dados Adicionais > Controle Patrimonial.", statusCode: 412);
                }

                VerificaBemValido(model.Empresa, model.Revenda, 0, model.DadosAdicionais.ControlePatrimonial.BemBaixa, model.DadosAdicionais.ControlePatrimonial.AgregadoBaixa);
            }
        }

        /// <summary>
        /// Runs inside the confirmation transaction. The Infovendas update depends on the flag
        /// computed during validation rather than on a new brand test. Each brand writer runs only
        /// for its own code and, except for codes "NISS" and "RENA", only for new vehicles,
        /// matching the validations that made its input sections mandatory.
        /// </summary>
        private void SalvarInformacoesAdicionaisDasMarcas(RequestConfimarVendaModel model, GerRevendaDadosMarcaModel dadosMarca, VeiVeiculoModel dadosVeiculo, int cliente, bool gravaInformeVendas, IDbTransaction transaction)
        {
            if (gravaInformeVendas)
            {
                AtualizarInformeVendas(model, dadosVeiculo.Veiculo, transaction);
            }

            if (dadosMarca.Marca == "GM")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    SalvarAvisoVendaGM(model, dadosVeiculo.Veiculo, transaction);
                }
            }

            if (dadosMarca.Marca == "VW")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    SalvarAvisoVendaVW(model, dadosVeiculo.Veiculo, transaction);
                }
            }

            if (dadosMarca.Marca == "VALVIVIA")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    SalvarAvisoVendaValvivia(model, dadosVeiculo.Veiculo, transaction);
                }
            }

            if (dadosMarca.Marca == "ZENTEMEX")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    SalvarAvisoVendaZentemex(model, dadosVeiculo.Veiculo, cliente, transaction);
                }
            }

            if (dadosMarca.Marca == "CITR")
            {
                if ((int?)dadosVeiculo.NovoUsado == (int?)EnumVeiculoNovoUsado.Novo)
                {
                    SalvarAvisoVendaCitroen(model, dadosVeiculo.Veiculo, transaction);
                }
            }

            if (dadosMarca.Marca == "NISS" || dadosMarca.Marca == "RENA")
            {
                SalvarDadosAdicionaisRenaultDrabetix(model, dadosVeiculo.Veiculo, dadosVeiculo.Chassi, transaction);
            }
        }

        /// <summary>
        /// Wraps the selection module's ref-output lookup into a model. ConsumidorFinal is true
        /// only for "S"; if the lookup leaves the initial values, the result is presence 0 and not
        /// final consumer.
        /// </summary>
        public DadosIndicadorPresencaConsumidorFinalModel RetornaIndPresEConsFinal(int empresa, int revenda, long contato, string ufRevenda, IDbTransaction transaction = null)
        {
            int indPresenca = 0;
            string consumidorFinal = string.Empty;
            _selPecaPaiSelectionModulo.RetornaIndPresEConsFinal(empresa, revenda, contato, ref indPresenca, ref consumidorFinal, ufRevenda, transaction);

            return new DadosIndicadorPresencaConsumidorFinalModel()
            {
                ConsumidorFinal = consumidorFinal == "S",
                IndicadorPresenca = indPresenca
            };
        }

        /// <summary>
        /// Loads the proposal and its complementary data. The enrichment steps run only when both
        /// exist and fill, in order, billing flags, referenced process, CRM data and vehicle tax
        /// codes.
        /// </summary>
        public VeiPropostaVendaVeiculosResponseModel ObterPropostaVendaVeiculo(int empresa, int revenda, int proposta)
        {
            var response = new VeiPropostaVendaVeiculosResponseModel();
            var proxy = new VeiPropostaModulo();

            response.DadosProposta = proxy.GetVeiProposta(empresa, revenda, proposta);
            response.DadosComplementares = proxy.ObterDadosComplementaresPropostaVendaVeiculo(empresa, revenda, proposta, response.DadosProposta.Veiculo);

            if (response.DadosProposta != null && response.DadosComplementares != null)
            {
                var modulo = new GerRevendaModulo();
                var dadosMarca = modulo.ObterDadosMarca(empresa, revenda);
                ObterDadosFaturamentoCliente(empresa, revenda, dadosMarca.Marca, response.DadosProposta.ClienteProprietario, response.DadosProposta.Contato, ref response);
                BuscarDadosProcessoReferenciado(empresa, revenda, response.DadosProposta.Contato, ref response);
                BuscarDadosCrm(empresa, revenda, proposta, response.DadosComplementares.Negociacao, dadosMarca.Marca, ref response);
                BuscarDadosTributacaoVeiculo(empresa, response.DadosProposta.Veiculo, ref response);
            }

            return response;
        }

        private void ObterDadosFaturamentoCliente(int empresa, int revenda, string marca, int? clienteProprietario, long contatoProposta, ref VeiPropostaVendaVeiculosResponseModel response)
        {
            // Only Selrozo takes the customer UF from the proposal's owner.
            if (marca == "TOYO")
            {
                if (clienteProprietario.HasValue)
                {
                    var cliente = _fatClienteModulo.GetFatCliente((int)clienteProprietario);
                    if (cliente != null)
                    {
                        response.DadosComplementares.UfCliente = cliente.UfEntrega;
                    }
                }
            }

            // The dealership UF is read through ObterEstado with revenda first and empresa second;
            // it feeds the presence lookup and the comparison below.
            var revendaModulo = new GerRevendaModulo();
            var ufRevenda = revendaModulo.ObterEstado(revenda, empresa);
            var indPresConsFinal = RetornaIndPresEConsFinal(empresa, revenda, contatoProposta, ufRevenda);

            response.DadosComplementares.ConsumidorFinal = indPresConsFinal.ConsumidorFinal ? "S" : "N";
            var calculaUsarPartilhaUf = revendaModulo.ObterValorCampo<string>(empresa, revenda, "USAR_PER_ACRESCIMO_PARTILHA") == "S";

            // A customer in the dealership's UF gets presence 1, any other gets null. With
            // USAR_PER_ACRESCIMO_PARTILHA = "S" a null is then filled from the lookup, so same-UF
            // sales keep 1; without it the lookup value always replaces it. Example: same UF and
            // lookup value 3 gives 1 with the parameter on and 3 with it off.
            if (response.DadosComplementares.UfCliente == ufRevenda)
            {
                response.DadosComplementares.IndicadorPresenca = 1;
            }
            else
            {
                response.DadosComplementares.IndicadorPresenca = null;
            }

            if (calculaUsarPartilhaUf)
            {
                if (response.DadosComplementares.IndicadorPresenca == null)
                {
                    response.DadosComplementares.IndicadorPresenca = indPresConsFinal.IndicadorPresenca;
                }
            }
            else
            {
                response.DadosComplementares.IndicadorPresenca = indPresConsFinal.IndicadorPresenca;
            }
        }

        /// <summary>
        /// Reads the additional invoice record of origin 'V' for the contact, the same key
        /// SalvarValoresAdicionais deletes and recreates, and copies its three process fields;
        /// nothing is set when no record exists.
        /// </summary>
        private static void BuscarDadosProcessoReferenciado(int empresa, int revenda, long contato, ref VeiPropostaVendaVeiculosResponseModel response)
        {
            FatDadoAdicionalModulo modulo = new FatDadoAdicionalModulo();
            FatDadoAdicionalModel dadosProcessoReferenciado = modulo.ObterRegistroFatDadoAdicional(new FatDadoAdicionalBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = 'V'
            });

            if (dadosProcessoReferenciado != null)
            {
                response.DadosComplementares.NumProc = dadosProcessoReferenciado.NumProc;
                response.DadosComplementares.IndicadorOrigemProcesso = dadosProcessoReferenciado.IndicadorOrigemProcesso;
                response.DadosComplementares.TipoAtoConcessorio = dadosProcessoReferenciado.TipoAtoConcessorio;
            }
        }

        /// <summary>
        /// The financing term comes from the negotiation's installment count; model year, Molicar
        /// code and model come from the appraisal linked to the proposal through ObterDadosCrm.
        /// Each part stays empty when its source is missing.
        /// </summary>
        private void BuscarDadosCrm(int empresa, int revenda, int proposta, int negociacao, string marca, ref VeiPropostaVendaVeiculosResponseModel response)
        {
            // CRM data is filled only for Renault and Drabetix. Other brands leave DadosCrm null.
            if (marca == "RENA" || marca == "NISS")
            {
                var vei_negociacao = new VeiNegociacaoModulo().ObterFinanceiraQtdParcelas(empresa, revenda, proposta, negociacao);

                response.DadosCrm = new VeiPropostaVendaVeiculosCrmModel();

                if (vei_negociacao != null)
                {
                    response.DadosCrm.PrazoFinanciamento = vei_negociacao.QtdParcelas;
                }

                var crm = ObterDadosCrm(empresa, revenda, proposta);

                if (crm != null)
                {
                    response.DadosCrm.AnoModelo = crm.AnoModelo;
                    response.DadosCrm.CodigoMolicar = crm.Molicar;
                    response.DadosCrm.ModeloMolicar = crm.Modelo;
                }
            }
        }

        /// <summary>
        /// Copies the vehicle's four tax codes; DadosTributacaoVeiculo stays null when there is no
        /// characteristics record.
        /// </summary>
        private void BuscarDadosTributacaoVeiculo(int empresa, string veiculo, ref VeiPropostaVendaVeiculosResponseModel response)
        {
            var tributacaoVeiculo = _veiVeiculoModulo.ObterCaracteristicasVeiculo(empresa, veiculo);

            if (tributacaoVeiculo != null)
            {
                response.DadosTributacaoVeiculo = new VeiPropostaVendaVeiculosDadosTributacaoModel
                {
                    TributaVeiculo = tributacaoVeiculo.TributaVeiculo,
                    TributaFrete = tributacaoVeiculo.TributaFrete,
                    TributaOpcionais = tributacaoVeiculo.TributaOpcionais,
                    TributaSeguro = tributacaoVeiculo.TributaSeguro
                };
            }
        }

        /// <summary>
        /// Builds the pick list of transaction types for the invoice. UF and category come from
        /// AvaliarUfCategoria and the fiscal operation from the chosen tax code. Rows from the CFOP
        /// reference table are tagged "RefCFOP"; when the vehicle has an NCM, rows from the NCM
        /// reference table follow, tagged "RefNCM". The two lists are appended one after the other.
        /// </summary>
        public SelRegistroListaFixa<RetornoModalTransacao> ObterSelregistroTransacao(SelRegistroTransacaoModel model)
        {
            // Display settings for the selection component: a numeric key built from Codigo and
            // Transação, single choice and nothing preselected.
            SelRegistroListaFixa<RetornoModalTransacao> selRegistroListaFixa = new SelRegistroListaFixa<RetornoModalTransacao>
            {
                fChaveTipoString = false,
                fCampoChave = "Codigo;Transação",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Transacao",
                Colunas = new[] { "Codigo", "Transação", "Uf", "Situação", "Tipo", "Subtipo", "Categoria", "CFO", "Tributação", "Referência" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = ""
            };

            // Same proposal and vehicle guards as ConfirmarVenda, both ending in 412.
            var proposta = new VeiPropostaModulo(DbContext).GetVeiProposta(model.Empresa, model.Revenda, model.Proposta) ?? throw new BeltaroException("Proposta inválida!", statusCode: 412);
            var veiculo = _veiVeiculoModulo.ObterVeiculo(model.Empresa, proposta.Veiculo) ?? throw new BeltaroException("Veículo inválido!", statusCode: 412);
            // New/used code as text; the query builders compare it with "N".
            var veiculoNovoUsado = veiculo.NovoUsado?.ToString();

            // Fills the NF customer from the proposal when absent. AvaliarUfCategoria casts
            // ClienteEmissaoNf to int, so it must be set before that call.
            model.ClienteEmissaoNf ??= ObterClienteProposta(model.Empresa, model.Revenda, model.Proposta);

            var fatCodTributacao = new GerCodigoTributacaoModulo(DbContext).ObterCodigoTributacao(model.Empresa, model.CodTributacaoVeiculo);
            // The fiscal operation as text, or "X" when the tax code has no record.
            var operacaoFiscal = fatCodTributacao?.OperacaoFiscal.ToString() ?? "X";

            var ufCategoria = AvaliarUfCategoria(model, veiculo, proposta);
            var uf = ufCategoria.Uf;
            var categoria = ufCategoria.Categoria;
            var leasingInterestadualVeiculoNovo = ufCategoria.LeasingInterestadualVeiculoNovo;

            var tributacaoFaturamento = new List<RetornoModalTransacao>();

            var listaTributacoesTipoTransacao = ListarTransacoesFaturamento(new ListarTransacaoFaturamentoModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Usuario = model.Usuario,
                Uf = uf,
                Categoria = categoria,
                OperacaoFiscal = operacaoFiscal,
                CodTributacaoVeiculo = model.CodTributacaoVeiculo,
                LeasingInterestadualVeiculoNovo = leasingInterestadualVeiculoNovo,
                VeiculoNovoUsado = veiculoNovoUsado
            }
            );

            foreach (var tributacao in listaTributacoesTipoTransacao)
            {
                tributacaoFaturamento.Add(new RetornoModalTransacao
                {
                    Codigo = tributacao.TipoTransacao,
                    Transacao = tributacao.DesTipoTransacao,
                    Uf = tributacao.Uf,
                    Situacao = tributacao.Situacao,
                    Tipo = tributacao.Tipo,
                    Subtipo = tributacao.SubtipoTransacao,
                    Categoria = tributacao.Categoria,
                    CFO = tributacao.CodFiscalOperacao,
                    Tributacao = tributacao.CodigoTributacaoOri,
                    Referencia = "RefCFOP"
                });
            }

            if (veiculo.PosicaoFiscal != null)
            {
                var listaTributacoesPosicaoFiscal = ListarTransacoesFaturamentoPosicaoFiscal(new ListarTransacaoFaturamentoPosicaoFiscalModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Usuario = model.Usuario,
                    Uf = uf,
                    Categoria = categoria,
                    OperacaoFiscal = operacaoFiscal,
                    CodTributacaoVeiculo = model.CodTributacaoVeiculo,
                    VeiculoNovoUsado = veiculoNovoUsado,
                    PosicaoFiscal = veiculo.PosicaoFiscal.Value
                });

                foreach (var tributacao in listaTributacoesPosicaoFiscal)
                {
                    tributacaoFaturamento.Add(new RetornoModalTransacao
                    {
                        Codigo = tributacao.TipoTransacao,
                        Transacao = tributacao.DesTipoTransacao,
                        Uf = tributacao.Uf,
                        Situacao = tributacao.Situacao,
                        Tipo = tributacao.Tipo,
                        Subtipo = tributacao.SubtipoTransacao,
                        Categoria = tributacao.Categoria,
                        CFO = tributacao.CodFiscalOperacao,
                        Tributacao = tributacao.CodigoTributacaoOri,
                        Referencia = "RefNCM"
                    });
                }
            }

            // Column names without accents, matching the RetornoModalTransacao properties, unlike
            // the display headers given in Colunas above.
            var Colunas = new List<string>()
            {
                "Codigo", "Transacao", "Uf", "Situacao", "Tipo", "Subtipo", "Categoria", "CFO", "Tributacao", "Referencia"
            };
            return selRegistroListaFixa.SelRegistroDadosMocados(tributacaoFaturamento, Colunas, selRegistroListaFixa);
        }

        /// <summary>
        /// Decides the UF and customer category that filter transaction types, plus the interstate
        /// leasing flag. For an alienated new vehicle with a financing company, the flag is true
        /// when the NF customer's delivery UF is set and differs from the dealership's, and UF and
        /// category come from the financing company. Otherwise both come from the NF customer.
        /// Example: dealership SP, customer RJ, financing company MG gives UF MG and flag true.
        /// </summary>
        private (string Uf, int Categoria, bool LeasingInterestadualVeiculoNovo) AvaliarUfCategoria(SelRegistroTransacaoModel model, VeiVeiculoModel dadosVeiculo, VeiPropostaModel dadosProposta)
        {
            var _GerRevendaModulo = new GerRevendaModulo(DbContext);
            var _GerRevenda = _GerRevendaModulo.ObterGerRevenda(model.Empresa, model.Revenda);

            if (_GerRevenda == null)
            {
                throw new BeltaroException("Revenda inválida!", statusCode: 412);
            }

            string ufRevenda = _GerRevenda.Uf;
            char usarPerFretePartilha = _GerRevenda.UsarPerAcrescimoPartilha ?? 'N';
            var veiNegociacao = new VeiNegociacaoModulo(DbContext).GetVeiNegociacao(model.Empresa, model.Revenda, model.Proposta, (int)dadosProposta.NegociacaoFinal, false);

            if (veiNegociacao == null)
            {
                throw new BeltaroException("Negociação inválida!", statusCode: 412);
            }

            // Loaded once and used in both branches below; the int cast expects the NF customer to
            // have been filled by the caller.
            var clienteTributacao = _fatClienteModulo.ObterClienteSimplificado((int)model.ClienteEmissaoNf);
            string ufCategoria;
            int categoria;
            bool leasingInterestadualVeiculoNovo = false;

            // Se for um veículo de venda alienada
            if (veiNegociacao.Alienacao == 'S' && (int?)dadosVeiculo.NovoUsado == (int)EnumVeiculoNovoUsado.Novo && model.Financeira.HasValue)
            {
                if (!string.IsNullOrEmpty(clienteTributacao.UfEntrega) && clienteTributacao.UfEntrega != ufRevenda)
                {
                    leasingInterestadualVeiculoNovo = true;
                }

                var financeiraTributacao = _fatClienteModulo.ObterClienteSimplificado(model.Financeira.Value);

                if (!string.IsNullOrEmpty(financeiraTributacao.UfEntrega))
                {
                    ufCategoria = financeiraTributacao.UfEntrega;
                }
                else
                {
                    ufCategoria = ufRevenda;   //Caso a financeira não tenha ufEntrega, usa-se da UF da revenda
                }

                categoria = financeiraTributacao.Categoria ?? 0;
            }
            else
            {
                ufCategoria = string.IsNullOrEmpty(clienteTributacao.UfEntrega) ? ufRevenda : clienteTributacao.UfEntrega;   //Caso o cliente não tenha ufEntrega, usa-se da UF da revenda
                categoria = clienteTributacao.Categoria ?? 0;
            }

            // With presence 1 and partilha 'S', the dealership UF overrides whatever was chosen
            // above while the category stays. Continuing the example: UF becomes SP and the
            // leasing flag stays true.
            if (model.IndicadorPresenca == 1 && usarPerFretePartilha == 'S')
            {
                ufCategoria = ufRevenda;
            }

            return (ufCategoria, categoria, leasingInterestadualVeiculoNovo);
        }

        /// <summary>
        /// Computes invoice totals for a negotiation. Subtotal is basic plus optionals plus freight
        /// plus insurance. Total adds accessories, IPI, ICMS ST and FCP ST and subtracts discount,
        /// bonus, relieved ICMS, IR discount and PIS/COFINS/CSLL, with nulls as 0. Example: 100000
        /// + 5000 + 1000 + 500 = 106500; adding 2000 accessories and 3000 ICMS ST and subtracting
        /// 1500 discount gives 110000.
        /// </summary>
        public ValorVendaVeiculosModel ObterTotalNotaVendaVeiculos(TotalNotaVendaVeiculosModel model)
        {
            var vendaVeiculosModel = ObterRegistroTotalNota(new VeiculoNegociacaoBaseModel
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Proposta = model.Proposta,
                Negociacao = model.Negociacao
            });

            var opcionaisModel = ObterListaOpcionais(new OpcionaisVendaVeiculosModel
            {
                Chassi = model.Chassi,
                Empresa = model.Empresa,
            });

            // Null when the negotiation has no accessories; Acessorios then keeps the value read
            // by the query and counts as 0 when null.
            var retorno = RetornarListaAcessorios(model.Empresa, model.Revenda, model.Proposta, model.Negociacao);

            if (retorno != null)
            {
                vendaVeiculosModel.Acessorios = retorno.TotalSomaAcessorios;
            }

            // Optionals are summed from the chassis's optional list; an empty list gives 0.
            vendaVeiculosModel.Opcionais = opcionaisModel.Sum(item => item.ValOpcional);
            vendaVeiculosModel.Subtotal = (double)(vendaVeiculosModel.Basico ?? 0) + (vendaVeiculosModel.Opcionais ?? 0) + (double)(vendaVeiculosModel.Frete ?? 0) + (double)(vendaVeiculosModel.Seguro ?? 0);

            var clienteEmissaoNFId = model.ClienteEmissaoNf;

            // The resolved NF customer is written back into the request model, so the caller sees
            // it afterwards.
            if (model.ClienteEmissaoNf == null)
            {
                clienteEmissaoNFId = ObterClienteProposta(model.Empresa, model.Revenda, model.Proposta);
                model.ClienteEmissaoNf = clienteEmissaoNFId;
            }

            var modeloModulo = new FatPessoaJuridicaModulo();
            var clienteEmissaoNF = modeloModulo.ObterPessoaJuridica((int)model.ClienteEmissaoNf);

            double vlDesconto = vendaVeiculosModel.ValorDescIr ?? 0;

            // A NF customer registered as public body ('S') gets no IR discount; default for
            // double is 0.
            if (clienteEmissaoNF?.EhOrgaoPublico == 'S')
            {
                vlDesconto = default;
            }

            // A flag of "N" zeroes the relieved ICMS so it is not subtracted; any other value
            // keeps it in the subtraction.
            if (vendaVeiculosModel.IcmsDesoneradoDescontadoNota == "N")
            {
                vendaVeiculosModel.ValorIcmsDesonerado = 0;
            }

            vendaVeiculosModel.Total = (vendaVeiculosModel.Subtotal ?? 0)
                                     + (double)(vendaVeiculosModel.Acessorios ?? 0)
                                     + (double)(vendaVeiculosModel.Ipi ?? 0)
                                     + (double)(vendaVeiculosModel.ValorIcmsSt ?? 0)
                                     + (double)(vendaVeiculosModel.ValorFcpSt ?? 0)
                                     - (double)(vendaVeiculosModel.Desconto ?? 0)
                                     - (double)(vendaVeiculosModel.Bonus ?? 0)
                                     - (vendaVeiculosModel.ValorIcmsDesonerado ?? 0)
                                     - vlDesconto
                                     - (vendaVeiculosModel.SomaValoresPisCofinsCsll ?? 0);

            return vendaVeiculosModel;
        }
     
        /// <summary>
        /// Lists a chassis's optionals with their price, taken in COALESCE order: the sheet's own
        /// value, then the price for the sheet's model year and edition, then the model's base
        /// price. Example: sheet null, edition 1200, model 1000 gives 1200.
        /// </summary>
        public List<ObterListaOpcionaisModel> ObterListaOpcionais(OpcionaisVendaVeiculosModel opcionais, IDbTransaction transaction = null)
        {
            string script = @"SELECT 
							ofo.MODELO Modelo, 
							ofo.OPCIONAL Opcional, 
							vom.OPCIONAL_PUB OpcionalPub, 
							vo.DES_OPCIONAL DesOpcional, 
							COALESCE(ofo.VAL_OPCIONAL, 
									 vome.VAL_OPCIONAL, 
									 vom.VAL_OPCIONAL) ValOpcional 
							FROM OFI_FICHA_OPCIONAL ofo 
							INNER JOIN OFI_FICHA_SEGUIMENTO ofs ON(ofs.CHASSI = ofo.CHASSI) 
							INNER JOIN VEI_OPCIONAL_MODELO vom ON(vom.EMPRESA = ofo.EMPRESA AND 
																  vom.MODELO = ofo.MODELO AND 
																  vom.OPCIONAL = ofo.OPCIONAL)
							INNER JOIN VEI_OPCIONAL vo ON(vo.OPCIONAL = vom.OPCIONAL)
							LEFT OUTER JOIN VEI_OPCIONAL_MODELO_EDICAO vome ON (vome.EMPRESA = ofo.EMPRESA AND 
																				vome.MODELO = ofo.MODELO AND 
																				vome.OPCIONAL = ofo.OPCIONAL AND 
																				vome.ANO_MODELO = ofs.ANO_MODELO AND 
																				vome.EDICAO = ofs.EDICAO) 
							WHERE 
								ofo.EMPRESA = ofs.EMPRESA AND 
								ofo.CHASSI = :Chassi AND 
								ofo.EMPRESA = :Empresa ";

            // The parameter object must expose Chassi and Empresa for the :Chassi and :Empresa
            // placeholders.
            return DbContext.ObterLista<ObterListaOpcionaisModel>(script, opcionais, transaction);
        }

        /// <summary>
        /// Returns the negotiation's accessories and their total. When COND_PGTO_ACESSORIOS is
        /// above 0 the total is 0, so accessories do not raise the invoice total; otherwise only
        /// items with Somar "S" count. Example: items of 500 ("S") and 300 ("N") give 500. No
        /// accessories returns null.
        /// </summary>
        public AcessorioNegociacaoModel RetornarListaAcessorios(int empresa, int revenda, int proposta, int negociacao)
        {
            var acessorios = _veiAcessorioNegociacaoModulo.ObterObjetosVeiAcessorioNegociacaoModel(empresa, revenda, proposta, negociacao);

            if (acessorios.IsAny())
            {
                bool proprietarioPagaAcessorio = _veiParametroModulo.ObterParametro<int>(empresa, revenda, "COND_PGTO_ACESSORIOS") > 0;

                return new AcessorioNegociacaoModel
                {
                    Acessorios = acessorios,
                    TotalSomaAcessorios = proprietarioPagaAcessorio ? 0 : acessorios.Where(q => q.Somar.Equals("S")).Sum(q => q.Valor)
                };
            }

            return null;
        }

        /// <summary>
        /// Reads the value columns of one negotiation; SomaValoresPISCOFINSCSLL is the sum of three
        /// columns computed in SQL.
        /// </summary>
        public ValorVendaVeiculosModel ObterRegistroTotalNota(VeiculoNegociacaoBaseModel model, IDbTransaction transaction = null)
        {
            var script = @"SELECT VAL_VEICULO Basico, 
					             VAL_FRETE Frete,
                                 VAL_SEGURO Seguro, 
                                 VAL_IPI Ipi, 
                                 VALOR_SUBST_TRIBUT ValorICMSST,
                                 BASE_SUBST_TRIBUT ValorBaseICMSST,
                                 VAL_FCP_ST ValorFCPST, 
                                 VAL_DESCONTO Desconto, 
                                 VAL_BONUS Bonus, 
                                 ICMS_DESONERADO ValorICMSDesonerado, 
						         (VAL_PIS_SUBST_TRIBUTARIA + VAL_COFINS_SUBST_TRIBUTA + VAL_CSLL) SomaValoresPISCOFINSCSLL,
                                 ICMSDESONERADO_DESCONTADONOTA IcmsDesoneradoDescontadoNota,
                                 VAL_DESCONTO_IRRF ValorDescIR
					        FROM VEI_NEGOCIACAO 
                           WHERE EMPRESA = :Empresa
					         AND REVENDA = :Revenda
					         AND PROPOSTA = :Proposta
					         AND NEGOCIACAO = :Negociacao";

            return DbContext.Obter<ValorVendaVeiculosModel>(script, model, transaction);
        }

        /// <summary>
        /// Returns the customer address chosen for the vehicle invoice, or null when the contact
        /// has no address record or no vehicle address number. The customer follows the same
        /// owner-first rule as ObterClienteProposta.
        /// </summary>
        public FatClienteEnderecoModel BuscaEnderecoClienteEmissaoNF(int empresa, int revenda, int proposta)
        {
            var modulo = new GerRevendaModulo();
            var dadosMarca = modulo.ObterDadosMarca(empresa, revenda);
            var proposta_info = new VeiPropostaModulo().GetVeiProposta(empresa, revenda, proposta);

            GerEnderecoEmissaoNfModel endNf = new GerEnderecoEmissaoNfModulo(null).ObterRegistro(empresa, revenda, proposta_info.Contato);

            if (endNf?.EndNFVeiculo != null)
            {
                int? cliente;
                // Selrozo proposals with an owner invoice to that owner. All others use the
                // contact's customer.
                if (dadosMarca.Marca == "TOYO" && proposta_info.ClienteProprietario != null)
                {
                    cliente = proposta_info.ClienteProprietario.Value;
                }
                else
                {
                    CacDetalheContatoModel contato = _cacContatoModulo.DadosContato(empresa, revenda, proposta_info.Contato);
                    cliente = contato.Cliente;
                }
                FatClienteEnderecoModulo modulo1 = new FatClienteEnderecoModulo(DbContext);
                return modulo1.ObterClienteEnderecoCompleto(cliente.Value, (int)endNf.EndNFVeiculo);
            }
            return null;
        }

        /// <summary>
        /// Collects flags for the sales screen. Parameter flags stay false without a parameter
        /// record, and brand-specific flags are read only for their brand codes and keep their
        /// defaults otherwise. The permission flags check four function numbers for the user.
        /// </summary>
        public DadosInicializacaoTelaVendaVeiculosModel ObterParametrosInicializacao(int empresa, int revenda, int usuario)
        {
            var retorno = new DadosInicializacaoTelaVendaVeiculosModel();

            var veiParametros = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);

            if (veiParametros != null)
            {
                retorno.VinculaFinanceiro = veiParametros.VinculaFinanceiro == 'S';
                retorno.VinculaPropostaQuitada = veiParametros.VinculaPropostaQuitada == 'S';
                retorno.KmMediaProposta = veiParametros.KmMediaProposta == 'S';
            }

            var modulo = new GerRevendaModulo();
            var revendas = modulo.ObterGerRevenda(empresa, revenda);

            retorno.Marca = revendas.Marca;
            retorno.TipoMarca = revendas.TipoMarca?.ToString();
            retorno.UsarPctAcrescPartilha = revendas.UsarPerAcrescimoPartilha == 'S';
            retorno.AlterarDtaEntradaSaida = revendas.AlterarDtaEntradaSaida == 'S';
            retorno.PermiteAterarEnderecoNf = revendas.PermiteAlterarEnderecoNf == 'S';

            if (retorno.Marca == "CHRY" || retorno.Marca == "JEEP")
            {
                var sales = new ChrParametroModulo(null);
                retorno.UtilizaSalesForceChr = sales.UtilizaSalesForceChr(empresa, revenda);
            }

            // Liquidation flag is read from the financial parameter LIQ_AUTOMATICA_USADOS and is
            // true only for "S".
            retorno.UtilizaLiquidacaoUsados = _finParametroModulo.ObterParametro<string>(empresa, revenda, "LIQ_AUTOMATICA_USADOS") == "S";
            retorno.UtilizaInfovendasLorneren = LornerenUtilizaInfovendas(empresa, revenda);

            // The WCD flag is read only for LANRERIA brands.
            if (retorno.Marca == "RALRETOR" || retorno.Marca == "CHRY" || retorno.Marca == "JEEP")
            {
                var lanreriaParametros = new LanreriaParametroModulo();
                retorno.UtilizaWcd = lanreriaParametros.UtilizaWCD(empresa, revenda);
            }

            retorno.AvisoVendaVwVisible = retorno.Marca == "VW";
            retorno.AvisoVendaValviviaVisible = retorno.Marca == "VALVIVIA";

            var funcoesGerais = new FuncoesGerais();

            retorno.PossuiPermissaoFuncao366 = funcoesGerais.PermissaoFuncao(usuario, 366);
            retorno.PossuiPermissaoFuncao883 = funcoesGerais.PermissaoFuncao(usuario, 883);
            retorno.PossuiPermissaoFuncao535 = funcoesGerais.PermissaoFuncao(usuario, 535);
            retorno.PossuiPermissaoFuncao496 = funcoesGerais.PermissaoFuncao(usuario, 496);

            return retorno;
        }

        /// <summary>
        /// Shared by validation and by the screen flags, so both agree on when Infovendas applies;
        /// the optional transaction lets the read happen inside one.
        /// </summary>
        private bool LornerenUtilizaInfovendas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var lornerenParametro = _honParametroModulo.Obter(empresa, revenda, transaction);
            // A dealership without Lorneren parameters counts as not using Infovendas.
            return lornerenParametro?.UtilizaInfovendas == 'S';
        }

        /// <summary>
        /// Returns the billing customer of a proposal; used wherever the request carries no NF
        /// customer.
        /// </summary>
        private int ObterClienteProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            var revendaModulo = new GerRevendaModulo(DbContext);
            var dadosMarca = revendaModulo.ObterDadosMarca(empresa, revenda, transaction);
            var proposta_info = new VeiPropostaModulo(DbContext).GetVeiProposta(empresa, revenda, proposta);

            // Same rule as in BuscaEnderecoClienteEmissaoNF: a Selrozo owner takes priority over
            // the contact's customer.
            if (dadosMarca.Marca == "TOYO")
            {
                if (proposta_info.ClienteProprietario != null)
                {
                    return proposta_info.ClienteProprietario.Value;
                }
            }

            return _cacContatoModulo.DadosContato(empresa, revenda, proposta_info.Contato, transaction).Cliente;
        }

        /// <summary>
        /// Asks the transaction-type module whether this transaction type uses asset control.
        /// </summary>
        private bool VerificaUtilizacaoControlePatimonial(string tipoTransacao)
        {
            FatTipoTransacaoModulo tipoTransacaoModulo = new FatTipoTransacaoModulo(DbContext);

            return tipoTransacaoModulo.ObterUtilizaControlePatimonial(tipoTransacao);

        }

        /// <summary>
        /// Finds the vehicle's entry invoice through its NFENTRADA key columns, filtered to TIPO_NF
        /// 'E' and CANCELAR 'C'. When such a row exists its NF-e situation must be 'A'; with no row
        /// there is nothing to check.
        /// </summary>
        private void VerificaSituacaoAutorizadaNotaFiscalEntrada(int empresa, string veiculo)
        {
            string script = @"select fmc.NUMERO_NOTA_FISCAL,
                                 fmc.SERIE_NOTA_FISCAL,
                                 fmc.NFE_SITUACAO
                            from FAT_MOVIMENTO_CAPA fmc,
                                 VEI_VEICULO vv
                           where fmc.EMPRESA = vv.EMPRESA_NFENTRADA 
                             and fmc.REVENDA = vv.REVENDA_NFENTRADA
                             and fmc.NUMERO_NOTA_FISCAL = vv.NUMERO_NOTA_NFENTRADA
                             and fmc.SERIE_NOTA_FISCAL = vv.SERIE_NOTA_NFENTRADA
                             and fmc.TIPO_TRANSACAO = vv.TIPO_TRANSACAO_NFENTRADA
                             and fmc.CONTADOR = vv.CONTADOR_NFENTRADA
                             and vv.EMPRESA = :empresa
                             and vv.VEICULO = :veiculo
                             and fmc.TIPO_NF = 'E'
                             and fmc.CANCELAR = 'C'";
            var verificaSituacaoNfe = DbContext.Obter<SituacaoAutorizadaNotaFiscalEntradaModel>(script, new { empresa, veiculo });

            if (verificaSituacaoNfe != null)
            {
                if (verificaSituacaoNfe.NfeSituacao != 'A')
                {
                    throw new BeltaroException($@"A nota fiscal de entrada do veículo não está com a situação ""Autorizada"" no Sefaz. 
Nota Fiscal/Série: {verificaSituacaoNfe.NumeroNotaFiscal}/{verificaSituacaoNfe.SerieNotaFiscal}.", statusCode: 412);
                }
            }
        }

        /// <summary>
        /// Applies only when the dealership parameter BLOQ_VENDA_SEM_NF_USADO is 'S' and a payment
        /// of the final negotiation references a trade-in appraisal. The left join looks for a used
        /// vehicle with that chassis whose entry date lies between the appraisal date and its
        /// validity date; a row without such a vehicle means the trade-in entry was not issued and
        /// blocks the sale.
        /// </summary>
        private void VerificaSituacaoEmitidaNotaFiscalEntradaUsado(int empresa, int revenda, int proposta)
        {
            string script = @"select PRO.EMPRESA,
                                 PRO.REVENDA,
                                 PRO.PROPOSTA,
                                 PRO.NEGOCIACAO_FINAL,
                                 AVA.AVALIACAO,
                                 AVA.CHASSI,
                                 VEI.VEICULO
                            from VEI_PROPOSTA PRO
                           inner JOIN VEI_PARAMETRO PAR
                              on (PAR.EMPRESA    = PRO.EMPRESA AND
                                 PAR.REVENDA     = PRO.REVENDA)
                           inner JOIN VEI_PAGAMENTO PAG
                              on (PAG.EMPRESA    = PRO.EMPRESA AND
                                 PAG.REVENDA     = PRO.REVENDA AND
                                 PAG.PROPOSTA    = PRO.PROPOSTA AND
                                 PAG.NEGOCIACAO  = PRO.NEGOCIACAO_FINAL)
                           inner JOIN VEI_AVALIACAO AVA
                              on (AVA.EMPRESA     = PAG.EMPRESA AND
                                 AVA.AVALIACAO    = PAG.AVALIACAO)
                 left outer join VEI_VEICULO VEI
                              on (VEI.EMPRESA     = AVA.EMPRESA AND
                                 VEI.CHASSI       = AVA.CHASSI AND
                                 VEI.NOVO_USADO   = 'U' AND
                                 VEI.DTA_ENTRADA  >= AVA.DTA_AVALIACAO AND
                                 VEI.DTA_ENTRADA  <= AVA.DTA_VALIDADE)
                           where PRO.EMPRESA  = :empresa
                             and PRO.REVENDA  = :revenda
                             and PRO.PROPOSTA = :proposta
                             and PAG.AVALIACAO IS NOT NULL
                             and PAR.BLOQ_VENDA_SEM_NF_USADO = 'S'";

            var pendenteEmissao = DbContext.Obter<SituacaoEmitidaNotaFiscalEntradaUsadoModel>(script, new { empresa, revenda, proposta });

            if (pendenteEmissao != null && string.IsNullOrEmpty(pendenteEmissao.Veiculo))
            {
                throw new BeltaroException("Atenção! Esta Proposta não pode ser enviada para o Frente de Caixa, pois a nota referente a entrada do usado dado na troca não foi emitida!", statusCode: 412);
            }
        }

        /// <summary>
        /// The table name is interpolated, but it can only be one of the two literals chosen on the
        /// first line. With no row (dados null) all six fields are reported. Example: a seller with
        /// CPF but no e-mail and a manager without CPF lists those two fields.
        /// </summary>
        private void ValidarCamposObrigatoriosMitsSuzu(int empresa, int revenda, int vendedor, string marca, IDbTransaction transaction = null)
        {
            var paramMarca = marca == "SUZU" ? "SUZ_PARAMETRO" : "MIT_PARAMETRO";

            var campos = new List<string>();

            string script =
                $@"select GU.CPF CpfVendedor,
                                 GU.EMAIL EmailVendedor,
                                 GER.NOME NomeGerente,
                                 GER.CPF  CpfGerente,
                                 GER.EMAIL EmailGerente,
                                 REV.NUMERO_DN NumeroDn
                            from FAT_VENDEDOR FVEN
                      inner join GER_USUARIO GU on (GU.USUARIO = FVEN.USUARIO)
                      inner join GER_USUARIO GER on (GER.USUARIO = GU.GERENTE)
                      inner join {paramMarca} REV on (REV.EMPRESA = FVEN.EMPRESA
                                             and REV.REVENDA = FVEN.REVENDA)
                          where FVEN.EMPRESA = :empresa
                            and FVEN.REVENDA = :revenda
                            and FVEN.VENDEDOR = :vendedor";

            var dados = DbContext.Obter<CamposObrigatoriosMitsSuzuModel>(script, new { empresa, revenda, vendedor }, transaction);

            if (dados?.CpfVendedor == null) campos.Add("CPF do Usuário vinculado ao Vendedor");
            if (string.IsNullOrEmpty(dados?.EmailVendedor)) campos.Add("E-mail do Usuário vinculado ao Vendedor");
            if (string.IsNullOrEmpty(dados?.NomeGerente)) campos.Add("Nome do Gerente do Vendedor");
            if (dados?.CpfGerente == null) campos.Add("CPF do Gerente do Vendedor");
            if (string.IsNullOrEmpty(dados?.EmailGerente)) campos.Add("E-mail do Gerente do Vendedor");
            if (string.IsNullOrEmpty(dados?.NumeroDn)) campos.Add("DN nos parâmetros do Fabrica");

            if (campos.IsAny())
            {
                throw new BeltaroException($"Necessário informar os campos [{string.Join(", ", campos)}] para proseguir", statusCode: 412);
            }
        }

        /// <summary>
        /// Lists payments of the negotiation whose condition type is 'B' and that still have no
        /// title. Each appears in the message with number, condition, due date in short date form
        /// and value in currency with two decimals, formatted by the current culture.
        /// </summary>
        private void VerificaBoletoPendenteCondicaoPgtoAdiantamentoContaReceber(int empresa, int revenda, int proposta, int negociacao)
        {
            string script = @"select PG.NUMERO_PAGAMENTO NumeroPagamento, 
                                 PG.IDENTIFICACAO Identificacao,  
                                 PG.VAL_PAGAMENTO ValPagamento, 
                                 PG.DTA_VENCIMENTO DtaVencimento, 
                                 CP.DES_CONDICAO DesCondicao
                            from VEI_PAGAMENTO PG 
                           inner join FAT_CONDICAO_PAGAMENTO CP 
                              on CP.EMPRESA = PG.EMPRESA and CP.CONDICAO = PG.CONDICAO
                           where PG.EMPRESA    = :empresa
                             and PG.REVENDA    = :revenda
                             and PG.PROPOSTA   = :proposta
                             and PG.NEGOCIACAO = :negociacao
                             and CP.TIPO_PAGTO = 'B'
                             and PG.TITULO is null";

            var lancamentosPendentes = DbContext.ObterLista<CondicaoPgtoAdiantamentoContaReceber>(script, new { empresa, revenda, proposta, negociacao });

            if (lancamentosPendentes.IsAny())
            {
                var sbPendencias = new StringBuilder();
                foreach (var lancamento in lancamentosPendentes)
                {
                    sbPendencias.AppendLine();
                    sbPendencias.AppendLine($"Nr.Pag [{lancamento.NumeroPagamento}]");
                    sbPendencias.AppendLine($"Condição [{lancamento.DesCondicao}]");
                    sbPendencias.AppendLine($"Vencimento [{lancamento.DtaVencimento:d}]");
                    sbPendencias.AppendLine($"Valor [{lancamento.ValPagamento:C2}]");
                    sbPendencias.AppendLine($"Identificação [{lancamento.Identificacao}]");
                }

                throw new BeltaroException($@"{"Existem condições de pagamento do tipo <Adiantamento Contas Receber> com emissão de boletos pendentes. \r\nFavor emitir os títulos/boletos não gerados em [Veículos - Atendimento - Aprovação Gerencial Propostas - aba Dados da Negociação] botão [Emitir Bloquetos]."}{sbPendencias}", statusCode: 412);
            }

        }

        /// <summary>
        /// Finds a title of type 'AD' with status 'CA' tied to a payment of condition type 'A' in
        /// the final negotiation and owned by the contact's customer. The title's dealership is the
        /// payment's title dealership when set, otherwise the payment's own. ExecuteScalar returns
        /// the first value found, which is named in the error.
        /// </summary>
        private void VerificaAdiantamentoCancelado(int empresa, int revenda, int proposta)
        {
            string script = @"select DISTINCT FT.TITULO 
                            from VEI_PAGAMENTO VPG, FIN_TITULO FT, FAT_CONDICAO_PAGAMENTO FCP,
                                 VEI_PROPOSTA VP, CAC_CONTATO CC 
                           where VP.EMPRESA    = :empresa
                             and VP.REVENDA    = :revenda
                             and VP.PROPOSTA   = :proposta
                             and CC.EMPRESA = VP.EMPRESA 
                             and CC.REVENDA = VP.REVENDA 
                             and CC.CONTATO = VP.CONTATO 
                             and VPG.EMPRESA = VP.EMPRESA 
                             and VPG.REVENDA = VP.REVENDA  
                             and VPG.PROPOSTA = VP.PROPOSTA 
                             and VPG.NEGOCIACAO = VP.NEGOCIACAO_FINAL 
                             and FCP.EMPRESA = VPG.EMPRESA 
                             and FCP.CONDICAO = VPG.CONDICAO 
                             and FCP.TIPO_PAGTO = 'A' 
                             and FT.EMPRESA = VPG.EMPRESA 
                             and FT.REVENDA = coalesce(VPG.REVENDA_TITULO, VPG.REVENDA) 
                             and FT.TITULO  = VPG.TITULO 
                             and FT.DUPLICATA = VPG.DUPLICATA 
                             And FT.CLIENTE   = CC.CLIENTE 
                             and FT.TIPO      = 'AD'
                             and FT.STATUS    = 'CA'";
            var titulo = DbContext.ExecuteScalar<string>(script, new { empresa, revenda, proposta});
            if (!string.IsNullOrEmpty(titulo))
            {
                throw new BeltaroException($@"Atenção! Esta Proposta não pode ser enviada para o Frente de Caixa, pois possui um lançamento de Adiantamento nro.[{titulo}] que está cancelado!", statusCode: 412);
            }

        }

        /// <summary>
        /// Joins pending cashier rows to proposals by contact; any proposal of this dealership with
        /// the same vehicle blocks the confirmation.
        /// </summary>
        private void VerificaNotaPendenteVeiculoFrenteCaixa(int empresa, int revenda, string veiculo)
        {
            string script = @"select PP.VEICULO
                            from FAT_FRENTE_CAIXA FC,
                                 VEI_PROPOSTA PP
                           where FC.EMPRESA  = PP.EMPRESA
                             and FC.REVENDA  = PP.REVENDA
                             and FC.CONTATO  = PP.CONTATO
                             and FC.EMPRESA  = :empresa
                             and FC.REVENDA  = :revenda
                             and PP.VEICULO  = :veiculo
                             and FC.SITUACAO = 'P'";
            var veiculoFrenteCaixa = DbContext.ExecuteScalar<string>(script, new { empresa, revenda, veiculo });
            if (!string.IsNullOrEmpty(veiculoFrenteCaixa))
            {
                throw new BeltaroException($@"Veículo [{veiculoFrenteCaixa}] encontra-se no frente de caixa.", statusCode: 412);
            }

        }

        /// <summary>
        /// Credit card payments (condition type 'R') must use titles with status EM or PT; the
        /// first other title found is named in the error.
        /// </summary>
        private void VerificaSituacaoLancamentoPagamentoCartao(int empresa, int revenda, int proposta)
        {
            string script = @"select FTI.TITULO
                            from VEI_PAGAMENTO VPA, 
                                 FAT_CONDICAO_PAGAMENTO FCP, 
                                 FIN_TITULO FTI 
                           where VPA.EMPRESA    = :empresa
                             and VPA.REVENDA    = :revenda
                             and VPA.PROPOSTA   = :proposta
                             and VPA.EMPRESA    = FCP.EMPRESA 
                             and VPA.CONDICAO   = FCP.CONDICAO 
                             and FCP.TIPO_PAGTO = 'R' 
                             and VPA.EMPRESA    = FTI.EMPRESA 
                             and VPA.REVENDA    = FTI.REVENDA 
                             and VPA.TITULO     = FTI.TITULO 
                             and VPA.DUPLICATA  = FTI.DUPLICATA 
                             and VPA.CLIENTE    = FTI.CLIENTE 
                             and VPA.TIPO       = FTI.TIPO
                             and FTI.STATUS    <> 'EM' 
                             and FTI.STATUS    <> 'PT'";
            var lancamento = DbContext.ExecuteScalar<string>(script, new { empresa, revenda, proposta });
            if (!string.IsNullOrEmpty(lancamento))
            {
                throw new BeltaroException($@"O lançamento de Cartão de Crédito [{lancamento}] utilizado em uma das condições de pagamento da proposta não está com a situação EM ou PT.
Acerte a situação do cartão ou utilize outro lançamento como condição de pagamento. ", statusCode: 412);
            }

        }

        /// <summary>
        /// Deleting the contact's service record first lets a repeated confirmation replace it. The
        /// new record has origin 'V', situation 0 and mileage 0.
        /// </summary>
        private void SalvarAtendimento(int empresa, int revenda, long contato, int cliente, int usuario, int? clienteEmissaoNf, IDbTransaction transaction = null)
        {
            _ofiAtendimentoModulo.ExcluirAtendimento(empresa, revenda, contato, transaction);
            _ofiAtendimentoModulo.InserirOfiAtendimento(new OfiAtendimento
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Origem = 'V',
                ClienteEmissaoNf = clienteEmissaoNf ?? cliente,
                ClienteFaturamento = cliente,
                Situacao = 0,
                Kilometragem = 0,
                Usuario = usuario,
                BrirazoSolicitacao = 0
            }, transaction);
        }

        /// <summary>
        /// Replaces the contact's origin-'V' additional invoice data and returns notices for the
        /// response. It also writes back into the request: the default concession act type and,
        /// when missing, the presence and final-consumer flags.
        /// </summary>
        private IEnumerable<string> SalvarValoresAdicionais(RequestConfimarVendaModel model, VeiNegociacaoModel negociacao, VeiVeiculoModel veiculo, long contato, string finame, IDbTransaction transaction = null)
        {
            var validacoes = new List<string>();

            // Freight payer mapping: 0 becomes 'E', 1 becomes 'D', and anything else, null
            // included, becomes null.
            char? fretePorConta = model.DadosAdicionais.RetiradaEntregaTransportador?.FretePorConta switch
            {
                0 => 'E',
                1 => 'D',
                _ => null
            };

            // First PAC number found among the proposal's payments.
            var numeroPac = _veiPagamentoModulo.ObterPagamentosProposta(model.Empresa, model.Revenda, model.Proposta, transaction).Where(q => q.NroPac != null).Select(q => q.NroPac).FirstOrDefault();

            // The FINAME code gets its label only when a PAC exists; whatever finame holds is
            // appended after the PAC text in ObservacaoCapaNota in either case.
            if (!string.IsNullOrEmpty(numeroPac))
            {
                numeroPac = " Nro. PAC: " + numeroPac;
                if (!string.IsNullOrEmpty(finame))
                {
                    finame = "Cód. FINAME: " + finame;
                }
            }

            // Origin 0 without an act type sets the type to 8 and returns a notice explaining that
            // default.
            if (model.DadosAdicionais.ProcessoReferenciado.OrigemProcesso == 0 && !model.DadosAdicionais.ProcessoReferenciado.TipoAtoConcessorio.HasValue)
            {
                model.DadosAdicionais.ProcessoReferenciado.TipoAtoConcessorio = 8;
                validacoes.Add("TIPO DE ATO CONCESSÓRIO na aba PROCESSO REFERENCIADO não foi informado.\r\nPelo fato da origem ser SEFAZ por padrão preenchemos com 08 - Termo de Acordo.");
            }

            // When the screen sent no presence indicator, presence and final-consumer flags are
            // computed from the contact and the dealership UF.
            if (!model.DadosProposta.IndicadorPresenca.HasValue)
            {
                var revendaModulo = new GerRevendaModulo(DbContext);
                var ufRevenda = revendaModulo.ObterGerRevenda(model.Empresa, model.Revenda, transaction).Uf;
                var indPresConsFinal = RetornaIndPresEConsFinal(model.Empresa, model.Revenda, contato, ufRevenda, transaction);

                model.DadosProposta.ConsumidorFinal = indPresConsFinal.ConsumidorFinal ? 'S' : 'N';
                model.DadosProposta.IndicadorPresenca = indPresConsFinal.IndicadorPresenca;
            }

            FatDadoAdicionalModulo modulo = new FatDadoAdicionalModulo(DbContext);
            // Delete then create, so a repeated confirmation replaces the record.
            modulo.ExcluiRegistroFatDadoAdicional(model.Empresa, model.Revenda, contato, 'V', transaction);

            modulo.CriaRegistroFatDadoAdicional(new FatDadoAdicionalModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contato,
                Origem = 'V',
                ObservacaoPadrao = model.DadosAdicionais.ObservacaoPadraoAlterada?.Codigo,
                ObservacaoAlterada = model.DadosAdicionais.ObservacaoPadraoAlterada?.Observacao,
                ObservacaoCapaNota = model.DadosAdicionais.ObservacaoCorpoNota?.Observacao + numeroPac + finame,
                Transportador = model.DadosAdicionais.RetiradaEntregaTransportador?.CodigoTransportador,
                PlacaTransportador = model.DadosAdicionais.RetiradaEntregaTransportador?.PlacaVeiculo,
                FretePorConta = fretePorConta,
                ValFrete = negociacao.ValFrete,
                ValSeguro = negociacao.ValSeguro,
                ValEncargosFinanceiros = negociacao.ValEncargosFinanceiros,
                DtaVenSeguro = model.DadosAdicionais.OutrasInformacoes.DataSeguro,
                DtaVenLicenciament = model.DadosAdicionais.OutrasInformacoes.DataLicenciamento,
                PeriodicidadeTroca = model.DadosAdicionais.OutrasInformacoes.PeriodoTroca,
                PrazoFinanciamento = model.DadosAdicionais.OutrasInformacoes.PrazoFinanciamento,
                QtdVolumes = model.DadosAdicionais.RetiradaEntregaTransportador?.QtdVolumes,
                PesoLiquido = model.DadosAdicionais.RetiradaEntregaTransportador?.PesoLiquido,
                Numero = model.DadosAdicionais.RetiradaEntregaTransportador?.Numero,
                EspecieVolume = model.DadosAdicionais.RetiradaEntregaTransportador?.EspecieVolume,
                PesoBruto = model.DadosAdicionais.RetiradaEntregaTransportador?.PesoBruto,
                Marca = model.DadosAdicionais.RetiradaEntregaTransportador?.Marca,
                CodLocalRetirada = model.DadosAdicionais.RetiradaEntregaTransportador?.CodigoLocalRetirada,
                CodLocalEntrega = model.DadosAdicionais.RetiradaEntregaTransportador?.CodigoLocalEntrega,
                UfEntrega = model.DadosAdicionais.RetiradaEntregaTransportador?.UfEntrega,
                Localizacao = veiculo.Localizacao,
                LocalEmbarque = model.DadosAdicionais.ComercioExterior?.LocalEmbarque,
                UfEmbarque = model.DadosAdicionais.ComercioExterior?.UFEmbarque,
                IndicadorPresenca = model.DadosProposta.IndicadorPresenca,
                ConsumidorFinal = model.DadosProposta.ConsumidorFinal,
                NumProc = model.DadosAdicionais.ProcessoReferenciado?.NumeroProcesso,
                IndicadorOrigemProcesso = model.DadosAdicionais.ProcessoReferenciado.OrigemProcesso,
                TipoAtoConcessorio = model.DadosAdicionais.ProcessoReferenciado.TipoAtoConcessorio
            }, transaction);

            return validacoes;
        }

        /// <summary>
        /// Always sets the proposal's vehicle tax code. The exit date column joins the SET only
        /// when a date was sent, so an absent date keeps the stored value.
        /// </summary>
        private void AtualizarDadosProposta(RequestConfimarVendaModel model, IDbTransaction transaction = null)
        {
            var script = new StringBuilder(@"UPDATE VEI_PROPOSTA SET CODTRIBUTACAO_VEICULO = :codTributaVeiculo ");

            if (model.DadosAdicionais.OutrasInformacoes?.DataSaidaNfe.HasValue == true)
            {
                script.Append(", DTA_ENTRADA_SAIDA_NFE = :dataSaidaNfe ");
            }

            script.Append(@"WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND PROPOSTA = :proposta");

            DbContext.Execute(script.ToString(), new { model.Empresa, model.Revenda, model.Proposta, codTributaVeiculo = model.Veiculo.CodigoTributacaoVeiculo, model.DadosAdicionais.OutrasInformacoes.DataSaidaNfe }, transaction);
        }

        /// <summary>
        /// Creates the cashier request with origin 'V', situation 'P' (which later confirmations of
        /// the same vehicle detect), operation 'S', the proposal number as budget number and ICMS
        /// ST values from the negotiation.
        /// </summary>
        private void SalvarDadosFrenteCaixa(RequestConfimarVendaModel model, long contato, int cliente, int caixaUsuarioRevenda, int? clienteEmissaoNf, IDbTransaction transaction = null)
        {
            var modulo = new FatFrenteCaixaModulo(DbContext);
            // In AgrupaDuplicata, ?? binds tighter than ?:, so a null flag becomes false and
            // yields null; only true yields 'S'.
            var request = new FatFrenteCaixaModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contato,
                Origem = 'V',
                TipoOs = "X",
                Situacao = 'P',
                TipoTransacao = model.TipoTransacao,
                TipoOperacao = 'S',
                ClienteEmissaoNf = clienteEmissaoNf ?? cliente,
                ClienteFaturamento = cliente,
                NroOrcamento = model.Proposta,
                Caixa = caixaUsuarioRevenda,
                BaseIcmsStveic = model.DadosNegociacao?.ValorVenda?.BaseCalculoIcmsSt,
                ValorIcmsStveic = model.DadosNegociacao?.ValorVenda?.ValorIcmsSt,
                AgrupaDuplicata = model.DadosNegociacao?.ValorVenda?.AgruparDuplicata ?? false ? 'S' : null,
                EndClienteEmissaoNfPec = model.DadosEnderecoEmissaoNf?.NroEndereco,
                EnviadoSefaz = 'N'
            };

            modulo.CriaRegistroFatFrenteCaixa(request, transaction);
        }

        /// <summary>
        /// Updates the contact's NF address or inserts it when none exists; nothing happens without
        /// an address number. The number is stored in EndNFPeca.
        /// </summary>
        private void SalvarEnderecoEmissaoNf(RequestConfimarVendaModel model, long contato, int clienteEmissaoNf, IDbTransaction transaction = null)
        {
            if (model.DadosEnderecoEmissaoNf?.NroEndereco != null)
            {
                var modulo = new GerEnderecoEmissaoNfModulo(DbContext);

                if (modulo.ExisteRegistro(model.Empresa, model.Revenda, contato, transaction))
                {
                    modulo.AtualizarRegistro(new GerEnderecoEmissaoNfModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = contato,
                        Cliente = clienteEmissaoNf,
                        EndNFPeca = model.DadosEnderecoEmissaoNf.NroEndereco
                    }, transaction);
                }
                else
                {
                    modulo.Insert(new GerEnderecoEmissaoNfModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = contato,
                        Cliente = clienteEmissaoNf,
                        EndNFPeca = model.DadosEnderecoEmissaoNf.NroEndereco
                    },
                    transaction);
                }
            }
        }

        /// <summary>
        /// First clears the used-vehicle payable link on every payment of the negotiation, then
        /// sets it again for each submitted payment that has UsadoCpTitulo. Payments left out of
        /// the request therefore end without a link. AVALIACAO is filled only when empty.
        /// </summary>
        private void SalvarTituloVeiculoDadoTroca(RequestConfimarVendaModel model, int negociacao, IDbTransaction transaction = null)
        {
            var script = @"UPDATE VEI_PAGAMENTO
                                  SET USADO_CP_EMPRESA = NULL,
                                      USADO_CP_REVENDA = NULL,
                                      USADO_CP_TITULO = NULL,
                                      USADO_CP_DUPLICATA = NULL,
                                      USADO_CP_CLIENTE = NULL,
                                      USADO_CP_TIPO = NULL
                                WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND PROPOSTA = :proposta
                                  AND NEGOCIACAO = :negociacao";

            DbContext.Execute(script, new { model.Empresa, model.Revenda, model.Proposta, negociacao }, transaction);

            if (model.DadosNegociacao?.FormaPagamento?.FormasPagamento?.Length > 0)
            {
                foreach (var formaPagamento in model.DadosNegociacao.FormaPagamento.FormasPagamento)
                {
                    if (formaPagamento.UsadoCpTitulo.HasValue)
                    {
                        script = @"UPDATE VEI_PAGAMENTO
                                   SET USADO_CP_EMPRESA = :empresa,
                                       USADO_CP_REVENDA = :revenda,
                                       USADO_CP_TITULO = :titulo,
                                       USADO_CP_DUPLICATA = :duplicata,
                                       USADO_CP_CLIENTE = :cliente,
                                       USADO_CP_TIPO = :tipo,
                                       AVALIACAO = CASE WHEN AVALIACAO IS NULL THEN :avaliacao ELSE AVALIACAO END
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND PROPOSTA = :proposta
                                   AND NEGOCIACAO = :negociacao
                                   AND NUMERO_PAGAMENTO = :nroPagamento";

                        DbContext.Execute(script, new
                        {
                            model.Empresa,
                            model.Revenda,
                            model.Proposta,
                            negociacao,
                            nroPagamento = formaPagamento.NumeroPagamento,
                            titulo = formaPagamento.UsadoCpTitulo,
                            duplicata = formaPagamento.UsadoCpDuplicata,
                            cliente = formaPagamento.UsadoCpCliente,
                            tipo = formaPagamento.UsadoCpTipo,
                            formaPagamento.Avaliacao
                        }, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// The stored flag is 'S' only when the request marks the invoice as wrongly cancelled and
        /// names a contact; without a contact it is forced to 'N' and the reference cleared.
        /// </summary>
        private void AtualizarDadosNfCanceladaIndevidamente(RequestConfimarVendaModel model, long contato, IDbTransaction transaction = null)
        {
            // ?? binds tighter than ?:, so a missing section reads as false and gives 'N'.
            char nfCanceladaIndevidament = model.DadosAdicionais.NfCancelamentoIndevido?.NotaCanceladaIndevidamente ?? false ? 'S' : 'N';
            var contatoId = (long?)null;

            if (model.DadosAdicionais.NfCancelamentoIndevido?.Contato == null)
            {
                nfCanceladaIndevidament = 'N';
            }
            else
            {
                contatoId = model.DadosAdicionais.NfCancelamentoIndevido.Contato;
            }

            _cacContatoModulo.AlteraContatoRefereNF(model.Empresa, model.Revenda, contato, nfCanceladaIndevidament, contatoId, transaction);
        }

        /// <summary>
        /// Writes sale modality and installments on the vehicle; with no installment count
        /// QTD_PARCELAS is set to NULL explicitly rather than left unchanged.
        /// </summary>
        private void AtualizarInformeVendas(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            var script = new StringBuilder("UPDATE VEI_VEICULO SET MODALIDADE_VENDA_LORNEREN = :modalidadeVenda");

            if (model.DadosAdicionais.InformeVendas.QtdParcelas.HasValue)
            {
                script.Append(", QTD_PARCELAS = :qtdParcelas");
            }
            else
            {
                script.Append(", QTD_PARCELAS = NULL");
            }

            script.Append(@" WHERE EMPRESA = :empresa
                                AND VEICULO = :veiculo");

            DbContext.Execute(script.ToString(), new { model.Empresa, veiculo, model.DadosAdicionais.InformeVendas.ModalidadeVenda, model.DadosAdicionais.InformeVendas.QtdParcelas }, transaction);
        }

        /// <summary>
        /// Delete then insert replaces the vehicle's sale notice. TipoVenda and FormaPagamento are
        /// read with .Value; a missing one added a message during validation and stopped the flow
        /// before this point.
        /// </summary>
        private void SalvarAvisoVendaGM(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            var modulo = new GmcAvisoVendaModulo(DbContext);
            modulo.ExcluirAvisoVenda(model.Empresa, veiculo, transaction);
            modulo.IncluirAvisoVenda(new GmcAvisoVendaModel()
            {
                Empresa = model.Empresa,
                Veiculo = veiculo,
                TransfConcessionaria = model.DadosAdicionais.AvisoVenda.CodigoTransfConcessionaria,
                NumeroNfGmb = model.DadosAdicionais.AvisoVenda.NumeroNotaFiscalGmb,
                TipoVenda = model.DadosAdicionais.AvisoVenda.TipoVenda.Value,
                FormaPagamento = model.DadosAdicionais.AvisoVenda.FormaPagamento.Value,
                BonusFabrica = model.DadosAdicionais.AvisoVenda.BonusFabrica,
                NumeroLeasing = model.DadosAdicionais.AvisoVenda.NumeroContratoLeasing,
                BonusGmcard = model.DadosAdicionais.AvisoVenda.BonusGmcard
            }, transaction);
        }

        /// <summary>
        /// Delete then insert; a missing payment type or agent is stored as 0 and the generation
        /// date is now.
        /// </summary>
        private void SalvarAvisoVendaVW(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            var modulo = new VwbVeiculoVendidoModulo(DbContext);
            modulo.ExcluirVeiculoVendido(model.Empresa, veiculo, transaction);
            modulo.IncluirVeiculoVendido(new VwbAvisoVendaModel
            {
                Empresa = model.Empresa,
                Veiculo = veiculo,
                TipoPagamento = model.DadosAdicionais.Tsa1Tsa2.TipoPagamento ?? 0,
                AgenteFinanceiro = model.DadosAdicionais.Tsa1Tsa2.AgenteFinanceiro ?? 0,
                DtaGeracao = DateTime.Now 
            }, transaction);
        }

        /// <summary>
        /// AgenteFinanceiro is always -1 here. TipoPagamento has a value because a null type was
        /// reported during validation and stopped the flow.
        /// </summary>
        private void SalvarAvisoVendaValvivia(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            _audVeiculoVendidoModulo.ExcluirVeiculoVendido(model.Empresa, veiculo, transaction);
            _audVeiculoVendidoModulo.IncluirVeiculoVendido(new AudVeiculoVendidoModel
            {
                Empresa = model.Empresa,
                Veiculo = veiculo,
                TipoPagamento = model.DadosAdicionais.AvisoVendaValvivia.TipoPagamento.Value,
                AgenteFinanceiro = -1,
                DtaGeracao = DateTime.Now,
                ClienteCondutor = model.DadosAdicionais.AvisoVendaValvivia.CodClienteCondutor
            }, transaction);
        }

        /// <summary>
        /// Update or insert: an existing notice only gets its customer changed and keeps its
        /// generation date, while a new one gets the current time.
        /// </summary>
        private void SalvarAvisoVendaZentemex(RequestConfimarVendaModel model, string veiculo, int cliente, IDbTransaction transaction = null)
        {
            if (_zentemexAvisoVendaModulo.ExisteAvisoVenda(model.Empresa, veiculo, transaction))
            {
                _zentemexAvisoVendaModulo.AtualizarAvisoVenda(new ZentemexAvisoVendaModel
                {
                    Empresa = model.Empresa,
                    Veiculo = veiculo,
                    Cliente = cliente
                }, transaction);
            }
            else
            {
                _zentemexAvisoVendaModulo.IncluirAvisoVenda(new ZentemexAvisoVendaModel
                {
                    Empresa = model.Empresa,
                    Veiculo = veiculo,
                    Cliente = cliente,
                    DtaGeracao = DateTime.Now
                }, transaction);
            }
        }

        /// <summary>
        /// Delete then insert; the extended warranty flag is stored as "S" or "N".
        /// </summary>
        private void SalvarAvisoVendaCitroen(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            var modulo = new CitAvisoVendaModulo(DbContext);
            modulo.ExcluirAvisoVenda(model.Empresa, veiculo, transaction);
            modulo.IncluirAvisoVenda(new CitAvisoVendaModel
            {
                Empresa = model.Empresa,
                Veiculo = veiculo,
                DtaGeracao = DateTime.Now,
                GarantiaEstendida = model.DadosAdicionais.DeclaracaoVenda.GarantiaEstendida ? "S" : "N",
                NroGarantiaEstendida = model.DadosAdicionais.DeclaracaoVenda.NumeroGarantia
            }, transaction);
        }

        /// <summary>
        /// Updates the acquisition form on the vehicle, replaces its extra data row and, when a
        /// delivery date is given, stores it on the tracking sheet. For forms D and L the lessee
        /// description is looked up under "FINBCO", for C under "FINCON"; other forms leave it
        /// empty. The trade-in flag is "S" when a Molicar code exists.
        /// </summary>
        private void SalvarDadosAdicionaisRenaultDrabetix(RequestConfimarVendaModel model, string veiculo, string chassi, IDbTransaction transaction = null)
        {
            _veiVeiculoModulo.AtualizarFormaAquisicao(new VeiVeiculoBaseModel
            {
                Empresa = model.Empresa,
                Veiculo = veiculo
            }, model.DadosAdicionais.Crm.FormaAquisicao, transaction);
            var modulo = new RenDadoAdicionalModulo(DbContext);
            modulo.ExcluirDadoAdicional(model.Empresa, veiculo, transaction);
            if (model.DadosAdicionais.Crm.DataEntrega.HasValue)
            {
                _ofiFichaSeguimentoModulo.AtualizarDataEntrega(chassi, model.DadosAdicionais.Crm.DataEntrega.Value, transaction: transaction);
            }

            var veic_troca = string.IsNullOrEmpty(model.DadosAdicionais.Crm.CodigoMolicarVeiculoTroca) ? "N" : "S";
            var arrendatario = "";
            if (model.DadosAdicionais.Crm.FormaAquisicao == "D" || model.DadosAdicionais.Crm.FormaAquisicao == "L" || model.DadosAdicionais.Crm.FormaAquisicao == "C")
            {
                var tipoCadastro = "FINBCO";
                if (model.DadosAdicionais.Crm.FormaAquisicao == "C") tipoCadastro = "FINCON";
                var tabelaInternaModulo = new RenTabelaInternaModulo(DbContext);
                arrendatario = tabelaInternaModulo.ObterDescricao(model.DadosAdicionais.Crm.Arrendatario, tipoCadastro, transaction);
            }

            modulo.IncluirDadoAdicional(new RenDadoAdicionalModel()
            {
                Empresa = model.Empresa,
                Veiculo = veiculo,
                PrazoFinanc = model.DadosAdicionais.Crm.PrazoFinanciamento,
                Arrendatario = arrendatario,
                VeicTroca = veic_troca,
                CodVeiculoTroca = model.DadosAdicionais.Crm.CodigoMolicarVeiculoTroca,
                AnoVeiculoTroca = model.DadosAdicionais.Crm.AnoVeiculoTroca
            }, transaction);
        }

        /// <summary>
        /// Delete then insert rebuilds the proposal's cost history rows.
        /// </summary>
        private void SalvarHistoricoCusteio(RequestConfimarVendaModel model, string veiculo, IDbTransaction transaction = null)
        {
            VeiVeiculoCusteioHistoricoModulo modulo = new VeiVeiculoCusteioHistoricoModulo(DbContext);

            modulo.DeleteCusteio(model.Empresa, model.Revenda, model.Proposta, transaction);
            modulo.InsertCusteio(model.Empresa, model.Revenda, model.Proposta, veiculo, transaction);
        }

        /// <summary>
        /// Uses the field module to save the Coaf detail text against the contact.
        /// </summary>
        private void SalvarDetalhamentoCoaf(RequestConfimarVendaModel model, long contato, IDbTransaction transaction = null)
        {
            MelveLin.Financeiro.Modulos.FinCoafDetalhamentoModulo modulo = _finCoafDetalhamentoModulo;
            modulo.SalvarCoafDetalhamento(new FinCoafDetalhamentoModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = contato,
                DesDetalhamento = model.Coaf.InformacoesAdicionais
            },
            transaction: transaction);
        }

        /// <summary>
        /// Builds the lessee text. Lines are: empty (so the joined text starts with a line break),
        /// name, address with complement, address without complement, CEP, city, UF and phone,
        /// document, and state registration if any. CPF wins over CNPJ. CEP 1234567 formats as
        /// "01234-567". When not alienated but a financing company is given, all lines are replaced
        /// by one alienation line naming it, or by nothing if it has no name.
        /// </summary>
        private string MontaArrendatario(FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, FatPessoaJuridicaModel dadosPessoaJuridica, bool alienacao, int? financeira, IDbTransaction transaction = null)
        {
            var documento = "";
            var ie = "";
            var rg = "";
            var viaEntrega = "";
            var mandatarioLinha = new List<string>();

            if (dadosClientePessoaFisica?.Cpf > 0)
            {
                documento = CNPUtils.FormataCPF(dadosClientePessoaFisica.Cpf.ToString());
                rg = "RG: " + dadosClientePessoaFisica.Identidade;
            }
            else if (!string.IsNullOrEmpty(dadosPessoaJuridica?.Cgc))
            {
                documento = CNPUtils.FormataCNPJ(dadosPessoaJuridica.Cgc);
            }

            if (!string.IsNullOrEmpty(cliente.TipoviaEntrega))
            {
                viaEntrega = cliente.TipoviaEntrega + " ";
            }

            if (!string.IsNullOrEmpty(dadosPessoaJuridica?.InscricaoEstadual))
            {
                ie = "INSCRIÇÃO ESTADUAL: " + dadosPessoaJuridica.InscricaoEstadual;
            }

            mandatarioLinha.Add("");
            mandatarioLinha.Add("ARRENDATARIO: " + cliente.Nome);

            var endereco = string.IsNullOrEmpty(cliente.ComplementoEntrega)
                 ? cliente.LogradouroEntrega
                 : cliente.LogradouroEntrega + " - " + cliente.ComplementoEntrega;

            mandatarioLinha.Add(viaEntrega + endereco + " - " + cliente.BairroEntrega);
            mandatarioLinha.Add(viaEntrega + cliente.LogradouroEntrega + " - " + cliente.BairroEntrega);
            mandatarioLinha.Add($"{cliente.CepEntrega?.ToString("00000-000")} {cliente.MunicipioEntrega} / {cliente.UfEntrega} F: {cliente.DDDTelefone} {cliente.Telefone}");
            mandatarioLinha.Add("CNPJ/CPF: " + documento + " " + rg);

            if (!string.IsNullOrEmpty(ie))
            {
                mandatarioLinha.Add(ie);
            }

            if (!alienacao && financeira != null)
            {
                var fatClienteModulo = new FatClienteModulo(DbContext);
                var clienteFin = fatClienteModulo.GetFatCliente(financeira.Value, transaction);
                mandatarioLinha.Clear();
                if (!string.IsNullOrEmpty(clienteFin?.Nome))
                {
                    mandatarioLinha.Add("");
                    mandatarioLinha.Add("ALIENAÇÃO==> Alienação Fiduciária a favor de: " + clienteFin.Nome);
                }
            }

            return string.Join(Environment.NewLine, mandatarioLinha);
        }

        /// <summary>
        /// Records event "FAU" with status "P" for the approved appraisal sheet of this chassis;
        /// nothing is written if either the appraisal or the sheet is missing.
        /// </summary>
        private void SalvarListaEventosSelrozo(RequestConfimarVendaModel model, string chassi, long contato, IDbTransaction transaction = null)
        {
            var avaliacao = _veiAvaliacaoModulo.ObterAvaliacaoAprovada(model.Empresa, chassi, transaction);

            if (avaliacao != null)
            {
                var ficha = new VeiAvaliacaoFichaModulo(null).ObterFichaAvaliacaoAprovada(model.Empresa, model.Revenda, avaliacao.Avaliacao, transaction);
                if (ficha != null)
                {
                    _toyListaEventosModulo.GravarToyListaEventos(new ToyListaEventosModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = contato,
                        Ficha = ficha,
                        Evento = "FAU",
                        DtaEvento = DateTime.Now,
                        Status = "P"
                    });
                }
            }
        }

        /// <summary>
        /// A financing company in the request selects the financing text; otherwise the consortium
        /// routine handles both consortium and plain sales.
        /// </summary>
        private void AtualizarDadosFinanciamento(RequestConfimarVendaModel model, string veiculo, FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, FatPessoaJuridicaModel dadosClientePessoaJuridica, VeiNegociacaoModel negociacao, IDbTransaction transaction = null)
        {
            if (model.DadosNegociacao?.Financiamento?.Financeira.HasValue == true)
            {
                AtualizarDescricaoVeiculoComDadosDeFinanciamento(model, veiculo, cliente, dadosClientePessoaFisica, dadosClientePessoaJuridica, negociacao, transaction);
            }
            else
            {
                AtualizarDescricaoVeiculoComDadosDeConsorcio(model, negociacao, veiculo, transaction);
            }
        }

        /// <summary>
        /// With LUGAR_LEASING "1" and no "ARRENDATARIO" yet in the description, earlier alienation
        /// text is cut and the lessee text appended to the vehicle description. Otherwise the text
        /// goes to the proposal's DescArrendatario and the description stays as is. Example: "CAR X
        /// ALIENAÇÃO==&gt; ..." becomes "CAR X " followed by the new block.
        /// </summary>
        private void AtualizarDescricaoVeiculoComDadosDeFinanciamento(RequestConfimarVendaModel model, string veiculo, FatClienteModel cliente, FatPessoaFisicaModel dadosClientePessoaFisica, FatPessoaJuridicaModel dadosClientePessoaJuridica, VeiNegociacaoModel negociacao, IDbTransaction transaction = null)
        {
            var modulo = new VeiPropostaModulo(DbContext);

            var lugarLeasing = _veiParametroModulo.ObterParametro<string>(model.Empresa, model.Revenda, "LUGAR_LEASING", transaction);
            var descricao = model.Veiculo.DescricaoVeiculo;

            if (!descricao.Contains("ARRENDATARIO") && lugarLeasing == "1")
            {
                if (descricao.Contains(Alienacao))
                {
                    var pos = descricao.IndexOf(Alienacao);
                    descricao = descricao.Substring(0, pos);
                }

                descricao += MontaArrendatario(cliente, dadosClientePessoaFisica, dadosClientePessoaJuridica, negociacao?.Alienacao == 'S', model.DadosNegociacao.Financiamento?.Financeira, transaction);
                _veiVeiculoModulo.AtualizarDescricaoVeiculo(new VeiVeiculoBaseModel { Empresa = model.Empresa, Veiculo = veiculo }, descricao, transaction);
            }
            else
            {
                var descArrendatario = MontaArrendatario(cliente, dadosClientePessoaFisica, dadosClientePessoaJuridica, negociacao?.Alienacao == 'S', model.DadosNegociacao.Financiamento?.Financeira, transaction);
                modulo.AtualizarDescricaoArrendatario(new VeiPropostaModel { Empresa = model.Empresa, Revenda = model.Revenda, Proposta = model.Proposta, DescArrendatario = descArrendatario }, transaction);
            }
        }

        /// <summary>
        /// If any consortium field is set, the proposal's lessee text is cleared and a block naming
        /// administrator, group and quota replaces earlier alienation text in the description. That
        /// block puts "\r\n" right before the marker, so cutting at pos - 2 also drops that line
        /// break. Without consortium data the proposal text is cleared and any alienation section
        /// removed. Descriptions holding "ARRENDATARIO" stay unchanged in both cases.
        /// </summary>
        private void AtualizarDescricaoVeiculoComDadosDeConsorcio(RequestConfimarVendaModel model, VeiNegociacaoModel negociacao, string veiculo, IDbTransaction transaction = null)
        {
            var modulo = new VeiPropostaModulo(DbContext);

            if (negociacao.GrupoConsorcioNegoc != null || negociacao.CotaConsorcioNegoc != null || negociacao.AdministradoraConsorcioNegoc != null)
            {
                modulo.AtualizarDescricaoArrendatario(new VeiPropostaModel { Empresa = model.Empresa, Revenda = model.Revenda, Proposta = model.Proposta, DescArrendatario = "" }, transaction);
                var modulo1 = _fatClienteModulo;
                var administradora = modulo1.GetFatCliente((int)negociacao.AdministradoraConsorcioNegoc, transaction);
                string alienacaoConsorcio = "";
                if (administradora != null)
                {
                    alienacaoConsorcio = "\r\nALIENAÇÃO==> Alienação Fiduciária a Favor de: " + administradora.Nome + " \r\n";
                    alienacaoConsorcio += $" Grupo : {negociacao.GrupoConsorcioNegoc} \r\n";
                    alienacaoConsorcio += $" Cota : {negociacao.CotaConsorcioNegoc}";
                }

                var descricao = model.Veiculo.DescricaoVeiculo;

                if (!descricao.Contains("ARRENDATARIO"))
                {
                    int pos = descricao.IndexOf(Alienacao);
                    if (pos > -1)
                    {
                        descricao = model.Veiculo.DescricaoVeiculo.Substring(0, pos - 2);
                    }
                    descricao += alienacaoConsorcio;

                    _veiVeiculoModulo.AtualizarDescricaoVeiculo(new VeiVeiculoBaseModel { Empresa = model.Empresa, Veiculo = veiculo }, descricao, transaction);
                }
            }
            else
            {
                modulo.AtualizarDescricaoArrendatario(new VeiPropostaModel { Empresa = model.Empresa, Revenda = model.Revenda, Proposta = model.Proposta, DescArrendatario = "" }, transaction);
                var descricao = model.Veiculo.DescricaoVeiculo;
                if (!descricao.Contains("ARRENDATARIO"))
                {
                    if (descricao.Contains(Alienacao))
                    {
                        int pos = descricao.IndexOf(Alienacao);
                        descricao = descricao.Substring(0, pos);
                    }

                    _veiVeiculoModulo.AtualizarDescricaoVeiculo(new VeiVeiculoBaseModel { Empresa = model.Empresa, Veiculo = veiculo }, descricao, transaction);
                }
            }
        }

        /// <summary>
        /// Maps the asset's situation today to errors: 'B', 'T', '0', '1' and '9' each throw their
        /// own message. Any other situation passes only if the asset and aggregate are not already
        /// among the contact's invoice items.
        /// </summary>
        private void VerificaBemValido(int empresa, int revenda, long contato, long bem, int agregado, IDbTransaction transaction = null)
        {
            char situacao = _afxBaixaModulo.ObterSituacaoBem(empresa, revenda, bem, agregado, DateTime.Today, transaction);

            switch (situacao)
            {
                case 'B':
                    throw new BeltaroException("Bem Baixado Totalmente.", statusCode: 412);
                case 'T':
                    throw new BeltaroException("Bem já Transferido.", statusCode: 412);
                case '0':
                    throw new BeltaroException("Bem é um Projeto (Aberto).", statusCode: 412);
                case '1':
                    throw new BeltaroException("Bem é um Projeto (Andamento)", statusCode: 412);
                case '9':
                    throw new BeltaroException("Bem é um Projeto (Fechado)", statusCode: 412);
                default:
                    if (_afxIntegracaoModulo.ExisteBemNaNota(empresa, revenda, contato, bem, agregado, transaction))
                    {
                        throw new BeltaroException("O Bem selecionado já está informado nos itens da nota.", statusCode: 412);
                    }

                    break;
            }
        }

        /// <summary>
        /// Joins the proposal's appraisal to its tracking sheet and Molicar table; the left joins
        /// keep the appraisal's model year when the sheet or Molicar row is missing.
        /// </summary>
        private DadosCrm ObterDadosCrm(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string script = @"SELECT FS.MOLICAR Molicar, AV.ANO_MODELO AnoModelo, MO.MODELO Modelo
                               FROM VEI_AVALIACAO_PROPOSTA AP
                         INNER JOIN VEI_AVALIACAO AV ON (AP.EMPRESA = AV.EMPRESA AND AP.AVALIACAO = AV.AVALIACAO)
                    LEFT OUTER JOIN OFI_FICHA_SEGUIMENTO FS ON (AV.CHASSI = FS.CHASSI)
                    LEFT OUTER JOIN REN_MOLICAR MO ON (FS.MOLICAR = MO.MOLICAR)
                              WHERE AP.EMPRESA  = :empresa
                                AND AP.REVENDA  = :revenda
                                AND AP.PROPOSTA = :proposta";

            return DbContext.Obter<DadosCrm>(script, new
            {
                empresa,
                revenda,
                proposta
            }, transaction);
        }

        /// <summary>
        /// Builds the CFOP-based query: active sale transactions of subtype N usable for vehicles,
        /// in the given UF, category and fiscal operation, limited to the user's permitted
        /// transactions and to the vehicle's tax code, ordered by CFOP description then code.
        /// </summary>
        private IEnumerable<RetornoTributacaoModel> ListarTransacoesFaturamento(ListarTransacaoFaturamentoModel model)
        {
            var usuarioModulo = new UsuariosModulo();

            var transacoesPermitidasUsuario = usuarioModulo.TransacoesPermitidasGrupoUsuarioSQL(model.Usuario, "TT.TIPO_TRANSACAO", true);

            var tributacaoSQL = new StringBuilder(@"select CF.CODIGO_TRIBUTACAO_ORI CodigoTributacaoOri,
                               CF.TIPO_TRANSACAO TipoTransacao,
                               CF.UF Uf,
                               CF.CATEGORIA Categoria,
                               CF.CODFISCAL_OPERACAO CodFiscalOperacao,
                               CF.SITUACAO Situacao,
                               TT.DES_TIPO_TRANSACAO DesTipoTransacao,
                               TT.TIPO Tipo,
                               TT.SUBTIPO_TRANSACAO SubtipoTransacao
                          from FAT_REF_CODIGO_FISCAL CF,   
                               GER_CODIGO_TRIBUTACAO CT,   
                               FAT_CODFISCAL_OPERACAO CO,  
                               FAT_TIPO_TRANSACAO TT,      
                               FAT_CATEGORIA_CLIENTE CC,   
                               VEI_SITUACAO ST,            
                               GER_ESTADO ES               
                         where CF.EMPRESA = CO.EMPRESA     
                           and CF.REVENDA = CO.REVENDA     
                           and CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO    
                           and CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO           
                           and CF.CATEGORIA = CC.CATEGORIA                     
                           and CF.EMPRESA = ST.EMPRESA                         
                           and CF.SITUACAO = ST.SITUACAO                       
                           and CF.UF = ES.UF                                   
                           and CF.EMPRESA = CT.EMPRESA                         
                           and CF.CODIGO_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO 
                           and coalesce(TT.INATIVO_CONSULTAS, 'N') = 'N'
                           and TT.TIPO = 'S'
                           and TT.SUBTIPO_TRANSACAO = 'N'
                           and TT.UTILIZA_VEICULOS = 'S'
                           and CF.EMPRESA = :Empresa
                           and CF.REVENDA = :Revenda");

            tributacaoSQL.Append(" AND CF.UF = :Uf");
            tributacaoSQL.Append(" AND CF.CATEGORIA = :Categoria");
            tributacaoSQL.Append(" AND CT.OPERACAO_FISCAL = :OperacaoFiscal");
            // The user-permission SQL fragment is appended as text after the fixed filters.
            tributacaoSQL.Append(transacoesPermitidasUsuario);

            // When TRANSACAO_LEASING_FORA_UF is set, interstate leasing of a new vehicle keeps
            // only that transaction and every other case excludes it. Example: with parameter
            // "T1", leasing to another UF lists only T1, while a local sale lists everything but
            // T1.
            string transacao = _veiParametroModulo.ObterParametro<string>(model.Empresa, model.Revenda, "TRANSACAO_LEASING_FORA_UF");

            if (!string.IsNullOrEmpty(transacao))
            {
                if (model.LeasingInterestadualVeiculoNovo)
                {
                    tributacaoSQL.Append(" AND CF.TIPO_TRANSACAO = :transacaoLeasingForaUf");
                }
                else
                {
                    tributacaoSQL.Append(" AND CF.TIPO_TRANSACAO <> :transacaoLeasingForaUf");
                }
            }

            // "N" restricts to types allowed for new vehicles; any other value, null included,
            // restricts to types allowed for used ones.
            if (model.VeiculoNovoUsado == "N")
            {
                tributacaoSQL.Append(" AND TT.UTILIZA_VEICULOS_NOVOS = 'S'");
            }
            else
            {
                tributacaoSQL.Append(" AND TT.UTILIZA_VEICULOS_USADOS = 'S'");
            }

            tributacaoSQL.Append(" AND CF.CODIGO_TRIBUTACAO_ORI = :CodTributacaoVeiculo");
            tributacaoSQL.Append(" ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO");

            return DbContext.ObterLista<RetornoTributacaoModel>(tributacaoSQL.ToString(),
            new
            {
                model.Empresa,
                model.Revenda,
                model.Uf,
                model.Categoria,
                model.OperacaoFiscal,
                TransacaoLeasingForaUf = transacao,
                model.CodTributacaoVeiculo
            }, null);
        }

        /// <summary>
        /// Same filters as ListarTransacoesFaturamento against the NCM reference table, with the
        /// vehicle's NCM inside the row's range, ends included. Example: NCM 87032100 matches a
        /// range 87030000 to 87039999. The leasing transaction parameter and the
        /// inactive-for-queries test are not applied here.
        /// </summary>
        private IEnumerable<RetornoTributacaoModel> ListarTransacoesFaturamentoPosicaoFiscal(ListarTransacaoFaturamentoPosicaoFiscalModel model)
        {
            var usuarioModulo = new UsuariosModulo();

            var transacoesPermitidasUsuario = usuarioModulo.TransacoesPermitidasGrupoUsuarioSQL(model.Usuario, "TT.TIPO_TRANSACAO", true);

            var tributacaoSQL = new StringBuilder(@"SELECT 
                               CF.COD_TRIBUTACAO_ORI CodTributacaoOri, 
                               CF.TIPO_TRANSACAO TipoTransacao, 
                               CF.UF Uf,
                               CF.CATEGORIA Categoria,
                               CF.COD_TRIBUTACAO_DEST CODIGO_TRIBUTACAO, 
                               CF.CODFISCAL_OPERACAO CodfiscalOperacao, 
                               CF.SITUACAO Situacao, 
                               TT.DES_TIPO_TRANSACAO DesTipoTransacao,
                               TT.TIPO Tipo,
                               TT.SUBTIPO_TRANSACAO SubtipoTransacao
                          FROM FAT_REF_NCM_COD_TRIB   CF,
                               GER_CODIGO_TRIBUTACAO  CT,
                               FAT_CODFISCAL_OPERACAO CO,
                               FAT_TIPO_TRANSACAO     TT,
                               FAT_CATEGORIA_CLIENTE  CC,
                               VEI_SITUACAO           ST,
                               GER_ESTADO             ES 
                         WHERE CF.EMPRESA = CO.EMPRESA
                           AND CF.REVENDA = CO.REVENDA 
                           AND CF.CODFISCAL_OPERACAO = CO.CODFISCAL_OPERACAO 
                           AND CF.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                           AND CF.CATEGORIA = CC.CATEGORIA 
                           AND CF.EMPRESA = ST.EMPRESA 
                           AND CF.SITUACAO = ST.SITUACAO 
                           AND CF.UF = ES.UF 
                           AND CF.EMPRESA = CT.EMPRESA 
                           AND CF.COD_TRIBUTACAO_ORI = CT.CODIGO_TRIBUTACAO 
                           AND TT.TIPO = 'S'
                           AND TT.SUBTIPO_TRANSACAO = 'N'
                           AND TT.UTILIZA_VEICULOS = 'S'
                           AND CF.EMPRESA = :Empresa
                           AND CF.REVENDA = :Revenda");

            tributacaoSQL.Append(" AND :PosicaoFiscal BETWEEN CF.NCM_INICIAL AND CF.NCM_FINAL");
            tributacaoSQL.Append(" AND CF.UF = :Uf");
            tributacaoSQL.Append(" AND CF.CATEGORIA = :Categoria");
            tributacaoSQL.Append(" AND CT.OPERACAO_FISCAL = :OperacaoFiscal");
            tributacaoSQL.Append(transacoesPermitidasUsuario);

            if (model.VeiculoNovoUsado == "N")
            {
                tributacaoSQL.Append(" AND TT.UTILIZA_VEICULOS_NOVOS = 'S'");
            }
            else
            {
                tributacaoSQL.Append(" AND TT.UTILIZA_VEICULOS_USADOS = 'S'");
            }

            tributacaoSQL.Append(" AND CF.COD_TRIBUTACAO_ORI = :CodTributacaoVeiculo");
            tributacaoSQL.Append(" ORDER BY CO.DES_CODFISCAL_OPERACAO, CF.CODFISCAL_OPERACAO");

            // The whole model is the parameter object, so its property names must match the
            // placeholders in the query.
            return DbContext.ObterLista<RetornoTributacaoModel>(tributacaoSQL.ToString(), model, null);
        }
    }
}
