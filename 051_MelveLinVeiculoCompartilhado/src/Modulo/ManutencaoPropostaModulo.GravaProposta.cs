/*
 * Saves a vehicle sales proposal and the records attached to it. GravaManterProposta builds the
 * proposal header from the stored record or from scratch, decides whether it keeps a vehicle and,
 * for brands matched by the TOYO|LX check, a factory order, then inserts or updates it and returns
 * its number. GravaAcessorio, GravaPropostaSemVeiculo and InserirOpcionais take that proposal
 * number and rewrite the rows that hang off it. The class also reads DDX negotiation and payment
 * data, a DDX integration flag and a SalesForce flag. State such as DadosProposta, DadosVeiculo,
 * VeiParametros, Marca and DadosPedidoSelrozo is shared with the rest of the class and read here,
 * not loaded.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using MimeKit;
using System;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using Dapper;
using Microsoft.Extensions.Localization;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using static MelveLin.Utils.Conexao;

namespace MelveLin.VeiculoCompartilhado.Modulo
{
    public partial class ManutencaoPropostaModulo : BaseModulo
    {
        #region Atualiza Cac Contato Departamento

        /// <summary>
        /// Atualiza Cac Contato Departamento
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        private void AtualizaCacContatoDepartamento(int Empresa, int Revenda, int Contato)
        {
            // Nothing happens without loaded vehicle data. Because && short-circuits, the
            // contact's current department is only queried once the parameter is not 'S' and the
            // vehicle has a positive department. It is then overwritten only when it differs, so a
            // contact already in department 5 is not rewritten for a vehicle in department 5.
            if (DadosVeiculo != null)
            {
                if (VeiParametros.DeptoVendedorProposta != 'S' && DadosVeiculo.Departamento > 0 && DadosVeiculo.Departamento != ObterCacContatoDepartamento(Empresa, Revenda, Contato))
                {
                    AtualizarCacContatoDepartamento(Empresa, Revenda, Contato, DadosVeiculo.Departamento);
                }
            }
        }

        #endregion

        #region Grava Acessorio

        /// <summary>
        /// Grava Acessorio
        /// </summary>
        /// <param name="ManterProposta"></param>
        /// <param name="iLcProposta"></param>
        /// <param name="negociacao"></param>
        /// <param name="Conexao"></param>
        private void GravaAcessorio(ManterPropostaRequest ManterProposta, int iLcProposta, int negociacao,
            Conexao Conexao = null)
        {
            // Every failure inside, including a missing catalog value, is rethrown as a
            // BeltaroException whose message starts with the accessory error text, followed by a
            // line break and the original message.
            try
            {
                VeiAcessorioModulo VeiAcessorioModulo = new VeiAcessorioModulo();
                VeiAcessorioNegociacaoModulo accVeiAcessorioNegociacaoModulo = new VeiAcessorioNegociacaoModulo();
                accVeiAcessorioNegociacaoModulo.ObterListaVeiAcessorioNegociacao(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, negociacao, true, "", Conexao);
                // A null accessory list leaves the negotiation's stored accessories untouched. A
                // non-null list, even an empty one, first deletes them all, so an empty list
                // clears the negotiation.
                if (ManterProposta.Acessorios != null)
                {
                    accVeiAcessorioNegociacaoModulo.DeletarTodosVeiAcessorioNegociacao(ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta, negociacao, null, Conexao);
                    foreach (var acessorio in ManterProposta.Acessorios)
                    {
                        VeiAcessorioModel accVeiAcessorioModel;
                        // Description of the item, stock item and value come from the catalog
                        // entry for the accessory code, not from the request. Only the code, its
                        // description and the Somar flag come from the caller.
                        accVeiAcessorioModel = VeiAcessorioModulo.GetVeiAcessorioSelecionado(ManterProposta.Empresa, acessorio.Acessorio, Conexao);
                        // Somar takes the first element of the request's Somar value, so an empty
                        // value throws and is reported through the catch below. A null stock item
                        // is stored as 0, and each row starts with FibIntegrado 'N'.
                        var VeiAcessorioModel = new VeiAcessorioNegociacaoModel
                        {
                            Empresa = ManterProposta.Empresa,
                            Acessorio = acessorio.Acessorio,
                            DesAcessorio = acessorio.DesAcessorio,
                            DescItem = accVeiAcessorioModel.DescItem,
                            FibIntegrado = 'N',
                            ItemEstoque = accVeiAcessorioModel.ItemEstoque ?? 0,
                            Negociacao = negociacao,
                            Proposta = iLcProposta,
                            Revenda = ManterProposta.Revenda,
                            Somar = acessorio.Somar[0],
                            ValAcessorio = accVeiAcessorioModel.ValAcessorio,
                        };
                        accVeiAcessorioNegociacaoModulo.CriaRegistroVeiAcessorioNegociacao(VeiAcessorioModel, null, Conexao);
                    }
                }
            }
            catch (Exception e)
            {
                throw new ExceptionManager.BeltaroException(
                    $"Falha ao gravar Acessório. {Environment.NewLine}{e.Message}");
            }
        }

        #endregion

        #region Grava Manter Proposta

        /// <summary>
        /// Grava Manter Proposta
        /// </summary>
        /// <param name="ManterProposta"></param>
        /// <returns></returns>
        private int GravaManterProposta(ManterPropostaRequest ManterProposta)
        {
            try
            {
                // The proposal number comes from the shared DadosProposta. When the model still
                // carries -1 at the end, a new proposal is inserted and the number it returns
                // replaces this one.
                int iLcProposta = DadosProposta.Proposta;
                var accVeiPropostaModulo = new VeiPropostaModulo();
                var veiProposta = accVeiPropostaModulo.GetVeiProposta(ManterProposta.Empresa, ManterProposta.Revenda,
                    iLcProposta, null);
                var accVeiPropostaModel = new VeiPropostaModel();
                int? numPedido = null;
                // The emission date of today only survives for a new proposal. When a stored
                // proposal exists, the whole model is replaced by a copy of it, stored emission
                // date included.
                accVeiPropostaModel.DtaEmissao = DateTime.Now.Date;
                if (veiProposta != null)
                {
                    // The JSON round trip gives a separate copy of the stored proposal. The
                    // untouched original can then be passed to PutVeiProposta beside the edited
                    // model. The stored order number is kept in numPedido so a change of order can
                    // be detected later.
                    accVeiPropostaModel =
                        JsonConvert.DeserializeObject<VeiPropostaModel>(JsonConvert.SerializeObject(veiProposta));
                    numPedido = accVeiPropostaModel.Pedido;
                }
                else
                {
                    accVeiPropostaModel.Empresa = ManterProposta.Empresa;
                    accVeiPropostaModel.Revenda = ManterProposta.Revenda;
                    accVeiPropostaModel.Proposta = iLcProposta;
                    // For a new proposal the salesperson is resolved from the requesting user.
                    // Usuario and the lookup result must both have values, or .Value throws and
                    // the catch reports a proposal failure.
                    accVeiPropostaModel.Vendedor = new FatVendedorModulo().ObterVendedor(ManterProposta.Empresa,
                        ManterProposta.Revenda, ManterProposta.Usuario.Value).Value;
                }

                accVeiPropostaModel.Situacao = '0';
                accVeiPropostaModel.Contato = (long)ManterProposta.Contato;
                accVeiPropostaModel.EmpresaVeiculo = ManterProposta.Empresa;
                // A proposal without vehicle or a firm-order proposal normally loses its vehicle.
                // For TOYO|LX brands it can keep it, but only through the chassis check below.
                if (ManterProposta.PropostaSemVeiculo || ManterProposta.PropostaFirmOrder)
                {
                    if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                    {
                        // The check only runs when the stored proposal already has an order number
                        // above zero and a vehicle. For example, with stored order 0 the existing
                        // vehicle is left as it is.
                        if ((numPedido ?? 0) > 0 && !string.IsNullOrEmpty(accVeiPropostaModel.Veiculo))
                        {
                            // Returns the order number only when that order's chassis is confirmed
                            // ('S') and equals the chassis of the proposal's vehicle. A missing
                            // row makes the scalar 0.
                            string sqlChassi = @"select VP.PEDIDO
                                              from VEI_PEDIDO VP
                                             inner join VEI_VEICULO VV on (VV.EMPRESA = VP.EMPRESA and VV.VEICULO = :veiculo and VV.CHASSI = VP.CHASSI)
                                             where VP.EMPRESA = :empresa
                                               and VP.PEDIDO = :pedido
                                               and VP.CHASSI_CONFIRMADO = 'S' ";
                            int numExistePedidoVeiculo = DbContext.ObterScalar<int>(sqlChassi,
                                new
                                {
                                    veiculo = accVeiPropostaModel.Veiculo,
                                    empresa = accVeiPropostaModel.Empresa,
                                    pedido = accVeiPropostaModel.Pedido
                                });
                            // For Selrozo/Lexus the stored vehicle is kept only when the existing
                            // order's confirmed chassis matches that vehicle; otherwise the
                            // proposal is detached from the vehicle so it stays open for a factory
                            // order.
                            if (!(numExistePedidoVeiculo > 0))
                                accVeiPropostaModel.Veiculo = null;
                        }
                    }
                    else
                        accVeiPropostaModel.Veiculo = null;
                }
                else
                {
                    // With a vehicle, the proposal takes the vehicle sent in the request. For
                    // TOYO|LX brands the order currently loaded in DadosPedidoSelrozo becomes the
                    // proposal's order.
                    accVeiPropostaModel.Veiculo = ManterProposta.Veiculo;
                    if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                    {
                        if (DadosPedidoSelrozo != null && DadosPedidoSelrozo.Pedido > 0)
                        {
                            accVeiPropostaModel.Pedido = DadosPedidoSelrozo.Pedido;
                            firmOrderModulo.AtualizaPedidoOrdemPedido(accVeiPropostaModel.Empresa,
                                DadosPedidoSelrozo.Pedido);
                            // The newly linked order is moved from situation 2 to 8. An order in
                            // any other situation keeps it.
                            if (DadosPedidoSelrozo.Situacao == 2)
                            {
                                firmOrderModulo.AtualizaPedidoSituacao(accVeiPropostaModel.Empresa,
                                    DadosPedidoSelrozo.Pedido, 8, false);
                            }
                        }
                        else
                        {
                            // Without a loaded order, the proposal's order is cleared. Through the
                            // comparison below, this also releases the order it had before.
                            accVeiPropostaModel.Pedido = null;
                        }

                        // Detects a change of order. With stored order 50 and new order 60, or
                        // stored 50 and none (compared as 0), order 50 is examined. With stored 50
                        // and new 50, or no stored order, nothing happens.
                        if ((numPedido ?? 0) > 0 && numPedido != (accVeiPropostaModel.Pedido ?? 0))
                        {
                            var DadosPedido = ObterDadosPedidoSelrozo(accVeiPropostaModel.Empresa, numPedido ?? 0);
                            if (!string.IsNullOrEmpty(DadosPedido.Chassi))
                            {
                                // The previous order is only reconsidered when it has a chassis
                                // and is in situation 8.
                                if (DadosPedido.Situacao == 8)
                                {
                                    // Counts finalised ('F') movements whose transaction type is
                                    // 'E' with subtype 'N' or 'T' for a vehicle with that chassis
                                    // in the same company.
                                    string sqlVeiMov =
                                        @" SELECT count(0)
                                                   FROM FAT_MOVIMENTO_CAPA FMC
                                                  INNER JOIN FAT_MOVIMENTO_VEICULO FMV ON (FMV.EMPRESA = FMC.EMPRESA 
                                                                                       AND FMV.REVENDA = FMC.REVENDA
                                                                                       AND FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                                       AND FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                                       AND FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                                                       AND FMV.CONTADOR = FMC.CONTADOR)
                                                  INNER JOIN VEI_VEICULO VV ON (VV.EMPRESA = FMV.EMPRESA AND VV.VEICULO = FMV.VEICULO)
                                                  INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                                  WHERE VV.CHASSI = :chassi
                                                    AND FMC.EMPRESA = :empresa
                                                    AND FMC.STATUS = 'F'
                                                    AND FTT.TIPO = 'E'
                                                    AND FTT.SUBTIPO_TRANSACAO IN ('N','T') ";
                                    // When no such movement exists, the previous order is returned
                                    // to situation 2. When one exists, the order stays in 8.
                                    if (DbContext.ObterScalar<int>(sqlVeiMov,
                                            new { chassi = DadosPedido.Chassi, empresa = accVeiPropostaModel.Empresa }) == 0)
                                    {
                                        firmOrderModulo.AtualizaPedidoSituacao(accVeiPropostaModel.Empresa,
                                            numPedido ?? 0, 2, false);
                                    }
                                }
                            }
                        }
                    }
                }

                if (ManterProposta.PropostaSemVeiculo)
                {
                    // The request's sale type is mapped as 0 to 'D', 1 to 'F' and 2 to 'N'. A null
                    // type becomes -1, which like any other unmatched value leaves the model's
                    // current sale type as it is: the stored one for an existing proposal.
                    switch (ManterProposta.TipoVenda ?? -1)
                    {
                        case 0:
                            accVeiPropostaModel.TipoVenda = 'D';
                            break;
                        case 1:
                            accVeiPropostaModel.TipoVenda = 'F';
                            break;
                        case 2:
                            accVeiPropostaModel.TipoVenda = 'N';
                            break;
                    }
                }
                else
                {
                    // Proposals with a vehicle are forced to sale type 'N' whatever the request
                    // says.
                    accVeiPropostaModel.TipoVenda = 'N';
                }

                string memoObs = ManterProposta.MemoObs;
                // Each configured standard observation (parameter not null and not -1) is appended
                // straight after the user's text with no separator. For example, "abc" plus texts
                // "X" and "Y" is stored as "abcXY". A null user text is treated as empty by string
                // concatenation.
                if ((VeiParametros.ObservacaoProposta ?? -1) != -1)
                {
                    memoObs += ObterObservacaoPadrao(ManterProposta.Empresa, ManterProposta.Revenda,
                        VeiParametros.ObservacaoProposta.Value);
                }

                if ((VeiParametros.ObservacaoProposta1 ?? -1) != -1)
                {
                    memoObs += ObterObservacaoPadrao(ManterProposta.Empresa, ManterProposta.Revenda,
                        VeiParametros.ObservacaoProposta1.Value);
                }

                accVeiPropostaModel.Observacao = memoObs;

                accVeiPropostaModel.ObservacaoInterna = ManterProposta.MemoObservacaoInterna;

                // The credit line id is only filled when the proposal has none and a formation
                // sequence above zero was sent, so a stored id is never replaced here.
                if (string.IsNullOrEmpty(accVeiPropostaModel.IdCredline) && ManterProposta.Sequencia > 0)
                {
                    string sql =
                        $"select ID_CREDLINE from VEI_FORMACAO where SEQUENCIA = {ManterProposta.Sequencia}";
                    accVeiPropostaModel.IdCredline = Conexao.GetInstance().GetScalar<string>(sql);
                }

                if (CNPMarcas.VerificaMarca(Marca, "TOYO|LX"))
                {
                    // For TOYO|LX brands the firm-order flag is rewritten on every save: 'S' for a
                    // firm-order proposal, otherwise cleared.
                    if (ManterProposta.PropostaFirmOrder)
                    {
                        accVeiPropostaModel.FirmOrder = 'S';
                    }
                    else
                    {
                        accVeiPropostaModel.FirmOrder = null;
                    }

                    // Owner and responsible client each fall back to the proposal's client when
                    // not given.
                    accVeiPropostaModel.ClienteProprietario =
                            ManterProposta.ClienteProprietario ?? ManterProposta.Cliente;
                    accVeiPropostaModel.ClienteResponsavel =
                        ManterProposta.ClienteResponsavel ?? ManterProposta.Cliente;
                }

                // -1 marks a proposal not yet stored. Post returns the new number, which is what
                // the method returns. Otherwise the stored copy and the edited model both go to
                // Put, and the original number is returned.
                if (accVeiPropostaModel.Proposta == -1)
                {
                    iLcProposta = accVeiPropostaModulo.PostVeiProposta(accVeiPropostaModel,
                        ManterProposta.Usuario.Value);
                }
                else
                {
                    accVeiPropostaModulo.PutVeiProposta(veiProposta, accVeiPropostaModel,
                        ManterProposta.Usuario.Value);
                }

                return iLcProposta;
            }
            catch (Exception e)
            {
                // All failures are reported under the proposal error text with the original
                // message appended after a line break.
                throw new ExceptionManager.BeltaroException(
                    $"Falha ao gravar Proposta. {Environment.NewLine}{e.Message}");
            }
        }

        #endregion

        #region Grava Evento

        /// <summary>
        /// Records a firm-order event for the contact's CAC record. This happens only when the
        /// proposal is a firm order and the shared AlterouFirmOrder flag is false.
        /// </summary>
        private void GravaEvento(ManterPropostaRequest ManterProposta)
        {

            if (ManterProposta.PropostaFirmOrder && AlterouFirmOrder == false)
            {
                CacFichaModulo CacFichaModulo = new CacFichaModulo();
                long iCacFicha = CacFichaModulo.ObterFichaPeloContato(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato);

                FirmOrderModulo FirmOrderModulo = new FirmOrderModulo();
                FirmOrderModulo.GravaEventoFirmOrder(ManterProposta.Empresa, ManterProposta.Revenda, ManterProposta.Contato, iCacFicha, null);

            }
        }
        
        #endregion


        #region Grava Proposta Sem Veiculo

        /// <summary>
        /// Grava Proposta Sem Veiculo
        /// </summary>
        /// <param name="ManterProposta"></param>
        /// <param name="iLcProposta"></param>
        private void GravaPropostaSemVeiculo(ManterPropostaRequest ManterProposta, int iLcProposta)
        {
            var marca = new GerRevendaModulo(ManterProposta.Empresa, ManterProposta.Revenda).Marca;
            try
            {
                // Proposals with a vehicle are left alone. The vehicle description is only kept
                // for proposals without vehicle.
                if (ManterProposta.PropostaSemVeiculo)
                {
                    var accVeiPropostaVeiculoModulo = new VeiPropostaVeiculoModulo();
                    var accVeiPropostaVeiculoModel = accVeiPropostaVeiculoModulo.ObterVeiPropostaVeiculo(
                        ManterProposta.Empresa, ManterProposta.Revenda, iLcProposta);
                    // A proposal without a stored vehicle description gets a new model with -1 as
                    // the proposal number. This marks it for insert below.
                    if (accVeiPropostaVeiculoModel == null)
                    {
                        accVeiPropostaVeiculoModel = new VeiPropostaVeiculoModel
                        {
                            Empresa = ManterProposta.Empresa,
                            Revenda = ManterProposta.Revenda,
                            Proposta = -1
                        };
                    }

                    accVeiPropostaVeiculoModel.Cor = ManterProposta.CorExterna;
                    accVeiPropostaVeiculoModel.Modelo = ManterProposta.Modelo;
                    accVeiPropostaVeiculoModel.Edicao = ManterProposta.Edicao;
                    // Category and both years must have values: .Value on a null one throws and is
                    // reported as a failure to save the proposal without vehicle.
                    accVeiPropostaVeiculoModel.CategoriaVeiculo = ManterProposta.Categoria.Value;
                    accVeiPropostaVeiculoModel.AnoFabrica = ManterProposta.AnoFabrica.Value;
                    accVeiPropostaVeiculoModel.AnoModelo = ManterProposta.AnoModelo.Value;
                    accVeiPropostaVeiculoModel.NovoUsado = NovoUsado;
                    accVeiPropostaVeiculoModel.Combustivel = ManterProposta.Combustivel.ToChar();

                    // A -1 proposal number means the description is new. It receives the real
                    // proposal number and is inserted; an existing one is updated in place.
                    if (accVeiPropostaVeiculoModel.Proposta == -1)
                    {
                        accVeiPropostaVeiculoModel.Proposta = iLcProposta;
                        accVeiPropostaVeiculoModulo.PostVeiPropostaVeiculo(accVeiPropostaVeiculoModel);
                    }
                    else
                    {
                        accVeiPropostaVeiculoModulo.PutVeiPropostaVeiculo(accVeiPropostaVeiculoModel);
                    }
                }
            }
            catch (Exception e)
            {
                throw new ExceptionManager.BeltaroException(
                    $"Falha ao gravar Proposta sem veículo. {Environment.NewLine}{e.Message}");
            }
        }

        #endregion


        /// <summary>
        /// Loads the DDX negotiation stored for the proposal. Columns are aliased to the property
        /// names of RetornaDdxVW for the mapping.
        /// </summary>
        public RetornaDdxVW RetornaDadosDDXVW(int empresa, int revenda, int proposta)
        {
            // Contact form 3 and 7 get a label prefixed with their code; any other value is
            // returned as stored.
            return DbContext.Obter<RetornaDdxVW>(
                @"select  VDN.ID_NEGOCIACAO IdNegociacao,
		                                        VDN.CPF_VENDEDOR CpfVendedor,
		                                        VDN.VIN Vin,
		                                        VDN.ID_VEICULO IdVeiculo,
		                                        VDN.CLIENTE_CPF ClienteCpf,
		                                        VDN.DESCRICAO_PADRAO DescricaoPadrao,
		                                        VDN.INICIATIVA Iniciativa,
		                                        VDN.ORIGEM_TRAFEGO OrigemTrafego,
		                                        VDN.SITUACAO Situacao,
		                                        VDN.INTERESSE Interesse,
		                                        VDN.VALOR_ENTRADA ValorEntrada,
		                                        VDN.VALOR_BASICO ValorBasico,
		                                        VDN.VALOR_COR ValorCor,
		                                        VDN.VALOR_PACOTE ValorPacote,
		                                        VDN.VALOR_OPCIONAIS ValorOpcionais,
		                                        VDN.VALOR_BONUS ValorBonus,
		                                        VDN.VALOR_DESCONTO ValorDesconto,
		                                        VDN.VALOR_TOTAL ValorTotal,
		                                        VDN.VALOR_FINANCIADO ValorFinanciado,
		                                        VDN.VALOR_SINAL ValorSinal,
		                                        VDN.NUM_PARCELAS NumParcelas,
		                                        VDN.FINANCEIRA Financeira,
		                                        VDN.FATOR Fator,
		                                        VDN.VALOR_PARCELA ValorParcela,
		                                        VDN.VALOR_RESIDUAL ValorResidual,
		                                        VDN.TIPO_FINANCIAMENTO TipoFinanciamento,
		                                        VDN.COND_PAGAMENTO CondPagamento,
		                                        VDN.COMMENTS Comments,
		                                        VDN.OBSERVACAO Observacao,
		                                        VDN.VAL_USADO ValUsado,
                                case when VDN.FORMA_CONTATO = 3 then '3-Presencial'
                                     when VDN.FORMA_CONTATO = 7 then '7-Feirão'
                                     else VDN.FORMA_CONTATO end DesFormaContato
                                from VWB_DDX_NEGOCIACAO VDN
                               where VDN.EMPRESA = :empresa
                                 and VDN.REVENDA = :revenda
                                 and VDN.PROPOSTA = :proposta",
                new { empresa, revenda, proposta });
        }


        /// <summary>
        /// Loads the BeltaroPay payment record linked to a DDX negotiation id. Pay mode 0 is
        /// labelled 'CRÉDITO', 1 'DÉBITO', and any other value is returned as stored.
        /// </summary>
        public RetornaDdxVWLP RetornaDadosDDXVWLP(int empresa, int revenda, string negociacao)
        {
            return DbContext.Obter<RetornaDdxVWLP>(
                @"select VDNL.AMOUNT Amounts,
	                                           VDNL.ID_LINXPAY IdBeltaroPay,
	                                           VDNL.CREATED_AT CreatedAt,
	                                           VDNL.INSTALLMENTS Installments,
	                                           VDNL.NSU Nsu,
	                                           VDNL.AUTHORIZATION_CODE AutorizationCode,
	                                           VDNL.BRAND Brand,
                                     case when VDNL.MODE_PAY = 0 then 'CRÉDITO'
                                          when VDNL.MODE_PAY = 1 then 'DÉBITO'
                                          else VDNL.MODE_PAY end DesModePay 
                                          from VWB_DDX_NEGOCIACAO_LINXPAY VDNL
                                         where VDNL.EMPRESA = :empresa
                                           and VDNL.REVENDA = :revenda
                                           and VDNL.ID_NEGOCIACAO = :negociacao",
                new { empresa, revenda, negociacao });
        }

        /// <summary>
        /// Returns the raw INTEGRA_DDX value of the dealer's parameters. Interpreting it is left to
        /// the caller.
        /// </summary>
        public string ValidaIntegracaoDdx(int empresa, int revenda)
        {
            return DbContext.Obter<string>(
                @"SELECT INTEGRA_DDX from VWB_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda",
                new { empresa, revenda });
        }
        public RetornoDadosDdxVW BuscaDadosDDX(char operacao, int empresa, int revenda, int proposta)
        {
            var responseDdxVw = new RetornaDdxVW();
            var responseDdxLp = new RetornaDdxVWLP();
            var retornoDadosDdxVw = new RetornoDadosDdxVW();

            // Only operation 'B' loads data. Any other operation returns the two freshly created,
            // empty models and no caption.
            if (operacao == 'B')
            {
                responseDdxVw = RetornaDadosDDXVW(empresa, revenda, proposta);

                // When the proposal has no DDX negotiation, DadosNegociacao becomes null while
                // DadosBeltaroPay stays the empty model created above.
                if (responseDdxVw != null)
                {
                    responseDdxLp = RetornaDadosDDXVWLP(empresa, revenda, responseDdxVw.IdNegociacao);
                    if (responseDdxLp != null)
                    {
                        // Amount is rounded to two decimals, for example 1234.567 to 1234.57. A
                        // null amount makes .Value throw.
                        responseDdxLp.Amounts = Math.Round(responseDdxLp.Amounts.Value, 2);
                        if (!string.IsNullOrEmpty(responseDdxVw.CondPagamento))
                        {
                            // The caption is set only when a payment record exists, and shows the
                            // payment condition when there is one. For example, condition "À
                            // vista" gives "Sinal BeltaroPay - Condição: À vista".
                            retornoDadosDdxVw.Caption = "Sinal BeltaroPay - Condição: " + responseDdxVw.CondPagamento;
                        }
                        else
                        {
                            retornoDadosDdxVw.Caption = "Sinal BeltaroPay";
                        }
                    }
                }
            }
            retornoDadosDdxVw.DadosNegociacao = responseDdxVw;
            retornoDadosDdxVw.DadosBeltaroPay = responseDdxLp;
            return retornoDadosDdxVw;
        }

        private void InserirOpcionais(int empresa, int revenda, int proposta, string chassi)
        {
            // Deleting first makes the call a full replacement. The proposal ends up with exactly
            // the optionals recorded for the chassis, or none when the chassis has none.
            DbContext.Execute(
                       @"delete from VEI_PROPOSTA_OPCIONAL
                                where EMPRESA =:empresa 
                                and REVENDA =:revenda 
                                and PROPOSTA = :proposta",
                       new { empresa, revenda, proposta });

            // Copies each optional and its value from the records of the given chassis under the
            // proposal's company, dealer and number.
            DbContext.Execute(
                        @"INSERT INTO VEI_PROPOSTA_OPCIONAL 
                                (EMPRESA, REVENDA, PROPOSTA, OPCIONAL, VAL_OPCIONAL)
                                SELECT :empresa, :revenda, :proposta, OPCIONAL, VAL_OPCIONAL FROM OFI_FICHA_OPCIONAL where CHASSI = :chassi",
                        new { empresa, revenda, proposta, chassi });
        }

        public bool ValidaAbaSalesForce(int empresa, int revenda)
        {
            // The SalesForce flag is only read for dealers whose brand is "RENA". Every other
            // brand returns false without a second query.
            string marca = DbContext.Obter<string>(
                      @"SELECT MARCA FROM GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda",
                      new { empresa, revenda });

            bool UtilizaSalesForce = false;
            if (marca == "RENA")
            {
                string UtilizaSalesForceRot = DbContext.Obter<string>(
                      @" SELECT UTILIZA_SALES_FORCE FROM REN_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda",
                      new { empresa, revenda });
                // Only the exact value "S" enables SalesForce. Null or any other value leaves it
                // false.
                if (UtilizaSalesForceRot == "S") UtilizaSalesForce = true;

            }
            return UtilizaSalesForce;
        }
    }
}
