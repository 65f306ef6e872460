/*
 * Reads and updates workshop attendance rows in OFI_ATENDIMENTO, each keyed by company, branch and
 * contact, and answers the checks run when a scheduled vehicle is received or an attendance is
 * opened. ObterItemAgendaConsultor is the shared read: the vehicle receipt confirmation and its
 * removal both load the current row through it and test it before writing. Writes take the key
 * either from a request object whose property names match the SQL parameters or from an anonymous
 * object. Many methods accept an optional IDbTransaction so a caller can group several of them in
 * one unit of work. VerificaAtendimento chains checks across other modules in a fixed order and
 * can stop with an exception or with an early response.
 */
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.CRM;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Responses.Faturamento;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiAtendimentoModulo : BaseModulo, IOfiAtendimentoModulo
    {
        #region Métodos Públicos
        /// <summary>
        /// Looks up the contact in the given company and billing branch only among attendances of
        /// type 'R' and returns the scalar read as a long; the contact is nullable here, unlike the
        /// other lookups, and is bound as given.
        /// </summary>
        public long VerificaAtendimentoCampo(int empresa, long? contato, int revendaNfImp)
        {
            string sQuery = @"select CONTATO from OFI_ATENDIMENTO
                    where EMPRESA = :empresa
                      and REVENDA = :revendaNfImp
                      and CONTATO = :contato
                      and TIPO_ATENDIMENTO = 'R' ";

            return DbContext.ObterScalar<long>(sQuery, new
            {
                empresa = empresa,
                contato = contato,
                revendaNfImp = revendaNfImp
            });
        }

        /// <summary>
        /// Returns true only when the scalar read comes back with a value, so any attendance type
        /// counts; passing a transaction lets the check see rows written earlier in that same
        /// transaction.
        /// </summary>
        public bool ExisteAtendimento(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            string sQuery = @"SELECT CONTATO FROM OFI_ATENDIMENTO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

            return DbContext.ObterScalar<long?>(sQuery, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction).HasValue;
        }

        /// <summary>
        /// Reaches the attendance through the service order: the order is found by its number, and
        /// its company, branch and contact then locate the OFI_ATENDIMENTO row whose
        /// TIPO_ATENDIMENTO is returned as a nullable char.
        /// </summary>
        public char? RetornaTipoAtendimentoOs(int empresa, int revenda, int nroOs)
        {
            string sQuery = @"Select OAT.TIPO_ATENDIMENTO
                  from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO OAT
                 where OOS.EMPRESA = :empresa
                   and OOS.REVENDA = :revenda
                   and OOS.NRO_OS  = :nroOs
                   and OAT.EMPRESA = OOS.EMPRESA
                   and OAT.REVENDA = OOS.REVENDA
                   and OAT.CONTATO = OOS.CONTATO ";

            return DbContext.ExecuteScalar<char?>(sQuery, new
            {
                empresa = empresa,
                revenda = revenda,
                nroOs = nroOs
            });
        }

        /// <summary>
        /// Gives the snapshot that both ConfirmarRecebimentoVeiculo and
        /// ExcluirConfirmacaoRecebimentoVeiculo test before they write; the subquery uses max, so
        /// with orders 120 and 135 on one contact NumeroOrdemServico is 135.
        /// </summary>
        public ObterAgendaConsultorResponse ObterItemAgendaConsultor(int empresa, int revenda, long contato)
        {
            // Selects the receiving user, the cancellation reason, the scheduling situation and
            // the number of the service order opened for the contact (0 when none).
            string sQuery = @"select USU_ENTRADA_VEICULO as CodigoUsuarioEntradaVeiculo,
                                  MOTIVO_CANCELAMENTO_AGENDA as MotivoCancelamentoAgenda,
                                  SITUACAO_AGENDAMENTO as SituacaoAgendamento,
                                  COALESCE((select max(OOS.NRO_OS)
                                              from OFI_ORDEM_SERVICO OOS
                                             where OOS.EMPRESA = OFI_ATENDIMENTO.EMPRESA
                                               and OOS.REVENDA = OFI_ATENDIMENTO.REVENDA
                                               and OOS.CONTATO = OFI_ATENDIMENTO.CONTATO), 0) as NumeroOrdemServico
                             from OFI_ATENDIMENTO                              
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato";

            return DbContext.Obter<ObterAgendaConsultorResponse>(sQuery, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            });
        }

        /// <summary>
        /// Stamps the start of attendance on the request object and then uses that same object as
        /// the parameter source, so CodigoEmpresa, CodigoRevenda and CodigoContato must already be
        /// filled in.
        /// </summary>
        public void RegistrarInicioAtendimento(ObterAgendaConsultorResponse request)
        {
            // The timestamp comes from FuncoesGerais.DataHoraBD rather than the local clock.
            DateTime dataHoraBD = new FuncoesGerais().DataHoraBD();

            string sqlUpdateMovimento = @"update OFI_ATENDIMENTO
                              set DTA_INICIO_ATENDIMENTO = :DataInicioAtendimento
                            where EMPRESA = :CodigoEmpresa
                              and REVENDA = :CodigoRevenda
                              and CONTATO = :CodigoContato";

            request.DataInicioAtendimento = dataHoraBD;
            DbContext.Execute(sqlUpdateMovimento, request);
        }

        /// <summary>
        /// Undoes a confirmed vehicle receipt by clearing entry date, receiving user and location
        /// together, so the three columns never end up half cleared.
        /// </summary>
        public void ExcluirConfirmacaoRecebimentoVeiculo(ObterAgendaConsultorResponse request)
        {
            string sqlUpdateMovimento = @"update OFI_ATENDIMENTO
                              set DTA_ENTRADA_VEICULO = null,
                                  USU_ENTRADA_VEICULO = null,
                                  LOCALIZACAO_VEICULO = null
                            where EMPRESA = :CodigoEmpresa
                              and REVENDA = :CodigoRevenda
                              and CONTATO = :CodigoContato";

            // Fresh state is read before the update; .Value on CodigoRevenda or CodigoContato
            // throws InvalidOperationException when the request leaves either one null.
            var responseAux = this.ObterItemAgendaConsultor(request.CodigoEmpresa, request.CodigoRevenda.Value, request.CodigoContato.Value);

            // A positive cancellation reason marks a blocked slot, and the check comes before the
            // receipt check, so a blocked slot reports the blocking message even when no vehicle
            // was received.
            if (responseAux.MotivoCancelamentoAgenda > 0)
            {
                throw new BeltaroException("Horário bloqueado não permite este tipo de registro.", null, 412);
            }

            // Only a null receiving user blocks removal, so any stored user code, zero included,
            // lets the fields be cleared.
            if (!responseAux.CodigoUsuarioEntradaVeiculo.HasValue)
            {
                throw new BeltaroException("Selecione um agendamento com veículo recebido.", null, 412);
            }

            DbContext.Execute(sqlUpdateMovimento, request);
        }

        /// <summary>
        /// Confirms that the vehicle arrived, recording the entry time, the receiving user and
        /// where the vehicle is kept; every check runs before the request object is modified, so a
        /// rejected call leaves the request untouched.
        /// </summary>
        public void ConfirmarRecebimentoVeiculo(ObterAgendaConsultorResponse request, int novoCodigoUsuario, string novaLocalizacao)
        {
            // The timestamp is read first, even when a later check throws.
            DateTime dataHoraBD = new FuncoesGerais().DataHoraBD();

            string sqlUpdateMovimento = @"update OFI_ATENDIMENTO
                              set DTA_ENTRADA_VEICULO = :DataEntradaVeiculo,
                                  USU_ENTRADA_VEICULO = :CodigoUsuarioEntradaVeiculo,
                                  LOCALIZACAO_VEICULO = :LocalizacaoVeiculo
                            where EMPRESA = :CodigoEmpresa
                              and REVENDA = :CodigoRevenda
                              and CONTATO = :CodigoContato";

            // Same fresh read as in ExcluirConfirmacaoRecebimentoVeiculo, with the same need for
            // non-null CodigoRevenda and CodigoContato.
            var responseAux = this.ObterItemAgendaConsultor(request.CodigoEmpresa, request.CodigoRevenda.Value, request.CodigoContato.Value);

            if (responseAux.MotivoCancelamentoAgenda > 0)
            {
                throw new BeltaroException("Horário bloqueado não permite este tipo de registro.", null, 412);
            }

            // With a nullable code, a null receiving user makes this comparison false, so only a
            // stored positive code stops a second confirmation; a stored 0 is treated as not yet
            // received.
            if (responseAux.CodigoUsuarioEntradaVeiculo > 0)
            {
                throw new BeltaroException("Recebimento do veículo já confirmado.", null, 412);
            }

            // The SituacaoAgendamento and NumeroOrdemServico checks use the fields read by
            // ObterItemAgendaConsultor's query.
            if (!string.IsNullOrEmpty(responseAux.SituacaoAgendamento) && responseAux.SituacaoAgendamento == "C")
            {
                throw new BeltaroException("Não é possível confirmar agendamentos com situação <Não Compareceu>.", null, 412);
            }

            // NumeroOrdemServico falls back to 0 in the query when no order exists, so any
            // positive number means a service order is already open for this contact.
            if (responseAux.NumeroOrdemServico > 0)
            {
                throw new BeltaroException("Não é possível confirmar agendamentos com situação <O.S. Aberta>.", null, 412);
            }

            // These three assignments feed the named parameters of the update; the request's other
            // key properties are left as the caller set them.
            request.DataEntradaVeiculo = dataHoraBD;
            request.CodigoUsuarioEntradaVeiculo = novoCodigoUsuario;
            request.LocalizacaoVeiculo = novaLocalizacao;
            DbContext.Execute(sqlUpdateMovimento, request);
        }

        /// <summary>
        /// Joins the attendance to its model, contact and client with inner joins, so a missing
        /// model, contact or client row yields no result at all; the service order join is outer,
        /// so an attendance without an order still returns, with NumeroOS and KM as 0 and
        /// DataEmissaoOS null.
        /// </summary>
        public DadosClienteVeiculo ObterDadosClienteVeiculo(int empresa, int revenda, long contato)
        {
            // The COALESCE calls turn null numbers into 0 for the numeric fields; text fields such
            // as Complemento or Ramal can still come back null. A contact with several service
            // orders produces one row per order.
            string sql = @" select COALESCE(CCO.CLIENTE, 0) as  Cliente,
                                   FCL.NOME as                  Nome,
                                   FCL.LOGRADOURO_ENTREGA as    Logradouro,
                                   FCL.COMPLEMENTO_ENTREGA as   Complemento,
                                   FCL.BAIRRO_ENTREGA as        Bairro,
                                   COALESCE(FCL.CEP_ENTREGA, 0) as cEP,
                                   FCL.MUNICIPIO_ENTREGA as     Municipio,
                                   FCL.UF_ENTREGA as            UF,
                                   COALESCE(FCL.DDD_TELEFONE, 0) as DDD,
                                   COALESCE(FCL.TELEFONE, 0)     as Telefone,
                                   FCL.RAMAL as                 Ramal,
                                   OAT.PLACA as                 Placa,
                                   OAT.CHASSI as                Chassi,
                                   COALESCE(OAT.ANO_FABRICACAO, 0) as AnoFabricacao,
                                   COALESCE(OAT.ANO_MODELO, 0)     as AnoModelo,
                                   OAT.COD_FROTA as             CodigoFrota,
                                   OAT.MODELO as                Modelo,
                                   VMO.DES_MODELO as            DescricaoModelo,
                                   COALESCE(OOS.NRO_OS, 0) as   NumeroOS,
                                   OOS.DTA_EMISSAO as           DataEmissaoOS,
                                   COALESCE(OOS.KILOMETRAGEM, 0) as KM
                              from OFI_ATENDIMENTO OAT left outer join OFI_ORDEM_SERVICO OOS  on OOS.EMPRESA = OAT.EMPRESA
                                                                                             and OOS.REVENDA = OAT.REVENDA
                                                                                             and OOS.CONTATO = OAT.CONTATO,
                                   VEI_MODELO VMO,
                                   CAC_CONTATO CCO, FAT_CLIENTE FCL
                             where OAT.EMPRESA  = :empresa
                               and OAT.REVENDA  = :revenda
                               and OAT.CONTATO  = :contato
                               and VMO.EMPRESA  = OAT.EMPRESA
                               and VMO.MODELO   = OAT.MODELO
                               and CCO.EMPRESA  = OAT.EMPRESA
                               and CCO.REVENDA  = OAT.REVENDA
                               and CCO.CONTATO  = OAT.CONTATO
                               and FCL.CLIENTE  = CCO.CLIENTE ";

            return DbContext.Obter<DadosClienteVeiculo>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            });
        }

        /// <summary>
        /// Matches the attendance's chassis to a vehicle record and its situation; the order by
        /// location decides which row comes first when the chassis matches more than one vehicle or
        /// situation.
        /// </summary>
        public OfiOrdemServicoAtendimentoAux RetornaVeiculoELocalizacao(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.Obter<OfiOrdemServicoAtendimentoAux>(@"SELECT VV.VEICULO Veiculo,
                                                                           ST.LOCALIZACAO Localizacao
                                                                      from OFI_ATENDIMENTO OA, VEI_VEICULO VV, VEI_SITUACAO ST
                                                                     where OA.EMPRESA = :empresa
                                                                       and OA.REVENDA = :revenda
                                                                       and OA.CONTATO = :contato
                                                                       and OA.CHASSI = VV.CHASSI
                                                                       and VV.EMPRESA = ST.EMPRESA
                                                                       and VV.SITUACAO = ST.SITUACAO
                                                                     order by ST.LOCALIZACAO ", new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Sets the same situation on every listed contact in one statement.
        /// </summary>
        public void AlteraSituacao(int empresa, int revenda, int situacao, string contatosSelec, IDbTransaction transaction = null)
        {
            // contatosSelec is a comma-separated list of contacts, bound as one value per contact
            // so that "10,11" updates contacts 10 and 11.
            DbContext.Execute(@"UPDATE OFI_ATENDIMENTO set SITUACAO = :situacao
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO in :contatosSelec", new
            {
                empresa = empresa,
                revenda = revenda,
                situacao = situacao,
                contatosSelec = Array.ConvertAll(contatosSelec.Split(','), long.Parse)
            }, transaction);
        }

        /// <summary>
        /// Returns the chassis only when the company and branch have CONTROLE_REVISOES = 'S' in
        /// OFI_PARAMETRO; with the flag off, the parameter row missing or the contact absent, the
        /// query matches no row.
        /// </summary>
        public string ObtemChassiAtendimentoParametro(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT OA.CHASSI
                                                 from OFI_ATENDIMENTO OA, OFI_PARAMETRO PR
                                                where OA.EMPRESA = PR.EMPRESA
                                                  and OA.REVENDA = PR.REVENDA
                                                  and PR.CONTROLE_REVISOES = 'S'
                                                  and OA.EMPRESA = :empresa
                                                  and OA.REVENDA = :revenda
                                                  and OA.CONTATO = :contato", new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Reads the four billing and invoice client fields kept separately for parts and for
        /// services, plus the insurer and the contact's own client from CAC_CONTATO; a contact
        /// missing from CAC_CONTATO gives no row.
        /// </summary>
        public ClientesAtendimentoOfiModel ObterClientesDoAtendimento(int empresa, int revenda, long contato)
        {
            string sql = @"Select OAT.CLIENTE_EMISSAO_NF as ClienteEmissaoNFPecas,
                                OAT.CLIENTE_FATURAMENTO as ClienteFaturamentoPecas,
                                OAT.CLIENTE_EMISSAO_NF_S as ClienteEmissaoNFServicos,
                                OAT.CLIENTE_FATURAMENTO_S as ClienteFaturamentoServicos,
                                OAT.SEGURADORA as ClienteSeguradora,
                                CCO.CLIENTE as ClienteContato
                           from OFI_ATENDIMENTO OAT, CAC_CONTATO CCO
                          where OAT.EMPRESA = :empresa
                            and OAT.REVENDA = :revenda
                            and OAT.CONTATO = :contato
                            and CCO.EMPRESA = OAT.EMPRESA
                            and CCO.REVENDA = OAT.REVENDA
                            and CCO.CONTATO = OAT.CONTATO";

            return DbContext.Obter<ClientesAtendimentoOfiModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            });
        }

        /// <summary>
        /// Deletes the attendance and reports the outcome as text instead of throwing when nothing
        /// matched; for example two deleted rows give "2 registro(s) excluído(s) com sucesso".
        /// </summary>
        public string ExcluiRegistroOfiAtendimento(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {

            string strSql = @"DELETE FROM OFI_ATENDIMENTO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

            try
            {
                // OfiAtendimento is used only as a parameter holder whose Empresa, Revenda and
                // Contato properties match the named parameters.
                var qtdRegistroExcluidos = DbContext.Execute(strSql, new OfiAtendimento()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato
                }, transaction);

                if (qtdRegistroExcluidos > 0)
                {
                    return qtdRegistroExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_ATENDIMENTO'." + e.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Reads the SITUACAO_XENTRY column for one attendance; AlteraSituacaoXentry below writes
        /// it.
        /// </summary>
        public string RetornaSituacaoXentry(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT SITUACAO_XENTRY from OFI_ATENDIMENTO
                                                   WHERE EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and CONTATO = :contato ", new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Overwrites SITUACAO_XENTRY with the string given; a null situacao binds as null.
        /// </summary>
        public void AlteraSituacaoXentry(int empresa, int revenda, long contato, string situacao, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_ATENDIMENTO set SITUACAO_XENTRY = :situacao
										  where EMPRESA = :empresa
											and REVENDA = :revenda
											and CONTATO = :contato ", new
            {
                situacao = situacao,
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Sets the validity date on one attendance; it takes no transaction, so it always runs
        /// outside any transaction the caller holds.
        /// </summary>
        public void AtualizaDtaValidade(int empresa, int revenda, long contato, DateTime dtaValidade)
        {
            const string strSql = @"UPDATE OFI_ATENDIMENTO SET DTA_VALIDADE = :dtaValidade WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato ";

            DbContext.Execute(strSql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                dtaValidade = dtaValidade
            });
        }

        /// <summary>
        /// Runs the same delete as ExcluiRegistroOfiAtendimento but returns nothing and lets
        /// database errors propagate unwrapped.
        /// </summary>
        public void ExcluirAtendimentoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            const string strSql = @"Delete from OFI_ATENDIMENTO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

            DbContext.Execute(strSql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, dbTransaction);
        }

        /// <summary>
        /// Moves the attendance to situation 8 and scheduling situation 'E' and clears DTA_TERMINO,
        /// all in one statement, whatever the row's previous state.
        /// </summary>
        public void FinalizaContatoOficina(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            const string strSql = @"update OFI_ATENDIMENTO 
                                      set SITUACAO = 8, 
                                          SITUACAO_AGENDAMENTO = 'E',
                                          DTA_TERMINO = null 
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO = :contato ";

            DbContext.Execute(strSql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// Writes status, scheduling situation and end date exactly as passed, so a null
        /// situacaoAgendamento or dtaTermino stores NULL instead of keeping the old value.
        /// </summary>
        public void AtualizaDadosOfiAtendimentoNaoCompareceu(int empresa, int revenda, long contato, string status, char? situacaoAgendamento, DateTime? dtaTermino, IDbTransaction transaction = null)
        {
            const string strSql = @"update OFI_ATENDIMENTO 
                                      set STATUS = :status, 
                                          SITUACAO_AGENDAMENTO = :situacaoAgendamento,
                                          DTA_TERMINO = :dtaTermino
                                          where EMPRESA = :empresa
                                            and REVENDA = :revenda
                                            and CONTATO = :contato";

            DbContext.Execute(strSql, new
            {
                status = status,
                situacaoAgendamento = situacaoAgendamento,
                dtaTermino = dtaTermino,
                empresa = empresa,
                revenda = revenda,
                contato = contato
            }, transaction);
        }

        /// <summary>
        /// The COALESCE defaults make a row with empty columns read as record 0 and 'N'.
        /// </summary>
        public ConsultaFichaColaboracaoVendaModel ConsultaFichaColaboracaoVenda(int empresa, int revenda, long contato)
        {
            const string strSql = @"select COALESCE(OA.FICHA_COLABORACAO_VENDA,0) as FichaColaboracaoVenda, 
                         COALESCE(OA.COLABORACAO_VENDA, 'N') as ColaboracaoVenda
                    from OFI_ATENDIMENTO OA 
                   where OA.EMPRESA = :empresa
                     and OA.REVENDA = :revenda
                     and OA.CONTATO = :contato ";

            // This instance is replaced by the result of the read, so it never reaches the caller.
            ConsultaFichaColaboracaoVendaModel result = new ConsultaFichaColaboracaoVendaModel();

            result = DbContext.Obter<ConsultaFichaColaboracaoVendaModel>(strSql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato
            });

            return result;
        }

        /// <summary>
        /// Sets screen defaults from the branch's brand data; the cliente argument is used only to
        /// load alerts.
        /// </summary>
        public InicializaAtendimentoOfiModel InicializaAtendimentoOfi(int empresa, int revenda, int cliente)
        {

            InicializaAtendimentoOfiModel retorno = new InicializaAtendimentoOfiModel();

            var revendaModulo = new GerRevendaModulo();

            // ChkExternoVisible is false only when the brand is "RENNOTIA" and the brand type is
            // "C" together; either one alone keeps it visible.
            var dadosRevenda = revendaModulo.ObterDadosMarca(empresa, revenda);
            //chkExterno visibilidade
            if (dadosRevenda.Marca == "RENNOTIA" && dadosRevenda.TipoMarca == "C")
            {
                retorno.ChkExternoVisible = false;
            }
            else
            {
                retorno.ChkExternoVisible = true;
            }

            FatClienteAlertaModulo fatClienteAlertaModulo = new FatClienteAlertaModulo();
            // Alerts are filled only for "RENNOTIA"; for other brands Alertas and TituloAlertas stay at
            // their model defaults.
            if (dadosRevenda.Marca == "RENNOTIA")
            {
                retorno.Alertas = fatClienteAlertaModulo.ObterListaMensagensAtendimento(cliente);
                retorno.TituloAlertas = "Alertas Mercedes";
            }

            return retorno;
        }

        /// <summary>
        /// Both buttons are hidden together only for brand "TOYO"; any other brand, null included,
        /// shows both.
        /// </summary>
        public InicializaRecepcaoOfiModel InicializaRecepcaoOfi(int empresa, int revenda)
        {

            InicializaRecepcaoOfiModel retorno = new InicializaRecepcaoOfiModel();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            string marca = gerRevendaModulo.ObterMarca(empresa, revenda);

            if (marca == "TOYO")
            {
                retorno.BtnValorizacaoVisible = false;
                retorno.BtnAgendamentoVisible = false;
            }
            else
            {
                retorno.BtnValorizacaoVisible = true;
                retorno.BtnAgendamentoVisible = true;
            }

            return retorno;
        }

        /// <summary>
        /// Runs the checks before a workshop attendance opens. Each failure throws a
        /// BeltaroException, mostly with status 412; the IXVIVAN chassis case instead returns early
        /// with Ok left false, and only a run that reaches the end sets Ok true.
        /// </summary>
        public VerificaAtendimentoResponse VerificaAtendimento(VerificaAtendimentoRequest request,
                                                               ICacCampanhaModulo cacGravaContatoCampanhaModulo,
                                                               ICacParametroModulo cacParametroModulo)
        {
            VerificaAtendimentoResponse retorno = new VerificaAtendimentoResponse();

            // Checked first, so no other module is called when the chassis is missing.
            if (string.IsNullOrEmpty(request.Chassi))
            {
                throw new BeltaroException("Chassi não informado no agendamento. " + "\nInforme os dados do veículo para continuar.", null, 412);
            }

            new FatVendedorModulo().VerificaVendedor(request.Empresa, request.Revenda, request.Usuario);

            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            // Calls the client check with the "LIBERA_ATENDOFICINA" code before the client record
            // is loaded.
            fatClienteModulo.VerificaClienteLGPD(request.Empresa, request.Revenda, request.Cliente, "LIBERA_ATENDOFICINA");

            FatClienteModel fatCliente = fatClienteModulo.GetFatCliente(request.Cliente);
            // Only the value 83 blocks; a null or any other value lets the flow continue.
            if (fatCliente.SituacaoIrregular != null &&
                fatCliente.SituacaoIrregular == 83)
            {
                throw new BeltaroException("Cliente com Situação Irregular no Sefaz ou Receita Federal.", null, 412);
            }

            // MostrarCampanhas is asked twice, once here and once before saving, so the
            // pending-contact check always runs before campaign contacts are recorded.
            if (cacParametroModulo.MostrarCampanhas(request.Empresa, request.Revenda))
            {
                if (cacGravaContatoCampanhaModulo.PossuiCampanhaRespondida(request.Campanhas, "O"))
                {
                    throw new BeltaroException("Cliente possui um contato de campanha não respondido.", null, 412);
                }
            }

            // Recording campaign contacts and notifying an out-of-date client record happen before
            // the later checks, so a validity, association or chassis failure further down does
            // not undo them.
            if (cacParametroModulo.MostrarCampanhas(request.Empresa, request.Revenda))
            {
                cacGravaContatoCampanhaModulo.GravarContatoCampanha(request.Empresa, request.Revenda, request.Usuario, "O", request.Campanhas);
            }

            new FatNotificacaoCadastroDesatualizadoModulo().NotificarCadastroDesatualizado(request.Empresa, request.Revenda, request.Cliente);

            // Verifica atendimentos em aberto do vendedor informando mais antigos que prazo de validade
            char? BloquearTelaAtendimento = new OfiParametroModulo().ObterRegistroOfiParametro(new OfiParametroBaseModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            }).BloquearTelaAtendimento;

            var gerVendedorAtendimento = new GerVendedorAtendimento();
            // Passes today's local date with origin 'O' and the client; the returned text is a
            // list of contacts, empty when there are none, and it is copied into the error
            // message.
            string listaContatos = gerVendedorAtendimento.ListaContatosEmAbertoDoVendedor(request.Empresa, request.Revenda, request.Usuario, 'O', DateTime.Now.Date, request.Cliente);

            // A missing parameter value counts as 'N', which never blocks.
            var pegaBloquearTelaAtendimento = BloquearTelaAtendimento.GetValueOrDefault('N');
            var permissaoFuncao = new FuncoesGerais().PermissaoFuncao(request.Usuario, 153);

            // The block needs all three at once: the parameter set to 'S', at least one open
            // contact listed, and the user lacking permission for function 153.
            if (pegaBloquearTelaAtendimento.Equals('S') && !string.IsNullOrEmpty(listaContatos) && !permissaoFuncao)
            {
                throw new BeltaroException("Vendedor possui atendimentos com prazo de validade expirado. " +
                                        "(Função: 153" +
                                        ")Contatos:" + listaContatos, null, 412);
            }

            // May throw a status 208 confirmation request, which interrupts this method before the
            // brand checks; the caller must call again with the answer set on the request.
            VerificaAssociacaoVeiculoAtendimento(request);

            string marca = new GerRevendaModulo().ObterMarca(request.Empresa, request.Revenda);

            // For "IXVIVAN" a chassis under 17 characters after trimming returns early with Ok false,
            // asking the user to correct it instead of throwing.
            if (marca == "IXVIVAN" && !string.IsNullOrEmpty(request.Chassi) && request.Chassi.Trim().Length < 17)
            {
                retorno.OpenFrameTrocaNroChassi = true;
                retorno.Message = "Chassi Inválido, deve conter 17 caracteres." + "Deseja corrigir ?";
                return retorno;
            }

            // A blacklisted vehicle only sets a warning message and the attendance still ends with
            // Ok true.
            string veiculoNaListaNegra = new VeiListaNegraModulo().ObterVeiculoListaNegra(request.Empresa, request.Placa, request.Chassi);

            if (!string.IsNullOrEmpty(veiculoNaListaNegra))
            {
                retorno.Message = "Veículo na Lista Negra";
            }

            // Same alert loading as InicializaAtendimentoOfi, keyed here by the brand read for the
            // request's company and branch.
            FatClienteAlertaModulo fatClienteAlertaModulo = new FatClienteAlertaModulo();
            if (marca == "RENNOTIA")
            {
                retorno.Alertas = fatClienteAlertaModulo.ObterListaMensagensAtendimento(request.Cliente);
                retorno.TituloAlertas = "Alertas Mercedes";
            }

            retorno.Ok = true;
            return retorno;
        }

        /// <summary>
        /// Asks whether a vehicle may be linked to an existing attendance that has no chassis yet,
        /// and links it when the answer is "S". Nothing happens when the request has no contact or
        /// no chassis.
        /// </summary>
        public void VerificaAssociacaoVeiculoAtendimento(VerificaAtendimentoRequest request)
        {
            if (!string.IsNullOrEmpty(request.Contato))
            {
                // Picks only attendances with both scheduling and end dates set, situation 0 and
                // origin 'O'; the request object supplies Empresa, Revenda and Contato by property
                // name.
                string sqlSelect = @"select EMPRESA Empresa, REVENDA Revenda, CONTATO Contato, CHASSI Chassi, PLACA Placa from OFI_ATENDIMENTO
                             where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato
                             and DTA_AGENDAMENTO is not null
                             and DTA_TERMINO is not null
                             and SITUACAO = 0
                             and ORIGEM = 'O'";

                var ofiAtendimento = DbContext.Obter<BuscaAtendimentoContato>(sqlSelect, request);

                // The null-conditional access also covers the case where no row matches, which is
                // treated like a row without a chassis.
                if (string.IsNullOrEmpty(ofiAtendimento?.Chassi) && !string.IsNullOrEmpty(request.Chassi))
                {
                    // On the first pass there is no answer yet, so a status 208 exception carries
                    // a yes/no dialog back to the caller, who sends the request again with
                    // RespostaAssociarVeiculoContato filled in.
                    if (string.IsNullOrEmpty(request.RespostaAssociarVeiculoContato))
                    {
                        var dialogResult = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja\u00A0associar\u00A0este\u00A0veículo\u00A0ao\u00A0contato\u00A0selecionado?");
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogResult);
                    }

                    // Any answer other than "S" ends the method without writing anything.
                    if (request.RespostaAssociarVeiculoContato == "S")
                    {
                        // The update repeats the select's filters, so when no matching row existed
                        // it changes nothing; Chassi and Placa come from the request.
                        string sqlUpdate = @"UPDATE OFI_ATENDIMENTO
                                             SET CHASSI = :Chassi,
                                                 PLACA = :Placa
                                             WHERE EMPRESA = :Empresa
                                               AND REVENDA = :Revenda 
                                               AND CONTATO = :Contato
                                               AND DTA_AGENDAMENTO is not null
                                               AND DTA_TERMINO is not null
                                               AND SITUACAO = 0
                                               AND ORIGEM = 'O'";

                        DbContext.Execute(sqlUpdate, request);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the attendance search SQL from the base query and the filters taken from the
        /// request's extra data, then lets SQLPaginacao page it using OA.CONTATO as the key column.
        /// </summary>
        public SQLPaginacaoResultado<ProcurarAtendimentoResult> ProcurarAtendimentoPaginado(SQLPaginacaoRequest<ProcurarAtendimentoPaginadoFiltroRequest, ProcurarAtendimentoPaginadoRequest> request)
        {
            string strSql = RetornarSqlConsultaProcurarAtendimento(false);
            var strSqlFiltros = RetornarFiltrosConsultaProcurarAtendimentoPaginado(request.DadosAdicionais, false);
            // Joining a one-element array yields just that element, so this appends the filter
            // text after a single space.
            strSql += " " + string.Join("", new[] { strSqlFiltros });

            return new SQLPaginacao().SQLPaginationExecute<ProcurarAtendimentoPaginadoFiltroRequest, ProcurarAtendimentoPaginadoRequest, ProcurarAtendimentoResult>(request, strSql, isTopWhere: true, keyColumnSemAlias: "OA.CONTATO");
        }
        #endregion
    }
}
