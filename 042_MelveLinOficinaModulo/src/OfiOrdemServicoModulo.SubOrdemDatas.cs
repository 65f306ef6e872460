/*
 * Reads and updates service-order rows in OFI_ORDEM_SERVICO for one company and dealership, keyed
 * either by order number or by contact. The two sub-order report queries build their SQL in steps,
 * append an optional filter for lines without a barcode, and bind company, dealership and order as
 * named parameters. Both date writers run the same sequence: check the reason parameter, snapshot
 * the dates with ObterDatas, update, snapshot again, and pass both snapshots to the change log.
 * AtualizarTipoServico reads the existing request types and the current flags through
 * ObterSituacaoOrdemServico, writes the recomputed flags, and then stamps the change date through
 * AtualizarDataAlteracaoOs. Most writers take an optional transaction and hand it to DbContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Dapper;
using RestSharp;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.Geral.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        #region Retorna Relatório
        /// <summary>
        /// Retorna lista com informações do Relatório de Sub Ordem de Serviço
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="nroOs">Número Ordem de Serviço</param>
        public List<RelOrdemServicoSubOrdemModel> GetRelatorioOrdemServicoSubOrdem(int empresa, int revenda, int nroOs, int tipoRelSubOrdemIndex)
        {
            // DISTINCT collapses duplicate rows produced by the joins. Rows that differ in any
            // selected column are still returned separately.
            string command = "select distinct ";
            // The barcode is the letter M followed by company (2), dealership (2), order number
            // (7) and service line number (5), each zero-filled by MontaSQLReplicate to that
            // width. That gives 17 characters whenever no value is longer than its width.
            command += CNPUtils.SQLConcatCampos(BancoDeDados, "'M'"
                            , CNPUtils.MontaSQLReplicate("0", "OOS.EMPRESA", 2, BancoDeDados, DbContext.IsSqlServer())
                            , CNPUtils.MontaSQLReplicate("0", "OOS.REVENDA", 2, BancoDeDados, DbContext.IsSqlServer())
                            , CNPUtils.MontaSQLReplicate("0", "OOS.NRO_OS", 7, BancoDeDados, DbContext.IsSqlServer())
                            , CNPUtils.MontaSQLReplicate("0", "OSO.NRO_LANCAMENTO", 5, BancoDeDados, DbContext.IsSqlServer())) + " CodBarras, ";
            // Each row is one service line of one request. QtdTotal sums the quantities of every
            // line of that request, so it repeats on each of its lines; for lines of 2 and 3 units
            // it is 5 on both. The OPO subquery keeps only the earliest scheduling date per order
            // line. The seller join prefers VENDEDOR_AGENDADO and falls back to VENDEDOR. The left
            // joins still keep a line that has no mechanic, model or schedule, with nulls in those
            // columns. A missing contact, client, request type, service or labour row removes the
            // line through the inner joins.
            command += @"OOS.NRO_OS NroOs,
                         OOS.CONTATO Contato,
                         OOS.DTA_EMISSAO DtaEmissao, 
                         OOS.DTA_PROMETIDA DtaPrometida, 
                         CC.CLIENTE Cliente, 
                         FC.NOME NomeCliente, 
                         OA.PLACA Placa, 
                         OA.CHASSI Chassi, 
                         OOS.NRO_PRISMA NroPrisma, 
                         OOS.COR_PRISMA CorPrisma, 
                         OOS.KILOMETRAGEM Kilometragem, 
                         OA.MODELO Modelo, 
                         VM.DES_MODELO DesModelo, 
                         OS.NRO_SOLICITACAO NroSolicitacao, 
                         OS.DES_SOLICITACAO DesSolicitacao, 
                         OS.TIPO_SERVICO TipoServico, 
                         OS.DES_DIAGNOSTICO DesDiagnostico, 
                         OA.OBSERVACAO Observacao, 
                         OTS.DES_TIPO_SERVICO DesTipoServico, 
                         OSV.MAODEOBRA MaoDeObra, 
                         OSO.DESCRICAO AS DesResumida,
                         OSO.NRO_LANCAMENTO NroLancamento,
                         OSO.QUANTIDADE Quantidade, 
                         (select sum(OSO1.QUANTIDADE) 
                          from OFI_SERVICO_OS OSO1 
                          where OSO1.EMPRESA = OOS.EMPRESA 
                            and OSO1.REVENDA = OOS.REVENDA 
                            and OSO1.NRO_OS  = OOS.NRO_OS  
                            and OSO1.NRO_SOLICITACAO = OS.NRO_SOLICITACAO) QtdTotal, 
                         OSO.MECANICO Mecanico, 
                         OMC.NOME NomeMecanico, 
                         OPO.DTA_AGENDAMENTO DtaAgendamento, 
                         OA.VENDEDOR Vendedor, 
                         FV.NOME NomeVendedor, 
                         (SELECT OFS.DTA_PRIMEIRA_VENDA 
                          FROM OFI_FICHA_SEGUIMENTO OFS 
                          WHERE OFS.CHASSI = OA.CHASSI ) DtaPrimeiraVenda 
                         from OFI_ORDEM_SERVICO OOS 
                         inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO) 
                         left outer join FAT_VENDEDOR FV on (FV.EMPRESA = OA.EMPRESA and FV.REVENDA = OA.REVENDA and FV.VENDEDOR = coalesce(OA.VENDEDOR_AGENDADO, OA.VENDEDOR)) 
                         inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA and CC.REVENDA = OOS.REVENDA and CC.CONTATO = OOS.CONTATO) 
                         inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE) 
                         left outer join VEI_MODELO VM on (VM.EMPRESA = OA.EMPRESA and VM.MODELO  = OA.MODELO) 
                         inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA and OS.REVENDA = OOS.REVENDA and OS.CONTATO = OOS.CONTATO) 
                         inner join OFI_TIPO_SERVICO OTS on (OTS.EMPRESA = OS.EMPRESA and OTS.REVENDA = OS.REVENDA and OTS.TIPO_SERVICO = OS.TIPO_SERVICO) 
                         inner join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.NRO_OS  = OOS.NRO_OS and OSO.NRO_SOLICITACAO =         OS.NRO_SOLICITACAO) 
                         inner join OFI_SERVICO OSV on (OSV.EMPRESA = OSO.EMPRESA and OSV.SERVICO = OSO.SERVICO) 
                         inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OSV.EMPRESA and OM.MAODEOBRA = OSV.MAODEOBRA) 
                         left outer join OFI_MECANICO OMC on (OMC.EMPRESA = OSO.EMPRESA and OMC.REVENDA = OSO.REVENDA and OMC.MECANICO = OSO.MECANICO) 
                         left outer join (select EMPRESA, REVENDA, NRO_OS, NRO_LANCAMENTO_OS, MIN(DTA_AGENDAMENTO) DTA_AGENDAMENTO 
                                          from OFI_PROGRAMACAO_OFICINA 
                                          group by EMPRESA, REVENDA, NRO_OS, NRO_LANCAMENTO_OS) OPO 
                          on (OPO.EMPRESA = OOS.EMPRESA and 
                              OPO.REVENDA = OOS.REVENDA and 
                              OPO.NRO_OS  = OOS.NRO_OS AND 
                              OPO.NRO_LANCAMENTO_OS = OSO.NRO_LANCAMENTO) 
                         where OOS.EMPRESA = :empresa
                           and OOS.REVENDA = :revenda
                           and OOS.NRO_OS  = :nroOs ";
            // Index 1 keeps only service lines whose COD_BARRAS is still null. Any other index
            // returns every line of the order.
            if (tipoRelSubOrdemIndex == 1)
            {
                // This must be appended after the WHERE text and before the ORDER BY. The trailing
                // space in each fragment is what keeps the SQL words apart.
                command += "and OSO.COD_BARRAS is null ";
            }
            // The sort uses the column aliases, so lines come grouped by request and then in
            // line-number order within each request.
            command += "order by NroSolicitacao, NroLancamento";

            // The anonymous object's property names must match the :empresa, :revenda and :nroOs
            // placeholders for binding to work.
            return DbContext.ObterLista<RelOrdemServicoSubOrdemModel>(command,
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  nroOs
                                              });
        }

        /// <summary>
        /// Lists the mechanics working on an order's service lines, each with a barcode built from
        /// company, dealership and mechanic, for printing alongside the sub-order report.
        /// </summary>
        public List<RelOrdemServicoSubOrdemMecanicosModel> GetRelatorioOrdemServicoSubOrdemMecanicos(int empresa, int revenda, int nroOs, int tipoRelSubOrdemIndex)
        {
            // Only the barcode, mechanic and name are selected. DISTINCT therefore returns one row
            // per mechanic, however many lines that mechanic has on the order.
            string command = "select distinct ";
            // This barcode is P plus company (2), dealership (2) and mechanic (7), so it
            // identifies a mechanic rather than an order line. That gives 12 characters whenever
            // no value is longer than its width.
            command += CNPUtils.SQLConcatCampos(BancoDeDados, "'P'"
                            , CNPUtils.MontaSQLReplicate("0", "OOS.EMPRESA", 2, BancoDeDados, DbContext.IsSqlServer())
                            , CNPUtils.MontaSQLReplicate("0", "OOS.REVENDA", 2, BancoDeDados, DbContext.IsSqlServer())
                            , CNPUtils.MontaSQLReplicate("0", "OSO.MECANICO", 7, BancoDeDados, DbContext.IsSqlServer())) + " CodBarras, ";
            // Lines whose mechanic is not in OFI_MECANICO still appear, with a null NomeMecanico,
            // because of the left join. The inner join on OFI_SERVICO drops lines whose service is
            // not registered.
            command += @"OSO.MECANICO Mecanico,
                                 OMC.NOME NomeMecanico
                                 from OFI_ORDEM_SERVICO OOS
                                 inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OOS.EMPRESA and OS.REVENDA = OOS.REVENDA and OS.CONTATO = OOS.CONTATO)
                                 inner join OFI_SERVICO_OS OSO on (OSO.EMPRESA = OOS.EMPRESA and OSO.REVENDA = OOS.REVENDA and OSO.NRO_OS  = OOS.NRO_OS and OSO.NRO_SOLICITACAO =        OS.NRO_SOLICITACAO)
                                 inner join OFI_SERVICO OSV on (OSV.EMPRESA = OSO.EMPRESA and OSV.SERVICO = OSO.SERVICO)
                                 left outer join OFI_MECANICO OMC on (OMC.EMPRESA = OSO.EMPRESA and OMC.REVENDA = OSO.REVENDA and OMC.MECANICO = OSO.MECANICO)
                                 where OOS.EMPRESA = :empresa
                                   and OOS.REVENDA = :revenda
                                   and OOS.NRO_OS  = :nroOs ";
            // Same filter as the sub-order report: index 1 limits the list to mechanics on lines
            // without a COD_BARRAS.
            if (tipoRelSubOrdemIndex == 1)
            {
                command += "and OSO.COD_BARRAS is null ";
            }
            // The sort is by the mechanic's name, not by the mechanic number held in the barcode.
            command += "order by OMC.NOME";
            return DbContext.ObterLista<RelOrdemServicoSubOrdemMecanicosModel>(command,
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  nroOs
                                              });
        }
        #endregion

        #region Retorna ordem de serviço atraves do contato
        /// <summary>
        /// For an RENNOTIA dealership whose TipoMarca is "C", this always returns false without
        /// querying. Otherwise any order of the contact whose status is not 7 counts as open.
        /// </summary>
        public Boolean VerificaTemOrdemServico(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The dealership module is built before the brand is read, so its TipoMarca is ready
            // for the short-circuit test below.
            var revenModulo = new GerRevendaModulo(empresa, revenda);
            // The brand comes from the company and dealership, not from the vehicle on the order.
            var marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") && revenModulo.TipoMarca == "C")
            {
                return false;
            }

            // Status 7 is excluded, so an order in that status does not count as open. Several
            // open orders for the same contact can all match.
            string command = @"select NRO_OS
                           from OFI_ORDEM_SERVICO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato
                             and SITUACAO_OS <> 7";
            // The method returns true only when the query yields a non-empty value. Without a
            // matching row the result is null or empty, and the method returns false.
            return !String.IsNullOrEmpty(DbContext.Obter<string>(command,
                                      new
                                      {
                                          empresa,
                                          revenda,
                                          contato
                                      }, transaction));
        }
        #endregion

        #region Obtem O.S contato
        /// <summary>
        /// Returns the contact number itself, not the order number, so the result only signals
        /// whether the contact has an order.
        /// </summary>
        public long ObterOSContato(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The method selects CONTATO, so a found row hands back the same number that was
            // passed in. Callers compare the result with the contact rather than read an order
            // number from it.
            string sql = @"Select CONTATO 
                           From OFI_ORDEM_SERVICO 
                           Where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";
            return DbContext.ObterScalar<long>(sql, new
            {
                empresa,
                revenda,
                contato
            }
             , transaction);
        }
        #endregion 

        #region Obtem situação da Ordem de Serviço
        /// <summary>
        /// Same lookup as RetornaSituacaoOs, but the result is a plain int, so a contact without an
        /// order cannot come back as null here.
        /// </summary>
        public int ObterSituacaoOSContato(int empresa, int revenda, int contato)
        {
            string command = @"select SITUACAO_OS 
                           from OFI_ORDEM_SERVICO
                           where EMPRESA = :empresa
                             and REVENDA = :revenda
                             and CONTATO = :contato ";
            return DbContext.ObterScalar<int>(command,
                              new
                              {
                                  empresa,
                                  revenda,
                                  contato
                              });
        }
        #endregion

        #region Atualiza Data Prometida
        /// <summary>
        /// Only the character 'S' turns the requirement on. A missing parameter counts as off.
        /// </summary>
        private bool VerificaMotivoDtaPrometida(int empresa, int revenda)
        {
            // The parameter is read for this company and dealership on every call. Each date
            // update therefore sees the current setting.
            var ofiParamModulo = new OfiParametroModulo(empresa, revenda);
            return ofiParamModulo.MotivoDataPrometida.GetValueOrDefault() == 'S';
        }
        /// <summary>
        /// This overload also filters by contact and neither checks for a reason nor writes the
        /// change log.
        /// </summary>
        public void AtualizaDtaPrometidaOS(int Empresa, int Revenda, long Contato, int NroOS, DateTime DtaPrometida, System.Data.IDbTransaction transaction = null)
        {
            // The extra CONTATO condition means nothing is updated when the order does not belong
            // to that contact.
            string command = @"update OFI_ORDEM_SERVICO set DTA_PROMETIDA = :DtaPrometida
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and NRO_OS = :NroOS";
            DbContext.Execute(command, new
            {
                DtaPrometida,
                Empresa,
                Revenda,
                Contato,
                NroOS,
            }, transaction, true);
        }

        /// <summary>
        /// When the dealership parameter demands a reason, motivo must be positive, otherwise the
        /// call throws before anything changes. The dates are read before and after the update so
        /// the change log records both values.
        /// </summary>
        public void AtualizaDtaPrometidaOS(int Empresa, int Revenda, int NroOS, DateTime DtaPrometida, int motivo = 0, System.Data.IDbTransaction transaction = null)
        {
            // The check runs before any read or write, so a missing reason leaves both the row and
            // the log untouched.
            if (VerificaMotivoDtaPrometida(Empresa, Revenda) && motivo <= 0)
            {
                throw new BeltaroException("O campo Motivo deve ser preenchido.");
            }

            // This snapshot must be taken before the update, otherwise the log would record the
            // new date as both the old and the new value.
            var objDataAntigo = ObterDatas(Empresa, Revenda, NroOS);

            string command = @"update OFI_ORDEM_SERVICO set DTA_PROMETIDA = :DtaPrometida
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and NRO_OS = :NroOS";
            // Only DTA_PROMETIDA changes. DTA_PREVISTA_INI_SERVICO is still read in both snapshots
            // and so appears unchanged in the log.
            DbContext.Execute(command, new
            {
                DtaPrometida,
                Empresa,
                Revenda,
                NroOS
            }, transaction, true);

            // The second read picks up the row as written, including any value the database
            // adjusted while storing it.
            var objDataNovo = ObterDatas(Empresa, Revenda, NroOS);
            // The log key is company-dealership-order, for example 1-3-4521.
            funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "A", "OFI_ORDEM_SERVICO", $"{Empresa}-{Revenda}-{NroOS}", objDataAntigo, objDataNovo, null, motivo);

        }

        /// <summary>
        /// Same rules as AtualizaDtaPrometidaOS: a reason is required when the parameter is on, and
        /// the before and after dates are logged. This one writes the planned service start.
        /// </summary>
        public void AtualizarDataHoraPrevistaOS(int Empresa, int Revenda, int NroOS, DateTime DataPrevista, int motivo, System.Data.IDbTransaction transaction = null)
        {
            // The same dealership parameter that controls the promised date also makes a reason
            // mandatory for the planned start.
            if (VerificaMotivoDtaPrometida(Empresa, Revenda) && motivo <= 0)
            {
                throw new BeltaroException("O campo Motivo deve ser preenchido.");
            }

            // The row is read before the update so the log can show the previous planned start.
            var objDataAntigo = ObterDatas(Empresa, Revenda, NroOS);

            // Only the planned-start column is written. The promised date appears in both
            // snapshots unchanged.
            string command = @"update OFI_ORDEM_SERVICO set DTA_PREVISTA_INI_SERVICO = :DataPrevista
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and NRO_OS = :NroOS";
            DbContext.Execute(command, new
            {
                Empresa,
                Revenda,
                NroOS,
                DataPrevista
            }, transaction, true);

            // The row is read again after the update so the new planned start can be logged.
            var objDataNovo = ObterDatas(Empresa, Revenda, NroOS);
            // The log key uses the same company-dealership-order format as the promised-date
            // change, so both kinds of edit are recorded under one key per order.
            funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "A", "OFI_ORDEM_SERVICO", $"{Empresa}-{Revenda}-{NroOS}", objDataAntigo, objDataNovo, null, motivo);

        }

        /// <summary>
        /// Returns the company, dealership and both scheduling dates of one order. Its two
        /// date-updating callers use the result as the before and after objects for the change log.
        /// </summary>
        private ObterDatasModel ObterDatas(int Empresa, int Revenda, int NroOs)
        {
            string command = @"SELECT EMPRESA Empresa, 
                                  REVENDA Revenda, 
                                  DTA_PROMETIDA DtaPrometida, 
                                  DTA_PREVISTA_INI_SERVICO DtaPrevistaIniServico 
                           FROM OFI_ORDEM_SERVICO 
                           WHERE EMPRESA = :empresa
                             and REVENDA = :revenda
                             and NRO_OS = :nroOs ";
            return DbContext.Obter<ObterDatasModel>(command,
                                      new
                                      {
                                          Empresa,
                                          Revenda,
                                          NroOs
                                      });
        }

        #endregion

        #region Atualiza Box OS

        /// <summary>
        /// BOX changes only when the company, dealership, contact and order number all match. An
        /// order paired with the wrong contact is left as it was.
        /// </summary>
        public void AtualizaBoxOS(int Empresa, int Revenda, long Contato, int NroOS, int Box, System.Data.IDbTransaction transaction = null)
        {
            string command = @"update OFI_ORDEM_SERVICO set BOX = :Box
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CONTATO = :Contato
                               and NRO_OS = :NroOS";
            DbContext.Execute(command, new
            {
                Empresa,
                Revenda,
                Contato,
                NroOS,
                Box
            }, transaction, true);

        }
        #endregion

        #region Atualiza Tipo de Serviço na O.S.
        /// <summary>
        /// Turns on one type flag for an order by setting it to 1, chosen by a single letter. For
        /// example, "G" writes SERVICO_GARANTIA = 1. A null or unknown letter returns before any
        /// SQL runs.
        /// </summary>
        public void AtualizaTipoServicoOS(int Empresa, int Revenda, long Contato, int NroOS, String TipoServicoOS, System.Data.IDbTransaction transaction = null)
        {
            string command = "update OFI_ORDEM_SERVICO set ";

            if (TipoServicoOS == "E")
                command += "SERVICO_EXTERNO = 1 ";
            else if (TipoServicoOS == "I")
                command += "SERVICO_INTERNO = 1 ";
            else if (TipoServicoOS == "G")
                command += "SERVICO_GARANTIA = 1 ";
            else if (TipoServicoOS == "R")
                command += "SERVICO_REVISAO = 1 ";
            else if (TipoServicoOS == "C")
                command += "SERVICO_PMS_SCANIA = 1 ";
            else
                return;

            // The leading space separates the flag assignment from WHERE, because the flag
            // fragments end with only a single space.
            command += @" where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and CONTATO = :Contato
                        and NRO_OS = :NroOS";
            DbContext.Execute(command, new
            {
                Empresa,
                Revenda,
                Contato,
                NroOS
            }, transaction, true);
        }       

        /// <summary>
        /// Only the first flag that is not null and not negative is written, checked in the order
        /// external, internal, warranty, revision. Later flags in the list are ignored. The default
        /// of -1 means "leave this flag alone".
        /// </summary>
        public void AtualizaTipoServicoOS(int empresa, int revenda, int nroOs, int? servicoExterno = -1, int? servicoInterno = -1, int? servicoGarantia = -1, int? servicoRevisao = -1, System.Data.IDbTransaction transaction = null)
        {
            // Trace for servicoExterno -1 and servicoInterno 2: the first test fails because -1 is
            // not above -1, the second passes, and SERVICO_INTERNO is set to 2. Zero counts as a
            // value to write, so passing 0 clears that flag.
            string command = "UPDATE OFI_ORDEM_SERVICO SET ";
            if (servicoExterno is not null and > -1)
            {
                command += " SERVICO_EXTERNO = :ServicoExterno";
            }
            else if (servicoInterno is not null and > -1)
            {
                command += " SERVICO_INTERNO = :ServicoInterno";
            }
            else if (servicoGarantia is not null and > -1)
            {
                command += " SERVICO_GARANTIA = :ServicoGarantia";
            }
            else if (servicoRevisao is not null and > -1)
            {
                command += " SERVICO_REVISAO = :ServicoRevisao";
            }
            command += @"
                    WHERE EMPRESA = :Empresa
                      AND REVENDA = :Revenda
                      AND NRO_OS  = :NroOs
                    ";

            // All four flag values are sent even though the SQL names only the one picked above.
            // The unused ones have no placeholder to fill.
            DbContext.Execute(command, new
            {
                empresa,
                revenda,
                nroOs,
                servicoExterno,
                servicoInterno,
                servicoGarantia,
                servicoRevisao
            }, transaction, true);
        }
        #endregion

        /// <summary>
        /// Sends the order to the XENTRY portal. It returns the string "false" when the order
        /// already has a XENTRY situation, when the model's family brand is neither RENNOTIA nor SMT, or
        /// when the user lacks permission.
        /// </summary>
        public String PerguntaSimNaoXentryOS(int empresa, int revenda, int usuario, int nroOs, long contato, String modelo, bool perguntaSimNao)
        {
            String situacaoXEntry;

            // The status is read through a separate instance of this class, not through the
            // current one.
            var OfiOrdemServicoModulo = new OfiOrdemServicoModulo();

            Boolean hasXEntryPermission = false;

            var situacao = OfiOrdemServicoModulo.RetornaSituacaoXentry(empresa, revenda, nroOs);

            // The brand is looked up from the vehicle family of the model passed in, so it is
            // independent of the dealership brand used elsewhere.
            var marca = veiFamiliaModulo.ObtemMarcaVeiFamilia(empresa, modelo);

            if (marca == "RENNOTIA" || marca == "SMT")
            {
                hasXEntryPermission = true;
            }

            // Only an empty or null status lets the flow continue. Any stored status, including
            // the 'P' set by AtualizaOrdemServicoXentry, leads straight to "false".
            if (string.IsNullOrEmpty(situacao))
            {
                // Because of the &&, the user permission lookup runs only when the brand check has
                // passed.
                if (hasXEntryPermission && UsuarioTemPermissaoXEntry(usuario, empresa, revenda))
                {
                    // Without confirmation this throws code 208 carrying a yes/no dialog. The
                    // caller must show the dialog and call again with perguntaSimNao true before
                    // anything is written.
                    if (!perguntaSimNao)
                    {
                        var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja enviar esta O.S. ao Portal XENTRY?");

                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                    }
                    else
                    {

                        // The process row is inserted before the order is flagged 'P'. If the
                        // insert throws, SITUACAO_XENTRY is left untouched and the error is
                        // rethrown with code 500.
                        double IdInterno = rennotiaProcessoXentryModulo.ObtemMaximoIdInterno();

                        try
                        {
                            // The insert uses the IdInterno read just before it, together with the
                            // order and contact numbers.
                            rennotiaProcessoXentryModulo.InsereProcessoXentry(empresa, revenda, IdInterno, nroOs, contato);
                            // An exception from this status update is caught by the same handler,
                            // so it also surfaces as code 500, after the process row has already
                            // been inserted.
                            AtualizaOrdemServicoXentry(empresa, revenda, nroOs);
                            situacaoXEntry = "Processo inserido com sucesso no portal XENTRY.";
                        }
                        catch (Exception ex)
                        {
                            // The whole exception text, including its stack trace, is appended to
                            // the message by string concatenation.
                            throw new BeltaroException("Não foi possivel inserir na tabela RENNOTIA_PROCESSO_XENTRY, erro " +  ex, null, 500);
                        }
                    }
                }
                else
                    return "false";
            }
            else
                return "false";

            // situacaoXEntry is assigned only on the success path. Every other path either returns
            // "false" or throws before reaching this line.
            return situacaoXEntry;
        }

        #region Atualiza Ordem de Serviço Xentry

        /// <summary>
        /// Sets SITUACAO_XENTRY to 'P' whatever it held before, for every row with the given
        /// company, dealership and order number.
        /// </summary>
        public void AtualizaOrdemServicoXentry(int empresa, int revenda, int nroOs, System.Data.IDbTransaction transaction = null)
        {

            DbContext.Execute(@"UPDATE OFI_ORDEM_SERVICO SET SITUACAO_XENTRY = 'P' 
                                                          where EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and NRO_OS = :nroOs",
                                                            new
                                                            {
                                                                empresa,
                                                                revenda,
                                                                nroOs
                                                            },
                                                            transaction, true);

        }

        #endregion

        #region Obter Dados Cancel Agendamento
        public IList<DadosCancelAgendamentoResponse> ObterDadosCancelAgendamento(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // Returns the item and quantity of every part requested under the contact. The list is
            // not limited to a single order or request.
            string command = @"select ITEM_ESTOQUE,
                                  QUANTIDADE
                             from OFI_PECA_SOLICITADA
                            where EMPRESA = :empresa
                              and revenda = :revenda
                              and contato = :contato";
            return DbContext.ObterLista<DadosCancelAgendamentoResponse>(command,
                                              new
                                              {
                                                  empresa,
                                                  revenda,
                                                  contato
                                              }, transaction);
        }
        #endregion

        #region Atualiza Flags Externo/Interno/Garantia/Revisao/PMS no Cancelamento dos Itens
        /// <summary>
        /// This is the reverse of the letter-based AtualizaTipoServicoOS: the matching flag is set
        /// to 0, and unknown letters return without an update.
        /// </summary>
        public void AtualizaExtIntGarRevPmsCancelamento(int empresa, int revenda, long contato, int nroOS, char tipoServicoOS, System.Data.IDbTransaction transaction = null)
        {
            // The cancellation writes 0 into the same columns that the letter-based
            // AtualizaTipoServicoOS sets to 1.
            string command = "update OFI_ORDEM_SERVICO set ";

            // When nroOS is zero or negative, the filter is omitted and every order of the contact
            // has the flag cleared.
            var addFiltroNroOs = nroOS > 0 ? " and NRO_OS = :nroOS " : "";
            
            if (tipoServicoOS == 'E')
                command += "SERVICO_EXTERNO = 0 ";
            else if (tipoServicoOS == 'I')
                command += "SERVICO_INTERNO = 0 ";
            else if (tipoServicoOS == 'G')
                command += "SERVICO_GARANTIA = 0 ";
            else if (tipoServicoOS == 'R')
                command += "SERVICO_REVISAO = 0 ";
            else if (tipoServicoOS == 'C')
                command += "SERVICO_PMS_SCANIA = 0 ";
            else
                return;

            // The NRO_OS filter is inserted through interpolation, but nroOS is still sent as a
            // parameter even when the filter text is empty.
            command +=$@" where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and CONTATO = :contato
                        {addFiltroNroOs} ";
            DbContext.Execute(command, new
            {
                empresa,
                revenda,
                contato,
                nroOS
            }, transaction, true);
        }
        #endregion

        #region Retornar situação da OS
        /// <summary>
        /// Nullable so a contact without an order can be told apart from a real status.
        /// </summary>
        public int? RetornaSituacaoOs(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // The order is located by contact alone, with no order number in the filter.
            return DbContext.ObterScalar<int?>(@"SELECT SITUACAO_OS from OFI_ORDEM_SERVICO
                                                   where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato", new { empresa, revenda, contato }, transaction);
        }

        #endregion

        #region Obtém o valor total da OS
        /// <summary>
        /// Internal orders (type 'I') count only parts. Other types add parts and services, each
        /// rounded to 2 places first, and a null total counts as 0. For example, parts 150.00 and
        /// services 80.50 give 230.50, or 150.00 for an internal order.
        /// </summary>
        public OfiValorOrdemServicoDoContatoModel ValorTotalOSPorSolicitacao(int empresa, int revenda, int nroOs, char tipoServicoOs, int nroSolicitacao, System.Data.IDbTransaction transaction = null)
        {
            // Both totals are fetched for every order type. For an internal order the service
            // total is fetched but not added.
            decimal? valorTotalPecas = ofiPecaOSModulo.ValorTotalPecasOSPorSolicitacao(empresa, revenda, nroOs, nroSolicitacao, transaction);
            decimal? valorTotalServicos = ofiServicoOSModulo.ValorTotalServicosOSPorSolicitacao(empresa, revenda, nroOs, nroSolicitacao, transaction);

            // NumerosOrdemServico is always null here, because the total covers only the one order
            // and request that were passed in.
            OfiValorOrdemServicoDoContatoModel ofiValorOrdemServicoDoContatoModel = new()
            {
                ValorTotal = valorTotalPecas.GetValueOrDefault().Arredonda(2) + (tipoServicoOs == 'I' ? 0 : valorTotalServicos.GetValueOrDefault().Arredonda(2)),
                NumerosOrdemServico = null
            };

            return ofiValorOrdemServicoDoContatoModel;
        }

        #endregion

        #region Atualiza Nome e Documento do Cliente na Retirada
        /// <summary>
        /// Writes the name and document of the person who collected the vehicle onto the order
        /// named by the model's company, dealership and order number.
        /// </summary>
        public void AtualizaAssinaturaRetirada(GravaClienteRetiradaModel parametros, System.Data.IDbTransaction transaction = null)
        {
            string command = @"
                            UPDATE OFI_ORDEM_SERVICO
                            SET NOME_RETIRADA_CHECKOUT = :NomeRetiradaCheckout, DOCUMENTO_RETIRADA_CHECKOUT = :DocumentoRetiradaCheckout
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND NRO_OS = :NroOs";

            // Parameters bind by property name from the model, so its properties must match the
            // placeholders.
            DbContext.Execute(command, parametros, transaction, true);
        }

        #endregion

        #region Obter Situacao da Ordem de Servico
        /// <summary>
        /// Reads the order number, status, launch status and four type flags for a contact.
        /// AtualizarTipoServico uses it both for the current flag values and for the order number
        /// it stamps later.
        /// </summary>
        public OfiOrdemServicoSituacaoModel ObterSituacaoOrdemServico(int empresa, int revenda, long contato, System.Data.Common.DbTransaction dbTransaction = null)
        {
            string sql = @"Select NRO_OS as NroOS,
                                SITUACAO_OS as SituacaoOS,
                                SITUACAO_LANCAMENTO as SituacaoLancamento,
                                SERVICO_EXTERNO as ServicoExterno,
                                SERVICO_INTERNO as ServicoInterno,
                                SERVICO_GARANTIA as ServicoGarantia,
                                SERVICO_REVISAO as ServicoRevisao
                           from OFI_ORDEM_SERVICO
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";
            return DbContext.Obter<OfiOrdemServicoSituacaoModel>(sql,
                      new
                      {
                          empresa,
                          revenda,
                          contato
                      }, dbTransaction);
        }
        #endregion

        #region Atualizar Tipo Servico
        /// <summary>
        /// Recomputes the four type flags from the requests that exist on the contact. A type that
        /// has requests keeps its current positive value, or becomes 1 if it was 0. A type with no
        /// requests is written as 0. The PMS flag is not part of this update.
        /// </summary>
        public void AtualizarTipoServico(int empresa, int revenda, long contato, System.Data.Common.DbTransaction dbTransaction = null)
        {
            // The field is replaced with a new instance built on this module's DbContext before
            // the request types are read.
            ofiSolicitacaoModulo = new OfiSolicitacaoModulo(DbContext);

            OfiSolicitacaoTipoServicoExistenteModel ofiSolicitacaoTipoServicoExistenteModel = ofiSolicitacaoModulo.ObterTipoServicosExistentes(empresa, revenda, contato, dbTransaction);
            OfiOrdemServicoSituacaoModel ofiOrdemServicoSituacao = ObterSituacaoOrdemServico(empresa, revenda, contato, dbTransaction);

            // Every flag starts at 0, so a type without requests is written as 0 whatever it held
            // before.
            int situacaoExterno = 0,
                situacaoRevisao = 0,
                situacaoGarantia = 0,
                situacaoInterno = 0;

            // Trace: with an external request present, a current flag of 0 becomes 1 and a current
            // 2 stays 2. A negative current value matches neither test and ends as 0.
            if (ofiSolicitacaoTipoServicoExistenteModel.PossuiServicoExterno)
            {
                if (ofiOrdemServicoSituacao.ServicoExterno == 0)
                {
                    situacaoExterno = 1;
                }

                if (ofiOrdemServicoSituacao.ServicoExterno > 0)
                {
                    situacaoExterno = ofiOrdemServicoSituacao.ServicoExterno;
                }
            }

            if (ofiSolicitacaoTipoServicoExistenteModel.PossuiServicoRevisao)
            {
                if (ofiOrdemServicoSituacao.ServicoRevisao == 0)
                {
                    situacaoRevisao = 1;
                }

                if (ofiOrdemServicoSituacao.ServicoRevisao > 0)
                {
                    situacaoRevisao = ofiOrdemServicoSituacao.ServicoRevisao;
                }
            }

            if (ofiSolicitacaoTipoServicoExistenteModel.PossuiServicoGarantia)
            {
                if (ofiOrdemServicoSituacao.ServicoGarantia == 0)
                {
                    situacaoGarantia = 1;
                }

                if (ofiOrdemServicoSituacao.ServicoGarantia > 0)
                {
                    situacaoGarantia = ofiOrdemServicoSituacao.ServicoGarantia;
                }
            }

            if (ofiSolicitacaoTipoServicoExistenteModel.PossuiServicoInterno)
            {
                if (ofiOrdemServicoSituacao.ServicoInterno == 0)
                {
                    situacaoInterno = 1;
                }

                if (ofiOrdemServicoSituacao.ServicoInterno > 0)
                {
                    situacaoInterno = ofiOrdemServicoSituacao.ServicoInterno;
                }
            }

            // The update filters by contact without an order number, so every order of that
            // contact receives the same four values.
            string sql = @"Update OFI_ORDEM_SERVICO set 
                                SERVICO_EXTERNO = :situacaoExterno,
                                SERVICO_REVISAO = :situacaoRevisao,
                                SERVICO_GARANTIA = :situacaoGarantia,
                                SERVICO_INTERNO = :situacaoInterno
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            // Each of the four flags is always written, so this call also clears flags whose
            // request type is no longer present.
            DbContext.Execute(sql, new
            {
                situacaoExterno,
                situacaoRevisao,
                situacaoGarantia,
                situacaoInterno,
                empresa,
                revenda,
                contato
            }, dbTransaction, true);

            // Uses the order number read before the update to stamp the last-change date.
            AtualizarDataAlteracaoOs(empresa, revenda, ofiOrdemServicoSituacao.NroOS, dbTransaction);
        }

        #endregion

        #region Atualizar Data Alteracao Os
        /// <summary>
        /// Stamps DTA_ULTIMA_ALTERACAO on one order, selected by company, dealership and order
        /// number.
        /// </summary>
        public void AtualizarDataAlteracaoOs(int empresa, int revenda, int nroOs, System.Data.Common.DbTransaction dbTransaction = null)
        {
            // The timestamp comes from DataHoraBD rather than the application clock.
            string sql = @"Update OFI_ORDEM_SERVICO set DTA_ULTIMA_ALTERACAO = :dtaUltimaAlteracao
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NRO_OS  = :nroOs";

            // The timestamp is computed when this parameter object is built, just before the
            // update runs.
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                nroOs,
                dtaUltimaAlteracao = funcoesGerais.DataHoraBD()
            }, dbTransaction, true);
        }
        #endregion
    }
}
