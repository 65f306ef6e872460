/*
 * Cancels a vehicle's reservation and keeps related systems in step. After a confirmation
 * handshake, a vehicle whose situation is not "VE" has its reservation fields cleared and written
 * back to VEI_VEICULO, and the seller who held the reservation gets an internal message. Depending
 * on the store's brand and parameters, the cancellation is also sent to SalesForce, to the Nissan
 * e-commerce stock table, to the pre-reservation status and to the Chrysler stock feed, and the
 * before and after vehicle states are logged. InserirRegistroECommerce builds that e-commerce row
 * from the vehicle's stored state, and its registration type covers many operations besides
 * cancellation. Both methods reload the vehicle by company and code, so they work from stored data
 * rather than from objects handed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Xml.Serialization;
using Dapper;
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.Drabetix;
using MelveLin.ExceptionManager;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.Fabrica.Renault;
using QRCoder;
using MelveLin.Seguranca;
using AspNetCore.Reporting;
using MelveLin.DTO.Interfaces.Contabilidade;
using MelveLin.Financeiro;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.SisLog;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Contabilidade;
using MelveLin.Financeiro.Compartilhado;
using System.Net.Http;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        #region CancelarReservaVeiculo
        /// <summary>
        /// Returns null when the reservation is cancelled. For a vehicle in situation "VE" it
        /// throws a 412 error when blnCancelarIndividual is true; when it is false it returns the
        /// same message as text instead of throwing. Passing perguntaCancelarReserva as false skips
        /// the confirmation step entirely.
        /// </summary>
        public string CancelarReservaVeiculo(CancelarReservaVeiculoRequest model, bool blnCancelarIndividual = true, bool perguntaCancelarReserva = true)
        {
            MelveLin.DTO.Models.Veiculo.VeiVeiculoModel obterVeiculo = this.ObterVeiculo(model.Empresa, model.Veiculo);
            // veiculoSalvar is the same object as obterVeiculo, not a copy, so the fields cleared
            // further down are the values the update writes. veiculoAnterior holds the state
            // before those changes for the change log at the end.
            MelveLin.DTO.Models.Veiculo.VeiVeiculoModel veiculoSalvar = obterVeiculo;
            MelveLin.DTO.Models.Veiculo.VeiVeiculoModel veiculoAnterior = MelveLin.Utils.Extensions.ObjectExtensions.DeepCopy(obterVeiculo);
            Boolean reservaComProposta = false;
            DateTime? dataInicioReserva = null;
            DateTime? dataFimReserva = null;
            String observacaoReserva = "", descricaoModelo = "", mensagemOut = "";
            Int32 usuarioVendedor = 0;
            Int64 numeroPropostaContrato = 0;

            if (string.IsNullOrEmpty(model.Veiculo))
                throw new BeltaroException("Nenhum veiculo selecionado!", statusCode: 412);

            // Confirmation handshake: with no answer yet, a 208 exception carries a yes/no dialog
            // for the client. Only a request whose PerguntaCancelarReserva is "S" gets past these
            // checks, and any other answer stops with 412.
            if (string.IsNullOrEmpty(model.PerguntaCancelarReserva) && perguntaCancelarReserva)
            {
                var confirmModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma cancelar a reserva selecionada?");
                throw new BeltaroException("Operação necessita de confirmação", statusCode: 208, config: confirmModel);
            }
            else if (model.PerguntaCancelarReserva != "S" && perguntaCancelarReserva)
            {
                throw new BeltaroException("Ação não realizada!", statusCode: 412);
            }

            var parametro = new VeiParametroModulo().ObterVeiParametro(model.Empresa, model.Revenda);

            // Only a vehicle whose situation is not "VE" can be cancelled; the else branch treats
            // "VE" as sold, as its message says.
            if (obterVeiculo.Situacao != "VE")
            {
                // The reservation details are read here, before the fields are cleared below,
                // because the message built later needs them. Example: LocPropostaReserva 1500 and
                // LocContratoReserva null give numeroPropostaContrato 1500 and reservaComProposta
                // true, so the message reads "Proposta: 1500". When neither is above zero the
                // values keep their defaults and the message shows 0 under the "Contrato" label.
                if (obterVeiculo.LocPropostaReserva > 0 || obterVeiculo.LocContratoReserva > 0)
                {
                    dataInicioReserva = obterVeiculo.DtaReserva;
                    dataFimReserva = obterVeiculo.DtaFimReserva;
                    observacaoReserva = obterVeiculo.ObservacaoReserva;
                    numeroPropostaContrato = (obterVeiculo.LocPropostaReserva.GetValueOrDefault(0) + obterVeiculo.LocContratoReserva.GetValueOrDefault(0));
                    descricaoModelo = new VeiModeloModulo().ObterDescricaoModelo(obterVeiculo.Empresa, obterVeiculo.Modelo);
                    reservaComProposta = obterVeiculo.LocPropostaReserva > 0;
                    // When the reserving seller maps to no user, usuarioVendedor stays 0 and the
                    // message below is addressed to user 0.
                    usuarioVendedor = new FatVendedorModulo().BuscaUsuarioPorVendedor(model.Empresa, model.Revenda, obterVeiculo.VendedorReserva.GetValueOrDefault(0)).GetValueOrDefault(0);
                }

                // SalesForce is told the vehicle is available again before the local update runs.
                if (new RenParametroModulo().UtilizaSalesForceFull(model.Empresa, model.Revenda))
                {
                    new SalesForce().SalesAtualizaReserva(model.Empresa, model.Revenda, model.Veiculo, "Disponivel");
                }

                // Every reservation field is reset, except the seller's company and revenda, which
                // are set to the request's values rather than nulled.
                obterVeiculo.ClienteReserva = null;
                obterVeiculo.VendedorReserva = null;
                obterVeiculo.DtaReserva = null;
                obterVeiculo.DtaFimReserva = null;
                obterVeiculo.ObservacaoReserva = null;
                obterVeiculo.Reservado = 'N';
                obterVeiculo.ClienteReserva = null;
                obterVeiculo.RevendaVendedorReserva = model.Revenda;
                obterVeiculo.EmpresaVendedorReserva = model.Empresa;
                obterVeiculo.LocPropostaReserva = null;
                obterVeiculo.LocContratoReserva = null;
                obterVeiculo.TipoReserva = null;

                // Dapper binds each :Name placeholder to the property of the same name on
                // veiculoSalvar, so the WHERE uses the Empresa and Veiculo of the loaded vehicle,
                // not the request values.
                string sqlVeiculo = @" update VEI_VEICULO set   
                                    VENDEDOR_RESERVA = :VendedorReserva,
                                    DTA_RESERVA = :DtaReserva,
                                    DTA_FIM_RESERVA = :DtaFimReserva,
                                    OBSERVACAO_RESERVA = :ObservacaoReserva,
                                    RESERVADO = :Reservado,
                                    CLIENTE_RESERVA = :ClienteReserva,
                                    EMPRESA_VENDEDOR_RESERVA = :EmpresaVendedorReserva,
                                    REVENDA_VENDEDOR_RESERVA = :RevendaVendedorReserva,
                                    LOC_PROPOSTA_RESERVA = :LocPropostaReserva,
                                    LOC_CONTRATO_RESERVA = :LocContratoReserva,
                                    TIPO_RESERVA  = :TipoReserva
                                                 where EMPRESA = :Empresa
                                                   and VEICULO = :Veiculo";

                DbContext.Execute(sqlVeiculo, veiculoSalvar);

                // The revenda's Marca decides the Nissan and the Chrysler/Jeep steps below.
                var revenda = new GerRevendaModulo(model.Empresa, model.Revenda);

                // The e-commerce row is added only after the update. InserirRegistroECommerce
                // repeats its own brand and parameter checks and reloads the vehicle itself.
                if (revenda.Marca == "NISS" && new NisParametroModulo().UtilizaEcommerce(model.Empresa, model.Revenda) == 'S'
                    && !string.IsNullOrEmpty(model.Veiculo))
                {
                    InserirRegistroECommerce(model.Empresa, model.Revenda, model.Veiculo, TipoRegistroECommerce.ManutencaoReservaVeiculosCancelamento);
                }

                mensagemOut = $"Reserva de veículo cancelada \n";

                if (reservaComProposta)
                    mensagemOut += $"Proposta: ";
                else
                    mensagemOut += $"Contrato: ";

                mensagemOut += $@"{numeroPropostaContrato} \n
                                Veículo: {model.Veiculo} \n
                                Descrição do Modelo: {descricaoModelo} \n
                                Início da Reserva: {dataInicioReserva} \n
                                Fim da Reserva: {dataFimReserva} \n
                                Observação: {observacaoReserva} \n";

                // The message goes from the requesting user to the seller's user and carries the
                // reservation summary built above.
                new GerMensagemModulo(DbContext).PostGerMensagemSleep(new GerMensagemModel
                {
                    DtaMensagem = DateTime.Now,
                    UsuarioOrigem = model.Usuario,
                    UsuarioDestino = usuarioVendedor,
                    Assunto = "Reserva de veículo cancelada",
                    Mensagem = mensagemOut,
                    Situacao = 'N' //Não lida
                }, 1000);
                
                // When pre-reservation is in use and the request asks for it, this vehicle's
                // pre-reservation is marked Finalizado.
                if (parametro.UtilizaPreReserva == 'S' && model.AlteraStatusVeiculo)
                {
                    new VeiPreReservaModulo().AlteraStatusVeiculo(model.Empresa, model.Revenda, model.Usuario, 
                        model.Veiculo, StatusPreReserva.Finalizado);
                }

                // Chrysler and Jeep stores that use the Chrysler SalesForce integration report a
                // SaidaPorVenda stock operation. That call is keyed by the vehicle's RevendaOrigem
                // instead of the request's revenda.
                if (revenda.Marca.Equals("CHRY") || revenda.Marca.Equals("JEEP"))
                {
                    if (new ChrParametroModulo().UtilizaSalesForceChr(model.Empresa, model.Revenda))
                    {
                        new FuncoesSalesForceChryslerBD().AtualizaEstoque(obterVeiculo.Empresa, obterVeiculo.RevendaOrigem,
                                                        model.Veiculo, OperacaoEstoque.SaidaPorVenda);
                    }
                }

                // The change is logged against VEI_VEICULO with code "A" and the key
                // "empresa-veiculo", for example "1-ABC123". The log compares the state captured
                // before the changes with the saved state.
                new FuncoesGerais(this.DbContext).GravaLogAlteracao(model.Empresa, model.Revenda, "A", "VEI_VEICULO", $"{model.Empresa}-{model.Veiculo}",
                    veiculoAnterior, veiculoSalvar);

                return null;
            }
            else
            {
                if (blnCancelarIndividual)
                    throw new BeltaroException("A reserva não pode ser cancelada. Situação do veículo está como Vendido.", statusCode: 412);
                else
                    return "A reserva não pode ser cancelada. Situação do veículo está como Vendido.";
            }
        }
        #endregion
        #region InserirRegistroECommerce
        /// <summary>
        /// Adds one row to the Nissan e-commerce stock table describing the vehicle's availability
        /// and reservation at this moment, labelled with the text for tipoRegistro. It does nothing
        /// for brands other than NISS, when the e-commerce parameter is 'N', or when the vehicle is
        /// missing, has NovoUsado other than 'N', or is in situation "VE".
        /// </summary>
        public void InserirRegistroECommerce(int empresa, int revenda, string veiculo, TipoRegistroECommerce tipoRegistro, IDbTransaction transaction = null)
        {
            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            if (revendaModulo.Marca != "NISS")
                return;


            MelveLin.DTO.Models.Veiculo.VeiVeiculoModel veiculoItem = ObterVeiculo(empresa, veiculo);
            var nisParametroModulo = new NisParametroModulo();
            var parametro = new VeiParametroModulo().ObterVeiParametro(empresa, revenda);

            // Only 'N' stops here, so any other value continues. CancelarReservaVeiculo, by
            // contrast, requires 'S' before it calls this method.
            if (nisParametroModulo.UtilizaEcommerce(empresa, revenda) == 'N')
                return;

            if (veiculoItem == null || veiculoItem.NovoUsado != 'N' || veiculoItem.Situacao == "VE")
                return;

            //STATUS DO VEICULO EM ECOMMERCE

            bool disponivelEcommerce = veiculoItem.DisponivelEcommerce == 'N';

            // A reservation counts only until its end date has passed. Reservado 'S' with
            // DtaFimReserva tomorrow gives true, while an end date one hour ago gives false even
            // though the flag is still 'S'.
            bool reservado = (veiculoItem.Reservado == 'S' && veiculoItem.DtaFimReserva != null
                            && DateTime.Now <= veiculoItem.DtaFimReserva);

            // The type starts at '1' and changes only for specific registration types and through
            // the situation rule after the switch.
            char? tipoEcommerce = '1';

            string tipoReserva = "";
            char? disponivel = null;

            // The DisponivelEcommerce check wins over the reservation: a vehicle with that flag
            // 'N' and an active reservation gets tipoReserva "2", not "3". A vehicle that is
            // neither is sent with an empty tipoReserva and disponivel '1'.
            if (disponivelEcommerce)
            {
                tipoReserva = "2";
                disponivel = '0';
            }
            else if (reservado)
            {
                tipoReserva = "3"; //RESERVA
                disponivel = '0';
            }
            else
            {
                tipoReserva = "";
                disponivel = '1';
            }

            //DESCRIÇÃO

            string descricao = "";
            // Each registration type sets its description. A value with no case keeps the empty
            // description and the type, reservation and availability computed above.
            switch (tipoRegistro)
            {
                case TipoRegistroECommerce.ManutencaoPropostaRecepcaoVeiculo:
                    descricao = "Apollo - Manutenção Proposta - Recepção Veículos";
                    break;
                case TipoRegistroECommerce.ManutencaoPropostaCancelamento:
                    descricao = "Apollo - Manutenção Proposta - Cancelamento";
                    break;
                case TipoRegistroECommerce.ManutencaoPropostaTrocaVeiculo:
                    descricao = "MelveLin - Manutenção Proposta - Troca de Veículo";
                    break;

                case TipoRegistroECommerce.FormacaoPrecoInclusao:
                    descricao = "Apollo - Formação de Preço - Inclusão";
                    break;

                case TipoRegistroECommerce.ManutencaoReservaVeiculosInclusao:
                    descricao = "Apollo - Manutenção Reserva Veículos - Inclusão";
                    break;
                case TipoRegistroECommerce.ManutencaoPropostaInclusaoReserva:
                    descricao = "MelveLin - Manutenção de Proposta - Inclusão de Reserva";
                    break;
                case TipoRegistroECommerce.ManutencaoReservaVeiculosCancelamento:
                    descricao = "Apollo - Manutenção Reserva Veículos - Cancelamento";
                    break;

                case TipoRegistroECommerce.AprovacaoGerencialAprovacao:
                    descricao = "Apollo - Aprovação Gerencial - Aprovação";
                    break;
                case TipoRegistroECommerce.AprovacaoGerencialRejeicao:
                    descricao = "Apollo - Aprovação Gerencial - Rejeição";
                    break;

                case TipoRegistroECommerce.ManutencaoParametroDrabetix:
                    descricao = "MelveLin - Manutenção de Parâmetros Drabetix";
                    break;

                // These DrabetixDI registrations clear the type and availability, so the row carries
                // only its description. Note that the situation rule below can still set the type
                // back to '2'.
                case TipoRegistroECommerce.DrabetixDiAtacadoNfe:
                    descricao = "DrabetixDI - Atacado - Nfe";
                    tipoEcommerce = null;
                    tipoReserva = "";
                    disponivel = null;
                    break;
                case TipoRegistroECommerce.DrabetixDiAtacadoCancNfe:
                    descricao = "DrabetixDI - Atacado - Cancelamento Nfe";
                    tipoEcommerce = null;
                    tipoReserva = "";
                    disponivel = null;
                    break;
                case TipoRegistroECommerce.DrabetixDiFichaEvtanix:
                    descricao = "DrabetixDI - FichaEvtanix";
                    tipoEcommerce = null;
                    tipoReserva = "";
                    disponivel = null;
                    break;

                // Apart from the DrabetixDI cases, only this import and the nota fiscal exclusion
                // change the type inside the switch.
                case TipoRegistroECommerce.CargaNotaVei:
                    descricao = "Apollo - Importa Arquivo de Veículos Faturados (CargaNotaVei)";
                    tipoEcommerce = '2';
                    break;
                case TipoRegistroECommerce.ManutencaoDeVeiculosAlterarCadastro:
                    descricao = "Apollo - Manutenção de veículos - Alteração de cadastro";
                    break;
                case TipoRegistroECommerce.ManutencaoDeVeiculosCancelarReserva:
                    descricao = "Apollo - Manutenção de veículos - Cancelamento de Reserva";
                    break;
                case TipoRegistroECommerce.FichaEvtanixAlterarCadastro:
                    descricao = "Apollo - Ficha Evtanix - Alteração de cadastro";
                    break;
                case TipoRegistroECommerce.RecebimentoDeVeiculosImportar:
                    descricao = "Apollo - Recebimento de veículos - Importação";
                    break;
                case TipoRegistroECommerce.ManutencaoDePrecoEcommerceAlterarCadastro:
                    descricao = "Apollo - Manutenção Preço ECommerce - Alteração de cadastro";
                    break;
                // The nota fiscal exclusion overrides all three fields whatever the reservation
                // state. It is the one type exempt from the situation rule below, so its type
                // stays '3'.
                case TipoRegistroECommerce.ManutencaoDeMovimentoNotaFiscalExcluir:
                    descricao = "Apollo - Manutenção Movimento Nota Fiscal - Exclusão";
                    tipoEcommerce = '3';
                    tipoReserva = "99";
                    disponivel = '0';
                    break;
                case TipoRegistroECommerce.CancelamentoReservaAutomatic:
                    descricao = "Apollo - Cancelamento de Reserva automatico através da Manutenção de Veículo";
                    break;

            }
            // When the vehicle's situation equals the situation set in the vehicle parameters, the
            // type becomes '2' for every registration type except the nota fiscal exclusion.
            if (veiculoItem.Situacao == parametro.Situacao && tipoRegistro != TipoRegistroECommerce.ManutencaoDeMovimentoNotaFiscalExcluir)
            {
                tipoEcommerce = '2';
            }

            // A missing e-commerce price is sent as 0.
            decimal precoEcommerce = veiculoItem.PrecoEcommerce.GetValueOrDefault(0);

            // The sequence comes from BuscaProximoNumero over
            // NIS_ECOMMERCE_ESTOQUE.SEQUENCIA_EST_ECOM. A missing stock entry date is replaced by
            // the current time.
            NisEcommerceEstoqueModel registro = new NisEcommerceEstoqueModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = veiculoItem.Chassi,
                Veiculo = veiculoItem.Veiculo,
                SequenciaEstEcom = (long)new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "NIS_ECOMMERCE_ESTOQUE", "SEQUENCIA_EST_ECOM", 1, "", 0),
                DtaInclusao = DateTime.Now,
                Tipo = tipoEcommerce,
                TipoReserva = tipoReserva,
                Disponivel = disponivel,
                StatusEnvio = 'P',
                PrecoEcommerce = precoEcommerce,
                DtaEntradaEstoque = veiculoItem.DtaEntradaEstoque ?? DateTime.Now,
                Eim = veiculoItem.Modelo
            };

            // Colour and years come from the ficha that ObterFichaSeguimento returns for the
            // chassis. When none is found, they stay null.
            OfiFichaSeguimentoVeiculoModulo fichaSeguimentoVeiculoModulo = new OfiFichaSeguimentoVeiculoModulo();
            var fichaSeguimentoVeiculo = fichaSeguimentoVeiculoModulo.ObterFichaSeguimento(veiculoItem.Chassi);

            registro.CodCor = fichaSeguimentoVeiculo?.Cor;
            registro.AnoFabricacao = fichaSeguimentoVeiculo?.AnoFabricacao;
            registro.AnoModelo = fichaSeguimentoVeiculo?.AnoModelo;
            registro.DescRegistro = descricao;

            // With a caller's transaction, the insert uses this module's DbContext and that
            // transaction, so it takes part in the caller's work. Without one, the module is built
            // with a null context and no transaction.
            if (transaction != null)
            {
                new NisEcommerceEstoqueModulo(DbContext).CriaRegistroNisEcommerceEstoque(registro, transaction);
                return;
            }

            new NisEcommerceEstoqueModulo(null).CriaRegistroNisEcommerceEstoque(registro, null);
        }
        #endregion
    }
}
