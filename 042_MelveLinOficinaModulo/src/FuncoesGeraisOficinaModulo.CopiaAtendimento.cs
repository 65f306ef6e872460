/*
 * Moves the part of a workshop appointment that belongs to one service type, or to one request of
 * it, onto a newly created contact. The steps run in a fixed order on one transaction. First the
 * source appointment and parameters are read and the contact is created. Then the header, quotes,
 * requests, parts, services and schedule are copied, pending parts and approvals are moved in
 * place, and the source quotes, parts, services and requests are deleted, children first. Each
 * write step has its own try that only sets retorno to 0, so every step runs even after an earlier
 * one failed, and the result is judged once at the end.
 */
using System;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using System.Linq;

namespace MelveLin.Oficina.Modulo {
    public partial class FuncoesGeraisOficinaModulo : BaseModulo {
        /// <summary>
        /// Moves one open appointment's work to a brand-new contact. The rows for TipoServicoOS are
        /// copied under the new contact number and then removed from the source contact.
        /// nroSolicitacao = -1 means every request of that service type; any value of 0 or more
        /// limits the request, part, service, schedule and pending-part steps to that one request.
        /// Returns the new contact number, or 0 if any step threw. When no transaction is passed
        /// in, this method opens one and commits or rolls it back itself. When a transaction is
        /// passed in, the caller owns it and must act on a 0 result.
        /// </summary>
        public int GravaCopiaAtendimento(int Empresa, int Revenda, long Contato, string TipoServicoOS, IDbTransaction conexao = null, int nroSolicitacao = -1) {
            // Filled later from the quote numbers of the moved requests; it guards the whole quote
            // clean-up on the source contact.
            string orcamentos = "";
            // Stays null unless the source appointment has a non-empty scheduling status.
            string situaoAgendamento = null;
            // retorno is the value returned and is cleared to 0 by any failing step. NovoContato
            // keeps the number from NovoContatoTran for every copy and move below.
            int retorno, NovoContato;
            // Only the transaction opened here is committed or rolled back at the end. A
            // transaction passed in by the caller is left open.
            bool comCommit = false;
            // With no transaction from the caller, one is opened here, and every statement below
            // runs on it.
            if (conexao == null) {
                comCommit = true;
                conexao = DbContext.IniciaTransacao();
            }
            // Reads the source appointment together with its contact and salesperson. These are
            // inner joins, so an appointment whose contact or VENDEDOR row is missing returns
            // nothing here. Every later field read depends on this single row.
            var oAdendimentoNovo = DbContext.ToDictionary("Select ATE.*, VEN.USUARIO, CAC.CLIENTE, CAC.USUARIO_ABRIU,\n                          CAC.DDD_1, CAC.TELEFONE_1, CAC.TELEFONE_2, CAC.TELEFONE_3, CAC.ATIVO_PASSIVO \n                     from OFI_ATENDIMENTO ATE, CAC_CONTATO CAC, FAT_VENDEDOR VEN\n                    where ATE.EMPRESA  = :Empresa \n                      and ATE.REVENDA  = :Revenda\n                      and ATE.CONTATO  = :Contato\n                      and CAC.EMPRESA  = ATE.EMPRESA\n                      and CAC.REVENDA  = ATE.REVENDA\n                      and CAC.CONTATO  = ATE.CONTATO\n                      and VEN.EMPRESA  = ATE.EMPRESA\n                      and VEN.REVENDA  = ATE.REVENDA\n                      and VEN.VENDEDOR = ATE.VENDEDOR ", new { Empresa, Revenda, Contato }, conexao);

            // Workshop parameters for the company and dealer. They supply the contact type,
            // sub-type, contact channel and traffic origin for the new contact.
            var oParametros = DbContext.ToDictionary("Select * from OFI_PARAMETRO where EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa = Empresa, Revenda = Revenda }, conexao);

            // The new contact is created inside the same transaction, so it disappears on
            // rollback. Its number becomes the CONTATO key of every copied row below.
            NovoContato = new FuncoesGeraisVeiculoModulo(DbContext).NovoContatoTran(Empresa, Revenda, "A", "ATENDIMENTO NA OFICINA", oAdendimentoNovo["ATIVO_PASSIVO"].ToString(), "O", oAdendimentoNovo["DEPARTAMENTO"].ToString().ToInt(), oParametros["TIPO_CONTATO"].ToString().ToInt(), oParametros["SUB_TIPO_CONTATO"].ToString().ToInt(), oAdendimentoNovo["USUARIO_ABRIU"].ToString().ToInt(), oAdendimentoNovo["USUARIO"].ToString().ToInt(), oAdendimentoNovo["CLIENTE"].ToString().ToInt(), oParametros["FORMA_CONTATO"].ToString().ToInt(), oParametros["ORIGEM_TRAFEGO"].ToString().ToInt(),
                                                                   null, null, oAdendimentoNovo["DDD_1"]?.ToString(), oAdendimentoNovo["TELEFONE_1"]?.ToString(), oAdendimentoNovo["TELEFONE_2"]?.ToString(), oAdendimentoNovo["TELEFONE_3"]?.ToString(), null, conexao);
            // The return value starts as the new contact number. Any failing step below sets it to
            // 0, which makes the final commit check roll back.
            retorno = NovoContato;


            // An empty scheduling status is stored as null rather than as an empty string.
            if (!string.IsNullOrEmpty(oAdendimentoNovo["SITUACAO_AGENDAMENTO"]?.ToString()))
                situaoAgendamento = oAdendimentoNovo["SITUACAO_AGENDAMENTO"]?.ToString();

            // Copies the appointment header under the new contact. SITUACAO is forced to "0"
            // instead of copied from the source.
            var sql = @"Insert into OFI_ATENDIMENTO(
                                      EMPRESA,
                                      REVENDA,
                                      CONTATO,
                                      ORIGEM,
                                      SITUACAO,
                                      CLIENTE_EMISSAO_NF,
                                      CLIENTE_FATURAMENTO,
                                      CHASSI,
                                      PLACA,
                                      ANO_FABRICACAO,
                                      ANO_MODELO,
                                      COD_FROTA,
                                      VENDEDOR,
                                      VENDEDOR_AGENDADO,
                                      POLITICA_PRECO,
                                      MODELO,
                                      DEPARTAMENTO,
                                      NRO_VIRADA,
                                      KILOMETRAGEM,
                                      DTA_AGENDAMENTO,
                                      CONDUTOR,
                                      DESTINO,
                                      PROCEDENCIA,
                                      STATUS,
                                      RETORNO,
                                      INSPECAO,
                                      REQUISICAO,
                                      REVISAO,
                                      EXPLICADO,
                                      RECALL,
                                      USUARIO,
                                      OBSERVACAO,
                                      QTD_TEMPOS,
                                      BRIRAZO_SOLICITACAO,
                                      TIPO_ATENDIMENTO,
                                      LOCALIZACAO,
                                      REGIAO,
                                      NOME_CONTATO,
                                      MECANICO,
                                      SITUACAO_AGENDAMENTO,
                                      NRO_ATENDIMENTO_EXTERNO,
                                      MAQUINA_PARADA, 
                                      DTA_PREVISTA, 
                                      DTA_TRANS_ALTERNATIVO, 
                                      LAVAR_CARRO, 
                                      LEVA_PECAS_SUBST, 
                                      CLIENTE_AGUARDA, 
                                      SG_PADRAO, 
                                      EXEMPLO) 
                        VALUES (
                                    :Empresa,
                                    :Revenda,
                                    :Contato,
                                    :Origem,
                                    :Situacao,
                                    :ClienteEmissaoNF,
                                    :ClienteFaturamento,
                                    :Chassi,
                                    :Placa,
                                    :AnoFabricacao,
                                    :AnoModelo,
                                    :CodFrota,
                                    :Vendedor,
                                    :VendedorAgendado,
                                    :PoliticaPreco,
                                    :Modelo,
                                    :Departamento,
                                    :NroVirada,
                                    :Kilometragem,
                                    :DtaAgendamento,
                                    :Condutor,
                                    :Destino,
                                    :Procedencia,
                                    :Status,
                                    :Retorno,
                                    :Inspecao,
                                    :Requisicao,
                                    :Revisao,
                                    :Explicado,
                                    :Recall,
                                    :Usuario,
                                    :Observacao,
                                    :QtdTempos,
                                    :BrirazoSolicitacao,
                                    :TipoAtendimento,
                                    :Localizacao,
                                    :Regiao,
                                    :NomeContato,
                                    :Mecanico,
                                    :SituacaoAgendametno,
                                    :NroAtendimentoExterno,
                                    :MaquinaParada,
                                    :DtaPrevista,
                                    :DtaTransAlterantivo,
                                    :LavarCarro,
                                    :LevaPecasSubst,
                                    :ClienteAguarda,
                                    :SGPadrao,
                                    :Exemplo)";
            // QtdTempos is sent with two decimals, so a source value of 1.5 goes out as "1.50".
            // SG_PADRAO and EXEMPLO are copied only when TipoServicoOS is "G" and are null for
            // every other service type.
            try {
                // Empty source values for dates, status, time count and similar fields are sent as
                // null. Dates are parsed only when text is present.
                DbContext.Execute(sql, new { Empresa = oAdendimentoNovo["EMPRESA"]?.ToString(),
                                                         Revenda = oAdendimentoNovo["REVENDA"]?.ToString(),
                                                         Contato = (int)NovoContato,
                                                         Origem = oAdendimentoNovo["ORIGEM"]?.ToString(),
                                                         Situacao = "0",
                                                         ClienteEmissaoNF = oAdendimentoNovo["CLIENTE_EMISSAO_NF"]?.ToString(),
                                                         ClienteFaturamento = oAdendimentoNovo["CLIENTE_FATURAMENTO"]?.ToString(),
                                                         Chassi = oAdendimentoNovo["CHASSI"]?.ToString(),
                                                         Placa = oAdendimentoNovo["PLACA"]?.ToString(),
                                                         AnoFabricacao = oAdendimentoNovo["ANO_FABRICACAO"]?.ToString(),
                                                         AnoModelo = oAdendimentoNovo["ANO_MODELO"]?.ToString(),
                                                         CodFrota = oAdendimentoNovo["COD_FROTA"]?.ToString(),
                                                         Vendedor = oAdendimentoNovo["VENDEDOR"]?.ToString(),
                                                         VendedorAgendado = oAdendimentoNovo["VENDEDOR_AGENDADO"]?.ToString(),
                                                         PoliticaPreco = oAdendimentoNovo["POLITICA_PRECO"]?.ToString(),
                                                         Modelo = oAdendimentoNovo["MODELO"]?.ToString(),
                                                         Departamento = oAdendimentoNovo["DEPARTAMENTO"]?.ToString(),
                                                         NroVirada = oAdendimentoNovo["NRO_VIRADA"]?.ToString(),
                                                         Kilometragem = oAdendimentoNovo["KILOMETRAGEM"]?.ToString(),
                                                         DtaAgendamento = !string.IsNullOrEmpty(oAdendimentoNovo["DTA_AGENDAMENTO"]?.ToString()) ? oAdendimentoNovo["DTA_AGENDAMENTO"]?.ToString().ToDateTime() : (DateTime?)null,
                                                         Condutor = oAdendimentoNovo["CONDUTOR"]?.ToString(),
                                                         Destino = oAdendimentoNovo["DESTINO"]?.ToString(),
                                                         Procedencia = oAdendimentoNovo["PROCEDENCIA"]?.ToString(),
                                                         Status = !string.IsNullOrEmpty(oAdendimentoNovo["STATUS"]?.ToString()) ? oAdendimentoNovo["STATUS"]?.ToString() : null,
                                                         Retorno = !string.IsNullOrEmpty(oAdendimentoNovo["RETORNO"]?.ToString()) ? oAdendimentoNovo["RETORNO"]?.ToString() : null,
                                                         Inspecao = oAdendimentoNovo["INSPECAO"]?.ToString(),
                                                         Requisicao = oAdendimentoNovo["REQUISICAO"]?.ToString(),
                                                         Revisao = oAdendimentoNovo["REVISAO"]?.ToString(),
                                                         Explicado = oAdendimentoNovo["EXPLICADO"]?.ToString(),
                                                         Recall = oAdendimentoNovo["RECALL"]?.ToString(),
                                                         Usuario = oAdendimentoNovo["USUARIO"]?.ToString(),
                                                         Observacao = oAdendimentoNovo["OBSERVACAO"]?.ToString(),
                                                         QtdTempos = !string.IsNullOrEmpty(oAdendimentoNovo["QTD_TEMPOS"]?.ToString()) ? oAdendimentoNovo["QTD_TEMPOS"].ToString().ToFloat().ToString("########0.00") : null,
                                                         BrirazoSolicitacao = oAdendimentoNovo["BRIRAZO_SOLICITACAO"]?.ToString(),
                                                         TipoAtendimento = !string.IsNullOrEmpty(oAdendimentoNovo["TIPO_ATENDIMENTO"]?.ToString()) ? oAdendimentoNovo["TIPO_ATENDIMENTO"]?.ToString() : null,
                                                         Localizacao = oAdendimentoNovo["LOCALIZACAO"]?.ToString(),
                                                         Regiao = oAdendimentoNovo["REGIAO"]?.ToString(),
                                                         NomeContato = oAdendimentoNovo["NOME_CONTATO"]?.ToString(),
                                                         Mecanico = !string.IsNullOrEmpty(oAdendimentoNovo["MECANICO"]?.ToString()) ? oAdendimentoNovo["MECANICO"]?.ToString() : null,
                                                         SituacaoAgendametno = situaoAgendamento,
                                                         NroAtendimentoExterno = !string.IsNullOrEmpty(oAdendimentoNovo["NRO_ATENDIMENTO_EXTERNO"]?.ToString()) ? oAdendimentoNovo["NRO_ATENDIMENTO_EXTERNO"]?.ToString() : null,
                                                         MaquinaParada = !string.IsNullOrEmpty(oAdendimentoNovo["MAQUINA_PARADA"]?.ToString()) ? oAdendimentoNovo["MAQUINA_PARADA"]?.ToString() : null,
                                                         DtaPrevista = !string.IsNullOrEmpty(oAdendimentoNovo["DTA_PREVISTA"]?.ToString()) ? oAdendimentoNovo["DTA_PREVISTA"]?.ToString().ToDateTime() : (DateTime?)null,
                                                         DtaTransAlterantivo = !string.IsNullOrEmpty(oAdendimentoNovo["DTA_TRANS_ALTERNATIVO"]?.ToString()) ? oAdendimentoNovo["DTA_TRANS_ALTERNATIVO"]?.ToString().ToDateTime() : (DateTime?)null,
                                                         LavarCarro = oAdendimentoNovo["LAVAR_CARRO"]?.ToString(), 
                                                         LevaPecasSubst = oAdendimentoNovo["LEVA_PECAS_SUBST"]?.ToString(), 
                                                         ClienteAguarda = oAdendimentoNovo["CLIENTE_AGUARDA"]?.ToString(), 
                                                         SGPadrao = TipoServicoOS == "G" && !string.IsNullOrEmpty(oAdendimentoNovo["SG_PADRAO"]?.ToString()) ? oAdendimentoNovo["SG_PADRAO"]?.ToString() : null,                                         
                                                         Exemplo = TipoServicoOS == "G" && !string.IsNullOrEmpty(oAdendimentoNovo["EXEMPLO"]?.ToString()) ? oAdendimentoNovo["EXEMPLO"]?.ToString() : null,
                }, conexao, true);
            } catch (Exception ex)
            {
                // The failure is written to the console and then swallowed. Later steps still run,
                // so the only sign of the failure is the 0 in retorno.
                System.Console.Write(ex.Message);
                // NovoContato is not cleared here, so the later steps still insert under the new
                // contact even when its header row is missing.
                retorno = 0;
            }

            // Copies only the quotes that at least one request of this service type points to.
            // DISTINCT is needed because several requests can share one quote, and the join would
            // otherwise insert that quote once per request. The quote copy is not narrowed by
            // nroSolicitacao.
            sql = @"Insert Into OFI_ORCAMENTO(
                                    EMPRESA, REVENDA, CONTATO, NRO_ORCAMENTO,
                                    DTA_ORCAMENTO, DTA_VALIDADE, SITUACAO,
                                    DTA_INICIO_SERVICO, DTA_FINAL_SERVICO,
                                    OBSERVACAO, PER_DESCONTO_PECA, DTA_INICIO,
                                    DTA_FINAL, VAL_DESCONTO_PECA, VAL_DESCONTO_MO,
                                    PER_DESCONTO_MO, FRANQUIA, VAL_FRANQUIA, FORMA_PAGAMENTO, APROVACAO)
                                    Select DISTINCT ORC.EMPRESA, ORC.REVENDA, 
                                     :NovoContato , ORC.NRO_ORCAMENTO,
                                           ORC.DTA_ORCAMENTO, ORC.DTA_VALIDADE, ORC.SITUACAO,
                                           ORC.DTA_INICIO_SERVICO, ORC.DTA_FINAL_SERVICO,
                                           ORC.OBSERVACAO, ORC.PER_DESCONTO_PECA, ORC.DTA_INICIO,
                                           ORC.DTA_FINAL, ORC.VAL_DESCONTO_PECA, ORC.VAL_DESCONTO_MO,
                                           ORC.PER_DESCONTO_MO, ORC.FRANQUIA, ORC.VAL_FRANQUIA, 
                                           ORC.FORMA_PAGAMENTO, ORC.APROVACAO
                                      from OFI_ORCAMENTO ORC, OFI_SOLICITACAO SOL
                                     where ORC.EMPRESA = :Empresa
                                       and ORC.REVENDA = :Revenda 
                                       and ORC.CONTATO = :Contato
                                       and SOL.EMPRESA = ORC.EMPRESA
                                       and SOL.REVENDA = ORC.REVENDA
                                       and SOL.CONTATO = ORC.CONTATO
                                       and SOL.NRO_ORCAMENTO = ORC.NRO_ORCAMENTO
                                       and SOL.TIPO_SERVICO_OS = :TipoServicoOS";

