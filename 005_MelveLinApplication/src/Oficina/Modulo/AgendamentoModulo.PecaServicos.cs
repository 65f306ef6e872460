/*
 * Fills and validates the attendance and contact parts of a consultant's scheduling request for
 * the workshop. It also lists the parts and services attached to a contact with their totals and a
 * possible date alert, and handles cancelled requests and request descriptions. The two private
 * Analisa methods copy the header keys (Empresa, Revenda, Contato, Cliente, Vendedor,
 * Departamento) onto the nested DadosAtendimento and DadosContato objects, apply defaults and
 * throw BeltaroException on missing data; each reads a value the other one sets or checks.
 * AtualizaPecaServicosAgendamento builds one SQL union whose columns depend on the dealer's brand
 * code, loads it through DbContext and sums the rows. IncluirSolicitacaoCancelada runs its
 * database steps inside one DbContext transaction, while the detail and description methods
 * delegate to the Ofi* and Ger* modules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using MelveLin.DTO.Interfaces.Fabrica.Scania;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.RelFluxoAtendimentos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Copies the request header onto DadosAtendimento and fills its defaults, raising an HTTP
        /// 412 precondition failure for a missing appointment date, end date or status. The same
        /// Cliente fills all five client roles and the same Vendedor fills both seller roles.
        /// Usuario is read from DadosContato.UsuarioAbriu as it stands at this point, so the
        /// default of 0 that AnalisaParametrosContato gives that field only reaches it if that
        /// method has already run.
        /// </summary>
        void AnalisaParametrosAtendimento(SalvarAgendamentoConsultorRequest request)
        {
            request.DadosAtendimento.Empresa = request.Empresa;
            request.DadosAtendimento.Revenda = request.Revenda;
            request.DadosAtendimento.Contato = request.Contato;

            request.DadosAtendimento.ClienteEmissaoNF = request.Cliente;
            request.DadosAtendimento.ClienteFaturamento = request.Cliente;
            request.DadosAtendimento.ClienteEmissaoNFS = request.Cliente;
            request.DadosAtendimento.ClienteRennotia = request.Cliente;
            request.DadosAtendimento.ClienteFaturamentoS = request.Cliente;
            request.DadosAtendimento.Vendedor = request.Vendedor;
            request.DadosAtendimento.VendedorAgendado = request.Vendedor;
            request.DadosAtendimento.Departamento = request.Departamento;
            request.DadosAtendimento.Usuario = request.DadosContato.UsuarioAbriu;

            // BrirazoSolicitacao is always set to 1, overwriting whatever the caller sent.
            request.DadosAtendimento.BrirazoSolicitacao = 1;

            //Bloqueios - Pré Agendamento
            ExceptionList exceptionList = new ExceptionList();
            // Origem and Situacao are defaulted to 'O' and 0 only when the caller left them null;
            // an explicit value is kept.
            if (!request.DadosAtendimento.Origem.HasValue)
            {
                request.DadosAtendimento.Origem = 'O';
            }
            if (!request.DadosAtendimento.Situacao.HasValue)
            {
                request.DadosAtendimento.Situacao = 0;
            }
            // DateTime.MinValue is what an unset DateTime holds, so it serves as the not-informed
            // marker for both the start and the end date.
            if (request.DadosAtendimento.DataAgendamento == DateTime.MinValue)
            {
                exceptionList.AddMessage("'Data/Hora do Agendamento' não informada!");
            }
            if (request.DadosAtendimento.DataTermino == DateTime.MinValue)
            {
                exceptionList.AddMessage("'Data/Hora de Término do Atendimento' não informada!");
            }
            if (string.IsNullOrEmpty(request.DadosAtendimento.Status))
            {
                exceptionList.AddMessage("Status do Atendimento não informado!");
            }
            // The three messages are collected first and raised together with status 412, so the
            // caller sees every missing field at once; the flag defaults below are only reached if
            // this call returns.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            // Each optional flag left null, or for Retorno null or empty, is set to 'N' (\"N\" for
            // Retorno); flags the caller already filled are kept unchanged.
            if (string.IsNullOrEmpty(request.DadosAtendimento.Retorno))
            {
                request.DadosAtendimento.Retorno = "N";
            }
            if (!request.DadosAtendimento.TipoRecepcao.HasValue)
            {
                request.DadosAtendimento.TipoRecepcao = 'N';
            }
            if (!request.DadosAtendimento.LavarCarro.HasValue)
            {
                request.DadosAtendimento.LavarCarro = 'N';
            }
            if (!request.DadosAtendimento.ClienteAguarda.HasValue)
            {
                request.DadosAtendimento.ClienteAguarda = 'N';
            }
            if (!request.DadosAtendimento.ContatoBoutique.HasValue)
            {
                request.DadosAtendimento.ContatoBoutique = 'N';
            }
            if (!request.DadosAtendimento.PrecisaTesteRodagem.HasValue)
            {
                request.DadosAtendimento.PrecisaTesteRodagem = 'N';
            }
            if (!request.DadosAtendimento.AgendamentoFlyChat.HasValue)
            {
                request.DadosAtendimento.AgendamentoFlyChat = 'N';
            }
            if (!request.DadosAtendimento.ColaboracaoVenda.HasValue)
            {
                request.DadosAtendimento.ColaboracaoVenda = 'N';
            }
            if (!request.DadosAtendimento.VeiculoRebocado.HasValue)
            {
                request.DadosAtendimento.VeiculoRebocado = 'N';
            }
            if (!request.DadosAtendimento.AtendimentoEnviadoFord.HasValue)
            {
                request.DadosAtendimento.AtendimentoEnviadoFord = 'N';
            }
        }

        /// <summary>
        /// Copies the header keys onto DadosContato, fixes its situation to "A" and its description
        /// to "ATENDIMENTO NA OFICINA", then validates it. Unlike AnalisaParametrosAtendimento,
        /// each failed check throws at once, so only the first missing field is reported. Zero is
        /// treated as not informed for the numeric codes TipoContato, SubTipoContato, FormaContato
        /// and OrigemTrafego.
        /// </summary>
        void AnalisaParametrosContato(SalvarAgendamentoConsultorRequest request)
        {
            request.DadosContato.Empresa = request.Empresa;
            request.DadosContato.Revenda = request.Revenda;
            request.DadosContato.Contato = request.Contato;
            request.DadosContato.Cliente = request.Cliente;
            request.DadosContato.Departamento = request.Departamento;

            // Month and year come from the attendance date; an unset date (DateTime.MinValue)
            // would give month 1 and year 1, and it is AnalisaParametrosAtendimento, not this
            // method, that rejects such a date.
            request.DadosContato.MesAgendamento = request.DadosAtendimento.DataAgendamento.Month;
            request.DadosContato.AnoAgendamento = request.DadosAtendimento.DataAgendamento.Year;
            request.DadosContato.Situacao = "A";
            request.DadosContato.DescricaoContato = "ATENDIMENTO NA OFICINA";

            //Bloqueios - Contato
            if (string.IsNullOrEmpty(request.DadosContato.AtivoPassivo))
            {
                request.DadosContato.AtivoPassivo = "P";
            }
            if (request.DadosContato.TipoContato == 0)
            {
                throw new BeltaroException("Tipo de Contato não informado!");
            }
            if (request.DadosContato.SubTipoContato == 0)
            {
                throw new BeltaroException("SubTipo de Contato não informado!");
            }
            if (!request.DadosContato.UsuarioAbriu.HasValue)
            {
                request.DadosContato.UsuarioAbriu = 0;
            }

            // The seller's user, possibly null, is stored both as the current and as the original
            // forwarded user. The lookup runs before the remaining checks, so it is done even when
            // a later check throws.
            int? usuario = new FatVendedorModulo().BuscaUsuarioPorVendedor(request.Empresa, request.Revenda, request.Vendedor);
            request.DadosContato.UsuarioEncaminhado = usuario;
            request.DadosContato.UsuarioEncaminhadoOriginal = usuario;

            if (request.DadosContato.FormaContato == 0)
            {
                throw new BeltaroException("Forma de Contato não informada!");
            }
            if (string.IsNullOrEmpty(request.DadosContato.Origem))
            {
                request.DadosContato.Origem = "O";
            }
            if (request.DadosContato.OrigemTrafego == 0)
            {
                throw new BeltaroException("Origem do Tráfego não informado!");
            }
            if (request.DadosContato.MelhorHorario.TimeOfDay == TimeSpan.MinValue)
            {
                throw new BeltaroException("Melhor Horário não informado!");
            }
            if (string.IsNullOrEmpty(request.DadosContato.MelhorPeriodo))
            {
                throw new BeltaroException("Melhor Período não informado!");
            }
        }
        /// <summary>
        /// Builds a text suffix from the plate and chassis, skipping any null or empty part. For
        /// placa "ABC1D23" and chassi "X99" the result is " Placa: ABC1D23. Chassi: X99.", with a
        /// leading space; with both empty it returns an empty string.
        /// </summary>
        public string MontaPlacaChassi(string placa, string chassi)
        {
            string oficina = "";
            if (!string.IsNullOrEmpty(placa))
            {
                oficina = oficina + " Placa: " + placa + ".";
            }
            if (!string.IsNullOrEmpty(chassi))
            {
                oficina = oficina + " Chassi: " + chassi + ".";
            }
            return oficina;
        }
        /// <summary>
        /// Loads every part and service requested for the contact, sums their totals into
        /// result.Valor and may add an alert about the appointment date. The SQL text is assembled
        /// from brand-dependent pieces, and each optional column added to the parts half has a
        /// matching column at the same position in the services half, since a UNION needs equal
        /// column counts and compatible types per position.
        /// </summary>
        public AtualizaPecaServicosAgendamentoResult AtualizaPecaServicosAgendamento(AtualizaPecaServicosAgendamentoRequest request)
        {
            AtualizaPecaServicosAgendamentoResult result = new AtualizaPecaServicosAgendamentoResult();
            
            // The brand code of the dealer (Empresa, Revenda) drives every optional column and
            // join below, and is also passed to the lead-time lookup later on.
            string marca = new GerRevendaModulo(request.Empresa, request.Revenda).Marca;
            // Stock availability is only computed for the DRARORO brand and only when the caller is
            // including items. For every other case the Disponivel column is left out of both
            // halves of the union.
            bool apenas_disponiveis = marca == "DRARORO" && request.Inclusao;
            // For these brands, and for Lorneren, the query joins OFI_SOLICITACAO to expose the order
            // service type. Both halves of the union must add the same extra columns in the same
            // order, or the UNION fails.
            bool joga_tipo_servico_os = marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP" || marca == "VW";
            bool lorneren = marca == "HOND";

            string sql = @"select 'PEÇAS' Tipo, OPS.NRO_SOLICITACAO NroSolicitacao, 
                    OPS.KIT Kit, PEC.ITEM_ESTOQUE_PUB Codigo, PEC.DES_ITEM_ESTOQUE Descricao, OPS.QUANTIDADE Quantidade, 
                    OPS.SITUACAO Situacao, OPS.NRO_LANCAMENTO NroLancamento, PEC.ITEM_ESTOQUE ItemEstoque, ";

            // Disponivel is the booked quantity minus the seven reserved quantities. For
            // QTD_CONTABIL 10, QTD_NEGOCIACAO 2, QTD_ALOCADA 3 and the rest 0 it is 10 - 5 = 5.
            // When no PEC_ITEM_REVENDA row matches, the left outer join makes this expression
            // NULL.
            if (apenas_disponiveis)
            {
                sql += @" ((PIR.QTD_CONTABIL)-
                                                             (PIR.QTD_NEGOCIACAO+ 
                                                              PIR.QTD_ALOCADA+ 
                                                              PIR.QTD_ORCADA+ 
                                                              PIR.QTD_LITIGIO+  
                                                              PIR.QTD_TERCEIROS+ 
                                                              PIR.QTD_CONFERENCIA+ 
                                                              PIR.QTD_COMPROMETIDA))  Disponivel, ";
            }
            if (joga_tipo_servico_os)
            {
                sql += @" SOL.TIPO_SERVICO_OS TipoServicoOs, 
                        SOL.GAR_RECALL_LANRERIA GarRecallLanreria, ";

            }
            // The Lorneren columns repeat KIT, which already appears earlier in each select list. The
            // same repeat is made in the service half so both halves keep matching column counts.
            if (lorneren)
            {
                sql += @" SOL.TIPO_SERVICO_OS TipoServicoOs, 
                        OPS.KIT Kit, ";
            }
            // Parts have no chip flag, so a blank placeholder keeps the column aligned with
            // OFM.GERA_CHIP_SELROZO in the service half.
            if (marca == "TOYO")
            {
                sql += @" ' ' as GeraChipSelrozo, ";
            }


            // Row total is quantity times unit price minus the discount, with a null discount
            // counted as 0: 3 units at 12.50 with a 2.00 discount give 35.50. The parts half
            // returns the request date while the services half returns null in that position.
            sql += @" ((OPS.QUANTIDADE * OPS.VAL_UNITARIO) - coalesce(OPS.VAL_DESCONTO,0)) ValTotal, OPS.DTA_SOLICITACAO DtaSolicitacao
                from OFI_PECA_SOLICITADA OPS, PEC_ITEM_ESTOQUE PEC ";

            // OFI_SOLICITACAO is added to the FROM list only when one of its columns was selected,
            // and its join conditions are added under the same condition further down.
            if (joga_tipo_servico_os || lorneren)
            {
                sql += @" , OFI_SOLICITACAO SOL ";
            }

            //Análise disponibilidade
            if (apenas_disponiveis)
            {
                // The outer join is attached to PEC_ITEM_ESTOQUE and also filtered by :Revenda, so
                // stock is read for the requesting dealer, and parts without a stock row still
                // appear.
                sql += @" left outer join PEC_ITEM_REVENDA PIR 
                    on (PIR.EMPRESA = PEC.EMPRESA 
                    and PIR.REVENDA = :Revenda
                    and PIR.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE) ";
            }

            sql += @" where OPS.EMPRESA = PEC.EMPRESA 
                and OPS.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE ";
            if (joga_tipo_servico_os || lorneren)
            {
                sql += @" and SOL.EMPRESA = OPS.EMPRESA 
                and SOL.REVENDA = OPS.REVENDA 
                and SOL.CONTATO = OPS.CONTATO 
                and SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO ";

            }
            // The :Empresa, :Revenda and :Contato binds in both halves are filled from the request
            // object passed to ObterLista. UNION rather than UNION ALL collapses identical rows
            // across the result into one.
            sql += @"  and OPS.EMPRESA = :Empresa
                and OPS.REVENDA = :Revenda
                and OPS.CONTATO = :Contato
              union 
             select 'SERVIÇO' Tipo, OSS.NRO_SOLICITACAO NroSolicitacao, 
                    OSS.KIT Kit, OFM.MAODEOBRA Codigo, OSS.DESCRICAO Descricao, OSS.QUANTIDADE Quantidade, 
                   OSS.SITUACAO Situacao, OSS.NRO_LANCAMENTO NroLancamento, 0 ItemEstoque, ";

            // Services carry no stock, so a constant 0 fills the Disponivel position.
            if (apenas_disponiveis)
            {
                sql += @" 0 Disponivel, ";
            }
            // This test must stay identical to joga_tipo_servico_os, because the two SOL columns
            // added here pair with those added to the parts half.
            if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP" || marca == "VW")
            {
                sql += @" SOL.TIPO_SERVICO_OS TipoServicoOs, 
                         SOL.GAR_RECALL_LANRERIA GarRecallLanreria,";
            }
            if (lorneren)
            {
                sql += @" SOL.TIPO_SERVICO_OS TipoServicoOs, 
                          OSS.KIT Kit, ";
            }
            if (marca == "TOYO")
            {
                sql += @" OFM.GERA_CHIP_SELROZO GeraChipSelrozo, ";
            }

            sql += @"  ((OSS.QUANTIDADE * OSS.VAL_UNITARIO) - coalesce(OSS.VAL_DESCONTO,0)) ValTotal, null as DtaSolicitacao 
             from OFI_SERVICO_SOLICITADO OSS, OFI_SERVICO OFS, OFI_MAODEOBRA OFM  ";

            if (joga_tipo_servico_os || lorneren)
            {
                sql += @" , OFI_SOLICITACAO SOL ";
            }

            // Services reach the labour code through OFI_SERVICO into OFI_MAODEOBRA, whose
            // MAODEOBRA is returned as Codigo; ItemEstoque is 0 for every service row.
            sql += @" where OSS.EMPRESA = OFS.EMPRESA 
                and OSS.SERVICO = OFS.SERVICO 
                and OFS.EMPRESA = OFM.EMPRESA 
                and OFS.MAODEOBRA = OFM.MAODEOBRA ";


            if (joga_tipo_servico_os || lorneren)
            {
                sql += @"    and SOL.EMPRESA = OSS.EMPRESA 
                and SOL.REVENDA = OSS.REVENDA 
                and SOL.CONTATO = OSS.CONTATO 
                and SOL.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO  ";
            }

            // Rows are ordered by column 2 (NroSolicitacao) and then column 1 (Tipo), so within a
            // request the 'PEÇAS' rows come before the 'SERVIÇO' rows.
            sql += @" and OSS.EMPRESA = :Empresa
                and OSS.REVENDA = :Revenda
                and OSS.CONTATO = :Contato
               order by 2, 1 ";



            List<PecaServicoAgendaModel> lista = DbContext.ObterLista<PecaServicoAgendaModel>(sql, request);



            // The flag is only evaluated for part rows when availability was queried, and once set
            // it stays set. The first part whose Disponivel, with null taken as 0, gives a
            // CompareValue result below 1 against zero with tolerance 0.011 is enough to set it.
            bool disponibilidade_pecas_ok = false;
            double valorTotal = 0.0;
            foreach (PecaServicoAgendaModel item in lista)
            {
                if (apenas_disponiveis && item.Tipo == "PEÇAS" && !disponibilidade_pecas_ok)
                {
                    if (CNPUtils.CompareValue(item.Disponivel.GetValueOrDefault(), 0.00M, 0.011) < 1)
                    {
                        disponibilidade_pecas_ok = true;
                    }
                }
                // Each row total is rounded to two places before it is added; decimal Math.Round
                // uses banker's rounding, so 10.005 becomes 10.00 and 2.3349 becomes 2.33, giving
                // 12.33. A null ValTotal adds 0.
                valorTotal = valorTotal + (double)((double)Math.Round(item.ValTotal.GetValueOrDefault(0M), 2));
            }

            //Ajuste da data agendada com o AFAA caso exista alguma peça sem estoque
            if (disponibilidade_pecas_ok && request.Aplcaafaa)
            {
                // The suggested date comes from BrirazoDataUtil, given the lead time for this
                // brand and the current time.
                CentralAgendamentosModulo carModulo = new CentralAgendamentosModulo();
                int leadTime = carModulo.BuscaLeadTime(request.Empresa, request.Revenda, marca);
                DateTime? brirazoData = carModulo.BrirazoDataUtil(request.Empresa, request.Revenda, leadTime, DateTime.Now);

                // A null DataHora or a null suggested date becomes DateTime.MinValue before the
                // comparison. Only a result equal to -1, within 1E-06, sets MensagemAlerta; any
                // other result leaves it unset.
                var compareData = CNPUtils.CompareDateTime(request.DataHora.GetValueOrDefault(), brirazoData.GetValueOrDefault());
                if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(compareData, -1.000, 1E-06))
                {
                    //Data selecionada for menor que a data do AFAA dá o aviso para o consultor
                    result.MensagemAlerta = $"Foi selecionado pelo menos um item sem quantidade disponível. \r\n A data sugerida para este agendamento é: {brirazoData}";
                }
            }

            // The summed total is passed through Trunca with two places, and the row list is
            // returned as loaded, in query order.
            result.Valor = MelveLin.Utils.CNPComponentes.DoubleExtensions.Trunca(valorTotal, 2);
            result.ListaPecasServicos = lista;
            return result;
        }

        /// <summary>
        /// Returns the cancelled requests of the client for the dealer. BotaoIncluirSolicitacao is
        /// only set to true when that list has at least one row; otherwise it keeps the value the
        /// model gives it.
        /// </summary>
        public RetornaConsultaSolicitacaoCancelada ConsultaSolicitacaoCancelada(int empresa, int revenda, int cliente)
        {
            RetornaConsultaSolicitacaoCancelada retorno = new RetornaConsultaSolicitacaoCancelada();
            retorno.DadosGrid = new OfiSolicitacaoModulo().RetornaDadosConsultaSolCanceladas(empresa, revenda, cliente);
            if (retorno.DadosGrid.Count != 0)
            {
                retorno.BotaoIncluirSolicitacao = true;
            }
            return retorno;
        }

        /// <summary>
        /// Moves the parts and services of an existing request to a newly numbered request for the
        /// same contact, copying the descriptive fields from the input, then excludes the old
        /// request if it is still found. The next number is fetched before the transaction begins,
        /// and every later step shares one transaction, so a failure in any of them rolls back the
        /// insert, the moves and the exclusion together.
        /// </summary>
        public string IncluirSolicitacaoCancelada(ConsultaSolicitacaoCancelada request, IScaOsEnviarService modulo = null)
        {
            OfiSolicitacaoModulo modSolicitacao = new OfiSolicitacaoModulo();
            int proximo = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_SOLICITACAO", "CONTATO");
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                ConsultaSolicitacaoCancelada model = new ConsultaSolicitacaoCancelada()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = request.Contato,
                    NroSolicitacao = proximo,
                    DesSolicitacao = request.DesSolicitacao,
                    TipoServico = request.TipoServico,
                    TipoServicoOs = request.TipoServicoOs,
                    BrirazoPeca = request.BrirazoPeca,
                    ProximoServico = request.ProximoServico,
                    DesMotivo = request.DesMotivo
                };

                modSolicitacao.InsereDadosSolicitacaoCancelada(model, transaction);

                // Parts and then services are re-pointed from request.NroSolicitacao to proximo
                // within the same Contato. This happens after the new request is inserted and
                // before the old one is excluded.
                new OfiPecaSolicitadaModulo()
                    .AtualizaOfiPecaSolicitacaSolCancelada(request.Empresa, request.Revenda, request.Contato, proximo, request.Contato, request.NroSolicitacao, transaction);

                new OfiServicoSolicitadoModulo()
                               .AtualizaOfiServicoSolicitadoSolCanceladas(request.Empresa, request.Revenda, request.Contato, proximo, request.Contato, request.NroSolicitacao, transaction);

                // The old request is read inside the transaction and only excluded when it exists,
                // so a missing record does not stop the move.
                OfiSolicitacaoResultModel oficina = modSolicitacao.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao, transaction);
                if (oficina != null)
                {
                    modSolicitacao.ExcluiOfiSolicitacao(new OfiSolicitacaoModel()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroSolicitacao = request.NroSolicitacao
                    }, transaction);
                }

                // When the dealer's brand code matches the one tested here, an event 'R' for the
                // new request number is queued through the injected service in the same
                // transaction, so it is only kept if the commit succeeds.
                if (new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda) == "SCA")
                {
                    modulo.GravaFilaOSEnviar(new ScaOsEnviarRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = request.Contato,
                        NroOs = null,
                        Acao = 0,
                        NroSolicitacao = proximo,
                        NroLancamento = null,
                        Evento = 'R',
                        DesItemEstoque = null,
                        ItemEstoquePub = null,
                        Quantidade = 0
                    }, transaction);
                }
                DbContext.FazCommit(transaction);
                return "Solicitação incluída.";

            }
            catch (Exception ex)
            {
                // Any exception rolls the transaction back and is rethrown as a BeltaroException
                // carrying the original message and 500, without the original exception type.
                DbContext.FazRollback(transaction);
                throw new BeltaroException(ex.Message, null, 500);
            }

        }

        /// <summary>
        /// Changes a request's description by delegating to TrocaDescricaoSolicitacao, which
        /// receives the current description (DesSolicitacao as Descricao), NovaDescricao and the
        /// two services passed in. The block below uses the TipoServico sent in the request, not
        /// the stored one, and passes 412 to BeltaroException.
        /// </summary>
        public void AlterarDescricaoSolicitacao(AlterarDescricaoSolicitacaoRequest request, IScaOsEnviarService scaOsEnviarService, IMobileAssinaturaOrdemServicoModulo mobileAssinaturaOrdemServicoModulo)
        {
            // Teltara requests of type CR or GR are blocked when VerificaDescricaoVw accepts
            // the current description. This check runs before anything is changed.
            if (new GerRevendaModulo(request.Empresa, request.Revenda).Marca == "VW")
            {
                if (request.TipoServico == "CR" || request.TipoServico == "GR")
                {
                    if (new GerTabelasModulo().VerificaDescricaoVw(request.DesSolicitacao))
                    {
                        throw new BeltaroException($"Por orientação da Teltara, em virtude do envio da descrição padrão " +
                        $"de serviços para o AutoService, as regras de alteração dos tipos de serviços sofreram alterações e " +
                        $"algumas combinações foram bloqueadas.\r\n\r\n" +
                        $"Não é permitido alterar a descrição da solicitação se o tipo de solicitação " +
                        $"for CR ou GR. Também não é permitido inserir o tipo de solicitação CR ou GR " +
                        $"com uma descrição diferente de [PRIMEIRA REVISAO, SEGUNDA REVISAO...].", null, 412);
                    }
                }
            }

            new FuncoesGeraisOficinaModulo().TrocaDescricaoSolicitacao(new TrocaDescricaoSolicitacaoRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Contato = request.Contato,
                NroSolicitacao = request.NroSolicitacao,
                Descricao = request.DesSolicitacao,
                NovaDescricao = request.NovaDescricao
            }, scaOsEnviarService, mobileAssinaturaOrdemServicoModulo);
        }


        /// <summary>
        /// Builds the screen data for one request. The model is only filled when the request exists
        /// and its Situacao is below 3; otherwise it is returned with empty ControleTela and
        /// DadosResultados objects and no keys set.
        /// </summary>
        public RetornaDetalhesOficina DetalhesOficina(DetalhesOficinaRequest request)
        {
            var modSolicitacao = new OfiSolicitacaoModulo();
            var modTipoServico = new OfiTipoServicoModulo();
            var modPecaSolicitada = new OfiPecaSolicitadaModulo();
            var modCategoriaServico = new OfiCategoriaServicoModulo();
            var funcoesGeraisModulo = new FuncoesGerais();
            var gerRevendaModulo = new GerRevendaModulo();

            RetornaDetalhesOficina modelo = new RetornaDetalhesOficina();
            modelo.ControleTela = new ControleTelaDetalhesOficina();
            modelo.DadosResultados = new DadosAlteradosOficina();

            OfiSolicitacaoResultModel oficina = modSolicitacao.ObterOfiSolicitacao(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao);

            // With Situacao 2 the details are filled; with 3 or more, or with no record, nothing
            // inside this block runs.
            if (oficina != null && oficina.Situacao < 3)
            {
                string DescTipoServico = modTipoServico.RetornaDesTipoServico(request.Empresa, request.Revenda, oficina.TipoServico);
                string marca = gerRevendaModulo.ObterMarca(request.Empresa, request.Revenda);

                modelo.Contato = oficina.Contato;
                modelo.NroSolicitacao = oficina.NroSolicitacao;
                modelo.Empresa = request.Empresa;
                modelo.Revenda = request.Revenda;

                modelo.DadosResultados.TipoServico = oficina.TipoServico;
                modelo.DadosResultados.DescTipoServico = DescTipoServico;
                modelo.DadosResultados.CategoriaServico = oficina.CategoriaServico;
                modelo.DadosResultados.DesCategoriaServico = "";
                modelo.DadosResultados.DesObservacao = oficina.DesDiagnostico;
                modelo.DadosResultados.Situacao = oficina.Situacao;
                // DesCategoriaServico stays an empty string unless a category is set, in which
                // case its description is looked up.
                if (oficina.CategoriaServico != null)
                {
                    string categoria = modCategoriaServico.SelecionaCategoriaUnica(request.Empresa, oficina.CategoriaServico.Value).DesCategoria;
                    modelo.DadosResultados.DesCategoriaServico = categoria;
                }

                // Both type fields are shown or hidden together, because they share the one
                // PermissaoFuncao result for the user.
                modelo.ControleTela.ExibeTipoServicoOs = funcoesGeraisModulo.PermissaoFuncao(request.Usuario, 259);
                modelo.ControleTela.ExibeTipoServico = modelo.ControleTela.ExibeTipoServicoOs;
                modelo.DadosResultados.TipoServicoOs = oficina.TipoServicoOs;
                modelo.DadosResultados.DesSolicitacao = oficina.DesSolicitacao;

                // The details panel is hidden only for this brand code when the OS type is 'G' and
                // a complaint code is present; in every other case it is visible.
                if (marca == "FORD" && oficina.TipoServicoOs == 'G' && !string.IsNullOrEmpty(oficina.CodCccReclamacao))
                {
                    modelo.ControleTela.PainelDetalhesVisivel = false;
                }
                else
                {
                    modelo.ControleTela.PainelDetalhesVisivel = true;
                }

                // Any requested-part row makes this true. The toast and PossuiPecaComprometida are
                // only set in that case and otherwise keep their defaults.
                bool possuiPecaComprometida = modPecaSolicitada
                    .ConPecaSolicitada(request.Empresa, request.Revenda, request.Contato, request.NroSolicitacao).Count > 0;
                if (possuiPecaComprometida)
                {
                    modelo.ControleTela.MensagemToast = "A solicitação possui peças requisitadas.";
                    modelo.ControleTela.PossuiPecaComprometida = possuiPecaComprometida;
                }

                // NaoAlteraDescricao is true only for Teltara CR/GR requests. This mirrors the
                // restriction enforced in AlterarDescricaoSolicitacao.
                if (marca == "VW" && (oficina.TipoServico == "CR" || oficina.TipoServico == "GR"))
                {
                    modelo.ControleTela.NaoAlteraDescricao = true;
                }
                else
                {
                    modelo.ControleTela.NaoAlteraDescricao = false;
                }
            }

            return modelo;
        }
    }
}
