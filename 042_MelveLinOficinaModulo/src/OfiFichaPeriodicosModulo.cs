/*
 * Reads and updates a vehicle's periodic-revision rows, keyed by chassi, along with the contact
 * and follow-up records tied to them. BuscaPeriodicos loads the rows with descriptions, consultant
 * and labour. It builds the on-screen warning for the next pending revision and passes each row
 * through AtualizaFigura to set its line indicators. The status, grade and contact actions write
 * OFI_FICHA_PERIODICOS and, when linking or unlinking, OFI_FICHA_SEGUIMENTO. They then rebuild the
 * schedule with CalculaPeriodicoTransacionada inside a transaction started and committed on the
 * shared DbContext. Status letters follow the mapping in the BuscaPeriodicos query: P pending, N
 * not done, R done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.CicloVida;
using OfiFichaPeriodicosModel = MelveLin.DTO.Models.Oficina.OfiFichaPeriodicosModel;
using MelveLin.Infra.Modulos;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every method here runs its SQL through the DbContext held by the base class, and the class
    /// keeps no state of its own between calls.
    /// </summary>
    public class OfiFichaPeriodicosModulo : BaseModulo
    {
        #region .: CONSTANTES :.

        /// <summary>
        /// Column list with aliases matching the property names of the ficha model. It is spliced
        /// into the ObterListaCompleta query through string interpolation, so it must stay a valid
        /// comma-separated select list with no trailing comma.
        /// </summary>
        private const string COLUNA = @"    OFP.CHASSI Chassi,
                                            OFP.KILOMETRAGEM Quilometragem,
                                            OFP.STATUS Status,
                                            OFP.NOTA Nota,
                                            OFP.QTD_MESES QuantidadeMeses,
                                            OFP.TIPO_REVISAO TipoRevisao,
                                            OFP.DTA_PREVISTA DataPrevista,
                                            OFP.EMPRESA_CONTATO EmpresaContato,
                                            OFP.REVENDA_CONTATO RevendaContato,
                                            OFP.CONTATO Contato,
                                            OFP.DTA_ATUALIZACAO DataAtualizacao,
                                            OFP.TIPO_LCTO TipoLancamento,
                                            OFP.DTA_REALIZACAO DataRealizacao,
                                            OFP.USUARIO Usuario";

        #endregion   

        #region .: CONSTRUTORES/DESTRUTORES :.

        public OfiFichaPeriodicosModulo() : this(null) { }

        public OfiFichaPeriodicosModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion

        #region .: METODOS :.

        /// <summary>
        /// Método que atualiza a tabela de tipos de revisão com o contato na periodicos.
        /// </summary>
        /// <param name="empresa">Empresa.</param>
        /// <param name="revenda">Revenda.</param>
        /// <param name="contato">Contato.</param>
        /// <param name="chassi">Chassi.</param>
        /// <param name="tipoRevisao">Tipo de revisão.</param>
        public void AtualizarContatoFichaPeriodicos(int empresa, int revenda, long contato, string chassi, int tipoRevisao, IDbTransaction transaction = null)
        {
            // Links a contact to the single revision type of a chassi without touching STATUS. The
            // tab-padded fragments only add whitespace between the concatenated clauses.
            var sql = "UPDATE OFI_FICHA_PERIODICOS SET EMPRESA_CONTATO = :empresa, " +
                                                    			"\t\t\t\t\t\t\t\tREVENDA_CONTATO = :revenda, " +
                                                    			"\t\t\t\t\t\t\t\tCONTATO = :contato" +
                                            	"\tWHERE CHASSI = :chassi   AND " +
                                            		  "\t\t  TIPO_REVISAO = :tipoRevisao";

            // The optional transaction lets callers group this update with their own writes;
            // passing null runs it on its own.
            this.DbContext.Execute(sql, new { empresa, revenda, contato, chassi, tipoRevisao }, transaction, true);
        }

        /// <summary>
        /// Returns the revision table for a chassi plus a warning built from it. When chassi is
        /// null or empty, nothing is queried: RetornoTabela stays unset and AvisoTela stays a
        /// fresh, empty object.
        /// </summary>
        public BuscaPeriodicosResult BuscaPeriodicos(string chassi, DateTime? dataProcessamento = null)
        {
            double dias = 0;

            BuscaPeriodicosResult result = new BuscaPeriodicosResult();
            result.AvisoTela = new RetornoTextoAviso();

            if (!dataProcessamento.HasValue)
                dataProcessamento = DateTime.Now;

            // Dropping the time part makes a revision due today compare as not later than the
            // processing date, so it still counts as on time.
            dataProcessamento = dataProcessamento.Value.Date;
            if (!string.IsNullOrEmpty(chassi))
            {
                // Rows come ordered by DTA_PREVISTA, which the warning loop relies on. The inner
                // join with OFI_REVISAO_SERVICO drops rows whose revision type has no description.
                // The Maodeobra subquery finds the labour of the cycle item that matches the
                // vehicle's model, model year, maintenance group (2 when the ficha has none) and
                // sale date.
                string sql = @"select A.CHASSI Chassi, 
                                 A.KILOMETRAGEM Kilometragem, 
                                 A.STATUS Status, 
                                     case A.STATUS
					        when 'P' then 'Pendente'
					        when 'N' then 'Não Realizado'
					        when 'R' then 'Realizado'
					     end DesStatus,
                                 A.NOTA Nota, 
                                 A.QTD_MESES QtdMeses, 
                                 A.TIPO_REVISAO TipoRevisao, 
                                 A.DTA_PREVISTA DtaPrevista, 
                                 A.EMPRESA_CONTATO EmpresaContato, 
                                 A.REVENDA_CONTATO RevendaContato, 
                                 A.DTA_ATUALIZACAO DtaAtualizacao, 
                                 X.NRO_OS NroOS, 
                                 case A.TIPO_LCTO 
                                    when 'A' then 'Não' else 'Sim' end TipoLcto, 
                                 A.CONTATO Contato, 
                                 B.DES_REVISAO_SERVICO DesRevisaoServico, 
                                 D.NOME Consultor, 
                                 (select USU.NOME from GER_USUARIO USU where USU.USUARIO = A.USUARIO) NomeUsuario, 
                                 (select ITENS.MAODEOBRA 
                                    from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                                         OFI_FICHA_SEGUIMENTO FICHA, 
                                         VEI_MODELO MO, 
                                         VEI_FAMILIA FAM, 
                                         OFI_CICLO_MODELO OCM, 
                                         OFI_CICLO_MODELO_ANO OCMA 
                                   where FICHA.CHASSI = A.CHASSI 
                                     and ITENS.TIPO_REVISAO_SERVICO = A.TIPO_REVISAO 
                                     and FICHA.EMPRESA = MO.EMPRESA 
                                     and FICHA.MODELO = MO.MODELO 
                                     and MO.EMPRESA = FAM.EMPRESA 
                                     and MO.FAMILIA = FAM.FAMILIA 
                                     and OCM.MARCA = FAM.MARCA 
                                     and OCM.MODELO = MO.MODELO 
                                     and OCMA.ID_CICLO_MODELO = OCM.ID 
                                     and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
                                     and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                                     and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                                     and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                                       between coalesce(OCMA.DTA_VENDA_INI, :dataInicial)
                                           and coalesce(OCMA.DTA_VENDA_FIM, :dataFinal) 
                                     and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))) Maodeobra, 
                                         A.DTA_REALIZACAO DtaRealizacao
                                   from OFI_FICHA_PERIODICOS A 
                                    left join OFI_ATENDIMENTO C 
                                      on (A.EMPRESA_CONTATO = C.EMPRESA  
                                      and A.REVENDA_CONTATO = C.REVENDA  
                                      and A.CONTATO = C.CONTATO) 
                                    left join FAT_VENDEDOR D 
                                      on (C.EMPRESA = D.EMPRESA 
                                      and C.REVENDA = D.REVENDA 
                                      and C.VENDEDOR = D.VENDEDOR) 
                                    left join OFI_ORDEM_SERVICO X 
                                      on (C.EMPRESA = X.EMPRESA 
                                      and C.REVENDA = X.REVENDA 
                                      and C.CONTATO = X.CONTATO), 
                                     OFI_REVISAO_SERVICO B 
                                   where A.TIPO_REVISAO = B.TIPO_REVISAO_SERVICO 
                                     and A.CHASSI = :chassi
                                   order by A.DTA_PREVISTA";

                // The two fixed far-apart dates fill the coalesce for cycle entries with no
                // sale-date start or end, so an open bound accepts any sale date.
                var data = DbContext.ObterLista<RetornoConsultaPeriodicos>(sql,
                    new
                    {
                        chassi = chassi,
                        dataInicial = new DateTime(1900, 01, 01),
                        dataFinal = new DateTime(2999, 12, 31)
                    });

                result.RetornoTabela = data;

                if (data != null && data.Count > 0)
                {
                    foreach (var item in data)
                    {
                        // Only a pending row can set the warning, and only while the warning text
                        // is empty. For rows ordered P (Jan), R (Mar), P (Jun), January sets the
                        // warning, March clears the text below, and June then sets it again. The
                        // warning therefore describes the first pending row after the last done or
                        // not-done row.
                        if (string.IsNullOrEmpty(result.AvisoTela.BrirazoRevisao) && item.Status == 'P')
                        {
                            // DtaPrevista is dereferenced with .Value, so a pending row is
                            // expected to carry a due date.
                            dias = DateTimeExtensions.DaysBetween(dataProcessamento.Value, item.DtaPrevista.Value);

                            result.AvisoTela.BrirazoRevisao = $"Próxima Revisão: {item.DtaPrevista}";
                            result.AvisoTela.DataBrirazoRevisao = item.DtaPrevista;

                            // Processing date on or before the due date counts as on time. For
                            // example, processing on the 10th against a due date of the 15th gives
                            // GREEN "Em dia", while the 20th gives RED "Atrasado" and QtdDias
                            // holds the negated day count.
                            if (dataProcessamento.Value.CompareTo(item.DtaPrevista) <= 0)
                            {
                                result.AvisoTela.QtdDias = dias;
                                result.AvisoTela.BrirazoRevisao2 = $"Em dia: {dias} dia(s)";
                                result.AvisoTela.BrirazoRevisaoCor = "GREEN";
                                result.AvisoTela.BrirazoRevisao2Cor = "GREEN";
                                result.AvisoTela.Situacao = 'E';
                                result.AvisoTela.DesSituacao = "Em dia";
                            }
                            else
                            {
                                result.AvisoTela.QtdDias = dias * -1;
                                result.AvisoTela.BrirazoRevisao2 = $"Atrasado: {dias * -1} dia(s)";
                                result.AvisoTela.BrirazoRevisaoCor = "RED";
                                result.AvisoTela.BrirazoRevisao2Cor = "RED";
                                result.AvisoTela.Situacao = 'A';
                                result.AvisoTela.DesSituacao = "Atrasado";
                            }
                        }

                        // Only the two text fields are cleared here. DataBrirazoRevisao, QtdDias,
                        // the colours and Situacao stay as the last pending row left them.
                        if (item.Status == 'R' || item.Status == 'N')
                        {
                            result.AvisoTela.BrirazoRevisao = "";
                            result.AvisoTela.BrirazoRevisao2 = "";
                        }

                        // Every returned row gets its indicator fields set, pending or not.
                        this.AtualizaFigura(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Sets the line indicators of one row in place. Rows with Kilometragem of zero or less get
        /// both indicators hidden and keep their other fields untouched.
        /// </summary>
        public void AtualizaFigura(RetornoConsultaPeriodicos item)
        {
            if (item.Kilometragem > 0)
            {
                // Status maps to indicator values: R gives "0", N gives "1", and P or any other
                // letter gives "2".
                switch (item.Status)
                {
                    case 'P':
                        item.StatusLinhaValor = "2";
                        break;
                    case 'R':
                        item.StatusLinhaValor = "0";
                        break;
                    case 'N':
                        item.StatusLinhaValor = "1";
                        break;
                    default:
                        item.StatusLinhaValor = "2";
                        break;
                }

                item.StatusLinhaTexto = CNPUtils.Copy(item.DesRevisaoServico, 0, 2);
                item.StatusLinhaVisible = true;

                // Grades '0' to '3' show RED and any other grade shows GREEN. A row with no grade
                // is also GREEN and displays "-". For example, Nota '2' gives RED with text "2".
                if (item.Nota.HasValue)
                {
                    switch ((char)item.Nota)
                    {
                        case '0':
                        case '1':
                        case '2':
                        case '3':
                            {
                                item.NotaLinhaCor = "RED";
                                break;
                            }
                        default:
                            {
                                item.NotaLinhaCor = "GREEN";
                                break;
                            }
                    }
                }
                else
                {
                    item.NotaLinhaCor = "GREEN";
                }

                item.NotaLinhaValor = item.Nota.HasValue ? item.Nota.ToString() : "-";
                item.NotaLinhaVisible = true;
            }
            else
            {
                item.StatusLinhaVisible = false;
                item.NotaLinhaVisible = false;
            }
        }

        /// <summary>
        /// Sets the status of one row, found by chassi and mileage, and recomputes the schedule.
        /// The update also marks the row as manually entered and clears its completion date and
        /// grade, so a previous completion is not kept when switching between R, N and P.
        /// </summary>
        public AlteraSituacaoPeriodicoResult AlteraSituacaoPeriodico(AlteraSituacaoPeriodico model, char status = 'R')
        {
            FuncoesGerais func = new FuncoesGerais();
            AlteraSituacaoPeriodicoResult result = new AlteraSituacaoPeriodicoResult();

            string sql = @"update OFI_FICHA_PERIODICOS 
                  set STATUS = :status,
                      USUARIO = :Usuario, 
                      DTA_ATUALIZACAO = :dataHora,
                      TIPO_LCTO = 'M', 
                      DTA_REALIZACAO = null, 
                      NOTA = null 
                  where KILOMETRAGEM = :Kilometragem
                    and CHASSI = :Chassi";

            // The row update and the recalculation share one transaction, so CalculaPeriodicos
            // sees the new status before anything is committed.
            var dbTransaction = this.DbContext.IniciaTransacao();

            this.DbContext.Execute(sql, new { status, model.Chassi, model.Usuario, model.Kilometragem, dataHora = func.DataHoraBD() }, dbTransaction, true);

            new CalculaPeriodicoTransacionada(this.DbContext, dbTransaction)
                .CalculaPeriodicos(model.Empresa, model.Revenda, model.Chassi, 0, "", "", "", null, false);

            DbContext.CommitTransaction(dbTransaction);

            // Runs after the commit, so the check sees the new status. For example, marking the
            // 20000 km row R while the 10000 km row is still P sets AbrirTelaRevisoesPendentes to
            // true.
            if (status != 'P') // Verifica revisões anteriores somente quando os status forem R ou N.
            {
                result.AbrirTelaRevisoesPendentes = this.VerificaStatusRevisoesAnteriores(model);
            }

            result.Mensagem = string.Format("{0} alterado com sucesso!", "Situação");
            return result;
        }

        /// <summary>
        /// Writes or clears the grade of one row by chassi and mileage, without a transaction and
        /// without recalculating the schedule. Passing null stores NULL.
        /// </summary>
        public void AlteraNota(AlteraSituacaoPeriodico model, char? nota)
        {
            FuncoesGerais func = new FuncoesGerais();
            string sql = @"update OFI_FICHA_PERIODICOS 
                  set NOTA = :nota, 
                     USUARIO = :Usuario, 
                      DTA_ATUALIZACAO = :dataHora
                  where KILOMETRAGEM = :Kilometragem
                    and CHASSI = :Chassi";

            this.DbContext.Execute(sql, new { nota, model.Chassi, model.Usuario, model.Kilometragem, dataHora = func.DataHoraBD() }, null, true);
        }

        /// <summary>
        /// Tells whether any row of the chassi with lower mileage than the model is still pending.
        /// The scalar read returns a mileage as text, and any non-empty value means at least one
        /// such row exists.
        /// </summary>
        public bool VerificaStatusRevisoesAnteriores(AlteraSituacaoPeriodico model)
        {
            string sql = @"SELECT KILOMETRAGEM 
                    FROM OFI_FICHA_PERIODICOS 
                   WHERE KILOMETRAGEM < :Kilometragem
                     AND CHASSI = :Chassi
                     AND STATUS = 'P'";

            var result = this.DbContext.ExecuteScalar<string>(sql, new { model.Chassi, model.Kilometragem });
            if (!string.IsNullOrEmpty(result))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Bulk-settles earlier pending revisions after the user answers the pending-revisions
        /// prompt. Choice 0 marks them all R and choice 1 marks them all N. Any other choice leaves
        /// status empty, so nothing is written.
        /// </summary>
        public void VerificaRevisoesAnteriores(AlteraSituacaoPeriodico model, int escolha)
        {
            FuncoesGerais func = new FuncoesGerais();
            string status = "";

            if (this.VerificaStatusRevisoesAnteriores(model))
            {
                switch (escolha)
                {
                    case 0: // Todas como realizado
                        status = "R";
                        break;
                    case 1: // Todas como não realizado
                        status = "N";
                        break;
                }
                
                if(!string.IsNullOrEmpty(status))
                {
                    // Touches only rows below the model's mileage that are still P, so rows
                    // already settled keep their status.
                    string sql = @"UPDATE OFI_FICHA_PERIODICOS 
                           SET STATUS = :situacao,
                              USUARIO = :Usuario,
                              TIPO_LCTO = 'M', 
                              DTA_ATUALIZACAO = :dataHora
                         WHERE KILOMETRAGEM < :Kilometragem
                           AND CHASSI = :Chassi
                           AND STATUS = 'P' ";

                    this.DbContext.Execute(sql, new { situacao = status, model.Chassi, model.Usuario, model.Kilometragem, dataHora = func.DataHoraBD() }, null, true);
                }
            }
        }

        /// <summary>
        /// Removes the contact from one revision row. It requires the editing permission, a linked
        /// contact, and a confirmation answered "S". Afterwards it rebuilds the follow-up fields
        /// from the latest revision still marked done and recalculates the schedule.
        /// </summary>
        public void MenuDesvincularContatoClick(MenuDesvincularContatoClickRequest model)
        {
            FuncoesGerais func = new FuncoesGerais();

            if (!func.PermissaoFuncao(model.Usuario, BeltaroOficinaFuncoes.Item757_Ciclo_de_Vida_Editar_Situação_da_Revisão))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", BeltaroOficinaFuncoes.Item757_Ciclo_de_Vida_Editar_Situação_da_Revisão));

            string sql;
            BuscaPeriodicosResult result = new BuscaPeriodicosResult();
            result.AvisoTela = new RetornoTextoAviso();
            ConsultaInfoResumidaFichaPeriodicos dadosInfoResumida;
            DateTime? dataPrevista;
            long? kmResumida, tipoResumida;
            int? qtdMeses;

            if (!model.Contato.HasValue)
                throw new BeltaroException("Quilometragem não possui contato associado.");

            // Two-pass confirmation: with no answer, the thrown exception carries a yes/no dialog
            // for the caller to show. The caller then repeats the request with the answer, and any
            // answer other than "S" aborts.
            if (string.IsNullOrEmpty(model.PerguntaDeletarContatoQuilometragem))
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", null, ConfiguracoesComunsDeDialogo.PerguntaSimNao("Ao realizar esta operação, o contato será apagado desta quilometragem. Confirma?"));
            else if (model.PerguntaDeletarContatoQuilometragem != "S")
                throw new BeltaroException("Quilometragem não apagada desta quilometragem");

            // Frees the contact's revision type first, so the contact no longer points at this
            // revision once the row is unlinked.
            sql = @"update CAC_CONTATO 
            set TIPO_REVISAO_SERVICO = null 
           where EMPRESA = :EmpresaContato
             and REVENDA = :RevendaContato
             and CONTATO = :Contato";

            this.DbContext.Execute(sql, model, null, true);

            // The row returns to pending and loses its contact and completion date. These
            // statements run without a transaction, so each is applied as soon as it executes.
            sql = @"update OFI_FICHA_PERIODICOS 
                        set STATUS = 'P', 
                            EMPRESA_CONTATO = null, 
                            REVENDA_CONTATO = null, 
                            CONTATO = null, 
                            TIPO_LCTO = 'M', 
                            DTA_REALIZACAO = null,  
                            USUARIO = :Usuario,
                            DTA_ATUALIZACAO = :dataHora
                       where CHASSI = :Chassi
                         and KILOMETRAGEM = :Kilometragem";

            this.DbContext.Execute(sql, new { model.Chassi, model.Usuario, model.Kilometragem, dataHora = func.DataHoraBD() }, null, true);

            // Picks the done row with the highest revision type for the chassi. Its mileage, due
            // date and months seed the follow-up fields; when no done row remains, all four values
            // stay null.
            sql = @" select KILOMETRAGEM Kilometragem, QTD_MESES QtdMeses, TIPO_REVISAO TipoRevisao, DTA_PREVISTA DtaPrevista
                      from OFI_FICHA_PERIODICOS 
                     where CHASSI = :Chassi
                       and STATUS = 'R'
                       and TIPO_REVISAO = (select max(TIPO_REVISAO) 
                                             from OFI_FICHA_PERIODICOS 
                                            where CHASSI = :Chassi
                                              and STATUS = 'R')";

            dadosInfoResumida = this.DbContext.Obter<ConsultaInfoResumidaFichaPeriodicos>(sql, model);

            // When no done row exists, this empty instance is what reaches the reset-date check
            // below, and it leads to the else branch when its RevisaoResetaData is unset.
            var revCiclo = new ConsultaSituacaoItens();
            dataPrevista = dadosInfoResumida?.DtaPrevista;
            kmResumida = dadosInfoResumida?.Kilometragem;
            tipoResumida = dadosInfoResumida?.TipoRevisao;
            qtdMeses = dadosInfoResumida?.QtdMeses;

            if (dadosInfoResumida != null)
            {
                sql = @"select ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico, ITENS.QTD_MESES QtdMeses, ITENS.KM Kilometragem, OCTP.REVISAO_RESETA_DATA RevisaoResetaData
              from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                   OFI_CICLO_TAB_PERIODICOS OCTP, 
                   OFI_FICHA_SEGUIMENTO FICHA, 
                   VEI_MODELO MO, 
                   VEI_FAMILIA FAM, 
                   OFI_CICLO_MODELO OCM, 
                   OFI_CICLO_MODELO_ANO OCMA 
             where FICHA.CHASSI = :Chassi
               and ITENS.TIPO_REVISAO_SERVICO = :tipoRevisao
               and OCTP.ID = ITENS.ID_CICLO_TAB_PERIODICO 
               and FICHA.EMPRESA = MO.EMPRESA 
               and FICHA.MODELO = MO.MODELO 
               and MO.EMPRESA = FAM.EMPRESA
               and MO.FAMILIA = FAM.FAMILIA 
               and OCM.MARCA = FAM.MARCA 
               and OCM.MODELO = MO.MODELO 
               and OCMA.ID_CICLO_MODELO = OCM.ID 
               and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
               and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
               and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
               and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                   between coalesce(OCMA.DTA_VENDA_INI, :dataInicial)
                       and coalesce(OCMA.DTA_VENDA_FIM, :dataFinal) 
               and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))";

                // Loads the cycle item for that revision type, using the same model, year, group
                // and sale-date matching as the other cycle lookups. Its QtdMeses replaces the
                // row's own months.
                revCiclo = this.DbContext.Obter<ConsultaSituacaoItens>(sql, new { Chassi = model.Chassi, tipoRevisao = tipoResumida, dataInicial = new DateTime(1900, 01, 01), dataFinal = new DateTime(2999, 12, 31) });

                qtdMeses = revCiclo?.QtdMeses;
            }

            if (revCiclo != null && revCiclo.RevisaoResetaData != null && revCiclo.RevisaoResetaData == (char)TipoResetaData.DataFimRevisao)
            {
                // Mileage above the cycle item's nominal mileage. For example, a done row stored
                // at 21500 km for a 20000 km item gives 1500. In date-reset mode
                // MenuVincularContatoClick has already replaced that row's mileage and due date
                // with the order's values, so these reflect when the revision was actually done.
                var difKm = kmResumida - revCiclo.Kilometragem;

                sql = @" update OFI_FICHA_SEGUIMENTO 
                               set DIF_KM_REVISAO = :kmDif,
                                   DTA_ULTIMA_REVISAO = :dataPrevista,
                                   QTD_MESES_ULTIMA_REVISAO = :qtdMeses
                            where CHASSI = :Chassi";

                this.DbContext.Execute(sql, new { Chassi = model.Chassi, kmDif = difKm, dataPrevista = dataPrevista, qtdMeses = qtdMeses }, null, true);
            }
            else
            {
                // Without a done revision in date-reset mode, the follow-up loses its
                // last-revision data, so the schedule is recalculated without it.
                sql = @" update OFI_FICHA_SEGUIMENTO 
               set DIF_KM_REVISAO = null, 
                   DTA_ULTIMA_REVISAO = null, 
                   QTD_MESES_ULTIMA_REVISAO = null 
            where CHASSI = :Chassi";

                this.DbContext.Execute(sql, model);
            }

            var dbTransaction = this.DbContext.IniciaTransacao();

            // Missing contact company or branch is passed to the recalculation as 0.
            new CalculaPeriodicoTransacionada(this.DbContext, dbTransaction)
                .CalculaPeriodicos(model.EmpresaContato.GetValueOrDefault(), model.RevendaContato.GetValueOrDefault(), model.Chassi, 0, "", "", "", null, false);

            this.DbContext.CommitTransaction(dbTransaction);
        }

        /// <summary>
        /// Links a service order to one revision row and marks it done. The selection is expected
        /// as "empresa;revenda;order number", so "1;2;345" yields company "1", branch "2" and order
        /// "345".
        /// </summary>
        public void MenuVincularContatoClick(MenuVincularContatoClickRequest model)
        {
            var func = new FuncoesGerais();

            if (!func.PermissaoFuncao(model.Usuario, BeltaroOficinaFuncoes.Item757_Ciclo_de_Vida_Editar_Situação_da_Revisão))
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", BeltaroOficinaFuncoes.Item757_Ciclo_de_Vida_Editar_Situação_da_Revisão));

            if (string.IsNullOrEmpty(model.OrdemServicoSelecionada))
                throw new BeltaroException("Nenhuma ordem de serviço foi selecionada.");

            string ordemServicoSelecionada = model.OrdemServicoSelecionada;
            string empresa = CNPUtils.Copy(ordemServicoSelecionada, 0, ordemServicoSelecionada.IndexOf(";"));
            ordemServicoSelecionada = CNPUtils.Copy(ordemServicoSelecionada, ordemServicoSelecionada.IndexOf(";") + 1, ordemServicoSelecionada.Length);
            string revenda = CNPUtils.Copy(ordemServicoSelecionada, 0, ordemServicoSelecionada.IndexOf(";"));
            string nroOS = CNPUtils.Copy(ordemServicoSelecionada, ordemServicoSelecionada.IndexOf(";") + 1, ordemServicoSelecionada.Length);

            string sql = @"select ITENS.MAODEOBRA Maodeobra, 
                                ITENS.KM Kilometragem, 
                                ITENS.EMPRESA_KIT EmpresaKit, 
                                ITENS.KIT Kit,
                                ITENS.TIPO_REVISAO_SERVICO TipoRevisaoServico, 
                                ITENS.QTD_MESES QtdMeses, 
                                OCTP.REVISAO_RESETA_DATA RevisaoResetaData
                  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, 
                       OFI_CICLO_TAB_PERIODICOS OCTP, 
                       OFI_FICHA_SEGUIMENTO FICHA, 
                       VEI_MODELO MO, 
                       VEI_FAMILIA FAM, 
                       OFI_CICLO_MODELO OCM, 
                       OFI_CICLO_MODELO_ANO OCMA 
                 where FICHA.CHASSI = :Chassi
                   and ITENS.TIPO_REVISAO_SERVICO = :TipoRevisao
                   and OCTP.ID = ITENS.ID_CICLO_TAB_PERIODICO 
                   and FICHA.EMPRESA = MO.EMPRESA 
                   and FICHA.MODELO = MO.MODELO 
                   and MO.EMPRESA = FAM.EMPRESA
                   and MO.FAMILIA = FAM.FAMILIA 
                   and OCM.MARCA = FAM.MARCA 
                   and OCM.MODELO = MO.MODELO 
                   and OCMA.ID_CICLO_MODELO = OCM.ID 
                   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO 
                   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) 
                   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM 
                   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) 
                       between coalesce(OCMA.DTA_VENDA_INI, :dataInicial)
                           and coalesce(OCMA.DTA_VENDA_FIM, :dataFinal) 
                   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))";

            // Finds the cycle item for the chassi and the chosen revision type; the same fixed
            // dates open any missing sale-date bound. No match stops the operation before anything
            // is written.
            var data = this.DbContext.Obter<ConsultaSituacaoPeriodico>(sql,
                new
                {
                    Chassi = model.Chassi,
                    TipoRevisao = model.TipoRevisao,
                    dataInicial = new DateTime(1900, 01, 01),
                    dataFinal = new DateTime(2999, 12, 31)
                });

            if (data == null)
                throw new BeltaroException("Nenhum item do ciclo encontrado para este tipo de revisão e veículo.");

            var revisaoResetadData = data.RevisaoResetaData;
            var tipoRevisaoServico = data.TipoRevisaoServico;
            var qtdMeses = data.QtdMeses;
            var kilomtragemAntiga = data.Kilometragem;

            sql = @"select EMPRESA Empresa, REVENDA Revenda, CONTATO contato, NRO_OS NroOS, DTA_EMISSAO DtaEmissao, KILOMETRAGEM Kilometragem
                      from OFI_ORDEM_SERVICO 
                     where EMPRESA = :emp
                       and REVENDA = :rev
                       and NRO_OS = :nroOS";

            // Loads the selected order; its contact, emission date and mileage drive the rest of
            // the method.
            var os = this.DbContext.Obter<OfiOrdemServicoModel>(sql, new { emp = empresa, rev = revenda, nroOS = nroOS });

            var dataEmissao = os.DtaEmissao;

            // Marks the row done, links the order's contact and uses the emission date, without
            // time, as the completion date.
            sql = @"update OFI_FICHA_PERIODICOS  
              set STATUS = 'R', 
                  EMPRESA_CONTATO = :emp, 
                  REVENDA_CONTATO = :rev, 
                  CONTATO = :Contato, 
                  TIPO_LCTO = 'M', 
                  DTA_REALIZACAO = :dtaEmissao";

            // In date-reset mode the row's due date and mileage are also moved to the order's
            // emission date and mileage, so later revisions count from when this one was really
            // done.
            if ((int?)revisaoResetadData == (int)TipoResetaData.DataFimRevisao)
            {
                sql += @" ,DTA_PREVISTA = :dtaEmissao,
                          KILOMETRAGEM = :Kilometragem";
            }

            sql += @" where CHASSI = :Chassi
                    and TIPO_REVISAO = :tipoRevisaoServico";

            this.DbContext.Execute(sql, new { tipoRevisaoServico = tipoRevisaoServico, Chassi = model.Chassi, Contato = os.Contato, emp = empresa, rev = revenda, Kilometragem = os.Kilometragem, dtaEmissao = os.DtaEmissao.Date });

            // Difference between the order's mileage and the cycle item's nominal mileage. For
            // example, an order at 21500 km for a 20000 km item gives 1500.
            var difKm = os.Kilometragem - kilomtragemAntiga;

            // The highest month count among done rows, which already includes the row just
            // updated.
            sql = @"select max(QTD_MESES) QTD_MESES  
               from OFI_FICHA_PERIODICOS 
              where CHASSI = :Chassi
                and STATUS = 'R'";

            var qtdMesesUltimaRevisao = this.DbContext.ExecuteScalar<int?>(sql, model);

            // Updates the follow-up only when this revision is the furthest one done. For example,
            // with done rows of 12 months and this item at 12, 12 ≤ 12 and the update runs; if a
            // 24-month revision was already done, the older one does not overwrite it. A null
            // maximum counts as 0.
            if (qtdMesesUltimaRevisao.GetValueOrDefault(0) <= qtdMeses)
            {
                sql = @"update OFI_FICHA_SEGUIMENTO 
                     set DIF_KM_REVISAO = :difKm,
                         DTA_ULTIMA_REVISAO = :dataEmissao,
                         QTD_MESES_ULTIMA_REVISAO = :qtdMeses
                  where CHASSI = :Chassi";

                this.DbContext.Execute(sql, new { Chassi = model.Chassi, qtdMeses = qtdMeses, dataEmissao = dataEmissao.Date, difKm = difKm });
            }

            // Recalculation runs after the row and follow-up updates and uses the order's company
            // and branch.
            var dbTransaction = this.DbContext.IniciaTransacao();

            new CalculaPeriodicoTransacionada(this.DbContext, dbTransaction)
                .CalculaPeriodicos(os.Empresa, os.Revenda, model.Chassi, 0, "", "", "", null, false);

            this.DbContext.CommitTransaction(dbTransaction);
        }

        /// <summary>
        /// Plain read of all rows of a chassi, ordered by due date, with no joins. Rows appear here
        /// even when the model has no cycle or the vehicle has no sale date.
        /// </summary>
        public List<OfiFichaPeriodicosModel> ObterLista(string pChassi)
        {
            string sql = @" Select      OFP.CHASSI Chassi,
                                            OFP.KILOMETRAGEM Quilometragem,
                                            OFP.STATUS Status,
                                            OFP.NOTA Nota,
                                            OFP.QTD_MESES QuantidadeMeses,
                                            OFP.TIPO_REVISAO TipoRevisao,
                                            OFP.DTA_PREVISTA DataPrevista,
                                            OFP.EMPRESA_CONTATO EmpresaContato,
                                            OFP.REVENDA_CONTATO RevendaContato,
                                            OFP.CONTATO Contato,
                                            OFP.DTA_ATUALIZACAO DataAtualizacao,
                                            OFP.TIPO_LCTO TipoLancamento,
                                            OFP.DTA_REALIZACAO DataRealizacao,
                                            OFP.USUARIO Usuario
                                    From OFI_FICHA_PERIODICOS OFP
                                    Where OFP.CHASSI = :Chassi
                                    Order by OFP.DTA_PREVISTA";

            return DbContext.ObterLista<OfiFichaPeriodicosModel>(sql, new { @Chassi = pChassi });
        }

        /// <summary>
        /// Read of a chassi's rows with revision, consultant, user, order and cycle-item details,
        /// optionally limited to pending rows. The inner joins drop rows of a chassi with no
        /// follow-up ficha, model or family, or whose revision type has no description.
        /// </summary>
        public List<OfiFichaPeriodicosCompletoModel> ObterListaCompleta(string pChassi, bool pSomentePendente = false)
        {
            string condicao = pSomentePendente
                              ? " and OFP.STATUS = 'P' "
                              : string.Empty;

            // The fixed bound dates are written into the text as literals formatted for the active
            // database, unlike the other queries, which bind them as parameters. OCMA.ANO_INI
            // being null keeps rows of models without a cycle. Rows are still dropped when the
            // vehicle has neither a first sale date nor a sale date.
            string sql = $@" Select  {COLUNA},
                                            ORS.DES_REVISAO_SERVICO DescricaoRevisaoServico,
                                            FV.NOME NomeConsultor,
                                            GU.NOME NomeUsuario,
                                            OOS.NRO_OS NroOS,
                                            OCTPI.MAODEOBRA MaoDeObra,
                                            ORS.TIPO_SERVICO TipoServico,
                                            OCTPI.EMPRESA_KIT EmpresaKit,
                                            OCTPI.KIT Kit
                                    From OFI_FICHA_PERIODICOS OFP

                                        Inner Join OFI_REVISAO_SERVICO ORS
                                            on (OFP.TIPO_REVISAO = ORS.TIPO_REVISAO_SERVICO)

                                        Left Join OFI_ATENDIMENTO OA 
                                            on (OFP.EMPRESA_CONTATO = OA.EMPRESA
                                                    and OFP.REVENDA_CONTATO = OA.REVENDA
                                                    and OFP.CONTATO = OA.CONTATO)

                                        Left Join FAT_VENDEDOR FV
                                            on (OA.EMPRESA = FV.EMPRESA
                                                    and OA.REVENDA = FV.REVENDA
                                                    and OA.VENDEDOR = FV.VENDEDOR)

                                        Left Join OFI_ORDEM_SERVICO OOS 
                                            on (OA.EMPRESA = OOS.EMPRESA
                                                    and OA.REVENDA = OOS.REVENDA
                                                    and OA.CONTATO = OOS.CONTATO)

                                        Left Join GER_USUARIO GU
                                            on (OFP.USUARIO = GU.USUARIO)

                                        Inner Join OFI_FICHA_SEGUIMENTO OFS
                                            on (OFP.CHASSI = OFS.CHASSI)

                                        Inner Join VEI_MODELO VM
                                            on (OFS.EMPRESA = VM.EMPRESA
                                                    and OFS.MODELO = VM.MODELO)

                                        Inner Join VEI_FAMILIA VF
                                            on (VM.EMPRESA = VF.EMPRESA
                                                    and VM.FAMILIA = VF.FAMILIA)

                                        Left Join OFI_CICLO_MODELO OCM
                                            on (VF.MARCA = OCM.MARCA
                                                    and VM.MODELO = OCM.MODELO)

                                        Left Join OFI_CICLO_MODELO_ANO OCMA
                                            on (OCM.ID = OCMA.ID_CICLO_MODELO)

                                        Left Join OFI_CICLO_TAB_PERIODICOS_ITENS OCTPI
                                            on (OFP.TIPO_REVISAO = OCTPI.TIPO_REVISAO_SERVICO
                                                    and OCMA.ID_PERIODICO = OCTPI.ID_CICLO_TAB_PERIODICO
                                                    and OCTPI.GRUPO_MANUTENCAO = COALESCE(OFS.GRUPO_MANUTENCAO, 2))

                                    Where OFP.CHASSI = :Chassi
                                        and ((OCMA.ANO_INI is null) or (OFS.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM))
                                        and coalesce(OFS.DTA_PRIMEIRA_VENDA, OFS.DTA_VENDA) 
                                                between coalesce(OCMA.DTA_VENDA_INI, {CNPUtils.DataPSql(new DateTime(1900, 01, 01), DbContext.IsOracle())})
                                                    and coalesce(OCMA.DTA_VENDA_FIM, {CNPUtils.DataPSql(new DateTime(2999, 12, 31), DbContext.IsOracle())})
                                        and ((OFS.DTA_PRIMEIRA_VENDA is not null) or (OFS.DTA_VENDA is not null))
                                        {condicao}
                                    Order by OFP.DTA_PREVISTA";

            return DbContext.ObterLista<OfiFichaPeriodicosCompletoModel>(sql, new { @Chassi = pChassi });
        }

        /// <summary>
        /// Clears the contact of a row only when company, branch, contact and revision type all
        /// match, so other revisions linked to the same contact keep it. Status and completion date
        /// are left unchanged.
        /// </summary>
        public void DesvincularContatoFichaPeriodicos(int empresa, int revenda, long contato, int tipoRevisao, IDbTransaction dbtransaction = null)
        {
            var sql = @"Update OFI_FICHA_PERIODICOS set EMPRESA_CONTATO = null,
                                                		REVENDA_CONTATO = null, 
                                                		CONTATO = null
                         where EMPRESA_CONTATO = :empresa
                           and REVENDA_CONTATO = :revenda
                           and CONTATO         = :contato
                           and TIPO_REVISAO    = :tipoRevisao";

            this.DbContext.Execute(sql, new { empresa, revenda, contato, tipoRevisao}, dbtransaction, true);
        }

        /// <summary>
        /// Ação da tela (Ciclo -> Ciclo de Vida) para desvinculo do contato com periódicos.
        /// </summary>
        /// <param name="pEmpresa">Long: EmpresaContato ja vinculada com periodico.</param>
        /// <param name="pRevenda">Long: RevendaContato job vinculada com periodico.</param>
        /// <param name="pContato">Long: Contato em periodico.</param>
        /// <param name="pTipoRevisao">Int: TipoRevisao em periodico.</param>
        public void DesvinculaContato(int pEmpresa, int pRevenda, long pContato, int pTipoRevisao, IDbTransaction transaction = null)
        {
            // Same filter and effect as DesvincularContatoFichaPeriodicos, with capitalized
            // parameter names; the optional transaction lets it join the caller's work.
            var sql = @"Update OFI_FICHA_PERIODICOS Set
                                EMPRESA_CONTATO = NULL,
                                REVENDA_CONTATO = NULL,
                                CONTATO = NULL
                            Where EMPRESA_CONTATO = :Empresa    
                                and REVENDA_CONTATO = :Revenda
                                and CONTATO = :Contato
                                and TIPO_REVISAO = :TipoRevisao";

            this.DbContext.Execute(sql, new { Empresa = pEmpresa
                                            , Revenda = pRevenda
                                            , Contato = pContato
                                            , TipoRevisao = pTipoRevisao }, transaction, true);
        }

        /// <summary>
        /// Returns the revision type of the row on this chassi linked to the given contact.
        /// </summary>
        public int RetornaTipoRevisaoContato(int empresaContato, int revendaContato, string chassi, long contato)
        {
            return DbContext.ObterScalar<int>(@" Select TIPO_REVISAO from OFI_FICHA_PERIODICOS
                     where CHASSI = :chassi
                       and EMPRESA_CONTATO = :empresaContato
                       and REVENDA_CONTATO = :revendaContato
                       and CONTATO = :contato ", new { empresaContato, revendaContato, chassi, contato });
        }

        #endregion
    }
}
