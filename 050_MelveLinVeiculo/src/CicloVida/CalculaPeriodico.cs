/*
 * Recalculates the periodic-service schedule for one chassi, or for every chassi whose model
 * matches the given brand, family, model and periodic-table filters. CalculaPeriodicos sends a
 * fixed chain of SQL statements through Conexao and DbContext. It refreshes the mileage average,
 * removes schedule rows that no longer apply and inserts the missing ones. It then marks rows
 * realized from service orders, recomputes expected dates by months and by kilometres, and finally
 * classifies each vehicle's record. Later statements read what earlier ones wrote, so their order
 * matters; MontaSql supplies the shared vehicle filter and Mensagem carries results back to the
 * caller.
 */
using System;
using System.Data;
using System.Data.Common;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.CicloVida;
using MelveLin.Utils.CNPComponentes;


namespace MelveLin.Veiculo.CicloVida
{
    /// <summary>
    /// All methods work through DbContext, Conexao and the fields below. One instance holds the
    /// results of its last call, so concurrent calls on the same instance would overwrite each
    /// other's DataSet, DataProcessamento and Mensagem.
    /// </summary>
    public class CalculaPeriodico : BaseModulo
    {
        #region Propriedades/Variaveis

        /// <summary>
        /// Set only when KM_Atual is positive, from the chassi's first-sale date or else its sale
        /// date. It is null when the chassi has no OFI_FICHA_SEGUIMENTO row or both dates are null,
        /// and then the mileage update is skipped.
        /// </summary>
        private DateTime? DataPrimeiraVenda;
        /// <summary>
        /// Processing date of the company and dealer pair, loaded at the start of every
        /// CalculaPeriodicos call. CalculaKmMedia measures elapsed time up to it and it is written
        /// as DTA_ATUALIZACAO_KM, so it must be loaded before either of those runs.
        /// </summary>
        private DateTime DataProcessamento;
        /// <summary>
        /// Holds the result of whichever query ran last, and each GetData call replaces it. Rows
        /// are therefore copied into the model arrays before the next query runs.
        /// </summary>
        private DataSet DataSet { get; set; }
        /// <summary>
        /// Row-level update failures write a text here instead of throwing, and each one overwrites
        /// the previous, so only the last survives. A batch run (empty chassi) that reaches the end
        /// replaces it with the success text.
        /// </summary>
        public string Mensagem { get; set; }

        #endregion Propriedades/Variaveis

        #region Métodos Públicos
        
