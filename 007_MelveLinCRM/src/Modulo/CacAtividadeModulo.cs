/*
 * Records, reads and updates activity rows of CAC_ATIVIDADE for a ficha, each keyed by empresa,
 * revenda, contact, ficha and id and tagged with an activity code and a status letter. Inserts go
 * through PostCacAtividade: it may compute a scheduled contact date from workflow hours, calls
 * EfetuaAtualizacaoTemperatura to move the ficha temperature (which can insert an FSR row and
 * adjust a firm-order proposal), then takes the next id and inserts. Reads append formatted where
 * clauses to shared select constants. Each method runs on the shared Conexao instance, or on
 * DbContext when a transaction is passed. The fixed code-description lists feed
 * RetornaSQLCaseAtividade and RetornaDesAtividade, and ReagendarAtividade chains validation, a new
 * providencia and two inserts.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Data-access module for CAC_ATIVIDADE; several methods create further instances of it or of
    /// sibling modules rather than sharing this one.
    /// </summary>
    public class CacAtividadeModulo : BaseModulo
    {
        /// <summary>
        /// The seventeen codes declared just below, PH1 through VDG, joined by pipes, the same form
        /// as the alternation pattern given to Match in EfetuaAtualizacaoTemperatura.
        /// </summary>
        public const string AtividadesNaoGeramEvento = "PH1|PH2|HPP|PBR|CKL|COE|CVP|RBV|FWP|ISC|LIB|RNG|RCP|PRO|ACG|DCG|VDG";

        /// <summary>
        /// Activity codes as stored in COD_ATIVIDADE; the switches in EfetuaAtualizacaoTemperatura
        /// and ObterBuscaResgate compare against these exact strings, so a changed value silently
        /// drops that branch.
        /// </summary>
        public const string ProspectParaHot1 = "PH1";
        public const string ProspectParaHot2 = "PH2";
        public const string HotParaPedido = "HPP";
        public const string PesquisaBuscaResgate = "PBR";
        public const string CheckList = "CKL";
        public const string ConfirmacaoEntrega = "COE";
        public const string ColaboracaoVendas = "CVP";
        public const string RecepcaoBoasVindas = "RBV";
        public const string FollowUp = "FWP";
        public const string PesquisaISC = "ISC";
        public const string Liberacao = "LIB";
        public const string RedirecionarNegocio = "RNG";
        public const string Recepcao = "RCP";
        public const string Prospeccao = "PRO";
        public const string AlocacaoChassiGerente = "ACG";
        public const string DesalocacaoChassiGerente = "DCG";
        public const string VendaGerente = "VDG";
        /// <summary>
        /// Codes from here down are not part of AtividadesNaoGeramEvento; several of them (PNF,
        /// PFO, FSP, DES, BRE, EBR, VER, RVF, RVN, NEG, CNP, BFT, ENT) each select a temperature in
        /// EfetuaAtualizacaoTemperatura.
        /// </summary>
        public const string NegocioFechado = "PNF";
        public const string FirmOrder = "PFO";
        public const string FaturaSemPedido = "FSP";
        public const string Desistencia = "DES";
        public const string VendaPerdida = "BRE";
        public const string EntradaBuscaResgate = "EBR";
        public const string ResgateFicha = "VER";
        public const string FichaRevalidada = "RVF";
        public const string RevalidacaoNegocio = "RVN";
        public const string TentativaContato = "TCO";
        public const string TestDrive = "TDR";
        public const string RecusaTestDrive = "RTD";
        public const string FluxoShowRoom = "FSR";
        public const string Entrega = "ENT";
        public const string PrevisaoFatura = "FAT";
        public const string PrevisaoEmplacamento = "EMP";
        public const string SolicitacaoToken = "TOK";
        public const string Leads = "LEA";
        public const string Acompanhamento = "ACO";
        public const string LinkAvaliacaoProposta = "LAP";
        public const string UnlinkAvaliacaoProposta = "UAP";
        public const string Fatura = "BFT";
        public const string CancelamentoFatura = "CBF";
        public const string Qualificacao = "QUA";
        public const string Apresentacao = "APR";
        public const string Negociacao = "NEG";
        public const string CancelamentoPedido = "CNP";
        public const string CampanhaTDOS = "CTD";

        /// <summary>
        /// Named parameters are bound from CacAtividadeModel properties of the same name, so
        /// IdAtividade must already be set; PostCacAtividade assigns it just before running this.
        /// </summary>
        private const string SQL_INSERT_ATIVIDADE = @"insert into CAC_ATIVIDADE 
                                                ( ID_ATIVIDADE, EMPRESA, REVENDA, CONTATO, FICHA, COD_ATIVIDADE, STATUS, DTA_ATIVIDADE, DTA_CONTATO_AGENDADO, DTA_CONTATO_REALIZADO, OBSERVACAO, INTEGRADO,  PROVIDENCIA,  COD_TENTATIVA, TIPO_RESGATE, CHASSI, AVALIACAO) values 
                                                (:IdAtividade, :Empresa, :Revenda, :Contato, :Ficha, :Atividade, :Status, :DtaAtividade, :DtaContatoAgendado, :DtaContatoRealizado, :Observacao, :Integrado, :Providencia, :CodTentativa, :TipoResgate, :Chassi, :Avaliacao)";

        /// <summary>
        /// Column aliases equal the CacAtividadeModel property names so the mapper can fill the
        /// model; SQL_FROM is the matching table clause.
        /// </summary>
        private const string SQL_CAMPOS = @"select CA.ID_ATIVIDADE IdAtividade, 
                                           CA.EMPRESA Empresa, 
                                           CA.REVENDA Revenda, 
                                           CA.CONTATO Contato, 
                                           CA.FICHA Ficha, 
                                           CA.COD_ATIVIDADE Atividade, 
                                           CA.STATUS Status,
                                           CA.DTA_ATIVIDADE DtaAtividade, 
                                           CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                           CA.DTA_CONTATO_REALIZADO DtaContatoRealizado, 
                                           CA.OBSERVACAO Observacao,
                                           CA.INTEGRADO Integrado,
                                           CA.PROVIDENCIA Providencia,
                                           CA.COD_TENTATIVA CodTentativa,
                                           CA.TIPO_RESGATE TipoResgate,
                                           CA.CHASSI Chassi ";

        private const string SQL_FROM = " from CAC_ATIVIDADE CA ";

        /// <summary>
        /// Same column list with the FROM clause already attached, so the where constants below are
        /// appended directly and must begin with "where".
        /// </summary>
        private const string SQL_FROM_ATIVIDADE = @"select CA.ID_ATIVIDADE IdAtividade, 
                                           CA.EMPRESA Empresa, 
                                           CA.REVENDA Revenda, 
                                           CA.CONTATO Contato, 
                                           CA.FICHA Ficha, 
                                           CA.COD_ATIVIDADE Atividade, 
                                           CA.STATUS Status,
                                           CA.DTA_ATIVIDADE DtaAtividade, 
                                           CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                           CA.DTA_CONTATO_REALIZADO DtaContatoRealizado, 
                                           CA.OBSERVACAO Observacao,
                                           CA.INTEGRADO Integrado,
                                           CA.PROVIDENCIA Providencia,
                                           CA.COD_TENTATIVA CodTentativa,
                                           CA.TIPO_RESGATE TipoResgate,
                                           CA.CHASSI Chassi  from CAC_ATIVIDADE CA ";

        /// <summary>
        /// Adds model description, test-drive attribute list and plate through left joins, so an
        /// activity with no follow-up row for its chassi, or no test-drive row whose VERIFICADOR
        /// equals its PROVIDENCIA, still comes back with those columns null.
        /// </summary>
        private const string SQL_FROM_ATIVIDADE_MODELO = @"select CA.ID_ATIVIDADE IdAtividade, 
                                           CA.EMPRESA Empresa, 
                                           CA.REVENDA Revenda, 
                                           CA.CONTATO Contato, 
                                           CA.FICHA Ficha, 
                                           CA.COD_ATIVIDADE Atividade, 
                                           CA.STATUS Status,
                                           CA.DTA_ATIVIDADE DtaAtividade, 
                                           CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                           CA.DTA_CONTATO_REALIZADO DtaContatoRealizado, 
                                           CA.OBSERVACAO Observacao,
                                           CA.INTEGRADO Integrado,
                                           CA.PROVIDENCIA Providencia,
                                           CA.COD_TENTATIVA CodTentativa,
                                           CA.TIPO_RESGATE TipoResgate,
                                           CA.CHASSI Chassi       , VM.DES_MODELO ModeloDescricao,
                                                          CCT.LISTA_ATRIBUTOS ListaAtributos,
	                                                      OFS.PLACA
                                                     from CAC_ATIVIDADE CA
                                                     left join OFI_FICHA_SEGUIMENTO OFS on (OFS.EMPRESA = CA.EMPRESA and OFS.CHASSI = CA.CHASSI)
                                                     left join VEI_MODELO VM on (VM.EMPRESA = CA.EMPRESA and VM.MODELO = OFS.MODELO)
                                                     left join CAC_CONTATO_TESTDRIVE CCT on (CCT.EMPRESA = CA.EMPRESA and CCT.REVENDA = CA.REVENDA and CCT.CONTATO = CA.CONTATO and CCT.VERIFICADOR = CA.PROVIDENCIA)";

        /// <summary>
        /// Placeholders are filled by string.Format with empresa, revenda and id in that order.
        /// </summary>
        private const string SQL_WHERE_ID_ATIVIDADE = @"where CA.EMPRESA = {0} and CA.REVENDA = {1} and CA.ID_ATIVIDADE = {2} ";

        private const string SQL_WHERE_ID_ATIVIDADE_FICHA = @"where CA.EMPRESA = {0} and CA.REVENDA = {1} and CA.ID_ATIVIDADE = {2} and CA.FICHA = {3} ";

        /// <summary>
        /// Picks the newest row of the ficha whose code is in {3}; with no such row the subquery's
        /// null becomes -1 and the outer filter returns no row. {3} must be a quoted,
        /// comma-separated list as produced by MontaListaCodAtividade.
        /// </summary>
        private const string SQL_WHERE_ULTIMA_ATIVIDADE = @"where CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                                                        from CAC_ATIVIDADE CA2
                                                                                       where CA2.EMPRESA = {0}
                                                                                         and CA2.REVENDA = {1}
                                                                                         and CA2.FICHA = {2}
                                                                                         and CA2.COD_ATIVIDADE in ({3})),
                                                                                      -1)
                                                      and CA.EMPRESA = {0}
                                                      and CA.REVENDA = {1}
                                                      and CA.FICHA = {2}";

        /// <summary>
        /// The inner CA2.STATUS = CA.STATUS ties the max to each outer row's status, and the outer
        /// filter fixes that status to {4}, so the result is the newest row with that status among
        /// the codes in {3}.
        /// </summary>
        private const string SQL_WHERE_ULTIMA_ATIVIDADE_STATUS = @"where CA.ID_ATIVIDADE = COALESCE((select max(CA2.ID_ATIVIDADE)
                                                                                        from CAC_ATIVIDADE CA2
                                                                                       where CA2.EMPRESA = {0}
                                                                                         and CA2.REVENDA = {1}
                                                                                         and CA2.FICHA = {2}
                                                                                         and CA2.COD_ATIVIDADE in ({3})
                                                                                         and CA2.STATUS = CA.STATUS),
                                                                                      -1)
                                                              and CA.EMPRESA = {0}
                                                              and CA.REVENDA = {1}
                                                              and CA.FICHA = {2}
                                                              and CA.STATUS = '{4}'";

        /// <summary>
        /// Joins only on the ficha's main contact, so activities logged under other contacts of the
        /// ficha are left out.
        /// </summary>
        private const string SQL_JOIN_CAC_FICHA = " join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.CONTATO_PRINCIPAL = CA.CONTATO and CF.FICHA = CA.FICHA) ";

        /// <summary>
        /// Finds PH1, PH2 and HPP rows that still have no status and whose scheduled contact is
        /// earlier than {0}, together with the ficha temperature; CancelaControlesResgate sets
        /// STATUS to C on exactly such open rows, removing them from this query.
        /// </summary>
        private const string SQL_WHERE_INCLUIR_RESGATE = @"select CA.ID_ATIVIDADE IdAtividade, 
                                           CA.EMPRESA Empresa, 
                                           CA.REVENDA Revenda, 
                                           CA.CONTATO Contato, 
                                           CA.FICHA Ficha, 
                                           CA.COD_ATIVIDADE Atividade, 
                                           CA.STATUS Status,
                                           CA.DTA_ATIVIDADE DtaAtividade, 
                                           CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                           CA.DTA_CONTATO_REALIZADO DtaContatoRealizado, 
                                           CA.OBSERVACAO Observacao,
                                           CA.INTEGRADO Integrado,
                                           CA.PROVIDENCIA Providencia,
                                           CA.COD_TENTATIVA CodTentativa,
                                           CA.TIPO_RESGATE TipoResgate,
                                           CA.CHASSI Chassi , CF.TEMPERATURA  from CAC_ATIVIDADE CA  join CAC_FICHA CF on (CF.EMPRESA = CA.EMPRESA and CF.REVENDA = CA.REVENDA and CF.CONTATO_PRINCIPAL = CA.CONTATO and CF.FICHA = CA.FICHA)  where CA.STATUS is null    and CA.COD_ATIVIDADE in ('PH1', 'PH2', 'HPP')    and CA.DTA_CONTATO_AGENDADO < {0}";

        /// <summary>
        /// {3} and {4} sit inside quotes, so callers double any apostrophe before formatting; the
        /// count always yields one row.
        /// </summary>
        private const string SQL_QUANTIDADE_ATIVIDADE = @"select COALESCE(count(ID_ATIVIDADE),0)
                                                  from CAC_ATIVIDADE
                                                 where EMPRESA = {0}
                                                   and REVENDA = {1}
                                                   and FICHA = {2}
                                                   and COD_ATIVIDADE = '{3}'
                                                   and STATUS = '{4}' ";

        /// <summary>
        /// For each code on the ficha, takes the newest row that has any status, then keeps those
        /// whose status is P; a code whose latest statused row is R or C therefore contributes
        /// nothing even if older P rows exist.
        /// </summary>
        private const string SQL_WHERE_ATIVIDADES_PENDENTES = @"select CA.ID_ATIVIDADE IdAtividade, 
                                           CA.EMPRESA Empresa, 
                                           CA.REVENDA Revenda, 
                                           CA.CONTATO Contato, 
                                           CA.FICHA Ficha, 
                                           CA.COD_ATIVIDADE Atividade, 
                                           CA.STATUS Status,
                                           CA.DTA_ATIVIDADE DtaAtividade, 
                                           CA.DTA_CONTATO_AGENDADO DtaContatoAgendado,
                                           CA.DTA_CONTATO_REALIZADO DtaContatoRealizado, 
                                           CA.OBSERVACAO Observacao,
                                           CA.INTEGRADO Integrado,
                                           CA.PROVIDENCIA Providencia,
                                           CA.COD_TENTATIVA CodTentativa,
                                           CA.TIPO_RESGATE TipoResgate,
                                           CA.CHASSI Chassi  from CAC_ATIVIDADE CA  where CA.STATUS = 'P'
                                                           and CA.ID_ATIVIDADE in (select ID_ATIVIDADE 
                                                                                     from (select max(CA2.ID_ATIVIDADE) as ID_ATIVIDADE,
                                                                                                  CA2.COD_ATIVIDADE
		  	                                                             from CAC_ATIVIDADE CA2
				                                                            where CA2.EMPRESA = {0}
					                                                          and CA2.REVENDA = {1}
					                                                          and CA2.FICHA = {2}
					                                                          and CA2.STATUS is not null
					                                                        GROUP by CA2.COD_ATIVIDADE 
		                                                              ) A
	                                                              )";

        /// <summary>
        /// Groups by AVALIACAO, so each distinct evaluation above zero yields one row: the code of
        /// its newest activity among {3}. With LAP and UAP this tells whether each evaluation was
        /// last linked or unlinked.
        /// </summary>
        private const string SQL_AVALIACOES = @"select CA.AVALIACAO Avaliacao,
                                               CA.COD_ATIVIDADE CodAtividade
                                          from CAC_ATIVIDADE CA
                                         where CA.EMPRESA = {0}
                                           and CA.REVENDA = {1}
                                           and CA.FICHA = {2}
                                           and CA.ID_ATIVIDADE in (select MAX(CA2.ID_ATIVIDADE) from CAC_ATIVIDADE CA2
                                                                    where CA2.EMPRESA = {0}
                                                                      and CA2.REVENDA = {1}
                                                                      and CA2.FICHA = {2}
                                                                      and CA2.COD_ATIVIDADE in ({3})
                                                                      and CA2.AVALIACAO > 0
                                                                 group by CA2.AVALIACAO)";

        /// <summary>
        /// Built from DbContext and used only for transactional id generation; the
        /// non-transactional path creates its own FuncoesGerais.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Fragment filtering ACO rows by ficha, empresa, revenda, contact and status through named
        /// parameters; the same conditions are written out inline in RetornaDataContatoAgendado and
        /// ObterQuantidadeAgendamentosACO.
        /// </summary>
        private const string SQL_WHERE_AGENDAMENTOS = @"CA.FICHA = :ficha
                                                    AND CA.EMPRESA = :empresa
                                                    AND CA.REVENDA = :revenda
                                                    AND CA.COD_ATIVIDADE = 'ACO'
                                                    AND CA.CONTATO = :contato
                                                    AND CA.STATUS = :status";

        /// <summary>
        /// Chains to the context constructor with null; AgendarProximoPasso and ReagendarAtividade
        /// create instances this way.
        /// </summary>
        public CacAtividadeModulo() : this(null) { }

        public CacAtividadeModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Created after the base constructor so it receives DbContext as the base leaves it.
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Code-to-description table; RetornaSQLCaseAtividade turns every entry into a CASE branch
        /// and RetornaDesAtividade searches it, so adding an entry here changes both.
        /// </summary>
        public List<Atividade> AtvidadesFixas()
        {
            List<Atividade> ListaAtividadesFixas = new List<Atividade>()
            {
                new Atividade("ACO", "Acompanhamento"),
                new Atividade("AMC", "Cadastro de Cores"),
                new Atividade("AMD", "Cadastro de Modelos"),
                new Atividade("AMM", "Atualização Marcas e Modelos(usados)"),
                new Atividade("AOS", "Ordem de Serviço"),
                new Atividade("APR", "Apresentação do Veículo"),
                new Atividade("AVA", "Avaliação de Veículo Usado"),
                new Atividade("BFT", "Fatura"),
                new Atividade("BOK", "Booking"),
                new Atividade("BRE", "Venda Perdida"),
                new Atividade("CAU", "Cancelamento Entrada Usado"),
                new Atividade("CBF", "Cancelamento de Fatura"),
                new Atividade("CDV", "Cancelamento de Devolução"),
                new Atividade("CES", "Cancelamento de Entrada em Estoque"),
                new Atividade("CFP", "Cancelamento de Fatura sem Pedido"),
                new Atividade("CHK", "Checklist"),
                new Atividade("CIC", "Ciclo Selrozo"),
                new Atividade("CMC", "Confirmação Cadastro de Cores"),
                new Atividade("CMD", "Confirmação Cadastro de Modelos"),
                new Atividade("CNP", "Cancelamento de Pedido"),
                new Atividade("COS", "Cancelamento da Ordem de Serviço"),
                new Atividade("CWS", "Cancelamento de Wholesales"),
                new Atividade("DES", "Desistência"),
                new Atividade("DEV", "Devolução"),
                new Atividade("EBR", "Entrada Busca e Resgate"),
                new Atividade("EMP", "Previsão de Emplacamento"),
                new Atividade("ENT", "Entrega"),
                new Atividade("EST", "Entrada em Estoque"),
                new Atividade("ETU", "Entrada Usado"),
                new Atividade("FAT", "Previsão de Fatura"),
                new Atividade("FAU", "Faturamento de Usados"),
                new Atividade("FSP", "Fatura sem Pedido"),
                new Atividade("FSR", "Fluxo de Showroom"),
                new Atividade("LAF", "Link Avaliação Ficha"),
                new Atividade("LAP", "Link Avaliação Pedido"),
                new Atividade("LDU", "Link Dados Usado"),
                new Atividade("LEA", "Lead Digital"),
                new Atividade("MON", "Envio de Monitor"),
                new Atividade("NEG", "Negociação"),
                new Atividade("PAR", "Parâmetros de Revalidação Pedido"),
                new Atividade("PFO", "Firm Order"),
                new Atividade("PNF", "Negócio Fechado"),
                new Atividade("PRP", "Pre Paid"),
                new Atividade("QUA", "Qualificação"),
                new Atividade("RDF", "Ficha Redirecionada"),
                new Atividade("REV", "Revalidação de Pedido Fim Order"),
                new Atividade("RSB", "Subgrupos TDB(Acessórios)"),
                new Atividade("RTD", "Test Drive Recusado"),
                new Atividade("RVF", "Ficha Revalidada"),
                new Atividade("RVN", "Revalidação de Negócio"),
                new Atividade("SNC", "Sincronismo de Fatura"),
                new Atividade("STK", "Stock(Aviso de Faturamento)"),
                new Atividade("TCO", "Tentativa de Contato"),
                new Atividade("TDR", "Test Drive"),
                new Atividade("TEA", "Estoque Acessórios"),
                new Atividade("TOK", "Token"),
                new Atividade("TRF", "Transferência"),
                new Atividade("TVA", "Venda Acessorios"),
                new Atividade("TVAC", "Venda Acessorios"),
                new Atividade("TVAD", "Venda Acessorios"),
                new Atividade("TVAF", "Venda Acessorios"),
                new Atividade("UAF", "Unlink Avaliação Ficha"),
                new Atividade("UAP", "Unlink Avaliação Pedido"),
                new Atividade("UDU", "Unlink Dados Usado"),
                new Atividade("UPD", "Update Cancel Wholesales"),
                new Atividade("VEI", "Vehicle(Plano Mensal)"),
                new Atividade("VER", "Resgate de Ficha"),
                new Atividade("CNF", "Confirmar Check List de Entrega Técnica"),
                new Atividade("CTD", "Campanhas TDOS"),
                new Atividade("RNG", "Redirecionar Negócio"),
                new Atividade("CVP", "Colaboração de Vendas e Pós-vendas"),
                new Atividade("ISC", "Pesquisa ISC"),
                new Atividade("FWP", "Follow Up"),
                new Atividade("COE", "Confirmação de Entrega"),
                new Atividade("RBV", "Recepção de Boas-vindas"),
                new Atividade("LIB", "Liberação do Financeiro"),
                new Atividade("CKL", "Checklist de Liberação"),
                new Atividade("PBR", "Pesquisa Busca e Resgate"),
                new Atividade("HPP", "Hot Para Pedido"),
                new Atividade("PH1", "Prospect Para Hot-1"),
                new Atividade("PH2", "Prospect Para Hot-2"),
                new Atividade("FSB", "Fatura Sem Pedido"),
                new Atividade("RCP", "Recepção"),
                new Atividade("PRO", "Prospecção"),
                new Atividade("ACG", "Alocação do Chassi pelo Gerente"),
                new Atividade("DCG", "Desalocação do Chassi pelo Gerente"),
                new Atividade("VDG", "Venda Gerente"),
            };
            // A new list is built on every call, so a caller that edits it affects no other
            // caller.
            return ListaAtividadesFixas;
        }

        /// <summary>
        /// The three step codes offered for scheduling a next step; APR carries a different
        /// description here than in AtvidadesFixas.
        /// </summary>
        public List<Atividade> ComboboxProximoPassos()
        {
            List<Atividade> objAtividades = new List<Atividade>()
            {
                new Atividade("APR", "Apresentação do Produto"),
                new Atividade("NEG", "Negociação"),
                new Atividade("QUA", "Qualificação"),
            };
            return objAtividades;
        }

        /// <summary>
        /// Ficha stages in display order, from qualification through delivery.
        /// </summary>
        public List<Atividade> AtividadesFicha()
        {
            List<Atividade> ListaAtividadesFicha = new List<Atividade>()
            {
                new Atividade("QUA", "Qualificação"),
                new Atividade("APR", "Apresentação do Produto"),
                new Atividade("TDR", "Test-Drive"),
                new Atividade("RTD", "Test-Drive Recusado"),
                new Atividade("NEG", "Negociação"),
                new Atividade("9", "Pedido/Fatura"),
                new Atividade("LIB", "Liberação"),
                new Atividade("ENT", "Entrega"),
            };
            return ListaAtividadesFicha;
        }

        /// <summary>
        /// Derives a temperature code from the activity, compares it with the ficha's last
        /// temperature, and may insert an FSR row, reset a firm-order proposal and store the new
        /// temperature, in that order. An empty code means no change, so any activity outside the
        /// switch leaves the ficha untouched.
        /// </summary>
        public void EfetuaAtualizacaoTemperatura(CacAtividadeModel obj, bool desistencia = false, IDbTransaction transaction = null)
        {
            try
            {
                // && binds tighter than ||, so this reads (status R and not TCO) or (status P and
                // code EBR or RVN). Example: TCO realized is skipped, EBR pending enters, NEG
                // pending is skipped.
                if (obj.Status == "R" && obj.Atividade != TentativaContato || obj.Status == "P" && (obj.Atividade == EntradaBuscaResgate || obj.Atividade == RevalidacaoNegocio))
                {
                    // Created with the caller's transaction, and reused for the lookups and the
                    // final temperature update.
                    CacFichaModulo objCacFichaModulo = new CacFichaModulo(DbContext, transaction);

                    string codTemperatura = "";
                    switch (obj.Atividade)
                    {
                        case Negociacao:
                            codTemperatura = "A";
                            break;
                        case CancelamentoPedido:
                            codTemperatura = "A";
                            break;
                        case Entrega:
                            codTemperatura = "E";
                            break;
                        case Fatura:
                            codTemperatura = "F";
                            break;
                        case EntradaBuscaResgate:
                            codTemperatura = "D";
                            break;
                        case Desistencia:
                            // The desistencia flag picks X for DES; for RVN it yields K, and
                            // without it RVN sets nothing.
                            codTemperatura = desistencia ? "X" : "K";
                            break;
                        case RevalidacaoNegocio:
                            codTemperatura = desistencia ? "K" : "";
                            break;
                        case FaturaSemPedido:
                            codTemperatura = "P";
                            break;
                        case NegocioFechado:
                            codTemperatura = "P";
                            break;
                        case FirmOrder:
                            codTemperatura = "U";
                            break;
                        case VendaPerdida:
                            codTemperatura = "X";
                            break;
                        case ResgateFicha:
                            // VER and RVF return to A when the ficha already holds a realized NEG
                            // activity, otherwise to B.
                            codTemperatura = objCacFichaModulo.ExisteAtividadeNaFicha(obj.Empresa, obj.Revenda, obj.Ficha, Negociacao, "R") ? "A" : "B";
                            break;
                        case FichaRevalidada:
                            codTemperatura = objCacFichaModulo.ExisteAtividadeNaFicha(obj.Empresa, obj.Revenda, obj.Ficha, Negociacao, "R") ? "A" : "B";
                            break;
                        default:
                            break;
                    }

                    // The previous temperature is read before any change and drives the three
                    // checks below.
                    string potencialFichaAntiga = objCacFichaModulo.ObterUltimoPotencialTemperaturaFicha(Conexao.BancoDados(), obj.Empresa, obj.Revenda, obj.Ficha);

                    // A negotiation does not move a ficha whose last temperature matches U, P, F
                    // or E (ignoring case); clearing the code skips both the FSR event and the
                    // update.
                    if (obj.Atividade == Negociacao)
                    {
                        if (potencialFichaAntiga.Match("U|P|F|E", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success)
                        {
                            codTemperatura = "";
                        }
                    }

                    // Only when both old and new codes are known and differ is an FSR row
                    // inserted. Because FSR rows bypass this method in PostCacAtividade there is
                    // no recursion, and the FSR row takes its id before the triggering activity
                    // does.
                    if (!string.IsNullOrEmpty(potencialFichaAntiga))
                    {
                        if (!string.IsNullOrEmpty(codTemperatura))
                        {
                            if (potencialFichaAntiga != codTemperatura)
                            {
                                if (obj.Atividade != FluxoShowRoom &&
                                    !desistencia)
                                {
                                    GeraEventoFluxoShowRoom(obj.Empresa,
                                                            obj.Revenda,
                                                            obj.Ficha,
                                                            obj.Contato,
                                                            obj.DtaAtividade,
                                                            transaction);
                                }
                            }
                        }
                    }

                    // Runs when the ficha leaves U for another known temperature; only a move to P
                    // acts on the proposal, any other target just performs the lookup.
                    if (potencialFichaAntiga == "U" && potencialFichaAntiga != codTemperatura)
                    {
                        if (!string.IsNullOrEmpty(codTemperatura))
                        {
                            // Created with its parameterless constructor, so the proposal lookup
                            // does not receive this method's transaction.
                            VeiPropostaModulo objVeiPropostaModulo = new VeiPropostaModulo();

                            int propostaDaFicha = objVeiPropostaModulo.ObterPropostaFicha(obj.Empresa, obj.Revenda, obj.Contato);
                            // A result above zero is taken as a proposal found for the contact;
                            // otherwise nothing further happens.
                            if (propostaDaFicha > 0)
                            {
                                VeiPropostaModel objProposta = objVeiPropostaModulo.GetVeiProposta(obj.Empresa, obj.Revenda, propostaDaFicha);

                                FirmOrderModulo objFirmOrderModulo = new FirmOrderModulo(DbContext, transaction);
                                if (codTemperatura == "P")
                                {
                                    objFirmOrderModulo.AtualizaPropostaFirmOrder(obj.Empresa, obj.Revenda, objProposta.Proposta, "N");
                                }

                                // A null Pedido makes the lifted comparison false, so .Value is
                                // reached only when a pedido exists.
                                if (objProposta.Pedido > 0 &&
                                    codTemperatura == "P")
                                {
                                    objFirmOrderModulo.AtualizaPedidoOrdemPedido(objProposta.Empresa, objProposta.Pedido.Value, null, transaction);
                                }
                            }
                        }
                    }

                    // Written last so the FSR and proposal checks above compare against the old
                    // value.
                    if (!string.IsNullOrEmpty(codTemperatura))
                    {
                        objCacFichaModulo.AtualizaTemperatura(obj.Empresa, obj.Revenda, obj.Ficha, codTemperatura);
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception whose message is this prefix plus the inner
                // message; the inner exception is not attached.
                throw new Exception("Falha ao atualizar temperatura: " + ex.Message);
            }
        }

        /// <summary>
        /// Inserts a realized FSR row stamped now, recording the passed activity date as the
        /// contact-realized date; EfetuaAtualizacaoTemperatura calls it when a temperature changes.
        /// </summary>
        public void GeraEventoFluxoShowRoom(int Empresa,
                                            int Revenda,
                                            long Ficha,
                                            long Contato,
                                            DateTime? DtaAtividade,
                                            IDbTransaction transaction = null)
        {
            CacAtividadeModel obj = new CacAtividadeModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Ficha = Ficha,
                Contato = Contato,
                Atividade = FluxoShowRoom,
                Status = "R",
                DtaAtividade = DateTime.Now,
                DtaContatoAgendado = null,
                DtaContatoRealizado = DtaAtividade,
                Observacao = null,
                Integrado = "N"
            };
            // The FSR code makes PostCacAtividade skip the temperature step, and the false flags
            // keep the scheduling branch off for this row.
            PostCacAtividade(obj, false, false, transaction);
        }

        #region CRUD

        /// <summary>
        /// Inserts one activity and returns its new id. Order: optional scheduled-date recompute,
        /// observation truncation, temperature update (skipped for FSR), id allocation, insert.
        /// Every failure is rethrown as a plain Exception carrying the inner message.
        /// </summary>
        public long PostCacAtividade(CacAtividadeModel obj, bool buscaResgate = false, bool desistencia = false, IDbTransaction transaction = null)
        {
            try
            {
                // PH1 and PH2 always get their scheduled date recomputed, overwriting any date the
                // caller set; other codes only when buscaResgate is set and a date exists.
                // DtaAtividade must have a value here. Example: PH1 at 10:00 with HORAS_HOT1 of 4
                // is scheduled for 14:00.
                if ((buscaResgate && obj.DtaContatoAgendado != null) || (obj.Atividade == ProspectParaHot1 || obj.Atividade == ProspectParaHot2))
                {
                    obj.DtaContatoAgendado = RetornaDataAgendada(obj.DtaAtividade.Value, ObterBuscaResgate(obj));
                }
                // Observacao is passed through the Truncate extension with 700 before both the
                // temperature step and the insert.
                obj.Observacao = obj.Observacao.Truncate(700);
                if (obj.Atividade != FluxoShowRoom)
                {
                    EfetuaAtualizacaoTemperatura(obj, desistencia, transaction);
                }

                // The id is allocated after the temperature step, so an FSR row inserted there
                // always receives a lower id than this activity.
                obj.IdAtividade = BuscaProximoNumeroIdAtividade(obj.Empresa, obj.Revenda, transaction);
                // Without a transaction the insert runs on the shared connection; with one it goes
                // through DbContext inside that transaction.
                if (transaction == null)
                {
                    Conexao.GetInstance().ManipulasiData(SQL_INSERT_ATIVIDADE, obj);
                }
                else
                {
                    DbContext.Execute(SQL_INSERT_ATIVIDADE, obj, transaction, true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao inserir na tabela CAC_ATIVIDADE. " + ex.Message);
            }
            // IdAtividade was assigned above, so .Value always has a value once the insert
            // succeeds.
            return obj.IdAtividade.Value;
        }

        /// <summary>
        /// Gets the next ID_ATIVIDADE for the empresa and revenda from FuncoesGerais; a transaction
        /// selects the variant that runs inside it using the field instance.
        /// </summary>
        private long BuscaProximoNumeroIdAtividade(int empresa, int revenda, IDbTransaction transaction = null)
        {
            if (transaction == null)
            {
                return new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "CAC_ATIVIDADE", "ID_ATIVIDADE", 1, "", 0); 
            }
            else
                return funcoesGerais.BuscaProximoNumeroTran(empresa, revenda, "CAC_ATIVIDADE", "ID_ATIVIDADE", 1, "", 0, transaction);
        }

        /// <summary>
        /// Builds the SET list from the model: STATUS, OBSERVACAO and INTEGRADO always; the agenda
        /// date only for status P; the realized date for status R or when forced; PROVIDENCIA,
        /// COD_TENTATIVA and TIPO_RESGATE only when non-null, so null leaves the stored value
        /// rather than clearing it.
        /// </summary>
        public void PutCacAtividade(CacAtividadeModel obj, bool atualizaDataAtividade = false, bool atualizaDataContatoRealizado = false, IDbTransaction transaction = null)
        {
            try
            {
                obj.Observacao = obj.Observacao.Truncate(700);
                // Each optional fragment ends with a comma and is followed by the fixed OBSERVACAO
                // and INTEGRADO lines, so the list stays valid. Example: status R with Providencia
                // 5 sets STATUS, DTA_CONTATO_REALIZADO, PROVIDENCIA, OBSERVACAO and INTEGRADO.
                string sql = $@"update CAC_ATIVIDADE set STATUS = :Status, 
                                 { (atualizaDataAtividade ? "DTA_ATIVIDADE = :DtaAtividade," : "")}
                                 { (obj.Status == "P" ? "DTA_CONTATO_AGENDADO = :DtaContatoAgendado," : "")}
                                 { (obj.Status == "R" | atualizaDataContatoRealizado ? "DTA_CONTATO_REALIZADO = :DtaContatoRealizado," : "")}
                                 { (obj.Providencia != null ? "PROVIDENCIA = :Providencia," : "")}
                                 { (obj.CodTentativa != null ? "COD_TENTATIVA = :CodTentativa," : "")}
                                 { (obj.TipoResgate != null ? "TIPO_RESGATE = :TipoResgate," : "")}
                                                        OBSERVACAO = :Observacao,
                                                        INTEGRADO = :Integrado
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda 
                                  and CONTATO = :Contato
                                  and FICHA = :Ficha
                                  and COD_ATIVIDADE = :Atividade
                                  and ID_ATIVIDADE = :IdAtividade";
                // The where clause uses the full key, including contact and code, so a model whose
                // contact or code differs from the stored row updates nothing.
                if (transaction == null)
                {
                    Conexao.GetInstance().Execute(sql, obj);
                }
                else
                {
                    DbContext.Execute(sql, obj, transaction, true);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar na tabela CAC_ATIVIDADE. " + ex.Message);
            }
        }

        /// <summary>
        /// Returns raw rows for a ficha, newest first, narrowed by whichever of contact, status and
        /// code the model supplies.
        /// </summary>
        public DataTable GetCacAtividade(CacAtividadeModel obj)
        {
            try
            {
                string sql = @"  select CA.DTA_CONTATO_AGENDADO, 
                         CA.DTA_CONTATO_REALIZADO, 
                         CA.COD_ATIVIDADE, 
                         CA.OBSERVACAO,
                        CA.STATUS, 
                         CA.CONTATO, 
                         CA.ID_ATIVIDADE, 
                         CA.PROVIDENCIA
                    from CAC_ATIVIDADE CA 
                  where CA.EMPRESA = " + obj.Empresa.ToString() + @"
                    and CA.REVENDA = " + obj.Revenda.ToString() + @"
                    and CA.FICHA = " + obj.Ficha.ToString();
                // A contact of zero or less means all contacts of the ficha.
                if (obj.Contato > 0)
                {
                    sql = sql + @"
                    and CA.CONTATO = " + obj.Contato.ToString();
                }
                if (obj.Status != null)
                {
                    sql = sql + @"
                    and CA.STATUS = '" + obj.Status.Replace("'", "''") + @"'";
                    // For status P with no code, only rows that are the newest of their code on
                    // the ficha survive, so a pending row already followed by another row of the
                    // same code is dropped.
                    if (obj.Status == "P" && obj.Atividade == null)
                    {
                        sql += @"and CA.ID_ATIVIDADE in (select max(CA2.ID_ATIVIDADE)
                                                           from CAC_ATIVIDADE CA2
                                                          where CA2.EMPRESA = " + obj.Empresa + @"
                                                            and CA2.REVENDA = " + obj.Revenda + @"
                                                            and CA2.FICHA = " + obj.Ficha + @"
                                                       group by CA2.COD_ATIVIDADE)";
                    }
                }
                // Both null and empty code mean any code.
                if (obj.Atividade != "" &&
                    obj.Atividade != null)
                {
                    sql = sql + @"
                        and CA.COD_ATIVIDADE = '" + obj.Atividade.Replace("'", "''") + @"'";
                }

                sql += " order by CA.ID_ATIVIDADE desc ";

                return Conexao.GetInstance().GetData(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar na tabela CAC_ATIVIDADE. " + ex.Message);
            }
        }

        /// <summary>
        /// Single row by id within empresa and revenda.
        /// </summary>
        public CacAtividadeModel GetCacAtividade(int Empresa, int Revenda, long IdAtividade)
        {
            string sql = SQL_FROM_ATIVIDADE + string.Format(SQL_WHERE_ID_ATIVIDADE, Empresa, Revenda, IdAtividade);
            return Conexao.GetInstance().Obter<CacAtividadeModel>(sql, true);
        }

        public CacAtividadeModel GetCacAtividade(int Empresa, int Revenda, long IdAtividade, long Ficha)
        {
            // Same lookup, also requiring the row to belong to the given ficha.
            string sql = SQL_FROM_ATIVIDADE + string.Format(SQL_WHERE_ID_ATIVIDADE_FICHA, Empresa, Revenda, IdAtividade, Ficha);
            return Conexao.GetInstance().Obter<CacAtividadeModel>(sql, true);
        }

        public CacAtividadeModel GetCacAtividade(int Empresa, int Revenda, long Ficha, string CodAtividade)
        {
            // Latest row of the ficha among the codes in CodAtividade; see MontaListaCodAtividade
            // for accepted input.
            string sql = SQL_FROM_ATIVIDADE + string.Format(SQL_WHERE_ULTIMA_ATIVIDADE, Empresa, Revenda, Ficha, MontaListaCodAtividade(CodAtividade));
            return Conexao.GetInstance().Obter<CacAtividadeModel>(sql, true);
        }

        public CacAtividadeModel GetCacAtividade(int Empresa, int Revenda, long Ficha, string CodAtividade, char Status)
        {
            // Latest row among the codes whose status equals the given character.
            string sql = SQL_FROM_ATIVIDADE + string.Format(SQL_WHERE_ULTIMA_ATIVIDADE_STATUS, Empresa, Revenda, Ficha, MontaListaCodAtividade(CodAtividade), Status.ToString().Replace("'", "''"));
            return Conexao.GetInstance().Obter<CacAtividadeModel>(sql, true);
        }

        /// <summary>
        /// Normalises a comma-separated code list into SQL literals: trims each item, strips one
        /// pair of enclosing apostrophes, doubles any left and re-quotes it. Example: " 'PH1', PH2"
        /// gives "'PH1','PH2'"; null is returned unchanged and an empty string gives "''".
        /// </summary>
        private static string MontaListaCodAtividade(string codAtividade)
        {
            if (codAtividade == null)
            {
                return codAtividade;
            }
            List<string> codigos = new List<string>();
            foreach (string item in codAtividade.Split(','))
            {
                string codigo = item.Trim();
                if (codigo.Length >= 2 && codigo.StartsWith("'") && codigo.EndsWith("'"))
                {
                    codigo = codigo.Substring(1, codigo.Length - 2);
                }
                codigos.Add("'" + codigo.Replace("'", "''") + "'");
            }
            return string.Join(",", codigos);
        }

        /// <summary>
        /// Closes every open PH1, PH2 and HPP row of the ficha (status still null) by setting C;
        /// rows already holding a status are left alone.
        /// </summary>
        public void CancelaControlesResgate(int Empresa, int Revenda, long Ficha)
        {
            string sql = $@"UPDATE CAC_ATIVIDADE set STATUS = 'C'
                                   where EMPRESA = {Empresa}
                                     and REVENDA = {Revenda}
                                     and FICHA = {Ficha}
                                     and STATUS is null
                                     and COD_ATIVIDADE in ('PH1','PH2','HPP')";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// Stores the justification fields for one activity, matched by id, empresa, revenda,
        /// contact and ficha.
        /// </summary>
        public void UsuarioJustificativa(JustificarAtividadeModel Obj)
        {
            string sql = @"update CAC_ATIVIDADE set DATA_JUSTIFICATIVA = :DataJustificativa,
                                                     MOTIVO_BLOQUEIO = :MotivoBloqueio,
                                                     JUSTIFICATIVA_BLOQUEIO = :JustificativaBloqueio,
                                                     AGENDA_DESBLOQUEADA = :AgendaDesbloqueada
                                   where ID_ATIVIDADE = :IdAtividade
                                     and EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and FICHA = :Ficha ";

            Conexao.GetInstance().ManipulasiData(sql, Obj);
        }

        /// <summary>
        /// Sets only AGENDA_DESBLOQUEADA, using the same key as UsuarioJustificativa.
        /// </summary>
        public void DesbloquearAgenda(JustificarAtividadeModel Obj)
        {
            string sql = @"update CAC_ATIVIDADE set AGENDA_DESBLOQUEADA = :AgendaDesbloqueada
                                   where ID_ATIVIDADE = :IdAtividade
                                     and EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and CONTATO = :Contato
                                     and FICHA = :Ficha ";

            Conexao.GetInstance().ManipulasiData(sql, Obj);
        }

        /// <summary>
        /// Posts a pending row for the chosen step, stamped now, on a fresh module instance without
        /// a transaction, so it goes through the full PostCacAtividade path including the
        /// temperature step.
        /// </summary>
        public void AgendarProximoPasso(AgendarProximoPassoModel pFiltro)
        {
            try
            {
                CacAtividadeModel cacModel = new CacAtividadeModel
                {
                    Empresa = pFiltro.Empresa,
                    Revenda = pFiltro.Revenda,
                    Contato = pFiltro.Contato,
                    Ficha = pFiltro.Ficha,
                    Atividade = pFiltro.Atividade,
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.DtaContatoAgendado,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.Observacao,
                    Integrado = "N",
                };

                CacAtividadeModulo cacAtividademodulo = new CacAtividadeModulo();
                cacAtividademodulo.PostCacAtividade(cacModel);
            }
            catch (Exception ex)
            {
                // Rethrows with the same message only; the original exception is not attached.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// A null Atividade or Status becomes an empty literal in the format, so the filter turns
        /// into = '' and counts only rows holding an empty string.
        /// </summary>
        public int ObterQtdAtividade(int Empresa, int Revenda, long Ficha, string Atividade, string Status)
        {
            string sql = string.Format(SQL_QUANTIDADE_ATIVIDADE, Empresa, Revenda, Ficha, Atividade?.Replace("'", "''"), Status?.Replace("'", "''"));
            return Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt();
        }

        /// <summary>
        /// True when at least one row has this code and status on the ficha.
        /// </summary>
        public bool ExisteAtividadeNaFicha(int Empresa, int Revenda, long Ficha, string Atividade, string Status)
        {
            return ObterQtdAtividade(Empresa, Revenda, Ficha, Atividade, Status) > 0;
        }

        public bool ExisteAtividadeNaFichaSemCancelamento(int Empresa, int Revenda, long Ficha, string Atividade, string Status, string AtividadeCancelamento)
        {
            // A null id compares false against zero, so no match gives false.
            return ObterIdAtividadeNaFichaSemCancelamento(Empresa, Revenda, Ficha, Atividade, Status, AtividadeCancelamento) > 0;
        }

        /// <summary>
        /// Returns the id of a row with the code and status created after the latest cancellation
        /// code on the ficha; with no cancellation the floor is 0. Example: NEG R id 50 and CNP id
        /// 60 give null; a later NEG R id 70 gives 70. More than one row can match the query.
        /// </summary>
        public int? ObterIdAtividadeNaFichaSemCancelamento(int Empresa, int Revenda, long Ficha, string Atividade, string Status, string AtividadeCancelamento)
        {
            string sql = @"select 
                                ID_ATIVIDADE
                              from CAC_ATIVIDADE
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and FICHA = :Ficha
                               and COD_ATIVIDADE = :Atividade
                               and STATUS = :Status
                               and ID_ATIVIDADE > (select coalesce(max(ID_ATIVIDADE),0)
                                                     from CAC_ATIVIDADE
                                                    where EMPRESA = :Empresa
                                                      and REVENDA = :Revenda
                                                      and FICHA = :Ficha
                                                      and COD_ATIVIDADE = :AtividadeCancelamento)";

            return DbContext.ObterScalar<int?>(sql,
                new
                {
                    Empresa,
                    Revenda,
                    Ficha,
                    Atividade,
                    Status,
                    AtividadeCancelamento,
                });
        }

        public List<CacAtividadeTemperaturaModel> ObterAtividadesResgatar()
        {
            // The current time is formatted for the active database, so "overdue" means scheduled
            // before the moment of the call.
            string sql = string.Format(SQL_WHERE_INCLUIR_RESGATE, CNPUtils.DataHoraPSql(DateTime.Now, Conexao.GetInstance().BancoDeDados));
            return Conexao.GetInstance().ObterLista<CacAtividadeTemperaturaModel>(sql, true);
        }

        /// <summary>
        /// Same count as ObterQtdAtividade, returned as whether it exceeds zero.
        /// </summary>
        public bool VerificaQtdAtividade(int Empresa, int Revenda, long Ficha, string Atividade, string Status)
        {
            string sql = string.Format(SQL_QUANTIDADE_ATIVIDADE, Empresa, Revenda, Ficha, Atividade?.Replace("'", "''"), Status?.Replace("'", "''"));

            if (Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt() > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the ficha's main contact; when the ficha does not exist the table is empty and
        /// Rows[0] throws.
        /// </summary>
        public int ObterContatoPrincipal(int Empresa, int Revenda, long Ficha)
        {
            string sql = $@"select CONTATO_PRINCIPAL
                              from CAC_FICHA
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and FICHA = {Ficha}";

            return Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt();
        }

        /// <summary>
        /// Finds the workflow hours for the family of interest of the ficha's main contact and
        /// picks the column for the activity code. With no matching row, or a code outside the
        /// switch, the result is 24. With several interest rows only the first is read.
        /// </summary>
        public int ObterBuscaResgate(CacAtividadeModel obj)
        {
            string sql = $@"select TPW.HORAS_HOT1,
                                   TPW.HORAS_HOT2,
                                   TPW.HORAS_PEDIDO,
                                   TPW.HORAS_BUSCA_RESGATE
                              from CAC_FICHA CF
                             inner join CAC_INTERESSE CI on (CI.EMPRESA = CF.EMPRESA and
                                                            CI.REVENDA = CF.REVENDA and
                                                            CI.CONTATO = CF.CONTATO_PRINCIPAL)
                             inner join VEI_FAMILIA VF on (VF.EMPRESA = CI.EMPRESA and
                                                          VF.FAMILIA = CI.FAMILIA)
                             inner join TOY_PARAMETRO_WORKFLOW TPW on (TPW.EMPRESA = CF.EMPRESA and
                                                                      TPW.REVENDA = CF.REVENDA and
                                                                      TPW.FAMILIA = VF.FAMILIA)
                             where CF.EMPRESA = {obj.Empresa}
                               and CF.REVENDA = {obj.Revenda}
                               and CF.FICHA = {obj.Ficha}";

            DataTable resultado = Conexao.GetInstance().GetData(sql).Tables[0];
            int horas = 24;

            if (resultado.Rows.Count > 0)
            {
                switch (obj.Atividade)
                {
                    case ProspectParaHot1:
                        horas = resultado.Rows[0]["HORAS_HOT1"].ToString().ToInt();
                        break;
                    case ProspectParaHot2:
                        horas = resultado.Rows[0]["HORAS_HOT2"].ToString().ToInt();
                        break;
                    case RevalidacaoNegocio:
                        horas = resultado.Rows[0]["HORAS_PEDIDO"].ToString().ToInt();
                        break;
                    case PesquisaBuscaResgate:
                        horas = resultado.Rows[0]["HORAS_BUSCA_RESGATE"].ToString().ToInt();
                        break;
                    default:
                        break;
                }
            }
            return horas;
        }

        /// <summary>
        /// Adds the hours and pushes results outside business hours to 08:00: hour 18 or later
        /// moves to 08:00 next day, hour 8 or earlier to 08:00 that day. Examples: 16:00 plus 3
        /// gives 08:00 next day; 03:00 and 08:30 both become 08:00 the same day; 10:00 plus 24
        /// stays 10:00.
        /// </summary>
        public DateTime RetornaDataAgendada(DateTime DtaAtividade, int QtdHoras)
        {
            DateTime dtAgendada = DtaAtividade.AddHours(QtdHoras);
            if ((dtAgendada.Hour <= 8 || dtAgendada.Hour >= 18))
            {
                if (dtAgendada.Hour >= 18)
                {
                    dtAgendada = dtAgendada.AddDays(1);
                }
                dtAgendada = new DateTime(dtAgendada.Year, dtAgendada.Month, dtAgendada.Day, 8, 0, 0);
            }
            return dtAgendada;
        }

        /// <summary>
        /// One row per activity of the contact, so a ficha repeats once for each of its activities.
        /// </summary>
        public DataTable ObterFichaContato(int empresa, int revenda, long contato)
        {
            try
            {
                string sql = @"  select FICHA 
                    from CAC_ATIVIDADE 
                  where EMPRESA = " + empresa + @"
                    and REVENDA = " + revenda + @"
                    and CONTATO = " + contato + @"";

                return Conexao.GetInstance().GetData(sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao buscar na tabela CAC_ATIVIDADE. " + ex.Message);
            }
        }

        /// <summary>
        /// Builds a SQL CASE mapping each fixed code in Campo to its description, or with the flag
        /// to "code - description" concatenated in the current database's dialect; codes not listed
        /// fall through ELSE to the raw field. Example: " CASE CA.COD_ATIVIDADE WHEN 'ACO' THEN
        /// 'Acompanhamento' ... ELSE CA.COD_ATIVIDADE END ".
        /// </summary>
        public string RetornaSQLCaseAtividade(string Campo, bool RetornaCodAtividade = false)
        {
            List<Atividade> ListaAtividades = AtvidadesFixas();
            string sql = " CASE " + Campo;
            foreach (Atividade objLista in ListaAtividades)
            {
                sql += " WHEN '" + objLista.CodAtividade + "' THEN " + (RetornaCodAtividade ? CNPUtils.SQLConcatCampos(Conexao.BancoDados(), new string[] { "'" + objLista.CodAtividade + "'", "' - '", "'" + objLista.DesAtividade + "'" }) : "'" + objLista.DesAtividade + "'");
            }
            sql += " ELSE " + Campo + " END ";
            return sql;
        }

        /// <summary>
        /// Scheduled date of the newest pending ACO row for this ficha and contact that has a date
        /// and no providencia; rows are ordered newest first.
        /// </summary>
        public CacAtividadeDtaModel RetornaDataContatoAgendado(long ficha, int empresa, int revenda, long contato)
        {
            string joinPrincipalSql = @"SELECT DTA_CONTATO_AGENDADO DtaContatoAgendado
                            FROM CAC_ATIVIDADE CA 
                            WHERE CA.FICHA = :ficha
                                                    AND CA.EMPRESA = :empresa
                                                    AND CA.REVENDA = :revenda
                                                    AND CA.COD_ATIVIDADE = 'ACO'
                                                    AND CA.CONTATO = :contato
                                                    AND CA.STATUS = :status
                            AND PROVIDENCIA IS NULL
                            AND DTA_CONTATO_AGENDADO IS NOT NULL
                            ORDER BY ID_ATIVIDADE DESC";

            return DbContext.Obter<CacAtividadeDtaModel>(joinPrincipalSql,
            new
            {
                ficha,
                empresa,
                revenda,
                contato,
                status = "P"
            });
        }

        /// <summary>
        /// Counts ACO rows for the ficha and contact; for P it counts those with a date and no
        /// providencia, for any other status those with a providencia and no date.
        /// </summary>
        public int ObterQuantidadeAgendamentosACO(long ficha, int empresa, int revenda, long contato, string status)
        {
            string joinPrincipalSql = @"SELECT COUNT(ID_ATIVIDADE)
                            FROM CAC_ATIVIDADE CA 
                            WHERE CA.FICHA = :ficha
                                                    AND CA.EMPRESA = :empresa
                                                    AND CA.REVENDA = :revenda
                                                    AND CA.COD_ATIVIDADE = 'ACO'
                                                    AND CA.CONTATO = :contato
                                                    AND CA.STATUS = :status ";

            if (status == "P")
            {
                joinPrincipalSql += @"AND PROVIDENCIA IS NULL
                          AND DTA_CONTATO_AGENDADO IS NOT NULL";
            }
            else
            {
                joinPrincipalSql += @"AND PROVIDENCIA IS NOT NULL
                          AND DTA_CONTATO_AGENDADO IS NULL";
            }


            return DbContext.ExecuteScalar<int>(joinPrincipalSql,
            new
            {
                ficha,
                empresa,
                revenda,
                contato,
                status
            });
        }

        /// <summary>
        /// Looks the code up in the fixed list; an unknown code is used as its own description.
        /// With the flag, the unquoted code, separator and description go to SQLConcatCampos,
        /// whereas RetornaSQLCaseAtividade wraps each part in quotes first.
        /// </summary>
        public string RetornaDesAtividade(string Atividade, bool RetornaCodAtividade = false)
        {
            var objAtividade = AtvidadesFixas().Find(x => x.CodAtividade == Atividade);
            if (objAtividade == null)
            {
                objAtividade = new(Atividade, Atividade);
            }
            return (RetornaCodAtividade ? CNPUtils.SQLConcatCampos(Conexao.BancoDados(), new string[] { objAtividade.CodAtividade, " - ", objAtividade.DesAtividade }) : objAtividade.DesAtividade);
        }

        /// <summary>
        /// Unions pending TDR rows not yet matched by a result, realized TDR rows and refused RTD
        /// rows with status N, plus for some brands cancelled TDR rows that still have a test-drive
        /// agenda entry; then appends the attribute text to each row's observation.
        /// </summary>
        public List<CacAtividadeModeloModel> ObterAtividadesTestDrive(int Empresa, int Revenda, long Ficha)
        {
            string sqlFromTestDrive = SQL_FROM_ATIVIDADE_MODELO;
            // A pending TDR row is dropped when another TDR row of the same contact is realized
            // with the same realized date, or cancelled with an activity date equal to this row's
            // realized date; the subquery does not filter by ficha.
            string sqlWhereTestDrive = $@"where CA.EMPRESA = {Empresa}
                                and CA.REVENDA = {Revenda}
                                and CA.COD_ATIVIDADE = '{TestDrive}'
                                and CA.STATUS = 'P'
                                and CA.FICHA = {Ficha}
                                and not exists(select CA2.ID_ATIVIDADE
                                                from CAC_ATIVIDADE CA2
                                            where CA2.EMPRESA = CA.EMPRESA
                                                and CA2.REVENDA = CA.REVENDA
                                                and CA2.ID_ATIVIDADE <> CA.ID_ATIVIDADE
                                                and CA2.COD_ATIVIDADE = CA.COD_ATIVIDADE
                                                and CA2.CONTATO = CA.CONTATO
                                                and((CA2.STATUS = 'R'
                                                and CA2.DTA_CONTATO_REALIZADO = CA.DTA_CONTATO_REALIZADO)
                                                or(CA2.STATUS = 'C'
                                                and CA2.DTA_ATIVIDADE = CA.DTA_CONTATO_REALIZADO)))";

            // UNION removes duplicate rows across the branches.
            string sql = $@"{sqlFromTestDrive}
                                {sqlWhereTestDrive} " +

                                $@"union
                                {sqlFromTestDrive}
                                 where CA.EMPRESA = {Empresa}
                                 and CA.REVENDA = {Revenda}
                                 and CA.COD_ATIVIDADE = '{TestDrive}'
                                 and CA.STATUS = 'R'
                                 and CA.FICHA = {Ficha} " +

                                $@"union
                                {sqlFromTestDrive}
                                 where CA.EMPRESA = {Empresa}
                                 and CA.REVENDA = {Revenda}
                                 and CA.COD_ATIVIDADE = '{RecusaTestDrive}'
                                 and CA.STATUS = 'N'
                                 and CA.FICHA = {Ficha}";

            string marcaConcessionaria = GerMarcaModulo.ObterMarca(Empresa, Revenda);

            // The extra branch applies only when VerificaMarca accepts the dealer's brand against
            // the pattern given here.
            if (CNPMarcas.VerificaMarca(marcaConcessionaria, "TOYO|LX"))
            {
                sql +=
                    $@" union {sqlFromTestDrive}
                                 where CA.EMPRESA = {Empresa}
                                 and CA.REVENDA = {Revenda}
                                 and CA.COD_ATIVIDADE = '{TestDrive}'
                                 and CA.STATUS = 'C'
                                 and CA.FICHA = {Ficha} " +
                    $@"AND EXISTS (SELECT EMPRESA FROM VEI_AGENDA_TESTDRIVE 
                                    WHERE EMPRESA = CA.EMPRESA 
                                    AND REVENDA = CA.REVENDA 
                                    AND CHASSI = CA.CHASSI 
                                    AND DTA_AGENDAMENTO = CA.DTA_CONTATO_AGENDADO) ";
            }

            var retorno = Conexao.GetInstance().ObterLista<CacAtividadeModeloModel>(sql, true);

            foreach (var item in retorno)
            {
                // The stored attribute list is replaced by its text form and also appended in
                // upper case to Observacao.
                if (!string.IsNullOrEmpty(item.ListaAtributos))
                {
                    item.ListaAtributos = RetornaListaAtributosEmTexto(item.ListaAtributos);
                    item.Observacao += " ATRIBUTOS: " + item.ListaAtributos.ToUpper();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Turns comma-separated attribute codes into a phrase joined by ", " with " e " before the
        /// last item. Example: "2,3,5" gives "Conforto, Desempenho e Segurança". A "1" anywhere
        /// discards everything built so far and returns only its fixed text.
        /// </summary>
        private string RetornaListaAtributosEmTexto(string ListaAtributos)
        {
            string retorno = "";
            string separa = "";
            // Items are not trimmed, so "2, 3" leaves " 3", which matches no case.
            string[] atributos = ListaAtributos.Split(",");
            int qtd = atributos.Length;
            int i = 0;
            foreach (var chave in atributos)
            {
                if (chave == "1")
                {
                    retorno = ("Test-Drive não comentado");
                    break;
                }
                i = i + 1;
                if (qtd == i && qtd > 1)
                {
                    separa = " e ";
                }
                retorno += separa;
                // An unmatched code still contributes its separator; for example "2,99" gives
                // "Conforto e ".
                switch (chave)
                {
                    case "2":
                        retorno += ("Conforto");
                        break;
                    case "3":
                        retorno += ("Desempenho");
                        break;
                    case "4":
                        retorno += ("Design");
                        break;
                    case "5":
                        retorno += ("Segurança");
                        break;
                    case "6":
                        retorno += ("Marca");
                        break;
                    case "7":
                        retorno += ("Espaço");
                        break;
                    case "8":
                        retorno += ("Consumo");
                        break;
                    case "9":
                        retorno += ("Plano Manutenção");
                        break;
                }
                separa = ", ";

            }

            return retorno;

        }

        /// <summary>
        /// Maps a status letter to its label; null or any other value gives an empty string.
        /// </summary>
        public string ObterstatusDescricao(string Status)
        {
            string retorno = "";
            switch (Status)
            {
                case "R": retorno = "Realizado";
                    break;
                case "P": retorno = "Pendente";
                    break;
                case "N": retorno = "Não Realizado";
                    break;
                case "C": retorno = "Cancelado";
                    break;
                case "A": retorno = "Reagendado";
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Allows rescheduling only when no row of the same code on the ficha, with a status other
        /// than P, was created after the given activity date. Null statuses fail the != comparison
        /// in SQL and are not counted. Missing or empty results leave the answer true.
        /// </summary>
        public bool PodeReagendarAtividade(int Empresa, int Revenda, long Ficha, string Atividade, DateTime DtaAtividade)
        {
            try
            {
                bool podeReagendar = true;
                string sql = $@"select COALESCE(count(ID_ATIVIDADE),0) as Quantidade
                                  from CAC_ATIVIDADE
                                 where EMPRESA = {Empresa}
                                   and REVENDA = {Revenda}
                                   and FICHA = {Ficha}
                                   and COD_ATIVIDADE = '{Atividade?.Replace("'", "''")}'
                                   and STATUS != 'P'
                                   and DTA_ATIVIDADE > {CNPUtils.DataHoraPSql(DtaAtividade, Conexao.BancoDados())}";

                DataSet resultado = Conexao.GetInstance().GetData(sql);
                if ((resultado.Tables[0].Rows.Count > 0) && (!string.IsNullOrEmpty(resultado.Tables[0].Rows[0]["Quantidade"].ToString())))
                {
                    podeReagendar = (int.Parse(resultado.Tables[0].Rows[0]["Quantidade"].ToString()) == 0);
                }

                return podeReagendar;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha validar reagendamento de atividade. " + ex.Message);
            }
        }

        /// <summary>
        /// Reschedules a pending activity: checks it is still P and has no later result, fills
        /// contact form and user when not supplied, creates a providencia, inserts an A row closing
        /// it and a new P row for the new date. The original row itself is not updated here.
        /// </summary>
        public void ReagendarAtividade(ReagendarAtividadeModel pFiltro, int FormaContato = -1, int CodigoUsuario = -1, int Motivo = -1)
        {
            try
            {
                CacAtividadeModulo objCacAtividadeModulo = new CacAtividadeModulo();

                CacAtividadeModel cacModel = objCacAtividadeModulo.GetCacAtividade(pFiltro.Empresa, pFiltro.Revenda, pFiltro.IdAtividade);

                // A non-pending activity is rejected with its status label in the message.
                if (cacModel.Status != "P")
                {
                    throw new Exception("Atividade com Status " + ObterstatusDescricao(cacModel.Status) + ", não pode ser reagendada.");
                }
                if (!PodeReagendarAtividade(cacModel.Empresa, cacModel.Revenda, cacModel.Ficha, cacModel.Atividade, cacModel.DtaAtividade.Value))
                {
                    throw new Exception("Atividade possui Resultado, não pode ser reagendada.");
                }

                // A form of zero or less is resolved from the main contact of the activity's
                // ficha; only the first returned row is read.
                if (FormaContato <= 0)
                {
                    FormaContato = Conexao.GetInstance().GetData($@"select DISTINCT CC.FORMA_CONTATO
                                                                          from CAC_ATIVIDADE CA
                                                                         inner join CAC_FICHA CF on(CF.EMPRESA = CA.EMPRESA and
                                                                                                    CF.REVENDA = CA.REVENDA and
                                                                                                    CF.FICHA = CA.FICHA)
                                                                         inner join CAC_CONTATO CC on(CC.EMPRESA = CF.EMPRESA and
                                                                                                      CC.REVENDA = CF.REVENDA and
                                                                                                      CC.CONTATO = CF.CONTATO_PRINCIPAL)
                                                                         where CA.EMPRESA = {pFiltro.Empresa}
                                                                           and CA.REVENDA = {pFiltro.Revenda}
                                                                           and CA.CONTATO = {cacModel.Contato}").Tables[0].Rows[0][0].ToString().ToInt();
                }


                // Only a negative user code triggers the lookup; zero is kept as given.
                if (CodigoUsuario < 0)
                {
                    CodigoUsuario = new CacFichaModulo().ObterCodigoUsuarioFicha(pFiltro.Empresa, pFiltro.Revenda, cacModel.Ficha);
                }

                CacProvidenciaModulo objCacProvidenciaModulo = new CacProvidenciaModulo();
                int providencia = objCacProvidenciaModulo.IncluirProvidencia(pFiltro.Empresa,
                                                                               pFiltro.Revenda,
                                                                               cacModel.Contato,
                                                                               CodigoUsuario,
                                                                               -1,
                                                                               FormaContato,
                                                                               FormaContato,
                                                                               pFiltro.Descricao,
                                                                               null,
                                                                               Motivo,
                                                                               false,
                                                                               cacModel.Atividade);

                // Status A is neither R nor P, so PostCacAtividade does not change the temperature
                // for this row.
                cacModel = new CacAtividadeModel
                {
                    Empresa = cacModel.Empresa,
                    Revenda = cacModel.Revenda,
                    Contato = cacModel.Contato,
                    Ficha = cacModel.Ficha,
                    Atividade = cacModel.Atividade,
                    Status = "A",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = null,
                    DtaContatoRealizado = DateTime.Now,
                    Observacao = pFiltro.Descricao,
                    Integrado = "S",
                    Providencia = providencia
                };
                objCacAtividadeModulo.PostCacAtividade(cacModel);

                // The right side is evaluated before the assignment, so the keys are copied from
                // the A row built above.
                cacModel = new CacAtividadeModel
                {
                    Empresa = cacModel.Empresa,
                    Revenda = cacModel.Revenda,
                    Contato = cacModel.Contato,
                    Ficha = cacModel.Ficha,
                    Atividade = cacModel.Atividade,
                    Status = "P",
                    DtaAtividade = DateTime.Now,
                    DtaContatoAgendado = pFiltro.NovaDtaAgendamento,
                    DtaContatoRealizado = null,
                    Observacao = pFiltro.DescricaoNovoAgendamento,
                    Integrado = "S"
                };
                // Each insert runs without a transaction. For PH1 or PH2 the scheduled date is
                // recomputed from workflow hours, replacing NovaDtaAgendamento.
                objCacAtividadeModulo.PostCacAtividade(cacModel);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao reagendar atividade. " + ex.Message);
            }
        }

        /// <summary>
        /// True when the activity's INTEGRADO is N, or when a linked event row with an id above
        /// zero exists; the event check overrides the first. Example: INTEGRADO S with event 12
        /// gives true, INTEGRADO S without event gives false. Only the first joined row is read.
        /// </summary>
        public bool AtividadeGeraEvento(long IdAtividade)
        {
            try
            {
                bool podeGerarEvento = false;
                string sql = $@"select CA.INTEGRADO, TLE.ID
                                  from CAC_ATIVIDADE CA
                                  left join TOY_LISTA_EVENTOS TLE on (TLE.EMPRESA = CA.EMPRESA and TLE.REVENDA = CA.REVENDA and TLE.CONTATO = CA.CONTATO and TLE.FICHA = CA.FICHA and TLE.ID_ATIVIDADE = CA.ID_ATIVIDADE)
                                 where CA.ID_ATIVIDADE = {IdAtividade}";

                DataSet resultado = Conexao.GetInstance().GetData(sql);
                if (resultado.Tables[0].Rows.Count > 0)
                {
                    if (!string.IsNullOrEmpty(resultado.Tables[0].Rows[0]["INTEGRADO"].ToString()))
                    {
                        podeGerarEvento = resultado.Tables[0].Rows[0]["INTEGRADO"].ToString() == "N";
                    }
                    if (!string.IsNullOrEmpty(resultado.Tables[0].Rows[0]["ID"].ToString()))
                    {
                        podeGerarEvento = int.Parse(resultado.Tables[0].Rows[0]["ID"].ToString()) > 0;
                    }
                }

                return podeGerarEvento;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao verificar se atividade gera evento. " + ex.Message);
            }
        }

        /// <summary>
        /// Latest LAP or UAP code per positive evaluation on the ficha; a transaction routes the
        /// query through DbContext inside it, otherwise through the shared connection.
        /// </summary>
        public List<AtividadeAvaliacaoProposta> ObterAtividadesAvaliacaoProposta(int Empresa, int Revenda, long Ficha, IDbTransaction transaction)
        {
            string sql = string.Format(SQL_AVALIACOES, Empresa, Revenda, Ficha, "'LAP','UAP'");
            if (transaction == null)
            {
                return Conexao.GetInstance().ObterLista<AtividadeAvaliacaoProposta>(sql, true);
            }
            else
            {
                return DbContext.ObterLista<AtividadeAvaliacaoProposta>(sql, null, transaction, true);
            }
        }

        #endregion CRUD
    }
}