            // Example: requests 1 and 2 of this service type both point to quote 7, and request 3
            // of another type points to quote 9. Only quote 7 is copied, once, and it keeps number
            // 7 under the new contact.
            try {
                // The new contact number is bound as text in this and the following copy and move
                // steps, while the schedule insert binds it as a number.
                DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                             Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS }, conexao, true);
                } catch {
                    // Only the result is cleared, and the requests are still copied next.
                    retorno = 0;
                }

            // Copies the requests of this service type with their original NRO_SOLICITACAO and
            // NRO_ORCAMENTO values. This keeps them linked to the quotes copied just above under
            // the new contact.
            sql = @"Insert Into OFI_SOLICITACAO(
                                      EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_ORCAMENTO, 
                                      DES_SOLICITACAO, SITUACAO, TIPO_SERVICO_OS, TIPO_SERVICO, 
                                      PROBLEMA, DTA_PROVAVEL, BRIRAZO_PECA, PROXIMO_SERVICO, 
                                      INFORMADA_ATENDIMENTO, DES_DIAGNOSTICO, POLITICA_PRECO_PECA, RECLAMACAO_GWM, COD_CCC_RECLAMACAO,
                                      CATEGORIA_SERVICO, SECAO_OFICINA, ITEM_CHECKLIST, MOTIVO_CANCELAMENTO, CONTADOR_CUPOM_FISCAL,
                                      NUMERO_COO, QUANDO_OCORREM, ONDE_OCORREM, FREQ_OCORREM, HIST_VEICULO, DTA_INCLUSAO, RENAULT_EDR)
                                      Select EMPRESA, REVENDA, :NovoContato , NRO_SOLICITACAO, NRO_ORCAMENTO, 
                                             DES_SOLICITACAO, SITUACAO, TIPO_SERVICO_OS, TIPO_SERVICO, 
                                             PROBLEMA, DTA_PROVAVEL, BRIRAZO_PECA, PROXIMO_SERVICO, 
                                             INFORMADA_ATENDIMENTO, DES_DIAGNOSTICO, POLITICA_PRECO_PECA, RECLAMACAO_GWM, COD_CCC_RECLAMACAO,
                                             CATEGORIA_SERVICO, SECAO_OFICINA, ITEM_CHECKLIST, MOTIVO_CANCELAMENTO, CONTADOR_CUPOM_FISCAL,
                                             NUMERO_COO, QUANDO_OCORREM, ONDE_OCORREM, FREQ_OCORREM, HIST_VEICULO, DTA_INCLUSAO, RENAULT_EDR
                                        from OFI_SOLICITACAO
                                       where EMPRESA = :Empresa
                                         and REVENDA = :Revenda
                                         and CONTATO = :Contato
                                         and TIPO_SERVICO_OS = :TipoServicoOS ";
            // The filter is appended only for a specific request. NroSolicitacao is still bound as
            // -1 in the all-requests case, where the SQL never references it.
            if (nroSolicitacao > -1) {
                // Example: nroSolicitacao 3 copies only request 3 of this type. 0 also applies the
                // filter, so only -1 or a lower value copies every request of the type.
                sql += " and NRO_SOLICITACAO = :NroSolicitacao";
            }
            try {
                DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                             Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                // A failed request copy leaves the part and service copies below with nothing to
                // join to under the filter, but they still run.
                retorno = 0;
            }

            // Copies requested parts by joining to the source requests. This keeps only the parts
            // whose request belongs to this service type, with each part keeping its request and
            // entry numbers.
            sql = @"Insert Into OFI_PECA_SOLICITADA(
                                    EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_LANCAMENTO, 
                                    MOTIVO_CANCELAMENTO, REVENDA_ESTOQUE, ROMANEIO, SITUACAO, 
                                    KIT, ITEM_ESTOQUE, QUANTIDADE, QTD_ALOCADA, VAL_UNITARIO, 
                                    VAL_DESCONTO, PER_DESCONTO, VAL_AJUSTADO, TIPO_DESCONTO, 
                                    DTA_SOLICITACAO)
                                    Select PS.EMPRESA, PS.REVENDA, :NovoContato , PS.NRO_SOLICITACAO,
                                           PS.NRO_LANCAMENTO, PS.MOTIVO_CANCELAMENTO, PS.REVENDA_ESTOQUE,
                                           PS.ROMANEIO, PS.SITUACAO, PS.KIT, PS.ITEM_ESTOQUE, PS.QUANTIDADE,
                                           PS.QTD_ALOCADA, PS.VAL_UNITARIO, PS.VAL_DESCONTO, PS.PER_DESCONTO,
                                           PS.VAL_AJUSTADO, PS.TIPO_DESCONTO, PS.DTA_SOLICITACAO
                                      from OFI_PECA_SOLICITADA PS, OFI_SOLICITACAO SOL
                                     where PS.EMPRESA = :Empresa
                                       and PS.REVENDA = :Revenda
                                       and PS.CONTATO = :Contato 
                                       and SOL.EMPRESA = PS.EMPRESA
                                       and SOL.REVENDA = PS.REVENDA
                                       and SOL.CONTATO = PS.CONTATO
                                       and SOL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                                       and SOL.TIPO_SERVICO_OS = :TipoServicoOS ";
            // Here the request filter goes on the SOL alias, so the parts are limited through the
            // number of their request.
            if (nroSolicitacao > -1) {
                sql += " and SOL.NRO_SOLICITACAO = :NroSolicitacao";
            }
            try {
                // Each part keeps NRO_SOLICITACAO and NRO_LANCAMENTO, so it stays attached to the
                // copied request with the same number.
                DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                             Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                // The services and schedule steps still run after a failed part copy.
                retorno = 0;
            }

            // Copies requested services the same way the parts are copied, including the mechanic
            // and the scheduled flag.
            sql = @"Insert Into OFI_SERVICO_SOLICITADO(
                                       EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, 
                                       NRO_LANCAMENTO, SITUACAO, ESPECIALIDADE, MECANICO, 
                                       KIT, SERVICO, QUANTIDADE, VAL_UNITARIO, VAL_DESCONTO, 
                                       PER_DESCONTO, VAL_AJUSTADO, TIPO_DESCONTO, AGENDADO, DESCRICAO)
                                       Select SS.EMPRESA, SS.REVENDA, :NovoContato , SS.NRO_SOLICITACAO, 
                                              SS.NRO_LANCAMENTO, SS.SITUACAO, SS.ESPECIALIDADE, SS.MECANICO,
                                              SS.KIT, SS.SERVICO, SS.QUANTIDADE, SS.VAL_UNITARIO, SS.VAL_DESCONTO, 
                                              SS.PER_DESCONTO, SS.VAL_AJUSTADO, SS.TIPO_DESCONTO, SS.AGENDADO, SS.DESCRICAO
                                         from OFI_SERVICO_SOLICITADO SS, OFI_SOLICITACAO SOL
                                        where SS.EMPRESA = :Empresa
                                          and SS.REVENDA = :Revenda
                                          and SS.CONTATO = :Contato
                                          and SOL.EMPRESA = SS.EMPRESA
                                          and SOL.REVENDA = SS.REVENDA
                                          and SOL.CONTATO = SS.CONTATO
                                          and SOL.NRO_SOLICITACAO = SS.NRO_SOLICITACAO
                                          and SOL.TIPO_SERVICO_OS = :TipoServicoOS";
            // The single-request filter is the same as for the parts, again applied on the joined
            // request.
            if (nroSolicitacao > -1){
                sql += " and SOL.NRO_SOLICITACAO = :NroSolicitacao";
            }
            try {
                // Copied services keep SITUACAO, MECANICO and AGENDADO as they were, so a service
                // that was already scheduled stays marked as scheduled.
                DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                             Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                // After a failed service copy, the schedule rows are still read and moved below.
                retorno = 0;
            }

            // Reads the source workshop schedule rows before anything is deleted. They are matched
            // to requests by both request number and TIPO_SERVICO, and are then re-inserted one by
            // one under the new contact.
            sql = @"select OPO.EMPRESA, OPO.REVENDA, OPO.MECANICO, OPO.DTA_AGENDAMENTO, 
                           OPO.DTA_INICIO, OPO.SECAO_OFICINA, OPO.ESPECIALIDADE,OPO.VENDEDOR, 
                           OPO.TEMPO, OPO.DTA_ENCERRAMENTO, OPO.SITUACAO, OPO.TIPO,
                           OPO.TIPO_SERVICO, OPO.NRO_SOLICITACAO, 
                           OPO.NRO_LANCAMENTO, OPO.NRO_OS, OPO.NRO_LANCAMENTO_OS 
                      from OFI_PROGRAMACAO_OFICINA OPO, OFI_SOLICITACAO OS 
                     where OPO.EMPRESA = OS.EMPRESA                        
                       and OPO.REVENDA = OS.REVENDA                        
                       and OPO.CONTATO = OS.CONTATO                        
                       and OPO.NRO_SOLICITACAO = OS.NRO_SOLICITACAO        
                       and OPO.TIPO_SERVICO = OS.TIPO_SERVICO              
                       and OPO.EMPRESA = :Empresa
                       and OPO.REVENDA = :Revenda
                       and OPO.CONTATO = :Contato
                       and OS.TIPO_SERVICO_OS = :TipoServicoOS ";
            // With a single request, only the schedule rows of that request are read.
            if (nroSolicitacao > -1){
                sql += " and OS.NRO_SOLICITACAO = :NroSolicitacao";
            }

            // Unlike the write steps, this read has no try of its own, so an exception here leaves
            // the method instead of setting retorno to 0. CONTATO is not selected because the
            // re-insert uses NovoContato.
            var dtSolicitacoes = DbContext.ToListDictionary(sql, new { 
                        Empresa,
                        Revenda ,
                        Contato,
                        TipoServicoOS ,
                        NroSolicitacao = nroSolicitacao }, conexao, true);

            // Schedule rows are moved only when the source actually has some. With an empty
            // result, both the delete and the re-insert are skipped.
            if (dtSolicitacoes != null && dtSolicitacoes.Count > 0)
            {
                // Each row read above gives one insert, so a request with three schedule rows ends
                // up with three rows under the new contact.
                foreach (var dtNovasSolicitacoes in dtSolicitacoes)
                {
                    // Clears the source schedule rows before the copy of each row is inserted.
                    // This delete runs on every loop pass with the same filter, so only the first
                    // pass finds rows to remove.
                    sql = @"delete from OFI_PROGRAMACAO_OFICINA
                                where EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and CONTATO = :Contato
                                  and TIPO_SERVICO in (Select TIPO_SERVICO from OFI_SOLICITACAO
                                                           where EMPRESA = :Empresa
                                                             and REVENDA = :Revenda
                                                             and CONTATO = :Contato
                                                             and TIPO_SERVICO_OS = :TipoServicoOS )";
                    // The delete selects rows by the TIPO_SERVICO values of this service type's
                    // requests, and NRO_SOLICITACAO is checked only when a single request is
                    // given.
                    if (nroSolicitacao > -1) {
                        sql += " and NRO_SOLICITACAO = :NroSolicitacao";
                    }

                    try {
                        // The copies carry NovoContato, so later passes of this delete, which
                        // filter on the source Contato, never remove them.
                        DbContext.Execute(sql, new { Empresa,
                                                     Revenda,
                                                     Contato,
                                                     TipoServicoOS,
                                                     NroSolicitacao = nroSolicitacao }, conexao, true);
                    } catch {
                        retorno = 0;
                    }

                    // The re-insert keeps every scheduling field and changes only CONTATO. Empty
                    // source values become null, and TEMPO is parsed as a double.
                    sql = @"insert into OFI_PROGRAMACAO_OFICINA (
                                            EMPRESA, REVENDA, MECANICO, DTA_AGENDAMENTO,
                                            DTA_INICIO, SECAO_OFICINA, ESPECIALIDADE, VENDEDOR,
                                            TEMPO, DTA_ENCERRAMENTO, SITUACAO, TIPO,
                                            TIPO_SERVICO, CONTATO, NRO_SOLICITACAO, 
                                            NRO_LANCAMENTO, NRO_OS, NRO_LANCAMENTO_OS)
                                            values (
                                                :Empresa,
                                                :Revenda,
                                                :Mecanico,
                                                :DtaAgendamento,
                                                :DtaInicio,
                                                :SecaoOficina,
                                                :Especialidade,
                                                :Vendedor,
                                                :Tempo,
                                                :DtaEncerramento,
                                                :Situacao,
                                                :Tipo,
                                                :TipoServico,
                                                :Contato,
                                                :NroSolicitacao,
                                                :NroLancamento,
                                                :NroOS,
                                                :NroLancamentoOS)";
                    // DTA_AGENDAMENTO is the only date here converted without the empty-text check
                    // that the other dates get.
                    try {
                        // Values come from the current schedule row, not from the appointment read
                        // at the top; Contato is the only field taken from outside that row.
                        DbContext.Execute(sql, new { Empresa = dtNovasSolicitacoes["EMPRESA"]?.ToString(),
                                                     Revenda = dtNovasSolicitacoes["REVENDA"]?.ToString(),
                                                     Mecanico = dtNovasSolicitacoes["MECANICO"]?.ToString(),
                                                     DtaAgendamento = dtNovasSolicitacoes["DTA_AGENDAMENTO"]?.ToString().ToDateTime(),
                                                     DtaInicio =  !string.IsNullOrEmpty(dtNovasSolicitacoes["DTA_INICIO"]?.ToString()) ? dtNovasSolicitacoes["DTA_INICIO"]?.ToString().ToDateTime() : (DateTime?)null,
                                                     SecaoOficina = !string.IsNullOrEmpty(dtNovasSolicitacoes["SECAO_OFICINA"]?.ToString()) ? dtNovasSolicitacoes["SECAO_OFICINA"]?.ToString() : null,
                                                     Especialidade = !string.IsNullOrEmpty(dtNovasSolicitacoes["ESPECIALIDADE"]?.ToString()) ? dtNovasSolicitacoes["ESPECIALIDADE"]?.ToString() : null,
                                                     Vendedor = !string.IsNullOrEmpty(dtNovasSolicitacoes["VENDEDOR"]?.ToString()) ? dtNovasSolicitacoes["VENDEDOR"]?.ToString() : null,
                                                     Tempo = !string.IsNullOrEmpty(dtNovasSolicitacoes["TEMPO"]?.ToString()) ? dtNovasSolicitacoes["TEMPO"]?.ToString().ToDouble() : (double?)null,
                                                     DtaEncerramento = !string.IsNullOrEmpty(dtNovasSolicitacoes["DTA_ENCERRAMENTO"]?.ToString()) ? dtNovasSolicitacoes["DTA_ENCERRAMENTO"]?.ToString().ToDateTime() : (DateTime?)null,
                                                     Situacao = !string.IsNullOrEmpty(dtNovasSolicitacoes["SITUACAO"]?.ToString()) ? dtNovasSolicitacoes["SITUACAO"]?.ToString() : null,
                                                     Tipo = !string.IsNullOrEmpty(dtNovasSolicitacoes["TIPO"]?.ToString()) ? dtNovasSolicitacoes["TIPO"]?.ToString() : null,
                                                     TipoServico = !string.IsNullOrEmpty(dtNovasSolicitacoes["TIPO_SERVICO"]?.ToString()) ? dtNovasSolicitacoes["TIPO_SERVICO"]?.ToString() : null,
                                                     Contato = NovoContato,
                                                     NroSolicitacao = !string.IsNullOrEmpty(dtNovasSolicitacoes["NRO_SOLICITACAO"]?.ToString()) ? dtNovasSolicitacoes["NRO_SOLICITACAO"]?.ToString() : null,
                                                     NroLancamento = !string.IsNullOrEmpty(dtNovasSolicitacoes["NRO_LANCAMENTO"]?.ToString()) ? dtNovasSolicitacoes["NRO_LANCAMENTO"]?.ToString() : null,
                                                     NroOS = !string.IsNullOrEmpty(dtNovasSolicitacoes["NRO_OS"]?.ToString()) ? dtNovasSolicitacoes["NRO_OS"]?.ToString() : null,
                                                     NroLancamentoOS = !string.IsNullOrEmpty(dtNovasSolicitacoes["NRO_LANCAMENTO_OS"]?.ToString()) ? dtNovasSolicitacoes["NRO_LANCAMENTO_OS"]?.ToString() : null
                        }, conexao, true);
                    } catch {
                        // A failed row insert clears the result, and the loop goes on with the
                        // next schedule row.
                        retorno = 0;
                    }
                }
            }

            // Pending parts are moved in place, not copied. The subquery reads the source
            // requests, so this step must run before the source OFI_SOLICITACAO rows are deleted.
            sql = @"Update OFI_PECA_PENDENTE set CONTATO = :NovoContato
                                        where EMPRESA = :Empresa
                                          and REVENDA = :Revenda
                                          and CONTATO = :Contato
                                          and NRO_SOLICITACAO ";
            // For a single request, the update matches on the request number alone. In that case
            // the service type is not checked for pending parts.
            if (nroSolicitacao > -1)
            {
                // Example: with nroSolicitacao 4 the statement ends in NRO_SOLICITACAO =
                // :NroSolicitacao and moves only the pending parts of request 4.
                sql += " = :NroSolicitacao";
            } else {
                // With -1, the pending parts of every request of this service type on the source
                // contact are moved.
                sql += @"
                        in (Select NRO_SOLICITACAO from OFI_SOLICITACAO
                            where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and TIPO_SERVICO_OS = :TipoServicoOS )
                        ";
            }
            try
            {
                // CONTATO is rewritten in place, so no pending-part rows are left on the source
                // contact and none need deleting later.
                DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                             Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                retorno = 0;
            }

            // Builds a comma-separated list of the quote numbers used by the requests being moved.
            // For example, quote rows 12, null and 15 give "12, 15". Null or empty numbers are
            // skipped.
            orcamentos = "";

            // This must run before the source requests are deleted, because it reads them to find
            // their quotes.
            sql = @"select NRO_ORCAMENTO from OFI_SOLICITACAO
                    where EMPRESA = :Empresa
                      and REVENDA = :Revenda
                      and CONTATO = :Contato
                      and TIPO_SERVICO_OS = :TipoServicoOS ";
            // With a single request, only that request's quote number is collected, so only that
            // quote is cleaned up below.
            if (nroSolicitacao > -1){
                sql += " and NRO_SOLICITACAO = :NroSolicitacao";
            }

            // Like the schedule read, this has no try, and an exception from it leaves the method.
            // Requests without a quote still come back, with an empty NRO_ORCAMENTO.
            var orcamentosPExclusao = DbContext.ToListDictionary(sql, new {   Empresa,
                                                                              Revenda,
                                                                              Contato,
                                                                              TipoServicoOS,
                                                                              NroSolicitacao = nroSolicitacao }, conexao, true);

            // The rows come in whatever order the database returns them. That order only changes
            // the text, not which quotes are handled.
            foreach (var orcamentoPExcluir in orcamentosPExclusao)
            {
                // A request without a quote adds nothing. When several requests share a quote, its
                // number is listed once for each of them.
                if (!string.IsNullOrEmpty(orcamentoPExcluir["NRO_ORCAMENTO"]?.ToString())){
                    if (string.IsNullOrEmpty(orcamentos)) {
                        orcamentos = orcamentoPExcluir["NRO_ORCAMENTO"]?.ToString();
                    }else {
                        orcamentos += ", " + orcamentoPExcluir["NRO_ORCAMENTO"]?.ToString();
                    }
                }
            }
            // The quote numbers read above, bound as a list by every statement below.
            var nrosOrcamento = orcamentos.Split(',').Select(o => o.Trim().ToLong()).ToList();

            // All quote clean-up on the source contact is skipped when none of the moved requests
            // referenced a quote.
            if (!string.IsNullOrEmpty(orcamentos)){
                // Detaches source requests from the listed quotes before the quotes are deleted,
                // so no request keeps pointing at a removed quote. The quote numbers read above are
                // bound as a list, one parameter each.
                sql = @"Update OFI_SOLICITACAO set NRO_ORCAMENTO = null
                                        where EMPRESA = :Empresa
                                          and REVENDA = :Revenda
                                          and CONTATO = :Contato
                                          and NRO_ORCAMENTO in :orcamentosPExclusao";
                // The update has no service-type filter, so any source request that points at one
                // of these quotes is detached, whatever its type.
                try
                {
                    DbContext.Execute(sql, new {Empresa,
                                                Revenda,
                                                Contato,
                                                orcamentosPExclusao = nrosOrcamento}, conexao, true);
                } catch {
                    // A failed detach does not stop the approval and quote steps that follow.
                    retorno = 0;
                }
            }

            // Same guard as the block above. The approval and quote steps run only when at least
            // one quote number was found.
            if (!string.IsNullOrEmpty(orcamentos))
            {
                // Moves the approval rows for these quotes to the new contact, so they follow the
                // copied quotes.
                sql = @"Update GER_APROVACAO 
                             set CONTATO = :NovoContato
                           where EMPRESA = :Empresa
                             and REVENDA = :Revenda
                             and CONTATO = :Contato
                             and NRO_ORCAMENTO in :orcamentosPExclusao";
                try
                {
                    // Approvals are moved in place rather than copied. The quote copies made
                    // earlier kept ORC.APROVACAO, so after this update they sit under the same new
                    // contact as the approval rows.
                    DbContext.Execute(sql, new { NovoContato = NovoContato.ToString(),
                                                 Empresa,
                                                 Revenda,
                                                 Contato,
                                                 orcamentosPExclusao = nrosOrcamento}, conexao, true);
                } catch {
                    // If the approvals did not move, the source quotes are still cleared and
                    // deleted below.
                    retorno = 0;
                }


                // Clears the approval link on the source quotes before those quotes are deleted.
                sql = @"Update OFI_ORCAMENTO
                                            set APROVACAO = null
                                           where EMPRESA = :Empresa
                                             and REVENDA = :Revenda
                                             and CONTATO = :Contato
                                             and NRO_ORCAMENTO in :orcamentosPExclusao";
                try
                {
                    DbContext.Execute(sql, new { Empresa,
                                                 Revenda,
                                                 Contato,
                                                 orcamentosPExclusao = nrosOrcamento}, conexao, true);
                } catch {
                    // The mechanic-row and quote deletes still run after a failure here.
                    retorno = 0;
                }

                // Mechanic rows for a quote are deleted before the quote itself.
                sql = @"Delete from OFI_ORCAMENTO_MECANICO
                                           where EMPRESA = :Empresa
                                             and REVENDA = :Revenda
                                             and CONTATO = :Contato
                                             and NRO_ORCAMENTO in :orcamentosPExclusao ";
                try
                {
                    DbContext.Execute(sql, new { Empresa,
                                                 Revenda,
                                                 Contato,
                                                 orcamentosPExclusao = nrosOrcamento}, conexao, true);
                } catch {
                    // The quote delete below runs even when the mechanic rows were not removed,
                    // and the result is already 0 by then.
                    retorno = 0;
                }

                // Removes the source quotes last, after their requests, approvals and mechanic
                // rows have been detached or deleted.
                sql = @"Delete from OFI_ORCAMENTO
                                           where EMPRESA = :Empresa
                                             and REVENDA = :Revenda
                                             and CONTATO = :Contato
                                             and NRO_ORCAMENTO in :orcamentosPExclusao";
                try
                {
                    // The quote copies made at the start are not touched, because every statement
                    // in this block filters on the source Contato.
                    DbContext.Execute(sql, new { Empresa,
                                                 Revenda,
                                                 Contato,
                                                 orcamentosPExclusao = nrosOrcamento}, conexao, true);
                } catch {
                    retorno = 0;
                }
            }

            // Source parts are deleted before the requests, because the subquery here still needs
            // the source OFI_SOLICITACAO rows to find them.
            sql = @"Delete from OFI_PECA_SOLICITADA
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and CONTATO = :Contato
                                       and NRO_SOLICITACAO";
            // With a single request, the parts are matched by its number alone; with -1, they are
            // matched by the numbers of this service type's requests.
            if (nroSolicitacao > -1){
                sql += " = :NroSolicitacao";
            } else {
                sql += @"
                        in (Select NRO_SOLICITACAO from OFI_SOLICITACAO
                            where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and TIPO_SERVICO_OS = :TipoServicoOS )
                        ";
            }
            try
            {
                DbContext.Execute(sql, new { Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                // The service and request deletes still run after a failed part delete.
                retorno = 0;
            }

            // Source services are deleted before the requests for the same reason as the parts.
            sql = @"Delete from OFI_SERVICO_SOLICITADO
                                        where EMPRESA = :Empresa
                                          and REVENDA = :Revenda
                                          and CONTATO = :Contato
                                          and NRO_SOLICITACAO";
            if (nroSolicitacao > -1){
                sql += " = :NroSolicitacao";
            }else{
                sql += @"
                        in (Select NRO_SOLICITACAO from OFI_SOLICITACAO
                            where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and TIPO_SERVICO_OS = :TipoServicoOS )
                        ";
            }
            
            try
            {
                DbContext.Execute(sql, new { Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                retorno = 0;
            }

            // Source requests are deleted only after every step that reads them through a subquery
            // has run.
            sql = @"Delete from OFI_SOLICITACAO
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and CONTATO = :Contato
                                        and TIPO_SERVICO_OS = :TipoServicoOS";
            // With -1, every request of this service type leaves the source contact; with a
            // request number, only that one leaves.
            if (nroSolicitacao > -1){
                sql += " and NRO_SOLICITACAO = :NroSolicitacao";
            }

            try
            {
                DbContext.Execute(sql, new { Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                // Source requests that failed to delete stay on the source contact alongside their
                // copies, and the result is already 0.
                retorno = 0;
            }

            // Runs after the source requests are gone. The TIPO_SERVICO subquery here reads
            // OFI_SOLICITACAO for the source contact.
            sql = @"Delete from OFI_PROGRAMACAO_OFICINA
                                        where EMPRESA = :Empresa
                                          and REVENDA = :Revenda
                                          and CONTATO = :Contato
                                          and TIPO_SERVICO in (Select TIPO_SERVICO from OFI_SOLICITACAO
                                                                   where EMPRESA = :Empresa
                                                                     and REVENDA = :Revenda
                                                                     and CONTATO = :Contato
                                                                     and TIPO_SERVICO_OS = :TipoServicoOS )";
            if (nroSolicitacao > -1){
                sql += " and NRO_SOLICITACAO = :NroSolicitacao";
            }

            try
            {
                DbContext.Execute(sql, new { Empresa,
                                             Revenda,
                                             Contato,
                                             TipoServicoOS,
                                             NroSolicitacao = nroSolicitacao }, conexao, true);
            } catch {
                retorno = 0;
            }


            // Any single failed step leaves retorno at 0, and everything done in this transaction
            // is then rolled back. That includes the new contact.
            if (comCommit) {
                // retorno > 0 needs both a positive number from NovoContatoTran and no failing
                // step. Example: new contact 5012 with every step passing commits and returns
                // 5012, while a single failed step returns 0 and rolls everything back.
                if (retorno > 0){
                    // This is reached only when comCommit shows that this method opened the
                    // transaction.
                    DbContext.CommitTransaction();
                } else{
                    DbContext.RollbackTransaction();
                }
            }
            // With a caller's transaction nothing is committed or rolled back here. A 0 tells the
            // caller that some steps failed while the others have already run on its transaction.
            return retorno;
        }
    }
}