        /// <summary>
        /// A non-empty chassi limits the work to that vehicle, and in most statements it makes
        /// marca, familia, modelo and codigoTabelaPeriodico irrelevant. An empty chassi selects
        /// vehicles by those filters instead, where an empty string or a null table code adds no
        /// condition. recalcularRealizados also discards and rebuilds the realized automatic rows.
        /// Errors in whole statements throw; errors on single rows only set Mensagem.
        /// </summary>
        public void CalculaPeriodicos(int empresa, int revenda, string chassi, int KM_Atual, string cbPfMensagem, string marca, string familia, string modelo, int? codigoTabelaPeriodico, bool recalcularRealizados)
        {

            // Reset first, because the instance keeps the message left by any earlier call.
            Mensagem = "";
            // Single quotes are doubled in every text value before it is placed inside a quoted
            // SQL literal. The later != "" checks still see the same emptiness, because escaping
            // never turns an empty string into a non-empty one. A null chassi stays null, is not
            // equal to "", and so takes the single-chassi branches as an empty literal.
            chassi = EscapaAspas(chassi);
            marca = EscapaAspas(marca);
            familia = EscapaAspas(familia);
            modelo = EscapaAspas(modelo);
            // Reads the processing date of the given company and dealer. If the pair has no
            // GER_REVENDA row, Rows[0] throws before anything has been changed.
            string sSql = "select DTA_PROCESSAMENTO FROM GER_REVENDA where EMPRESA = " + empresa + " and REVENDA = " + revenda;
            DataSet = Conexao.GetInstance().GetData(sSql, (DbTransaction)null, false);
            DataProcessamento = Convert.ToDateTime(DataSet.Tables[0].Rows[0][0]);

            // Dialect switch for the rest of the method, compared against "ORACLE", "SQLSERVER"
            // and "INTERBASE". The fallback branch differs between statements: here any
            // non-SQLSERVER value takes the Oracle call, the month arithmetic falls back to
            // dateadd, and the kilometre-date fragments fall back to the INTERBASE cast form.
            string tipoBanco = Conexao.GetInstance().BancoDeDados;
            //determina os dados da ficha de periodicos e calculando os km´s medios nos casos de execução pela seg O

            if (KM_Atual > 0)
            {
                // Reached only for a positive current km. The INTERBASE text casts DTA_VENDA to
                // date inside the coalesce, while the other databases use the column as stored.
                if (tipoBanco == "INTERBASE")
                    sSql = "select coalesce(DTA_PRIMEIRA_VENDA,cast(DTA_VENDA as date)) DTA_VENDA from OFI_FICHA_SEGUIMENTO where CHASSI = '" + chassi + "'";
                else
                    sSql = "select coalesce(DTA_PRIMEIRA_VENDA, DTA_VENDA) DTA_VENDA from OFI_FICHA_SEGUIMENTO where CHASSI = '" + chassi + "'";
                DataSet = Conexao.GetInstance().GetData(sSql, (DbTransaction)null, false);
                // Null when the chassi has no follow-up record or its coalesced date is DBNull;
                // only the first returned row is read.
                DataPrimeiraVenda = (DataSet.Tables[0].Rows.Count > 0 && DataSet.Tables[0].Rows[0][0] != DBNull.Value) ? Convert.ToDateTime(DataSet.Tables[0].Rows[0][0]) : (DateTime?)null;

            // With a known sale date, KM_MEDIA is recomputed from the time elapsed up to
            // DataProcessamento, and KM_ATUAL and DTA_ATUALIZACAO_KM are set. Without a sale date
            // this whole update is skipped and the stored average stays as it was.
            if (DataPrimeiraVenda != null)
                {
                    if (tipoBanco == "SQLSERVER")
                        CNPUtils.DataPDtSQL((DateTime)DataPrimeiraVenda);
                    else
                        CNPUtils.DataPDtOra((DateTime)DataPrimeiraVenda);    

            // KM_MEDIA comes from CalculaKmMedia already truncated to an int. DTA_ATUALIZACAO_KM
            // is the dealer's processing date, not the machine clock. The same average feeds the
            // kilometre-based expected dates computed near the end of the method.
            sSql = " update OFI_FICHA_SEGUIMENTO " +
                   "    set KM_MEDIA = " + CalculaKmMedia((DateTime)DataPrimeiraVenda, KM_Atual) + ", " +
                   "        KM_ATUAL = " + KM_Atual + "," +
                   "        DTA_ATUALIZACAO_KM = " + CNPUtils.DataHoraPSql( (DateTime?)DataProcessamento, tipoBanco ) + //C8892 - Alteração data de atualização
                   "  where CHASSI = '" + chassi + "'";
                // A failure is rethrown as a plain Exception whose text is the fixed prefix
                // followed directly by the original message; only that message is carried over.
                try
                    {
                        DbContext.Execute(sSql);
                    }
                    catch (Exception erroNota01)
                    {
                        throw new Exception("Ocorreu um erro" + erroNota01.Message);
                    }
                }
             }
            

            //excluir os seguimentos abertos para o periodico que contem parametros passados
            sSql = "delete from OFI_FICHA_PERIODICOS " +
                   " where STATUS = 'P'" +
                   "   and CONTATO is null" +
                   "   and TIPO_LCTO = 'A' ";
            // Removes automatic pending rows that have no contact, so the INSERT further down can
            // recreate them from the current table. Rows that are realized, manual or already tied
            // to a contact survive this step. MontaSql appends the chassi or model filter.
            sSql = MontaSql(sSql, tipoBanco, chassi, marca, familia, modelo, codigoTabelaPeriodico);
            // Runs without a try, so a database error here propagates unchanged.
            DbContext.Execute(sSql);
            
            
            //Excluir Covid - Excluir da ficha de revisão os veículos que não correspondem ao parametro do Periodico
            sSql = "delete from OFI_FICHA_PERIODICOS where CHASSI = CHASSI ";
            // The always-true CHASSI = CHASSI only gives the WHERE clause something for MontaSql's
            // "and ..." to follow. Unlike the previous delete, this one ignores STATUS and
            // TIPO_LCTO, so realized and manual rows are removed too when their type has no match.
            sSql = MontaSql(sSql, tipoBanco, chassi, marca, familia, modelo, codigoTabelaPeriodico);
            // A row survives only if its TIPO_REVISAO is an item of a periodic table that still
            // applies to the vehicle. That means: same model through family and brand, model year
            // within ANO_INI..ANO_FIM, and sale date within the table's sale window, with a
            // missing bound replaced by a far-off date. The item's GRUPO_MANUTENCAO must also
            // equal the vehicle's, with 2 used when the vehicle's is null. A vehicle with neither
            // sale date loses all its rows. The same applicability conditions recur in the later
            // statements.
            sSql = sSql +
                   " and not exists " +
                   "       (select 1 " +
                   "          from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, " +
                   "                OFI_FICHA_SEGUIMENTO FICHA, " +
                   "                VEI_MODELO MO, " +
                   "                VEI_FAMILIA FAM, " +
                   "                OFI_CICLO_MODELO OCM, " +
                   "                OFI_CICLO_MODELO_ANO OCMA " +
                   "          where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI" +
                   "            and ITENS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO" +
                   "            and FICHA.EMPRESA = MO.EMPRESA" +
                   "            and FICHA.MODELO = MO.MODELO" +
                   "            and MO.EMPRESA = FAM.EMPRESA" +
                   "            and MO.FAMILIA = FAM.FAMILIA" +
                   "            and OCM.MARCA = FAM.MARCA" +
                   "            and OCM.MODELO = MO.MODELO" +
                   "            and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "            and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" + 
                   "            and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2)" +
                   "            and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "            and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "              between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "                 and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "            and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)))";
            // No try here either; any error reaches the caller as thrown.
            DbContext.Execute(sSql);
       
            //excluir os realisados para os parametros passados do veiculo, caso na tela de calculo de periodicos esteja marcado recalcular todos os periodicos.
            if (recalcularRealizados)
            {
                // Only with recalcularRealizados: realized automatic rows are dropped so that the
                // INSERT recreates them as pending and the service-order step below marks them
                // again from scratch. Realized manual rows are kept.
                sSql = "delete from OFI_FICHA_PERIODICOS " +
                       " where STATUS = 'R' " +
                       "   and TIPO_LCTO = 'A' ";
                sSql = MontaSql(sSql, tipoBanco, chassi, marca, familia, modelo, codigoTabelaPeriodico);
                
                try
                    {
                       DbContext.Execute(sSql);
                    }
                    catch (Exception erro02)
                    {
                        throw new Exception("Ocorreu um erro" + erro02.Message);
                    }
                
                //apagar as informações da ficha para os vieculos com parametros para que na brirazo atualizaçao seja feita de novo a gravação de um novo Ficha
                sSql = "update OFI_FICHA_SEGUIMENTO " +
                       "   set DTA_ULTIMA_REVISAO = null, " +
                       "       DIF_KM_REVISAO = null, " +
                       "       QTD_MESES_ULTIMA_REVISAO = null";
                // Clearing the last-revision fields lets the later OFI_FICHA_SEGUIMENTO update
                // accept the revision found again, since that update only writes when
                // QTD_MESES_ULTIMA_REVISAO is null or smaller. It also removes the revision date
                // the month calculations would otherwise start from.
                if (chassi != "" )
                {
                sSql = sSql +
                       " where CHASSI = '" + chassi + "'";
                }
                else
                {
                   // In batch mode the record is chosen by model through EXISTS on the updated
                   // table itself. MontaSql cannot be used here because its subquery correlates on
                   // OFI_FICHA_PERIODICOS.CHASSI.
                   sSql = sSql +
                       " where exists " +
                       "       (select 1 " +
                       "          from VEI_MODELO " +
                       "          MO, " +
                       "               VEI_FAMILIA " +
                       "         FAM, " +
                       "               OFI_CICLO_MODELO " +
                       "    OCM, " +
                       "               OFI_CICLO_MODELO_ANO " +
                       "OCMA " +
                       "         where OFI_FICHA_SEGUIMENTO.EMPRESA = MO.EMPRESA " +
                       "           and OFI_FICHA_SEGUIMENTO.MODELO = MO.MODELO " +
                       "           and MO.EMPRESA = FAM.EMPRESA " +
                       "           and MO.FAMILIA = FAM.FAMILIA " +
                       "           and OCM.MARCA = FAM.MARCA " +
                       "           and OCM.MODELO = MO.MODELO ";
                    // Each non-empty filter narrows the model match. familia is compared with
                    // OCM.DES_FAMILIA, and a null table code adds nothing.
                    if (marca != "")
                        sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                    if (familia != "")
                        sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                    if (modelo != "")
                        sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                    if (codigoTabelaPeriodico != null)
                        sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                    sSql = sSql +
                       "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                       "           and OFI_FICHA_SEGUIMENTO.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                       "           and coalesce(OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA, OFI_FICHA_SEGUIMENTO.DTA_VENDA) " +
                       "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                       "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                       "           and ((OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO is not null) " +
                       "           or (OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA is not null) " +
                       "           or (OFI_FICHA_SEGUIMENTO.DTA_VENDA is not null))) ";
                }
                 // Failure is wrapped the same way as above, message text only.
                 try
                    {
                        DbContext.Execute(sSql);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Ocorreu um erro" + ex.Message);
                    }
            }

            //inserir na ficha periodicos, criando os servicos periodicos não criados com os parametrostipo_lcto = A Automatico.

            sSql = " INSERT INTO OFI_FICHA_PERIODICOS " +
                   "       (CHASSI, " +
                   "        KILOMETRAGEM, " +
                   "        QTD_MESES, " +
                   "        STATUS, " +
                   "        TIPO_REVISAO, " +
                   "        DTA_PREVISTA, " +
                   "        TIPO_LCTO) " +
                   "select FICHA.CHASSI, " +
                   "       ITENS.KM, " +
                   "       ITENS.QTD_MESES, " +
                   "       'P', " +
                   "       ITENS.TIPO_REVISAO_SERVICO, ";
            // Expected date for a new row is the first-sale date, or else the sale date, plus the
            // item's QTD_MESES months; a 12-month item, for example, is due twelve months after
            // that date. A null QTD_MESES yields a null date, which the kilometre-only update near
            // the end fills in.
            if (tipoBanco == "ORACLE")
                    sSql = sSql + "add_months(coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA), ITENS.QTD_MESES), ";
            else if(tipoBanco == "INTERBASE")
                    sSql = sSql + " dateadd(month, ITENS.QTD_MESES, coalesce(FICHA.DTA_PRIMEIRA_VENDA,cast(FICHA.DTA_VENDA as date))), ";
            else
                    sSql = sSql + " dateadd(month, ITENS.QTD_MESES, coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA)), ";

            // Every inserted row is pending ('P') and automatic ('A'). The final NOT IN excludes
            // types the chassi already has in any status, so re-running inserts nothing twice and
            // leaves realized and manual rows alone.
            sSql = sSql +
                   " 'A' " +
                   "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, " +
                   "       OFI_FICHA_SEGUIMENTO FICHA, " +
                   "       VEI_MODELO MO, " +
                   "       VEI_FAMILIA FAM, " +
                   "       OFI_CICLO_MODELO OCM, " +
                   "       OFI_CICLO_MODELO_ANO OCMA " +
                   " where FICHA.EMPRESA = MO.EMPRESA " +
                   "   and FICHA.MODELO = MO.MODELO " +
                   "   and MO.EMPRESA = FAM.EMPRESA " +
                   "   and MO.FAMILIA = FAM.FAMILIA " +
                   "   and OCM.MARCA = FAM.MARCA " +
                   "   and OCM.MODELO = MO.MODELO";
            // With a chassi only that vehicle is considered and the other filters are not applied.
            // Without one, each non-empty filter narrows the model match.
            if (chassi != "" )
                sSql = sSql + " and FICHA.CHASSI = '" + chassi + "'";
            else
            {
                if (marca != "")
                    sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;

            }    
            // These are the same applicability conditions the second delete used, so the insert
            // only creates rows that delete would keep.
            sSql = sSql + " and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "   and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" +
                   "   and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) " +
                   "   and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "   and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "       between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "           and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "   and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))" +
                   "   and ITENS.TIPO_REVISAO_SERVICO not in (select PER.TIPO_REVISAO " +
                   "                                             from OFI_FICHA_PERIODICOS PER " +
                   "                                            where PER.CHASSI = FICHA.CHASSI " +
                   "                                              and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO) ";

            // A failure is rethrown with the "Erro ao gravar" text placed directly before the
            // original message.
            try
            {
                DbContext.Execute(sSql);
            }
            catch (Exception erro03)
            {
                throw new Exception("Erro ao gravar o Serviço Periódico" + erro03.Message);
            }

            //atualiza periodicos caso o km seja diferente

            sSql = "select FICHA.CHASSI, " +
                   "       ITENS.KM, " +
                   "       ITENS.TIPO_REVISAO_SERVICO " +
                   "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, " +
                   "       OFI_FICHA_SEGUIMENTO FICHA, " +
                   "       VEI_MODELO MO, " +
                   "       VEI_FAMILIA FAM, " +
                   "       OFI_CICLO_MODELO OCM, " +
                   "       OFI_CICLO_MODELO_ANO OCMA " +
                   "  where FICHA.EMPRESA = MO.EMPRESA " +
                   "    and FICHA.MODELO = MO.MODELO " +
                   "    and MO.EMPRESA = FAM.EMPRESA " +
                   "    and MO.FAMILIA = FAM.FAMILIA " +
                   "    and OCM.MARCA = FAM.MARCA " +
                   "    and OCM.MODELO = MO.MODELO ";
            if (chassi != "" )
                sSql = sSql + " and FICHA.CHASSI = '" + chassi + "'";
            else
            {
                if (marca != "")
                    sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
            }    
            // Finds applicable items whose pending row for the chassi holds a KILOMETRAGEM
            // different from the table's KM. This includes rows shifted by the revision-based
            // kilometre step at the end of an earlier run; they are put back to the table KM here,
            // and that step reapplies the offset later in this run.
            sSql = sSql +
                   "    and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "    and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" +
                   "    and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) " +
                   "    and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "    and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "        between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "           and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "    and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null) )" +
                   "    and ITENS.TIPO_REVISAO_SERVICO in (select PER.TIPO_REVISAO " +
                   "                                          from OFI_FICHA_PERIODICOS PER" +
                   "                                         where PER.CHASSI = FICHA.CHASSI " +
                   "                                           and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO" +
                   "                                           and PER.STATUS = 'P'" +
                   "                                           and PER.KILOMETRAGEM <> ITENS.KM) ";                

            // Failures of the query, the copying or the parsing throw with the "Erro " prefix. A
            // failing single update only sets Mensagem, and the loop goes on.
            try
            {
                DataSet = Conexao.GetInstance().GetData(sSql, (DbTransaction)null, false);
                if (DataSet.Tables[0].Rows.Count > 0)
                {
                    // Rows are copied before any update. A null KM or type makes Int32.Parse of
                    // the empty string throw, which the outer catch turns into an exception.
                    AuxiliarModel[] auxiliar = new AuxiliarModel[DataSet.Tables[0].Rows.Count];

                    for (int i = 0; i < DataSet.Tables[0].Rows.Count; i++)
                    {
                        auxiliar[i] = new AuxiliarModel()
                        {
                            Chassi = DataSet.Tables[0].Rows[i]["CHASSI"].ToString().ToUpper(),
                            Km = Int32.Parse(DataSet.Tables[0].Rows[i]["KM"].ToString()),
                            TipoRevisaoServico = Int32.Parse(DataSet.Tables[0].Rows[i]["TIPO_REVISAO_SERVICO"].ToString())
                        };
                    }

                    for (int i = 0; i < auxiliar.Length; i++)
                    {
                        try
                        {
                            // Writes the table KM back, keyed only on chassi and type; the chassi
                            // is the upper-cased text taken from the query.
                            sSql = "update OFI_FICHA_PERIODICOS set KILOMETRAGEM = " + auxiliar[i].Km +
                                   "     where CHASSI = '" + auxiliar[i].Chassi + "' " +
                                   "           and TIPO_REVISAO = " + auxiliar[i].TipoRevisaoServico;
                            DbContext.Execute(sSql);
                        }
                        catch (Exception)
                        {
                            Mensagem = "Erro na atualização de tipo de revisão. - CHASSI : " + auxiliar[i].Chassi + " - KM : " + auxiliar[i].Km;
                        }
                    }
                }
            }
            catch (Exception erro04)
            {
                throw new Exception("Erro " + erro04.Message);
            }

            //atualiza periodicos na ficha de seguimento para serviços realisados - REVISÃO Realizada com sucesso

            sSql = "select CC.EMPRESA, " +
                   "       CC.REVENDA, " +
                   "       CC.CONTATO, " +
                   "       ITENS.TIPO_REVISAO_SERVICO, " +
                   "       CC.CHASSI, " +
                   "       OSS.DTA_EMISSAO, " +
                   "       OSS.KILOMETRAGEM KM_REVISAO, " +
                   "       ITENS.QTD_MESES, " +
                   "       ITENS.KM, " +
                   "       TAB.REVISAO_RESETA_DATA" +
                   "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, " +
                   "       OFI_FICHA_SEGUIMENTO FICHA, " +
                   "       CAC_CONTATO CC, " +
                   "       OFI_ORDEM_SERVICO OSS, " +
                   "       VEI_MODELO MO, " +
                   "       VEI_FAMILIA FAM, " +
                   "       OFI_CICLO_TAB_PERIODICOS TAB, " +
                   "       OFI_CICLO_MODELO OCM, " +
                   "       OFI_CICLO_MODELO_ANO OCMA " +
                   " where CC.CHASSI = FICHA.CHASSI" +
                   "   and OSS.EMPRESA = CC.EMPRESA" +
                   "   and OSS.REVENDA = CC.REVENDA" +
                   "   and OSS.CONTATO = CC.CONTATO" +
                   "   and ITENS.TIPO_REVISAO_SERVICO = CC.TIPO_REVISAO_SERVICO" +
                   "   and FICHA.EMPRESA = MO.EMPRESA" +
                   "   and FICHA.MODELO = MO.MODELO" +
                   "   and MO.EMPRESA = FAM.EMPRESA" +
                   "   and MO.FAMILIA = FAM.FAMILIA" +
                   "   and OCM.MARCA = FAM.MARCA" +
                   "   and OCM.MODELO = MO.MODELO ";
            if (chassi != "" )
                sSql = sSql + "and FICHA.CHASSI = '" + chassi + "'";
            else
            {
                if (marca != "")
                    sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
            }
            // For each CAC_CONTATO of the vehicle, this selects the service order's emission date
            // and km when that order has a service with SITUACAO 'N' whose MAODEOBRA matches the
            // item of the contact's TIPO_REVISAO_SERVICO. It skips cases where the chassi already
            // has a realized automatic row of that type. Inside the subquery OSS names
            // OFI_SERVICO, shadowing the outer order alias, and TAB supplies REVISAO_RESETA_DATA.
            sSql = sSql + " and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "    and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" +
                   "    and ITENS.ID_CICLO_TAB_PERIODICO = TAB.ID" +
                   "    and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) " +
                   "    and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "    and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "        between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "           and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "    and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))" +
                   "    and ITENS.MAODEOBRA in (select OSS.MAODEOBRA " +
                   "                              from OFI_SERVICO_OS OFO, OFI_SERVICO OSS " +
                   "                             where OFO.EMPRESA = CC.EMPRESA " +
                   "                               and OFO.REVENDA = CC.REVENDA " +
                   "                               and OFO.CONTATO = CC.CONTATO " +
                   "                               and OFO.EMPRESA = OSS.EMPRESA " +
                   "                               and OFO.SERVICO = OSS.SERVICO" +
                   "                               and OSS.MAODEOBRA = ITENS.MAODEOBRA " +
                   "                               and OFO.SITUACAO = 'N')" +
                   "    and not exists (select 1 " +
                   "                      from OFI_FICHA_PERIODICOS PER" +
                   "                     where PER.CHASSI = FICHA.CHASSI" +
                   "                       and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO" +
                   "                       and PER.TIPO_LCTO = 'A'" +
                   "                       and STATUS = 'R' )";

            // Any failure in this block, including parsing, reaches the bare throw below. Per-row
            // failures only set Mensagem.
            try
            {
                DataSet = Conexao.GetInstance().GetData(sSql, (DbTransaction)null, false);
                if (DataSet.Tables[0].Rows.Count > 0)
                {
                    // Char.Parse needs REVISAO_RESETA_DATA to be exactly one character, so a null
                    // or empty value throws. Dates and numbers are parsed back from their string
                    // forms, and Status is always 'R'.
                    OfiFichaPeriodicosModel[] ofiFichaPeriodicosModel = new OfiFichaPeriodicosModel[DataSet.Tables[0].Rows.Count];

                    for (int i = 0; i < DataSet.Tables[0].Rows.Count; i++)
                    {
                        ofiFichaPeriodicosModel[i] = new OfiFichaPeriodicosModel()
                        {
                            Status = 'R',
                            Empresa = Int32.Parse(DataSet.Tables[0].Rows[i]["EMPRESA"].ToString()),
                            Revenda = Int32.Parse(DataSet.Tables[0].Rows[i]["REVENDA"].ToString()),
                            Contato = Int32.Parse(DataSet.Tables[0].Rows[i]["CONTATO"].ToString()),
                            RevisaoResetaData = Char.Parse(DataSet.Tables[0].Rows[i]["REVISAO_RESETA_DATA"].ToString()),
                            DataEmissao = DateTime.Parse(DataSet.Tables[0].Rows[i]["DTA_EMISSAO"].ToString()),
                            KmRevisao = Int32.Parse(DataSet.Tables[0].Rows[i]["KM_REVISAO"].ToString()),
                            Chassi = DataSet.Tables[0].Rows[i]["CHASSI"].ToString().ToUpper(),
                            TipoRevisaoServico = Int32.Parse(DataSet.Tables[0].Rows[i]["TIPO_REVISAO_SERVICO"].ToString()),
                            QtoMeses = Int32.Parse(DataSet.Tables[0].Rows[i]["QTD_MESES"].ToString())
                        };
                    }

                    for (int i = 0; i < ofiFichaPeriodicosModel.Length; i++)
                    {
                        try
                        {
                            // Marks the row realized and ties it to the contact. When the table
                            // resets dates ('S'), DTA_PREVISTA and KILOMETRAGEM become the actual
                            // emission date and order km. DTA_REALIZACAO is the emission date in
                            // both cases. If several contacts match the same chassi and type, each
                            // later one overwrites the earlier.
                            sSql = "update OFI_FICHA_PERIODICOS set STATUS = '" + ofiFichaPeriodicosModel[i].Status + "', " +
                                   "                                EMPRESA_CONTATO = " + ofiFichaPeriodicosModel[i].Empresa + ", " +
                                   "                                REVENDA_CONTATO = " + ofiFichaPeriodicosModel[i].Revenda + ", " +
                                   "                                CONTATO = " + ofiFichaPeriodicosModel[i].Contato;
                            if (ofiFichaPeriodicosModel[i].RevisaoResetaData == 'S')
                                sSql = sSql + ", DTA_PREVISTA = " + CNPUtils.DataHoraPSql(ofiFichaPeriodicosModel[i].DataEmissao, tipoBanco) + "," +
                                              "KILOMETRAGEM = " + ofiFichaPeriodicosModel[i].KmRevisao;
                            sSql = sSql + ", DTA_REALIZACAO = " + CNPUtils.DataHoraPSql(ofiFichaPeriodicosModel[i].DataEmissao, tipoBanco) + "," +
                                          "TIPO_LCTO = 'A' " +
                                          " where CHASSI = '" + ofiFichaPeriodicosModel[i].Chassi + "' " +
                                          " and TIPO_REVISAO = " + ofiFichaPeriodicosModel[i].TipoRevisaoServico;
                            DbContext.Execute(sSql);
                        }
                        catch (Exception)
                        {
                            Mensagem = "Erro na atualização de contato. - CHASSI : " + ofiFichaPeriodicosModel[i].Chassi + " - TIPO REVISAO:  " + ofiFichaPeriodicosModel[i].TipoRevisaoServico;
                        }

                        try
                        {
                            // Records the revision on the vehicle only for date-resetting tables,
                            // and only when its QTD_MESES exceeds the stored value or none is
                            // stored. For example, with 12 stored a 24-month revision updates it,
                            // and a 6-month revision processed afterwards leaves the 24-month
                            // values. For any other table nothing is written and Mensagem receives
                            // the text below.
                            if (ofiFichaPeriodicosModel[i].RevisaoResetaData == 'S')
                            {
                                sSql = "update OFI_FICHA_SEGUIMENTO set DIF_KM_REVISAO = " + ofiFichaPeriodicosModel[i].KmRevisao + ", " +
                                       "DTA_ULTIMA_REVISAO = " + CNPUtils.DataHoraPSql(ofiFichaPeriodicosModel[i].DataEmissao, tipoBanco) + ", QTD_MESES_ULTIMA_REVISAO = " + ofiFichaPeriodicosModel[i].QtoMeses + "" +
                                       " where CHASSI = '" + ofiFichaPeriodicosModel[i].Chassi + "'" +
                                       " and (QTD_MESES_ULTIMA_REVISAO < " + ofiFichaPeriodicosModel[i].QtoMeses + " or QTD_MESES_ULTIMA_REVISAO is null)";
                                DbContext.Execute(sSql);
                            }
                            else
                                Mensagem = "Erro na atualização da km da última revisão: - CHASSI : " + ofiFichaPeriodicosModel[i].Chassi;
                        }
                        catch (Exception erro09)
                        {

                            Mensagem = "Erro " + erro09.Message;
                        }

                    }
                }
            }
            catch (Exception)
            {
                
                // Rethrows the caught exception as is, keeping its original stack.
                throw;
            }
            //Executa update na data prevista os chassi que não possuem atualização para calculo de km's - Por cálculo - [US.1.2]
            sSql = "update OFI_FICHA_PERIODICOS " +
                   "   set DTA_PREVISTA = ";
                    // Months-based date for pending rows whose type has
                    // CONSIDERA_CLASSIFICAO_VEICULO 'S'. The months still due after the last
                    // recorded revision are added to that revision's date, falling back to
                    // first-sale and sale date. For example, a revision at 12 months and an item
                    // at 36 add 24 months to the revision date; with no revision recorded, the
                    // full 36 are added to the sale date.
                    if (tipoBanco == "ORACLE")
                        sSql = sSql + " (select add_months(coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0)) ";
                    else if (tipoBanco == "INTERBASE")
                        sSql = sSql + " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0), coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date))) ";
                    else
                        sSql = sSql + " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0), coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";
                    // Only rows whose date is null or differs are touched. In the difference test
                    // the subquery also requires QTD_MESES above the last revision months. For an
                    // item at or before that revision the comparison is therefore against null and
                    // a stored date stays, while a null date still gets one computed with a
                    // negative month count.
                    sSql = sSql + " from OFI_FICHA_SEGUIMENTO B " +
                    "            where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                    "              and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null)))" +
                    "   where STATUS = 'P' " +
                    "     and TIPO_REVISAO in (select ORS.TIPO_REVISAO_SERVICO" +
                    "                            from OFI_REVISAO_SERVICO ORS" +
                    "                           where ORS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO" +
                    "                           and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'S')" +
                    "    and ((DTA_PREVISTA is null) ";
                    if (tipoBanco == "ORACLE")
                        sSql = sSql + "  or (DTA_PREVISTA <> (select add_months(coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0)) ";
                    else if (tipoBanco == "INTERBASE")
                        sSql = sSql + "  or (DTA_PREVISTA <> (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0), coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date))) ";
                    else
                        sSql = sSql + "  or (DTA_PREVISTA <> (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES - coalesce(B.QTD_MESES_ULTIMA_REVISAO,0), coalesce(B.DTA_ULTIMA_REVISAO,B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";
                    sSql = sSql + " from OFI_FICHA_SEGUIMENTO B " +
                    "             where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                    "               and OFI_FICHA_PERIODICOS.QTD_MESES > coalesce(B.QTD_MESES_ULTIMA_REVISAO,0) " +
                    "               and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null))))) ";
                    // Vehicle filter appended to the whole UPDATE, as MontaSql would build it.
                    if (chassi != "" )
                        sSql = sSql + " and CHASSI = '" + chassi + "'";
                    else
                    { 
                    sSql = sSql +
                   " and CHASSI in " +
                   "       (select FICHA.CHASSI" +
                   "          from OFI_FICHA_SEGUIMENTO FICHA, " +
                   "               VEI_MODELO " +
                   "          MO, " +
                   "               VEI_FAMILIA " +
                   "         FAM, " +
                   "               OFI_CICLO_MODELO " +
                   "    OCM, " +
                   "               OFI_CICLO_MODELO_ANO " +
                   "OCMA " +
                   "         where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI " +
                   "           and FICHA.EMPRESA = MO.EMPRESA" +
                   "           and FICHA.MODELO = MO.MODELO" +
                   "           and MO.EMPRESA = FAM.EMPRESA" +
                   "           and MO.FAMILIA = FAM.FAMILIA" +
                   "           and OCM.MARCA = FAM.MARCA" +
                   "           and OCM.MODELO = MO.MODELO ";
                    if (marca != "")
                        sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                    if (familia != "")
                        sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                    if (modelo != "")
                        sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                    if (codigoTabelaPeriodico != null)
                        sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                    sSql = sSql +
                   "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "           and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "           and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "           and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)))";
                    }
                       // Wrapped failure, message text only, with the "Erro " prefix.
                       try 
		                 {
			                        DbContext.Execute(sSql);
		                  }
                       catch (Exception erro07)
		                 {
			                        throw new Exception("Erro " + erro07.Message);
                          }

            //atualiza periodicos na ficha de seguimento para serviços realisados - REVISÃO NÃO Realizada
            
            sSql = "  update OFI_FICHA_PERIODICOS " +
                   "     set DTA_PREVISTA = ";
            // For types with 'N', the date always counts the full QTD_MESES from first sale or
            // sale date and ignores any recorded revision; a 24-month item stays due 24 months
            // after sale even after a revision.
            if (tipoBanco == "ORACLE")
                sSql = sSql + " (select add_months(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES) ";
            else if(tipoBanco == "INTERBASE")
                sSql = sSql + " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES, coalesce(B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date))) ";
            else
                sSql = sSql + " (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES, coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";

            sSql = sSql + " from OFI_FICHA_SEGUIMENTO B " +
                   "             where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                   "               and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null)))" +
                   "    where STATUS = 'P' " +
                   "      and TIPO_REVISAO in (select ORS.TIPO_REVISAO_SERVICO " +
                   "                             from OFI_REVISAO_SERVICO ORS" +
                   "                            where ORS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO" +
                   "                            and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'N')" +
                   "     and ((DTA_PREVISTA is null) ";
            if (tipoBanco == "ORACLE")
                sSql = sSql + " or (DTA_PREVISTA <> (select add_months(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA),OFI_FICHA_PERIODICOS.QTD_MESES) ";
            else if(tipoBanco == "INTERBASE")
                sSql = sSql + " or (DTA_PREVISTA <> (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES, coalesce(B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date))) ";
            else
                sSql = sSql + "  or (DTA_PREVISTA <> (select dateadd(month, OFI_FICHA_PERIODICOS.QTD_MESES, coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)) ";
            
            // Again only null or different dates are rewritten, so rows already on the computed
            // date are not touched.
            sSql = sSql + " from OFI_FICHA_SEGUIMENTO B " +
                   "             where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                   "               and ((B.DTA_PRIMEIRA_VENDA is not null) or (B.DTA_VENDA is not null))))) ";
            
            if (chassi != "" )
                sSql = sSql + " and CHASSI = '" + chassi + "'";
            else
            {
                sSql = sSql +
                   " and CHASSI in " +
                   "       (select FICHA.CHASSI" +
                   "          from OFI_FICHA_SEGUIMENTO FICHA, " +
                   "               VEI_MODELO " +
                   "          MO, " +
                   "               VEI_FAMILIA " +
                   "         FAM, " +
                   "               OFI_CICLO_MODELO " +
                   "    OCM, " +
                   "               OFI_CICLO_MODELO_ANO " +
                   "OCMA " +
                   "         where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI " +
                   "           and FICHA.EMPRESA = MO.EMPRESA" +
                   "           and FICHA.MODELO = MO.MODELO" +
                   "           and MO.EMPRESA = FAM.EMPRESA" +
                   "           and MO.FAMILIA = FAM.FAMILIA" +
                   "           and OCM.MARCA = FAM.MARCA" +
                   "           and OCM.MODELO = MO.MODELO ";
                if (marca != "")
                    sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                sSql = sSql +
                   "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "           and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "           and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "           and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)))"; 
            }
                       // Wrapped failure as in the statements before.
                       try 
		                 {
			                        DbContext.Execute(sSql);
		                  }
                       catch (Exception erro08)
		                 {
			                        throw new Exception("Erro " + erro08.Message);
                          }

            //Atualiza o Kilometrage para a ficha de periodíco de acordo com os Kms das revisões realizadas

             sSql = "select FICHA.CHASSI, " +
                    "       ITENS.TIPO_REVISAO_SERVICO, " +
                    "       ITENS.KM + FICHA.DIF_KM_REVISAO NOVA_KM " +
                    "  from OFI_CICLO_TAB_PERIODICOS_ITENS ITENS, " +
                    "       OFI_FICHA_SEGUIMENTO           FICHA, "+
                    "       VEI_MODELO                     MO, " +
                    "       VEI_FAMILIA                    FAM, " +
                    "       OFI_CICLO_TAB_PERIODICOS       TAB, " +
                    "       OFI_CICLO_MODELO               OCM, " +
                    "       OFI_CICLO_MODELO_ANO           OCMA, " +
                    "       OFI_FICHA_PERIODICOS           PER, " +
                    "       OFI_REVISAO_SERVICO            ORS " +
                    " where PER.CHASSI = FICHA.CHASSI" +
                    "   and PER.TIPO_REVISAO = ITENS.TIPO_REVISAO_SERVICO" +
                    "   and ITENS.TIPO_REVISAO_SERVICO = ORS.TIPO_REVISAO_SERVICO" +
                    "   and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'S'" +
                    "   and FICHA.EMPRESA = MO.EMPRESA" +
                    "   and FICHA.MODELO = MO.MODELO" +
                    "   and MO.EMPRESA = FAM.EMPRESA" +
                    "   and MO.FAMILIA = FAM.FAMILIA" +
                    "   and OCM.MARCA = FAM.MARCA" +
                    "   and OCM.MODELO = MO.MODELO ";
                    // Unlike the earlier filters, here the chassi and all model filters are
                    // applied together rather than one or the other.
                    if (chassi != "" )
                        sSql = sSql + " and FICHA.CHASSI = '" + chassi + "'";
                    if (marca != "")
                        sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                    if (familia != "")
                        sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                    if (modelo != "")
                        sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                    if (codigoTabelaPeriodico != null)
                        sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                    // For pending 'S' items of date-resetting tables that lie beyond the last
                    // revision, this adds DIF_KM_REVISAO to the table km; DIF_KM_REVISAO is the
                    // order km stored at the last revision. For example, a revision at 10500 km
                    // and a table km of 20000 give 30500 when the row holds something else. A sum
                    // that is not positive or already equal is skipped.
                    sSql = sSql + 
                    "    and OCMA.ID_CICLO_MODELO = OCM.ID" +
                    "    and ITENS.ID_CICLO_TAB_PERIODICO = OCMA.ID_PERIODICO" +
                    "    and ITENS.ID_CICLO_TAB_PERIODICO = TAB.ID" +
                    "    and TAB.REVISAO_RESETA_DATA = 'S'" +
                    "    and ITENS.GRUPO_MANUTENCAO = coalesce(FICHA.GRUPO_MANUTENCAO,2) " +
                    "    and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                    "    and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                    "        between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                    "           and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                    "    and FICHA.DIF_KM_REVISAO is not null" +
                    "    and FICHA.QTD_MESES_ULTIMA_REVISAO < PER.QTD_MESES" +
                    "    and (ITENS.KM + FICHA.DIF_KM_REVISAO) <> PER.KILOMETRAGEM" +
                    "    and (ITENS.KM + FICHA.DIF_KM_REVISAO) > 0" +
                    "    and PER.STATUS = 'P' ";
                    // Runs without a try, so a query or parse failure propagates unchanged.
                    DataSet = Conexao.GetInstance().GetData(sSql, (DbTransaction)null, false);
                    if (DataSet.Tables[0].Rows.Count > 0)
                    {
                        AtualizaKM[] atualizaKM = new AtualizaKM[DataSet.Tables[0].Rows.Count];

                        for (int i = 0; i < DataSet.Tables[0].Rows.Count; i++)
                        {
                            atualizaKM[i] = new AtualizaKM()
                            {
                                Chassi = DataSet.Tables[0].Rows[i]["CHASSI"].ToString().ToUpper(),
                                TipoRevisaoServico = Int32.Parse(DataSet.Tables[0].Rows[i]["TIPO_REVISAO_SERVICO"].ToString()),
                                Nova_Km = Int32.Parse(DataSet.Tables[0].Rows[i]["NOVA_KM"].ToString())
                            };
                        }

                        for (int i = 0; i < atualizaKM.Length; i++)
                        {
                            try
                            {
                                // Per-row update keyed on chassi and type; a failure only sets
                                // Mensagem and the loop continues.
                                sSql = "update OFI_FICHA_PERIODICOS set KILOMETRAGEM = " + atualizaKM[i].Nova_Km +
                                       "     where CHASSI = '" + atualizaKM[i].Chassi + "' " +
                                       "       and TIPO_REVISAO = " + atualizaKM[i].TipoRevisaoServico;
                                DbContext.Execute(sSql);
                            }
                            catch (Exception)
                            {
                                Mensagem = "Erro na atualização de quilometragem. - CHASSI : " + atualizaKM[i].Chassi + " - TIPO REVISAO: " + atualizaKM[i].TipoRevisaoServico;
                            }
                        }

                    }
        //Executa update na data prevista os chassi que possuem KM e atualização para calculo de km's - Por cálculo - [US.3.1]
            sSql = "";
            // Builds a SELECT fragment that is reused twice below. It adds KILOMETRAGEM / KM_MEDIA
            // * 30 as days to the first-sale or sale date; for example, 15000 km with KM_MEDIA
            // 1500 gives 10 * 30 = 300 days after that date. The SQLSERVER form truncates the days
            // with round(...,0,1), and the Oracle form passes the sum through to_date with a
            // day-month-year mask.
            if (tipoBanco == "ORACLE")
                    sSql = " select to_date(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30), 'dd-mm-rrrr') ";
            else if (tipoBanco == "SQLSERVER")
                    sSql = " select cast(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (round(OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30,0,1)) as DATETIME) ";
            else
                    sSql = " select cast(coalesce(B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date)) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) as DATE) ";
            // Applies to 'S' types and replaces the date only when the stored DTA_PREVISTA is on
            // or after the km-based one, so mileage can bring a due date forward but never push it
            // back. When no km-based date exists (KM_MEDIA not positive, or an offset of 10000
            // days or more), the coalesce yields a far-future literal, the test fails for ordinary
            // dates and the row stays.
            sSql = " update OFI_FICHA_PERIODICOS " +
                   "   set DTA_PREVISTA = (" + sSql + 
                   "                         from OFI_FICHA_SEGUIMENTO B " +
                   "                        where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                   "                        and B.KM_MEDIA > 0 " +
                   "                        and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000) " +
                   " where TIPO_REVISAO in (select ORS.TIPO_REVISAO_SERVICO" +
                   "                          from OFI_REVISAO_SERVICO ORS" +
                   "                         where ORS.TIPO_REVISAO_SERVICO = OFI_FICHA_PERIODICOS.TIPO_REVISAO" +
                   "                           and ORS.CONSIDERA_CLASSIFICAO_VEICULO = 'S') " +
                   "    and DTA_PREVISTA >= coalesce((" + sSql + 
                   "                                    from OFI_FICHA_SEGUIMENTO B " +
                   "                                   where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI" +
                   "                                     and B.KM_MEDIA > 0 " +
                   "                                     and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000), " + CNPUtils.DataPSql(new DateTime(2099, 01, 01), tipoBanco) + ")" +
                   "   and (DTA_PREVISTA is null ";
                   // Adds the difference test, closing both the subquery and the parenthesis
                   // opened by "(DTA_PREVISTA is null".
                   if (tipoBanco == "ORACLE")
                        sSql = sSql + " or DTA_PREVISTA <> (select to_date(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)  + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30), 'dd-mm-rrrr') ";
                   else if (tipoBanco == "SQLSERVER")
                        sSql = sSql + "  or DTA_PREVISTA <> (select cast(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA)  + (round(OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30,0,1)) as DATETIME) ";
                   else  
                        sSql = sSql + "  or DTA_PREVISTA <> (select cast(coalesce(B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date))  + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) as DATE) ";
                   sSql = sSql + " from OFI_FICHA_SEGUIMENTO B where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0  and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000)) ";
                   // Vehicle filter as elsewhere; the model branch keeps its own IN subquery on
                   // OFI_FICHA_PERIODICOS.CHASSI.
                   if (chassi != "" )
                      sSql = sSql + " and CHASSI = '" + chassi + "' ";
                   else
                     { 
                       sSql = sSql + " and CHASSI in (select FICHA.CHASSI " +
                       " from OFI_FICHA_SEGUIMENTO FICHA, VEI_MODELO           MO, VEI_FAMILIA          FAM, OFI_CICLO_MODELO     OCM, OFI_CICLO_MODELO_ANO OCMA " +
                       " where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI " +
                       " and FICHA.EMPRESA = MO.EMPRESA and FICHA.MODELO = MO.MODELO and MO.EMPRESA = FAM.EMPRESA and MO.FAMILIA = FAM.FAMILIA and OCM.MARCA = FAM.MARCA and OCM.MODELO = MO.MODELO ";
                      if (marca != "")
                          sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                      if (familia != "")
                          sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                      if (modelo != "")
                          sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                      if (codigoTabelaPeriodico != null)
                          sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                      sSql = sSql + " and OCMA.ID_CICLO_MODELO = OCM.ID" +
                      " and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                      " and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                      "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                      "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                      " and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null))) ";
                      }
        // Evita que a data prevista fique desatualizada quando a revisão manual já foi realizada.
                  sSql = sSql + " and not ((TIPO_LCTO = 'M') and (STATUS = 'R')) ";
                // Wrapped failure with the "Erro " prefix.
                try
                        {
                            DbContext.Execute(sSql);
                        }
                       catch (Exception erro05)
                        {
                           throw new Exception("Erro " + erro05.Message);
                        }

            //Executa update na data prevista os chassi que não possuem KM e atualização para calculo de km's - Por cálculo - [US.3.1]
            
            if (tipoBanco == "ORACLE")
                    sSql = " select to_date(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30), 'dd-mm-rrrr') ";
            else if (tipoBanco == "SQLSERVER")
                    sSql = " select cast(coalesce(B.DTA_PRIMEIRA_VENDA,B.DTA_VENDA) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) as DATETIME) ";
            else
                    sSql = "select cast(coalesce(B.DTA_PRIMEIRA_VENDA,cast(B.DTA_VENDA as date)) + (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) as DATE) ";

            // For pending km-only items (null QTD_MESES), sets the date purely from mileage,
            // without the never-later rule above; the fragment is rebuilt because sSql was reused.
            // Rows whose km-based date cannot be computed are left as they are.
            sSql = " update OFI_FICHA_PERIODICOS " +
            "   set DTA_PREVISTA = (" + sSql + 
                 "    from OFI_FICHA_SEGUIMENTO B where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI and B.KM_MEDIA > 0 and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000) " +
            " where QTD_MESES is null " +
            "and STATUS = 'P' " +
            "and ((DTA_PREVISTA is null) or (DTA_PREVISTA <> (" + sSql +
                "                                                from OFI_FICHA_SEGUIMENTO B " +
                "                                               where OFI_FICHA_PERIODICOS.CHASSI = B.CHASSI " +
                "                                                 and B.KM_MEDIA > 0 " +
                "                                                 and (OFI_FICHA_PERIODICOS.KILOMETRAGEM / B.KM_MEDIA * 30) < 10000))) ";
            // MontaSql fits here because its subquery correlates on OFI_FICHA_PERIODICOS, the
            // table being updated.
            sSql = MontaSql(sSql, tipoBanco, chassi, marca, familia, modelo, codigoTabelaPeriodico);
                try
                        {
                            DbContext.Execute(sSql);
                        }
                       catch (Exception erro06)
                        {
                           throw new Exception("Erro " + erro06.Message);
                        }
            //atualizar a ficha de periodicos descobrindo os previstos no dia.
            sSql = "";
            // Condition fragment: a pending row whose DTA_PREVISTA is earlier than its
            // months-based date counted from the last revision.
            if (tipoBanco == "ORACLE") 
                sSql = " and A.DTA_PREVISTA < add_months(coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA),A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0))";
            else if(tipoBanco == "INTERBASE")
                sSql = " and A.DTA_PREVISTA < dateadd(month,A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0),coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,cast(OFI_FICHA_SEGUIMENTO.DTA_VENDA as date)))";
            else
                sSql = " and A.DTA_PREVISTA < dateadd(month,A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0),coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA))";


            // Sets TIPO_PERIODICO 'K' on vehicles with at least one such 'S' row and skips records
            // already marked 'K'. The filter below uses EXISTS on OFI_FICHA_SEGUIMENTO, since
            // MontaSql correlates on another table.
            sSql = " update OFI_FICHA_SEGUIMENTO" +
                   "   set TIPO_PERIODICO = 'K' " +
                   " where CHASSI in (select A.CHASSI" +
                   "                    from OFI_FICHA_PERIODICOS A, OFI_REVISAO_SERVICO B " +
                   "                   where A.CHASSI = OFI_FICHA_SEGUIMENTO.CHASSI " +
                   "                     and A.TIPO_REVISAO = B.TIPO_REVISAO_SERVICO" +
                   "                     and B.CONSIDERA_CLASSIFICAO_VEICULO = 'S'" +
                   "                     and A.STATUS = 'P' " + sSql + ") " +
                   "     and (TIPO_PERIODICO is null or TIPO_PERIODICO <> 'K' ) ";
            // The chassi or EXISTS filter is appended to the outer UPDATE, because the inner
            // subquery was already closed.
            if (chassi != "" )
                sSql = sSql + " and CHASSI = '" + chassi + "'";
            else
            {
                sSql = sSql + " and exists " +
                   "       (select 1 " +
                   "          from VEI_MODELO " +
                   "          MO, " +
                   "               VEI_FAMILIA " +
                   "         FAM, " +
                   "               OFI_CICLO_MODELO " +
                   "    OCM, " +
                   "               OFI_CICLO_MODELO_ANO " +
                   "OCMA " +
                   "         where OFI_FICHA_SEGUIMENTO.EMPRESA = MO.EMPRESA " +
                   "           and OFI_FICHA_SEGUIMENTO.MODELO = MO.MODELO " +
                   "           and MO.EMPRESA = FAM.EMPRESA " +
                   "           and MO.FAMILIA = FAM.FAMILIA " +
                   "           and OCM.MARCA = FAM.MARCA " +
                   "           and OCM.MODELO = MO.MODELO ";
                if (marca != "")
                    sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                sSql = sSql +
                   "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "           and OFI_FICHA_SEGUIMENTO.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "           and coalesce(OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA, OFI_FICHA_SEGUIMENTO.DTA_VENDA) " +
                   "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "           and ((OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO is not null) " +
                   "           or (OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA is not null) " +
                   "           or (OFI_FICHA_SEGUIMENTO.DTA_VENDA is not null))) ";
            }
                    // Wrapped failure with the "Erro " prefix.
                    try
                        {
                            DbContext.Execute(sSql);
                        }
                       catch (Exception erro05)
                        {
                           throw new Exception("Erro " + erro05.Message);
                        }

            // The fragment is rebuilt with the same months-based comparison, this time for the 'N'
            // rows.
            sSql = "";
            if (tipoBanco == "ORACLE")
                sSql = " and A.DTA_PREVISTA < add_months(coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA),A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0))";
            else if (tipoBanco == "INTERBASE")
                sSql = " and A.DTA_PREVISTA < dateadd(month,A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0),coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,cast(OFI_FICHA_SEGUIMENTO.DTA_VENDA as date)))";
            else
                sSql = " and A.DTA_PREVISTA < dateadd(month,A.QTD_MESES - coalesce(OFI_FICHA_SEGUIMENTO.QTD_MESES_ULTIMA_REVISAO,0),coalesce(OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO,OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA,OFI_FICHA_SEGUIMENTO.DTA_VENDA))";

            // Same test for 'N' rows, setting 'T'. Because it runs after the 'K' update, a vehicle
            // matching both ends up 'T', and a vehicle matching neither keeps its previous
            // TIPO_PERIODICO.
            sSql = " update OFI_FICHA_SEGUIMENTO" +
                   "   set TIPO_PERIODICO = 'T' " +
                   " where CHASSI in (select A.CHASSI" +
                   "                    from OFI_FICHA_PERIODICOS A, OFI_REVISAO_SERVICO B " +
                   "                   where A.CHASSI = OFI_FICHA_SEGUIMENTO.CHASSI " +
                   "                     and A.TIPO_REVISAO = B.TIPO_REVISAO_SERVICO" +
                   "                     and B.CONSIDERA_CLASSIFICAO_VEICULO = 'N' " +
                   "                     and A.STATUS = 'P' " + sSql + ") " +
                   "     and (TIPO_PERIODICO is null or TIPO_PERIODICO <> 'T' ) ";

            if (chassi != "" )
                sSql = sSql + " and CHASSI = '" + chassi + "'";
            else
                {
                    sSql = sSql + " and exists " +
                   "       (select 1 " +
                   "          from VEI_MODELO " +
                   "          MO, " +
                   "               VEI_FAMILIA " +
                   "         FAM, " +
                   "               OFI_CICLO_MODELO " +
                   "    OCM, " +
                   "               OFI_CICLO_MODELO_ANO " +
                   "OCMA " +
                   "         where OFI_FICHA_SEGUIMENTO.EMPRESA = MO.EMPRESA " +
                   "           and OFI_FICHA_SEGUIMENTO.MODELO = MO.MODELO " +
                   "           and MO.EMPRESA = FAM.EMPRESA " +
                   "           and MO.FAMILIA = FAM.FAMILIA " +
                   "           and OCM.MARCA = FAM.MARCA " +
                   "           and OCM.MODELO = MO.MODELO ";
                    if (marca != "")
                        sSql = sSql + " and OCM.MARCA = '" + marca + "'";
                    if (familia != "")
                        sSql = sSql + " and OCM.DES_FAMILIA = '" + familia + "'";
                    if (modelo != "")
                        sSql = sSql + " and OCM.MODELO = '" + modelo + "'";
                    if (codigoTabelaPeriodico != null)
                        sSql = sSql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                    sSql = sSql +
                   " and OCMA.ID_CICLO_MODELO = OCM.ID and OFI_FICHA_SEGUIMENTO.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM and coalesce(OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA, OFI_FICHA_SEGUIMENTO.DTA_VENDA) between coalesce(OCMA.DTA_VENDA_INI, " + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") and coalesce(OCMA.DTA_VENDA_FIM, " + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")  and ((OFI_FICHA_SEGUIMENTO.DTA_ULTIMA_REVISAO is not null) or (OFI_FICHA_SEGUIMENTO.DTA_PRIMEIRA_VENDA is not null) or (OFI_FICHA_SEGUIMENTO.DTA_VENDA is not null)))";
                    }
                   // Last statement of the run; its failure is wrapped like the others.
                   try
                    {
                        DbContext.Execute(sSql);
                    }
                    catch (Exception erro06)
                    {
                        throw new Exception("Erro " + erro06.Message);
                    }
            // The success text is set only in batch mode and replaces any row-level error text
            // collected before. A single-chassi run returns an empty Mensagem unless a row failed.
            if (chassi == "")
                        Mensagem = string.Format("Atualização Efetuada com Sucesso.");
        }

        /// <summary>
        /// Appends the vehicle filter to a statement that targets OFI_FICHA_PERIODICOS and already
        /// has a WHERE clause. With a chassi it is a plain equality. Otherwise a correlated IN
        /// subquery keeps rows whose vehicle matches a model cycle by brand, family, model,
        /// periodic table, model year and sale window. tipoBanco only shapes the date literals, and
        /// callers pass text that is already escaped.
        /// </summary>
        public string MontaSql(string sql, string tipoBanco, string chassi, string marca, string familia, string modelo, int? codigoTabelaPeriodico)
        {
         if (chassi != "")
                sql = sql + " and CHASSI = '" + chassi + "'";
            else
            {
                sql = sql +
                   " and CHASSI in " +
                   "       (select FICHA.CHASSI" +
                   "          from OFI_FICHA_SEGUIMENTO FICHA, " +
                   "               VEI_MODELO " +
                   "          MO, " +
                   "               VEI_FAMILIA " +
                   "         FAM, " +
                   "               OFI_CICLO_MODELO " +
                   "    OCM, " +
                   "               OFI_CICLO_MODELO_ANO " +
                   "OCMA " +
                   "         where FICHA.CHASSI = OFI_FICHA_PERIODICOS.CHASSI " +
                   "           and FICHA.EMPRESA = MO.EMPRESA" +
                   "           and FICHA.MODELO = MO.MODELO" +
                   "           and MO.EMPRESA = FAM.EMPRESA" +
                   "           and MO.FAMILIA = FAM.FAMILIA" +
                   "           and OCM.MARCA = FAM.MARCA" +
                   "           and OCM.MODELO = MO.MODELO";
                if (marca != "")
                    sql = sql + " and OCM.MARCA = '" + marca + "'";
                if (familia != "")
                    sql = sql + " and OCM.DES_FAMILIA = '" + familia + "'";
                if (modelo != "")
                    sql = sql + " and OCM.MODELO = '" + modelo + "'";
                if (codigoTabelaPeriodico != null)
                    sql = sql + " and OCMA.ID_PERIODICO = " + codigoTabelaPeriodico;
                // The coalesce bounds treat a missing sale-window start or end as open, and a
                // vehicle without either sale date never matches.
                sql = sql +
                   "           and OCMA.ID_CICLO_MODELO = OCM.ID" +
                   "           and FICHA.ANO_MODELO between OCMA.ANO_INI and OCMA.ANO_FIM" +
                   "           and coalesce(FICHA.DTA_PRIMEIRA_VENDA, FICHA.DTA_VENDA) " +
                   "             between coalesce(OCMA.DTA_VENDA_INI," + CNPUtils.DataPSql(new DateTime(1900, 01, 01), tipoBanco) + ") " +
                   "                and coalesce(OCMA.DTA_VENDA_FIM," + CNPUtils.DataPSql(new DateTime(2999, 12, 31), tipoBanco) + ")" +
                   "           and ((FICHA.DTA_PRIMEIRA_VENDA is not null) or (FICHA.DTA_VENDA is not null)))";
            }
            return sql;
        }

        /// <summary>
        /// Delegates to CNPUtils with DataProcessamento as the end of the period, so it relies on
        /// CalculaPeriodicos having loaded that date; on a fresh instance it gets DateTime's
        /// default value. The cast to int drops the fraction toward zero, so 1234.9 becomes 1234.
        /// </summary>
        public int CalculaKmMedia(DateTime dataPrimeiraVenda, int km_Atual)
        {
            decimal retorno = CNPUtils.CalculaKmMediaCNPUtils(dataPrimeiraVenda, km_Atual, DataProcessamento);
            return (int)retorno;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// O'B becomes O''B; null passes through unchanged.
        /// </summary>
        private static string EscapaAspas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        #endregion Métodos Públicos
    }
}
