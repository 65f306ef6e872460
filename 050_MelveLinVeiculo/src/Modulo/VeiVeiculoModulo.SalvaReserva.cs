/*
 * Saves a vehicle reservation and runs the checks that gate a vehicle sale. SalvaReservaVeiculo
 * normalises the request, loads the stored vehicle, blocks a client change while another seller
 * holds the reservation, fills in the seller's company and branch, validates and defaults the
 * reservation dates, runs brand-dependent stock, pre-reservation and e-commerce steps around a
 * single VEI_VEICULO update. VerificarOsInternaAberta picks the new or used check from the
 * vehicle's flag; both checks look for an open internal service order and then accept an existing
 * approval, self-approve for a permitted user, or request approval. CancelarTodasReservas asks for
 * confirmation through an exception round trip, then cancels every reservation the user may cancel
 * and reports all failures together.
 */
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Chrysler.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// The method changes pFiltro in place (DataProcessamento and several InfoVeiculo fields)
        /// before persisting it. The final UPDATE binds its parameters, including the Empresa and
        /// Veiculo in its WHERE clause, from pFiltro.InfoVeiculo rather than from pFiltro itself.
        /// Every validation failure throws BeltaroException with the NOVA_CONSULTA return code.
        /// </summary>
        public void SalvaReservaVeiculo(SalvaReservaVeiculoRequest pFiltro)
        {
            // The Marca of this company/branch picks the brand-specific steps taken after
            // validation and after the update.
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);

            // Supplies TempoMaximoReserva (hours used for the default end date) and
            // UtilizaPreReserva; the result is read through ?. below.
            VeiParametroGeralModel parametroVeiculo = new VeiParametroModulo().ObterVeiParametro(pFiltro.Empresa, pFiltro.Revenda);

            string Sql = "";
            int resClienteReservaNova = -1, resClienteReservaAntiga = -1;

            // The processing date is cut to the date only, so a request sent at 15:40 gets
            // midnight of that day; it later becomes the reservation start date.
            if (pFiltro.DataProcessamento == null)
                pFiltro.DataProcessamento = DateTime.Now;
            pFiltro.DataProcessamento = pFiltro.DataProcessamento.Value.Date;

            // Holds the reservation as stored before this call, so the client currently saved can
            // be compared with the one being sent.
            VeiVeiculoModel veiculoAntigo = ObterVeiculo(pFiltro.Empresa, pFiltro.Veiculo);
            if(veiculoAntigo == null)
            {
                throw new BeltaroException("Veiculo não identificado!", null, (int)TipoRetornoReserva.NOVA_CONSULTA);
            }
            // -1 stands for "no client" on both sides, so an empty old reservation and an empty
            // new one compare equal and no conflict check runs.
            resClienteReservaAntiga = veiculoAntigo.ClienteReserva.HasValue ? veiculoAntigo.ClienteReserva.Value : -1;
            resClienteReservaNova = pFiltro.InfoVeiculo.ClienteReserva.HasValue ? pFiltro.InfoVeiculo.ClienteReserva.Value : -1;

            // Returns the reserving seller only while the vehicle is actively reserved (RESERVADO
            // 'S' with a start date) and that seller differs from the calling user. Empresa,
            // Veiculo and Usuario are bound by name from pFiltro.
            Sql = @"select  FVE1.VENDEDOR UsuarioReserva, FVE1.NOME NomeUsuarioReserva 
                                       from VEI_VEICULO VEI 
                                        left outer JOIN FAT_VENDEDOR FVE1  
                                          ON (EMPRESA_VENDEDOR_RESERVA = FVE1.EMPRESA and 
                                              REVENDA_VENDEDOR_RESERVA = FVE1.REVENDA and
                                              VENDEDOR_RESERVA = FVE1.VENDEDOR)    
                                        where VEI.EMPRESA  = :Empresa
                                        and   VEI.VEICULO  = :Veiculo
                                        and   FVE1.VENDEDOR <> :Usuario
                                        and   VEI.DTA_RESERVA is not null 
                                        and   VEI.RESERVADO = 'S'";


            // The conflict check runs only when the client changes: old 120 and new 120 skip it,
            // while old -1 and new 120 query the current holder.
            if (resClienteReservaNova != resClienteReservaAntiga)
            {
                // A null result means no other seller holds an active reservation, so the change
                // goes ahead.
                VendedorReserva vendedorReserva = DbContext.Obter<VendedorReserva>(Sql, pFiltro);
                if (vendedorReserva != null && pFiltro.Usuario != vendedorReserva.UsuarioReserva)
                {
                    throw new BeltaroException($"Este veículo já está reservado." +
                    $"\r\nVendedor [{vendedorReserva.NomeUsuarioReserva}]", null, (int)TipoRetornoReserva.NOVA_CONSULTA);
                }
            }
            // A seller may belong to a different company or branch than the one shown, so the
            // seller's own Empresa/Revenda are copied from FAT_VENDEDOR. If the seller is not
            // found for this company/branch, the Empresa/Revenda sent by the caller are kept.
            if ((pFiltro.InfoVeiculo.VendedorReserva ?? 0) != 0)
            {
                FatVendedor vendedorInfo = ObtemInfoVendedor(pFiltro.InfoVeiculo.VendedorReserva.Value, pFiltro.Empresa, pFiltro.Revenda);
                if (vendedorInfo != null)
                {
                    pFiltro.InfoVeiculo.EmpresaVendedorReserva = vendedorInfo.Empresa;
                    pFiltro.InfoVeiculo.RevendaVendedorReserva = vendedorInfo.Revenda;
                }
            }

            // A reservation counts as active when either the client or the seller is non-zero.
            // Otherwise Reservado becomes 'N' and the remaining fields are written exactly as
            // sent, which is how a reservation is cleared.
            if ((pFiltro.InfoVeiculo.ClienteReserva ?? 0) != 0 || (pFiltro.InfoVeiculo.VendedorReserva ?? 0) != 0)
            {
                pFiltro.InfoVeiculo.Reservado = 'S';
                // Default dates are applied only when no end date was sent and the maximum time is
                // non-zero. With TempoMaximoReserva 48, the start is today's midnight and the end
                // is the current time plus 48 hours. With 0, the end stays null and the validation
                // below rejects the request.
                if (pFiltro.InfoVeiculo.DtaFimReserva == null && parametroVeiculo?.TempoMaximoReserva != 0)
                {
                    pFiltro.InfoVeiculo.DtaReserva = pFiltro.DataProcessamento;
                    pFiltro.InfoVeiculo.DtaFimReserva = DateTime.Now.AddHours(Convert.ToDouble(parametroVeiculo?.TempoMaximoReserva));
                }

                // Covers a request that sent an end date but no start date.
                if (pFiltro.InfoVeiculo.DtaReserva == null)
                {
                    pFiltro.InfoVeiculo.DtaReserva = pFiltro.DataProcessamento;
                }
                // Once either party is set, both client and seller and both dates are required,
                // and the end may not precede the start. A start at today's midnight and an end at
                // 10:00 today pass.
                if ((pFiltro.InfoVeiculo.ClienteReserva ?? 0) == 0
                    || (pFiltro.InfoVeiculo.VendedorReserva ?? 0) == 0
                    || pFiltro.InfoVeiculo.DtaReserva == null
                    || pFiltro.InfoVeiculo.DtaFimReserva == null
                    || (pFiltro.InfoVeiculo.DtaFimReserva < pFiltro.InfoVeiculo.DtaReserva)
                    )
                {
                    throw new BeltaroException("Os campos Cliente, Vendedor e Datas de Inicio e Fim de Reserva são obrigatórios.", null, (int)TipoRetornoReserva.NOVA_CONSULTA);
                }

                // Brand codes are compared exactly and case-sensitively. The stock update uses
                // InfoVeiculo.Empresa and RevendaOrigem, not the Revenda of the request.
                if (gerRevendaModulo.Marca.Equals("CHRY") || gerRevendaModulo.Marca.Equals("JEEP"))
                {
                    bool utilizaSalesForceChr = new ChrParametroModulo().UtilizaSalesForceChr(pFiltro.Empresa,pFiltro.Revenda);
                    if (utilizaSalesForceChr)
                    {
                        new FuncoesSalesForceChryslerBD().AtualizaEstoque(pFiltro.InfoVeiculo.Empresa, pFiltro.InfoVeiculo.RevendaOrigem, pFiltro.InfoVeiculo.Veiculo, OperacaoEstoque.RESERVA);
                    }
                }

                // A pre-reservation is inserted only when the parameter is SIM and the caller set
                // InserirReserva. Like the stock update above, it runs before VEI_VEICULO is
                // written.
                if (parametroVeiculo?.UtilizaPreReserva == (int)IndicadorSimNao.SIM && pFiltro.InserirReserva)
                {
                    var preReservaModulo = new VeiPreReservaModulo();
                    preReservaModulo.InserirReserva(
                         empresa: pFiltro.Empresa,
                         revenda: pFiltro.Revenda,
                         veiculo: pFiltro.Veiculo);
                }
            } else
                pFiltro.InfoVeiculo.Reservado = 'N';

            // Every reservation column is overwritten, so a null property in InfoVeiculo writes
            // NULL to its column.
            Sql = $@" update VEI_VEICULO set 
                                    CLIENTE_RESERVA = :ClienteReserva,        
                                    VENDEDOR_RESERVA = :VendedorReserva,
                       DTA_RESERVA = :DtaReserva,
                       DTA_FIM_RESERVA = :DtaFimReserva,
                       OBSERVACAO_RESERVA = :ObservacaoReserva,
                       RESERVADO = :Reservado,
                       EMPRESA_VENDEDOR_RESERVA = :EmpresaVendedorReserva,
                       REVENDA_VENDEDOR_RESERVA = :RevendaVendedorReserva,
                       LOC_PROPOSTA_RESERVA = :LocPropostaReserva,
                       LOC_CONTRATO_RESERVA = :LocContratoReserva,
                       TIPO_RESERVA  = :TipoReserva
                                                 where EMPRESA = :Empresa
                                                   and VEICULO = :Veiculo";
            DbContext.Execute(Sql, pFiltro.InfoVeiculo, validarExecucao: true);

            // After the write, a NISS branch with e-commerce enabled records a VEND_GER entry, but
            // only when a vehicle code was sent.
            if (gerRevendaModulo.Marca == "NISS")
            {
               var paramDrabetix = new NisParametroModulo().UtilizaEcommerce(pFiltro.Empresa,pFiltro.Revenda);
               
               if (paramDrabetix == (int)IndicadorSimNao.SIM && !string.IsNullOrEmpty(pFiltro.Veiculo))
               {
                    InserirRegistroECommerce(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Veiculo, TipoRegistroECommerce.VEND_GER);
               }
            }

        }

        /// <summary>
        /// Returns (authorised, messages). A vehicle flagged 'N' goes to the new-vehicle check only
        /// when the branch blocks new sales with an open internal order, and one flagged 'U' goes
        /// to the used-vehicle check only under the matching flag. Any other flag, or blocking
        /// turned off, yields true with an empty list.
        /// </summary>
        public (bool, IList<string>) VerificarOsInternaAberta(RequestConfimarVendaModel model, VeiVeiculoModel dadosVeiculo, GerRevendaCompleto dadosRevenda, int vendedorUsuario, long contatoProposta, int funcaoAprovacaoVeiculoNovo, int funcaoAprovacaoVeiculoUsado)
        {
            if (dadosVeiculo.NovoUsado == 'N' && dadosRevenda.BloqVendaVeicNovoOsInt == (int)IndicadorSimNao.SIM)
            {
                var verificaDadosOs = VerificaOSInternaAbertaVeiculoNovo(new VerificaOSInternaAbertaModel()
                {
                    Usuario = model.Usuario,
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Proposta = model.Proposta,
                    VendedorUsuario = vendedorUsuario,
                    Contato = contatoProposta,
                    Veiculo = dadosVeiculo.Veiculo,
                    Chassi = dadosVeiculo.Chassi,
                }, funcaoAprovacaoVeiculoNovo);

                bool autorizado = verificaDadosOs.Item1;
                IList<string> retornoMensagens = verificaDadosOs.Item2;

                return (autorizado, retornoMensagens);

            }
            else if (dadosVeiculo.NovoUsado == 'U' && dadosRevenda.BloqVendaVeicUsadoOsInt == (int)IndicadorSimNao.SIM)
            {
                var verificaDadosOs = VerificaOSInternaAbertaVeiculoUsado(new VerificaOSInternaAbertaModel()
                {
                    Usuario = model.Usuario,
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Proposta = model.Proposta,
                    VendedorUsuario = vendedorUsuario,
                    Contato = contatoProposta,
                    Veiculo = dadosVeiculo.Veiculo,
                    Chassi = dadosVeiculo.Chassi,
                }, funcaoAprovacaoVeiculoUsado);

                bool autorizado = verificaDadosOs.Item1;
                IList<string> retornoMensagens = verificaDadosOs.Item2;

                return (autorizado, retornoMensagens);
            }
            else
            {
                return (true, new List<string>());
            }
        }

        /// <summary>
        /// Throws unless the situation's DispVenda is exactly "S". The message carries the
        /// situation description so the user sees why the vehicle is unavailable.
        /// </summary>
        public void VerificarVeiculoDisponivelVenda(int empresa, string situacaoVeiculo)
        {
            var modulo = new VeiSituacaoModulo(DbContext);
            var situacao = modulo.ObterRegistroVeiSituacao(empresa, situacaoVeiculo);

            if (situacao.DispVenda != "S")
            {
                throw new BeltaroException($"Veículo não disponível para venda. Situação [{situacao.DesSituacao}].");
            }
        }

        /// <summary>
        /// With no service-order data, or a blocking flag other than SIM, the result is (true,
        /// empty). Otherwise the open-order message is always returned, even when the sale ends up
        /// authorised through an existing approval or a self-approval. When approval is only
        /// requested, the result stays false.
        /// </summary>
        public (bool, IList<string>) VerificaOSInternaAbertaVeiculoUsado(VerificaOSInternaAbertaModel model, int funcaoAprovacao, IDbTransaction transaction = null)
        {
            var retornoMensagens = new List<string>();
            bool autorizado = true;

            // The optional transaction is passed to every read and write here, so they join the
            // caller's unit of work.
            DadosOrdemServico dadosOs = ObterDadosOrdemServico(model.Empresa, model.Veiculo, transaction);

            if (dadosOs?.BloqVendaVeicOsInt == (int)IndicadorSimNao.SIM)
            {
                retornoMensagens.Add($"Este veículo possui uma O.S. interna aberta.");
                // An approval already granted for this company, branch, contact and function
                // authorises the sale without writing anything.
                autorizado = new GerAprovacaoModulo().VerificaFuncaoAprovada(model.Empresa, model.Revenda, model.Contato, funcaoAprovacao, transaction);

                if (!autorizado)
                {
                    // Because the string is verbatim, each \r\n stays as literal backslash text,
                    // and the real line breaks come from the source lines themselves.
                    var descricao = @$"Autorização para vender veículo usado que possui ordem de serviço interna aberta: \r\n
VEÍCULO: {model.Veiculo} \r\n
CHASSI: {model.Chassi} \r\n
PROPOSTA: {model.Proposta} \r\n
REVENDA: {model.Revenda} \r\n
NRO.OS: {dadosOs.NroOs} \r\n
CONTATO: {model.Contato}";


                    FuncoesGerais funcoesGerais = new FuncoesGerais();

                    // A user who holds the approval function approves their own request, and the
                    // approval is recorded below.
                    if (funcoesGerais.PermissaoFuncao(model.Usuario, funcaoAprovacao))
                    {
                        autorizado = true;

                        GerAprovacaoModel aprovacao = new GerAprovacaoModel()
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Contato = model.Contato,
                            Funcao = funcaoAprovacao,
                            TipoOperacao = (char)TipoOperacaoAprovacao.OsVeiculoDeterminada,
                            UsuarioSolicitante = model.Usuario,
                            PercentualSolicitadoMo = 0,
                            ValorSolicitadoMo = 0,
                            PercentualAprovadoMo = 0,
                            ValorAprovadoMo = 0,
                            ObservacaoIda = descricao,
                            ObservacaoVolta = "",
                            UsuarioAprovador = model.Usuario,
                            DtaInclusao = System.DateTime.Now.Date,
                            Aprovado = (char)IndicadorSimNao.SIM
                        };
                        // The record names the same user as requester and approver, is marked
                        // approved, and carries zero amounts and percentages.
                        new GerAprovacaoModulo().GravaGerAprovacao(aprovacao, transaction);
                    }

                    // The approval request is raised with VendedorUsuario as the requester and
                    // operation type 'V'. Its outcome is not read here, so autorizado stays false.
                    if (!autorizado)
                        MelveLin.Geral.Modulos.GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                                             empresa: model.Empresa,
                                             revenda: model.Revenda,
                                             contato: model.Contato,
                                             codigoUsuario: model.VendedorUsuario,
                                             codigoFuncao: funcaoAprovacao,
                                             solicitarAprovacao: true,
                                             codigoAprovador: 0,
                                             tipoOperacao: 'V',
                                             percentualSolicitado: 0,
                                             percentualAprovado: 0,
                                             valorSolicitado: 0,
                                             valorAprovado: 0,
                                             observacaoIda: descricao
                        );
                    
                }
            }
            return (autorizado, retornoMensagens);
        }

        /// <summary>
        /// Same flow as the used-vehicle check, with the new-vehicle approval function and
        /// description text.
        /// </summary>
        public (bool, IList<string>) VerificaOSInternaAbertaVeiculoNovo(VerificaOSInternaAbertaModel model, int funcao, IDbTransaction transaction = null)
        {
            var retornoMensagens = new List<string>();
            bool liberado = true;
            DadosOrdemServico dadosOs = ObterDadosOrdemServico(model.Empresa, model.Veiculo, transaction);

            if (dadosOs?.BloqVendaVeicOsInt == (int)IndicadorSimNao.SIM)
            {
                retornoMensagens.Add("Este veículo possui uma O.S. interna aberta.");

                liberado = new GerAprovacaoModulo().VerificaFuncaoAprovada(model.Empresa, model.Revenda, model.Contato, funcao, transaction);

                if (!liberado)
                {
                    var descricao = @$"Autorização para vender veículo novo que possui ordem de serviço interna aberta: \r\n
VEÍCULO: {model.Veiculo} \r\n
CHASSI: {model.Chassi} \r\n
PROPOSTA: {model.Proposta} \r\n
REVENDA: {model.Revenda} \r\n
NRO.OS: {dadosOs.NroOs} \r\n
CONTATO: {model.Contato}";

                    FuncoesGerais funcoesGerais = new FuncoesGerais();

                    if (funcoesGerais.PermissaoFuncao(model.Usuario, funcao))
                    {
                        liberado = true;

                        GerAprovacaoModel aprovacao = new GerAprovacaoModel()
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Contato = model.Contato,
                            Funcao = funcao,
                            TipoOperacao = (char)TipoOperacaoAprovacao.OsVeiculoDeterminada,
                            UsuarioSolicitante = model.Usuario,
                            PercentualSolicitadoMo = 0,
                            ValorSolicitadoMo = 0,
                            PercentualAprovadoMo = 0,
                            ValorAprovadoMo = 0,
                            ObservacaoIda = descricao,
                            ObservacaoVolta = "",
                            UsuarioAprovador = model.Usuario,
                            DtaInclusao = System.DateTime.Now.Date,
                            Aprovado = (char)IndicadorSimNao.SIM
                        };
                        new GerAprovacaoModulo().GravaGerAprovacao(aprovacao, transaction);
                    }

                    if (!liberado)
                        MelveLin.Geral.Modulos.GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                                               empresa: model.Empresa,
                                               revenda: model.Revenda,
                                               contato: model.Contato,
                                               codigoUsuario: model.VendedorUsuario,
                                               codigoFuncao: funcao,
                                               solicitarAprovacao: true,
                                               codigoAprovador: 0,
                                               tipoOperacao: 'V',
                                               percentualSolicitado: 0,
                                               percentualAprovado: 0,
                                               valorSolicitado: 0,
                                               valorAprovado: 0,
                                               observacaoIda: descricao
                            );
                }
            }
            return (liberado, retornoMensagens);
        }

        /// <summary>
        /// Returns null when the seller does not exist in the given company and branch.
        /// </summary>
        public FatVendedor ObtemInfoVendedor(int vendedor, int empresa, int revenda)
        {
            var sql = @"SELECT EMPRESA, REVENDA, VENDEDOR, NOME, USUARIO
                           FROM FAT_VENDEDOR FV
                           WHERE FV.VENDEDOR = :Vendedor
                           AND FV.EMPRESA = :Empresa
                           AND FV.REVENDA = :Revenda";

            return DbContext.Obter<FatVendedor>(sql, new { Vendedor = vendedor, Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// An empty answer throws a PERGUNTA_SIM_NAO exception carrying a yes/no dialog, and the
        /// client is expected to resend with the answer. "N" ends the call quietly, and any other
        /// non-empty answer proceeds.
        /// </summary>
        public void CancelarTodasReservas(ConsultaReservaVeiculoRequest request)
        {
            if (String.IsNullOrEmpty(request.PerguntaCancelarTodasReservas))
            {
                var perguntaCancelar = MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao("Confirma cancelar a reserva de todos os veículos selecionados?");
                throw new BeltaroException($"Operação necessita de confirmação", "", null, (int)TipoRetornoReserva.PERGUNTA_SIM_NAO, "", perguntaCancelar);
            }
            else if (request.PerguntaCancelarTodasReservas == "N") {
                return;
            }

            // Reservations are listed with the same request filters, so only the selected vehicles
            // are processed.
            List<ConsultaReservaVeiculoModel> reservas = ConsultaReservaVeiculo(request);

            var erro = "";
            foreach (var reserva in reservas)
            {
                // Permissions are checked per vehicle. Vehicles whose cancel button is not allowed
                // are skipped without any error message.
                var permissaoBotao = AtualizaPermissoesReserva(new AtualizaPermissoesReservaRequest() { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario, Veiculo = reserva.Veiculo });
            
                if(permissaoBotao.BotaoCancelarReserva)
                {
                    // A non-empty return is a failure message. It is accumulated so the remaining
                    // vehicles are still processed.
                    var resultado = CancelarReservaVeiculo(new CancelarReservaVeiculoRequest() { Empresa = request.Empresa, Revenda = request.Revenda, Usuario = request.Usuario, Veiculo = reserva.Veiculo, },false);
                    if(!string.IsNullOrEmpty(resultado))
                    {
                        erro += $" \r\n Veiculo: {reserva.Veiculo} - {resultado} ";
                    }
                    else
                    {
                        // Only successful cancellations are logged, keyed by "empresa-revenda".
                        new FuncoesGerais(DbContext).GravaLogAlteracao(empresa:request.Empresa, revenda: request.Revenda, tipoAlteracao: "A", tabela: "VEI_VEICULO", chave: $"{request.Empresa}-{request.Revenda}", objAnterior: reserva, objAtual: reserva);
                    }
                }
            }

            // One exception after the loop lists every failed vehicle. Cancellations already done
            // for other vehicles stay in place.
            if (!string.IsNullOrEmpty(erro))
            {
                throw new BeltaroException($"Erro ao cancelar as seguintes reservas: {erro}", null, (int)TipoRetornoReserva.NOVA_CONSULTA);
            }
        }

        /// <summary>
        /// Writes the sales report (informe de venda) of the vehicle: the Lorneren sale modality and
        /// the instalment count; a null count clears the column.
        /// </summary>
        public void AtualizarInformeVenda(int empresa, string veiculo, int? modalidadeVenda, int? qtdParcelas, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE VEI_VEICULO
                              SET MODALIDADE_VENDA_LORNEREN = :modalidadeVenda,
                                  QTD_PARCELAS = :qtdParcelas
                            WHERE EMPRESA = :empresa
                              AND VEICULO = :veiculo";

            // Runs inside the caller's transaction when one is given.
            DbContext.Execute(sql, new { empresa, veiculo, modalidadeVenda, qtdParcelas }, transaction);
        }
    }
}
