/*
 * Supports opening a workshop service order (OS). It inserts the default services for the OS type,
 * reads per-dealer brand flags, copies a DTC pattern onto the OS and asks for an SMS to the
 * customer. It also links a pending schedule entry to the OS, moves stock for requested parts and
 * checks mandatory checklists. InsereSolicitacaoPadrao drives the main path: it reserves launch
 * numbers, takes a solicitation number, writes one header, refreshes it through
 * AtualizaBrirazoSolicitacao and then writes paired detail rows. Most methods take an optional
 * transaction and pass it to each query, so callers can bundle several steps into one unit of
 * work.
 */
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Diagnostics;
using MelveLin.Veiculo.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models;
using MelveLin.DTO.Enum;
using DtoModels = global::MelveLin.DTO.Models;
using System.Data.Common;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Fabrica.RENNOTIA.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {


        /// <summary>
        /// Builds one solicitation header for the contact, then one requested-service row and one
        /// OS-service row for each default service of the OS type. It uses the caller's transaction
        /// when one is given, and otherwise opens, commits and rolls back its own. When the OS type
        /// has no default services, nothing is written and no transaction is opened.
        /// </summary>
        public void InsereSolicitacaoPadrao(int empresa, int revenda, long contato, int nroOs, string tipoOs, IDbTransaction transaction, bool isAutoshop)
        {
            // Stays empty unless the RENNOTIA and Xentry branch sets it to "1". It is only used as
            // the header's RennotiaServiceMeasure.
            var marca = "";

            // listaNroLancamentoOS holds the OS launch numbers reserved before any insert, in the
            // same order as the default services, and contNovo indexes it. nroLancamentoSol
            // numbers the requested-service lines from 1. With three services, the lines are 1, 2
            // and 3, paired with listaNroLancamentoOS[0], [1] and [2].
            List<int> listaNroLancamentoOS = new List<int>();
            var nroLancamentoSol = 1;
            var contNovo = 0;
            // This runs with the caller's transaction as given, which may still be null, because
            // the local transaction is only opened further down.
            var listaSolicitacaoPadraoAberturaOs = new OfiServicoOsPadraoModulo(DbContext).ObtemDadosSolicitacaoPadraoAberturaOs(empresa, revenda, tipoOs, transaction);
            if (listaSolicitacaoPadraoAberturaOs.IsAny())
            {
                var gerRevenda = new GerRevendaModulo(empresa, revenda);
                var moduloOfiSolicitacao = new OfiSolicitacaoModulo(DbContext);
                var moduloSolicitacaoModulo = new OfiServicoSolicitadoModulo(DbContext);
                var rennotiaParametroModulo = new RENNOTIAParametroModulo();


                // Ownership of the transaction is decided once here. The commit and the rollback
                // below both check this flag, so a transaction supplied by the caller is never
                // finished by this method.
                bool transacaoLocal = transaction == null;
                if (transacaoLocal)
                    transaction = DbContext.IniciaTransacao();

                try
                {
                    // All OS launch numbers are reserved up front, one per service. A failure here
                    // happens before the header is written and ends in the catch below.
                    foreach (var solicitacao in listaSolicitacaoPadraoAberturaOs)
                    {
                        // Each number comes from the transactional sequence keyed on
                        // "OFI_SERVICO_OS" and this OS number, so the reservations take part in
                        // the same rollback as the inserts.
                        var nroLancamentoOS = funcoesGerais.BuscaProximoNumeroTran(empresa, revenda, "OFI_SERVICO_OS", nroOs.ToString(), 1, "", 0, transaction);
                        listaNroLancamentoOS.Add(nroLancamentoOS);
                    }

                    // This one solicitation number is shared by the header and every detail row
                    // written in the loop below.
                    var nroSolicitacao = RetornaNroSolicitacao(empresa, revenda, contato, transaction);
                    // RENNOTIA dealers using Xentry get "1" in RennotiaServiceMeasure; every other dealer
                    // gets null there, and the two headers are otherwise identical.
                    if (FENLEMEXMarcas.VerificaMarca(gerRevenda.Marca, "RENNOTIA") && rennotiaParametroModulo.UtilizaXentry(empresa, revenda))
                    {
                        marca = "1";

                        // The header takes TipoServicoSol from the first default service only.
                        // BrirazoServico is the service count plus one, so three default services
                        // give 4.
                        moduloOfiSolicitacao.InsereOfiSolicitacaoAberturaOs(new DtoModels.Oficina.OfiSolicitacaoAberturaOsRequest
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            TipoServicoSol = listaSolicitacaoPadraoAberturaOs[0].TipoServicoSol,
                            TipoOs = tipoOs,
                            DataHora = DateTime.Now,
                            DescSolicitacao = "Solicitação Serviço Padrão - " + RetornaDescTipoOs(tipoOs),
                            RennotiaServiceMeasure = marca,
                            BrirazoServico = listaSolicitacaoPadraoAberturaOs.Count + 1
                        }, transaction);
                    }
                    else
                    {
                        moduloOfiSolicitacao.InsereOfiSolicitacaoAberturaOs(new DtoModels.Oficina.OfiSolicitacaoAberturaOsRequest
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            TipoServicoSol = listaSolicitacaoPadraoAberturaOs[0].TipoServicoSol,
                            TipoOs = tipoOs,
                            DataHora = DateTime.Now,
                            DescSolicitacao = "Solicitação Serviço Padrão - " + RetornaDescTipoOs(tipoOs),
                            RennotiaServiceMeasure = null,
                            BrirazoServico = listaSolicitacaoPadraoAberturaOs.Count + 1
                        }, transaction);
                    }
                    // This runs after the header insert and before the detail rows. Its failures
                    // arrive as BeltaroException and reach the catch, which rolls back a local
                    // transaction.
                    AtualizaBrirazoSolicitacao(empresa, revenda, contato, transaction);
                    foreach (var solicitacao in listaSolicitacaoPadraoAberturaOs)
                    {
                        // The requested-service line always has quantity 1, situation 2, Agendado
                        // 'N' and TipoDesconto 'N'. Its unit value is converted to double, while
                        // the OS row keeps Valor unconverted.
                        moduloSolicitacaoModulo.InsereOfiServicoSolicitado(new DtoModels.Oficina.OfiServicoSolicitadoModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            NroLancamento = nroLancamentoSol,
                            Situacao = 2,
                            Servico = solicitacao.Servico,
                            Quantidade = 1,
                            ValUnitario = solicitacao.Valor.ToDouble(),
                            Agendado = 'N',
                            Mecanico = solicitacao.Mecanico,
                            Descricao = "Serviço Padrão",
                            TipoDesconto = 'N'
                        }, transaction);

                        // The OS row points back to its requested-service line through
                        // NroLancamentoSOL. Its situation is "O" for autoshop and "F" otherwise,
                        // and ValServico and ValServicoIMP both carry the default value.
                        ofiServicoOSModulo.PostOfiServicoOS(new DtoModels.Oficina.OfiServicoOSModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            NroLancamento = listaNroLancamentoOS[contNovo],
                            NroOS = nroOs,
                            Situacao = (isAutoshop ? "O" : "F"),
                            Servico = solicitacao.Servico,
                            NroLancamentoSOL = nroLancamentoSol,
                            Quantidade = 1,
                            TipoServico = solicitacao.TipoServicoSol,
                            DtaRequisicao = DateTime.Now,
                            ValServico = solicitacao.Valor,
                            ValServicoIMP = solicitacao.Valor,
                            Mecanico = solicitacao.Mecanico,
                            Descricao = "Serviço Padrão",
                            Observacao = "Serviço Padrão"
                        }, transaction);

                        // Both counters advance together, so the i-th service always pairs OS
                        // launch listaNroLancamentoOS[i] with solicitation line i+1.
                        contNovo++;
                        nroLancamentoSol++;

                    }
                    if (transacaoLocal)
                        DbContext.FazCommit(transaction);
                }
                catch
                {
                    if (transacaoLocal)
                        DbContext.FazRollback(transaction);
                    // The original exception is rethrown after a local rollback. When the caller
                    // owns the transaction, rolling it back is left to the caller.
                    throw;
                }
            }
        }

        /// <summary>
        /// Maps the one-letter OS type to the label appended to the header description: "E", "G",
        /// "I" or "R". Any other code returns an empty string, so the description then ends with
        /// the dash.
        /// </summary>
        private string RetornaDescTipoOs(string tipoOs)
        {
            string descricao = "";
            switch (tipoOs)
            {
                case "E":
                    descricao = "Externa";
                    break;
                case "G":
                    descricao = "Garantia";
                    break;
                case "I":
                    descricao = "Interna";
                    break;
                case "R":
                    descricao = "Revisão";
                    break;
            }
            return descricao;
        }

        /// <summary>
        /// Passes straight through to DefineSequenciaSolicitacao, which provides the number within
        /// the given transaction.
        /// </summary>
        public int RetornaNroSolicitacao(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            return ofiSolicitacaoModulo.DefineSequenciaSolicitacao(Empresa, Revenda, Contato, transaction);
        }

        /// <summary>
        /// Any failure is wrapped in a BeltaroException carrying status 500 and the original
        /// message.
        /// </summary>
        public void AtualizaBrirazoSolicitacao(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            try
            {
                // A new OfiAtendimentoModulo is built over the same DbContext, so the update runs
                // on the connection that the given transaction belongs to.
                OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
                ofiAtendimentoModulo.AtualizaBrirazoSolicitacao(Empresa, Revenda, Contato, transaction);
            }
            catch (Exception excecao)
            {

                // The message from the inner exception is passed separately, and a StackTrace
                // built with file information is attached.
                throw new BeltaroException(excecao, $"Erro ao atualizar Brirazo Solicitacao Atendimento", excecao.Message, new StackTrace(true), 500);
            }
        }

        /// <summary>
        /// Returns true only when the dealer's brand is exactly "YAMA" and YAM_PARAMETRO holds "S"
        /// in UTILIZA_CUPOM_REVISAO. Other brands are never queried, and a dealer with no parameter
        /// row reads null and gets false.
        /// </summary>
        public bool UsaCRYam(int Empresa, int Revenda, DbTransaction dbTransaction = null)
        {
            GerRevendaModulo gerRevenda = new GerRevendaModulo(Empresa, Revenda);
            if (gerRevenda.Marca == "YAMA")
            {
                // Empresa and Revenda are bound as parameters, so the statement text is fixed.
                var SQLConsultaUtilizaCRYam = @"Select UTILIZA_CUPOM_REVISAO from YAM_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda";

                var UtilizaCRYam = DbContext.ExecuteScalar<string>(SQLConsultaUtilizaCRYam,
                                                                   new { Empresa = Empresa, Revenda = Revenda },
                                                                   dbTransaction);

                if (UtilizaCRYam != null && UtilizaCRYam == "S")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the raw flag, or null when there is no LANRERIA_PARAMETRO row for the dealer.
        /// </summary>
        public string UsaWCD(int Empresa, int Revenda, DbTransaction dbTransaction = null)
        {
            // The brand is not checked here, so this query runs for every dealer. Interpreting the
            // flag is left to the caller.
            return DbContext.ExecuteScalar<string>(@"select UTILIZA_WCD from LANRERIA_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda",
                                                                  new { Empresa = Empresa, Revenda = Revenda }, dbTransaction);

        }

        /// <summary>
        /// The table is picked by brand, RALRETOR from FIA_PARAMETRO and CHRY or JEEP from
        /// CHR_PARAMETROS; other brands never query and return false.
        /// </summary>
        public bool UsaMVP(int Empresa, int Revenda, DbTransaction dbTransaction = null)
        {
            GerRevendaModulo gerRevenda = new GerRevendaModulo(Empresa, Revenda);
            string tabelaParametros = null;
            if (gerRevenda.Marca == "RALRETOR")
                tabelaParametros = "FIA_PARAMETRO";

            // Only one of the two brand tests can match, because a dealer has one brand value, so
            // tabelaParametros ends up as one of the two literals or stays null.
            if (gerRevenda.Marca == "CHRY" || gerRevenda.Marca == "JEEP")
                tabelaParametros = "CHR_PARAMETROS";

            if (tabelaParametros != null)
            {
                // The table name is concatenated only from the two fixed literals above, while the
                // dealer keys are still bound as parameters.
                var SQLConsultaUtilizaMVP = "Select UTILIZA_CONTRATO_MVP from " + tabelaParametros + " where EMPRESA = :Empresa and REVENDA = :Revenda";

                var UtilizaMVP = DbContext.ExecuteScalar<string>(SQLConsultaUtilizaMVP,
                                                                 new { Empresa = Empresa, Revenda = Revenda },
                                                                 dbTransaction);

                // Only "S" counts as enabled. A missing row, null or any other value returns
                // false.
                if (UtilizaMVP != null && UtilizaMVP == "S")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the pattern code SG_PADRAO and EXEMPLO from the contact's OFI_ATENDIMENTO row and
        /// looks up that pattern in FOR_SG_PADRAO_TMA_DTC. It then inserts one OFI_OS_DTC_FORD row
        /// for the OS. It writes nothing when either lookup returns null or when SG_PADRAO is
        /// empty.
        /// </summary>
        public void AtualizaDTC(int Empresa, int Revenda, long Contato, int NroOS, DbTransaction conexao = null)
        {
            var SQLConsultaPadraoTMA = "";
            var DTC = "";

            SQLConsultaPadraoTMA = @"select SG_PADRAO, EXEMPLO from OFI_ATENDIMENTO  where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";

            var reg = DbContext.ToDictionary(SQLConsultaPadraoTMA,
                                            new { Empresa = Empresa, Revenda = Revenda, Contato = Contato },
                                            conexao);

            if (reg != null)
                if (!string.IsNullOrEmpty(reg["SG_PADRAO"]?.ToString()))
                {

                    // The pattern lookup is keyed by company, SG_PADRAO and EXEMPLO, but not by
                    // dealer.
                    var SQLDTCPadrao = @"select TIPO_DTC, DTC_1 , DTC_2, DTC_3, DTC_4, DTC_5, DTC_6 from FOR_SG_PADRAO_TMA_DTC where EMPRESA = :Empresa and SG_PADRAO = :SgPadrao and EXEMPLO = :Exemplo";

                    var DTCPadrao = DbContext.ToDictionary(SQLDTCPadrao,
                                                            new { Empresa = Empresa, SgPadrao = reg["SG_PADRAO"]?.ToString(), Exemplo = reg["EXEMPLO"]?.ToString() },
                                                            conexao);

                    if (DTCPadrao != null)
                    {
                        // TIPO_DTC from 1 to 6 is kept as read, and anything else is stored as
                        // "7". A null TIPO_DTC makes both lifted comparisons false, so it also
                        // becomes "7". For example, 3 stays "3", while 0, 9 or null give "7".
                        if (DTCPadrao["TIPO_DTC"]?.ToString().ToInt() > 0 && DTCPadrao["TIPO_DTC"]?.ToString().ToInt() < 7)
                            DTC = DTCPadrao["TIPO_DTC"]?.ToString();
                        else
                            DTC = "7";

                        // The query variable is reused to hold the insert statement. The row is
                        // keyed by dealer and OS number only, not by contact.
                        SQLConsultaPadraoTMA = @"insert into OFI_OS_DTC_FORD 
                                        (EMPRESA, 
                                         REVENDA, 
                                         NRO_OS, 
                                         TIPO_DTC, 
                                         COD_DTC_1, 
                                         COD_DTC_2, 
                                         COD_DTC_3, 
                                         COD_DTC_4,
                                         COD_DTC_5, 
                                         COD_DTC_6) 
                                    values (:Empresa, 
                                            :Revenda,
                                            :NroOS,
                                            :tipoDTC,
                                            :CodDtc1,
                                            :CodDtc2,
                                            :CodDtc3,
                                            :CodDtc4,
                                            :CodDtc5,
                                            :CodDtc6)";

                        // The six codes are read with a null-safe ToString, so an empty DTC
                        // column in the pattern row is stored as null.
                        DbContext.Execute(SQLConsultaPadraoTMA,
                                            new
                                            {
                                                Empresa = Empresa,
                                                Revenda = Revenda,
                                                NroOS = NroOS,
                                                tipoDTC = DTC,
                                                CodDtc1 = DTCPadrao["DTC_1"]?.ToString(),
                                                CodDtc2 = DTCPadrao["DTC_2"]?.ToString(),
                                                CodDtc3 = DTCPadrao["DTC_3"]?.ToString(),
                                                CodDtc4 = DTCPadrao["DTC_4"]?.ToString(),
                                                CodDtc5 = DTCPadrao["DTC_5"]?.ToString(),
                                                CodDtc6 = DTCPadrao["DTC_6"]?.ToString()
                                            },
                                            conexao);

                    }
                }
        }

        /// <summary>
        /// Acts only when SMS is configured for event "A" and this OS type, and SMSCliente reports
        /// success while filling ddd, telCMV and telEntrega through ref. Mensagem is only written
        /// on the early return for missing phone data.
        /// </summary>
        public void SolicitaEnvioSMS(int Empresa, int Revenda, int UsuarioLogado, ref DbTransaction conexao, int Cliente, int NroOs, string TipoOS, ref string Mensagem, string PerguntaGeraContato = null)
        {
            int ddd = 0;
            int telCMV = 0;
            int telEntrega = 0;

            if ((funcoesGerais.SMSConfigurado(Empresa, Revenda, "A", TipoOS, conexao)) && (funcoesGerais.SMSCliente(Empresa, Revenda, Cliente, ref ddd, ref telCMV, ref telEntrega, conexao)))
            {
                // A zero in either phone value stops the send. The ddd value is not part of this
                // test.
                if (telCMV == 0 || telEntrega == 0)
                {
                    Mensagem = "\nCliente não possui DDD ou Celular cadastrado.";
                    return;
                }

                // The OS number is passed both as text and as an int, together with event "A" and
                // the optional question text.
                funcoesGerais.GeraContatoSMS(Empresa, Revenda, Cliente, UsuarioLogado, ddd, telCMV, telEntrega, "A", NroOs.ToString(), true, TipoOS, NroOs, null, null, null, null, PerguntaGeraContato, conexao);
            }
        }

        /// <summary>
        /// Returns one more than the highest ID in TOY_LISTA_EVENTOS. An empty table gives 1
        /// through the coalesce, and a highest ID of 41 gives 42. The query takes no transaction
        /// argument.
        /// </summary>
        public int ProximoID()
        {
            var sql = @"select coalesce(MAX(ID), 0) as ID from TOY_LISTA_EVENTOS";
            return DbContext.ExecuteScalar<int>(sql, new { }) + 1;
        }

        public bool AtualizaNroOSAgendamentoSelrozo(int Empresa, int Revenda, long Contato, int NroOS, ref DbTransaction conexao)
        {
            try
            {
                // Only schedule rows of the contact that still have NRO_OS = 0 are changed, so
                // entries already linked to an OS keep their number.
                var SQL = @"update OFI_PROGRAMACAO_OFICINA set NRO_OS = :NroOS where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_OS = 0 ";

                DbContext.Execute(SQL, new
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato,
                    NroOS = NroOS
                }, conexao);

                // Returns true even when no row matched. Only an exception leads to false, and
                // that exception is swallowed.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// For each requested part of the contact whose situation is 1 and whose quantity is above
        /// zero, this moves stock and rewrites the row. Fast service reserves the part as ALOCADA
        /// with situation 9. A warranty or recall solicitation moves it with DISPONIVEL and
        /// PERTENCE_TERCEIROS, and other cases budget it as ORCADA, both with situation 2. A
        /// negative MovimentaItem result gives situation 4 with nothing allocated.
        /// </summary>
        public void ComprometeItens(int empresa, int revenda, long contato, DbTransaction conexao = null, string PerguntaSem = null)
        {
            bool ServicoRelacaoCGD = false;
            GerRevendaModulo gerRevenda = new GerRevendaModulo(empresa, revenda);
            List<IDictionary<string, object>> ListaItensSolicitados = moduloOfiPecaSolicitada.DictionaryOfiPecaSolicitadaPecaPorContato(empresa, revenda, contato, conexao);

            foreach (IDictionary<string, object> item in ListaItensSolicitados)
            {
                // Reset for each item, so the warranty result of one part never carries over to
                // the next.
                ServicoRelacaoCGD = false;

                var itemEstoquePub = DbContext.ExecuteScalar<string>($@"select ITEM_ESTOQUE_PUB 
                   from PEC_ITEM_ESTOQUE 
                  where EMPRESA = :empresa
                      and ITEM_ESTOQUE = :itemEstoque",
                    new { empresa, itemEstoque = item["ITEM_ESTOQUE"]?.ToString() },
                    conexao);

                DtoModels.Oficina.OfiPecaSolicitadaModel OfiPecaSolicitadaModel = new DtoModels.Oficina.OfiPecaSolicitadaModel();

                // The quantity is compared with a tolerance of 0.001, so a quantity of 0.0005
                // counts as zero and the item is skipped. A null SITUACAO makes the first test
                // false.
                if (item["SITUACAO"]?.ToString().ToInt() == 1 && FENLEMEXUtils.CompareValue(item["QUANTIDADE"].ToString().ToDecimal(), 0, 0.001) == QuantityValue.GreaterThan)
                {
                    if (AtendimentoRapido)
                    {
                        if (moduloMovimentaItem.MovimentaItem(empresa, revenda, item["ITEM_ESTOQUE"].ToString().ToInt(), "ALOCADA", "OFICINA",
                        item["QUANTIDADE"].ToString().ToDouble(), DateTime.Now.Date, conexao) >= 0)
                        {
                            OfiPecaSolicitadaModel.Situacao = 9;
                            OfiPecaSolicitadaModel.QtdAlocada = item["QUANTIDADE"].ToString().ToDecimal();
                        }
                        else
                        {
                            // On failure the class members Situacao and QtdAlocada are also set,
                            // so after the loop they reflect the last failed item.
                            Situacao = 4;
                            QtdAlocada = 0;
                            OfiPecaSolicitadaModel.Situacao = Situacao;
                            OfiPecaSolicitadaModel.QtdAlocada = QtdAlocada;
                        }
                    }
                    else
                    {
                        // Only these brands, and RENNOTIA with TipoMarca "C", check whether the
                        // solicitation is a warranty or recall, which moves stock from third-party
                        // to available instead of budgeting it.
                        if (gerRevenda.Marca == "RALRETOR" || gerRevenda.Marca == "CHRY" || gerRevenda.Marca == "JEEP" || (gerRevenda.Marca == "RENNOTIA" && gerRevenda.TipoMarca == "C"))
                        {
                            // Returns the flag only for the item's own solicitation, when that
                            // solicitation is not in situation 8 and its service type is 'G'. No
                            // row gives null, which compares as not "S".
                            string SQLConsultaServGarantiaRalretor = $@"select SOL.GAR_RECALL_LANRERIA 
                                                                                          from OFI_SOLICITACAO SOL 
                                                                                         where SOL.EMPRESA = :empresa
                                                                                           and SOL.REVENDA = :revenda
                                                                                           and SOL.CONTATO = :contato
                                                                                           and SOL.NRO_SOLICITACAO = :NroSolicitacao
                                                                                           and SOL.SITUACAO <> 8 
                                                                                           and SOL.TIPO_SERVICO_OS = 'G' ";

                            // Only the exact value "S" selects the third-party path. Every other
                            // result falls through to ORCADA.
                            ServicoRelacaoCGD = DbContext.ExecuteScalar<string>(SQLConsultaServGarantiaRalretor,
                                                                                new
                                                                                {
                                                                                    empresa = empresa,
                                                                                    revenda = revenda,
                                                                                    contato = contato,
                                                                                    NroSolicitacao = item["NRO_SOLICITACAO"].ToString().ToInt(),
                                                                                },
                                                                                conexao) == "S";
                        }

                        if (!ServicoRelacaoCGD)
                        {
                            if (moduloMovimentaItem.MovimentaItem(empresa, revenda, item["ITEM_ESTOQUE"].ToString().ToInt(), "ORCADA", "OFICINA",
                            item["QUANTIDADE"].ToString().ToDouble(), DateTime.Now.Date, conexao) >= 0)
                            {
                                OfiPecaSolicitadaModel.Situacao = 2;
                                OfiPecaSolicitadaModel.QtdAlocada = item["QUANTIDADE"].ToString().ToDecimal();
                            }
                            else
                            {
                                Situacao = 4;
                                QtdAlocada = 0;
                                OfiPecaSolicitadaModel.Situacao = Situacao;
                                OfiPecaSolicitadaModel.QtdAlocada = QtdAlocada;
                            }
                        }
                        else
                        {
                            if (moduloMovimentaItem.MovimentaItem(empresa, revenda, item["ITEM_ESTOQUE"].ToString().ToInt(), "DISPONIVEL", "PERTENCE_TERCEIROS",
                            item["QUANTIDADE"].ToString().ToDouble(), DateTime.Now.Date, conexao) >= 0)
                            {
                                OfiPecaSolicitadaModel.Situacao = 2;//isso foi assim, pq ao alterar a situação fica como orçada.
                                OfiPecaSolicitadaModel.QtdAlocada = item["QUANTIDADE"].ToString().ToDecimal();
                                OfiPecaSolicitadaModel.DtaSolicitacao = DateTime.Now.Date;
                            }
                            else
                            {
                                Situacao = 4;
                                QtdAlocada = 0;
                                OfiPecaSolicitadaModel.Situacao = Situacao;
                                OfiPecaSolicitadaModel.QtdAlocada = QtdAlocada;
                            }

                        }
                    }

                    // Applies to every branch, success or failure, so the row's request date
                    // always becomes today's date.
                    OfiPecaSolicitadaModel.DtaSolicitacao = DateTime.Now.Date;

                    // These snapshot the current column values, keeping null where the column is
                    // null. They serve as fallbacks for model fields this method leaves unset.
                    var TipoPedidoRenault = item["TIPO_PEDIDO_RENAULT"] == null ? (int?)null : item["TIPO_PEDIDO_RENAULT"].ToString().ToInt();
                    var SituacaoPecaSol = item["SITUACAO"] == null ? (int?)null : item["SITUACAO"].ToString().ToInt();
                    var SemEstoque = item["SEM_ESTOQUE"] == null ? null : item["SEM_ESTOQUE"].ToString();
                    var DataEstoque = item["DTA_SOLICITACAO"] == null ? (DateTime?)null : item["DTA_SOLICITACAO"].ToString().ToDateTime();
                    var ItemEstoque = item["ITEM_ESTOQUE"] == null ? (int?)null : item["ITEM_ESTOQUE"].ToString().ToInt();
                    var Quantidade = item["QUANTIDADE"] == null ? (decimal?)null : item["QUANTIDADE"].ToString().ToDecimal();
                    var QtdAlocadaPecaSol = item["QTD_ALOCADA"] == null ? (decimal?)null : item["QTD_ALOCADA"].ToString().ToDecimal();

                    string SQLAtualizaSolicitada = @"UPDATE OFI_PECA_SOLICITADA set TIPO_PEDIDO_RENAULT = :TipoPedidoRenault,
                                                                        SEM_ESTOQUE = :SemEstoque,
                                                                        SITUACAO = :Situacao,
                                                                        DTA_SOLICITACAO = :DtaSolicitacao,
                                                                        ITEM_ESTOQUE = :ItemEstoque,
                                                                        QUANTIDADE = :Quantidade,
                                                                        QTD_ALOCADA = :QtdAlocada
                                        where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento";

                    // Each column takes the model's value when it is set and the snapshot value
                    // otherwise. In practice the update changes situation, request date and
                    // allocated quantity, and writes the other columns back as read.
                    DbContext.Execute(SQLAtualizaSolicitada,
                                    new
                                    {
                                        Empresa = empresa,
                                        Revenda = revenda,
                                        Contato = contato,
                                        NroSolicitacao = item["NRO_SOLICITACAO"].ToString().ToInt(),
                                        NroLancamento = item["NRO_LANCAMENTO"].ToString().ToInt(),
                                        TipoPedidoRenault = OfiPecaSolicitadaModel.TipoPedidoRenault != null ? OfiPecaSolicitadaModel.TipoPedidoRenault : TipoPedidoRenault,
                                        Situacao = OfiPecaSolicitadaModel.Situacao != null ? OfiPecaSolicitadaModel.Situacao : SituacaoPecaSol,
                                        SemEstoque = !string.IsNullOrEmpty(OfiPecaSolicitadaModel.SemEstoque) ? OfiPecaSolicitadaModel.SemEstoque : SemEstoque,
                                        DtaSolicitacao = OfiPecaSolicitadaModel.DtaSolicitacao != null ? OfiPecaSolicitadaModel.DtaSolicitacao : DataEstoque,
                                        ItemEstoque = OfiPecaSolicitadaModel.ItemEstoque != null ? OfiPecaSolicitadaModel.ItemEstoque : ItemEstoque,
                                        Quantidade = OfiPecaSolicitadaModel.Quantidade != null ? OfiPecaSolicitadaModel.Quantidade : Quantidade,
                                        QtdAlocada = OfiPecaSolicitadaModel.QtdAlocada != null ? OfiPecaSolicitadaModel.QtdAlocada : QtdAlocadaPecaSol
                                    }, conexao);
                }
            }
        }

        /// <summary>
        /// Returns false when the dealer has no active checklist marked mandatory for the OS. When
        /// such checklists exist, it returns false if any completed ("C") launch of the contact
        /// belongs to one of them, and true otherwise.
        /// </summary>
        public bool ValidaObrigatoriedadeChecklist(int Empresa, int Revenda, long Contato)
        {
            OfiChkChecklistModulo moduloChecklist = new OfiChkChecklistModulo();
            OfiChkLancamentoModulo moduloLancChecklist = new OfiChkLancamentoModulo();
            var filtro = new DtoModels.Oficina.Checklist.OfiChkChecklistModel()
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Ativo = 'S',
                ObrigatorioOs = 'S'
            };
            // The filter asks for Ativo 'S' and ObrigatorioOs 'S'. The meaning of the second
            // argument comes from ObterListaChecklist.
            var checklistsObrigatorios = moduloChecklist.ObterListaChecklist(filtro, true);
            if (checklistsObrigatorios.Count > 0)
            {
                var filtro2 = new DtoModels.Oficina.Checklist.OfiChkLancamentoFiltroModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Contato = Contato
                };
                // Only launches with status "C" are kept. Launches with any other status do not
                // count as completed.
                var statusFinalizado = moduloLancChecklist.ObterListaOfiChkLancamentoStatus(filtro2).FindAll(reg => reg.Status == "C");
                if (statusFinalizado.Count > 0)
                {
                    // Matches on the checklist code alone. For example, mandatory checklists 5 and
                    // 7 with a completed launch of checklist 7 give false, while a completed
                    // launch of checklist 9 alone gives true.
                    if (statusFinalizado.Exists(reg => checklistsObrigatorios.Exists(chk => chk.Checklist == reg.Checklist)))
                        return false;

                    return true;
                }

                return true;
            }

            return false;
        }
    }
}
