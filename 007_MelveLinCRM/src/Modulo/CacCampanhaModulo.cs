/*
 * Reads and writes campaign rows in CAC_CAMPANHA and builds reports on them. The simple methods
 * select, insert, update and delete one campaign by company and campaign number. Insert, update
 * and delete each write a change-log entry through the shared _funcoesGerais helper. Update and
 * delete first read the current row so the log gets the earlier values. BuscarCampanhas builds one
 * summary query with four count subqueries that share the same store, sales-team and seller
 * filters, then computes percentage rates in memory. AbreMergulhoCampanha lists the contacts
 * behind one of those counts using the same filters, and the remaining methods feed pickers and
 * client-service screens.
 */
using MelveLin.DTO.Models.CRM;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Queries go through either the Conexao singleton or the inherited DbContext. In both cases a
    /// query that uses :Name placeholders gets its values from an object whose property names match
    /// those placeholders.
    /// </summary>
    public class CacCampanhaModulo : BaseModulo
    {
        public String Selecionados { get; set; }

        /// <summary>
        /// One helper instance per module object, used only to write change-log entries after
        /// PostCampanha, PutCampanha and DeleteCampanha.
        /// </summary>
        readonly Geral.FuncoesGerais _funcoesGerais = new Geral.FuncoesGerais();

        /// <summary>
        /// Returns every campaign of one company, ordered by company and then campaign number. The
        /// column aliases match CacCampanhaModel property names, and the company number is inserted
        /// into the query as text.
        /// </summary>
        public CacCampanhaModel[] GetCampanha(Int32 empresa)
        {
            String SQL = @"select   EMPRESA as Empresa,
                                    CAMPANHA as Campanha,
                                    DES_CAMPANHA as DesCampanha,
                                    TIPO as Tipo,
                                    DTA_VALIDADE_INI as Dta_Validade_Ini,
                                    DTA_VALIDADE_FIM as Dta_Validade_Fim,
                                    INTERVALO_VERIFICACAO as IntervaloVerificacao,
                                    DESTINO as Destino,
                                    QUESTIONARIO as Questionario
                                    from CAC_CAMPANHA where EMPRESA = " + empresa.ToString() + " order by EMPRESA, CAMPANHA";

            return Conexao.GetInstance().ObterLista<CacCampanhaModel>(SQL).ToArray();
        }

        /// <summary>
        /// True when ObterCampanha finds a row for this company and campaign pair, false when it
        /// returns null.
        /// </summary>
        public bool VerificaBanco(int empresa, int campanha)
        {
            return ObterCampanha(empresa, campanha) != null;
        }

        /// <summary>
        /// Uses the same column list as GetCampanha but narrowed to a single campaign. PutCampanha
        /// and DeleteCampanha call it to capture the row's state before they change it.
        /// </summary>
        public CacCampanhaModel ObterCampanha(int empresa, int campanha)
        {
            String SQL = @"select   EMPRESA as Empresa,
                                    CAMPANHA as Campanha,
                                    DES_CAMPANHA as DesCampanha,
                                    TIPO as Tipo,
                                    DTA_VALIDADE_INI as Dta_Validade_Ini,
                                    DTA_VALIDADE_FIM as Dta_Validade_Fim,
                                    INTERVALO_VERIFICACAO as IntervaloVerificacao,
                                    DESTINO as Destino,
                                    QUESTIONARIO as Questionario
                                    from CAC_CAMPANHA where EMPRESA = " + empresa.ToString() + " and CAMPANHA = " + campanha.ToString();

            return Conexao.GetInstance().Obter<CacCampanhaModel>(SQL);
        }

        public void PostCampanha(CacCampanhaModel campanha)
        {
            // Keeps only the date part of both validity bounds, so 14:45 on a given day is stored
            // as 00:00 of that day. Later checks compare these bounds with date-only values such
            // as DataProcessamento or DataAtual, so a campaign's last day still falls inside its
            // range.
            campanha.Dta_Validade_Ini = campanha.Dta_Validade_Ini.Date;
            campanha.Dta_Validade_Fim = campanha.Dta_Validade_Fim.Date;

            // Each :Name placeholder is filled from the property of the same name on the campanha
            // model.
            String SQL = @"insert into CAC_CAMPANHA 
                        ( EMPRESA , CAMPANHA , DES_CAMPANHA , TIPO , DTA_VALIDADE_INI , DTA_VALIDADE_FIM , INTERVALO_VERIFICACAO , DESTINO , QUESTIONARIO ) values 
                        ( :Empresa, :Campanha, :DesCampanha, :Tipo, :Dta_Validade_Ini, :Dta_Validade_Fim, :IntervaloVerificacao, :Destino, :Questionario)";

            Conexao.GetInstance().Execute<CacCampanhaModel>(SQL, campanha);
            // The log key joins company and campaign with a hyphen, so company 3 and campaign 15
            // give "3-15". A new row has no earlier state, so the same object is passed as both
            // the old and the new value.
            _funcoesGerais.GravaLogAlteracao(campanha.Empresa, 1, "I", "CAC_CAMPANHA", $"{campanha.Empresa}-{campanha.Campanha}", campanha, campanha);
        }

        /// <summary>
        /// CampanhaAnterior picks the row to update, while SET CAMPANHA takes the number from the
        /// model, so a campaign can be renumbered. For example, CampanhaAnterior 7 with
        /// campanha.Campanha 9 turns row 7 into row 9. EMPRESA appears only in the WHERE clause, so
        /// the company itself never changes.
        /// </summary>
        public void PutCampanha(CacCampanhaModel campanha, Int32 CampanhaAnterior)
        {
            // The old row is read before the update because a renumbered campaign can no longer be
            // found by its old number afterwards. This snapshot becomes the "before" value in the
            // log.
            CacCampanhaModel dadosAntigos = ObterCampanha(campanha.Empresa, CampanhaAnterior);

            campanha.Dta_Validade_Ini = campanha.Dta_Validade_Ini.Date;
            campanha.Dta_Validade_Fim = campanha.Dta_Validade_Fim.Date;

            String SQL = @"update CAC_CAMPANHA set
                                    CAMPANHA = :Campanha,
                                    DES_CAMPANHA = :DesCampanha,
                                    TIPO = :Tipo,
                                    DTA_VALIDADE_INI = :Dta_Validade_Ini,
                                    DTA_VALIDADE_FIM = :Dta_Validade_Fim,
                                    INTERVALO_VERIFICACAO = :IntervaloVerificacao,
                                    DESTINO = :Destino,
                                    QUESTIONARIO = :Questionario
                                    where EMPRESA = :Empresa and 
                                    CAMPANHA = " + CampanhaAnterior.ToString();

            Conexao.GetInstance().Execute<CacCampanhaModel>(SQL, campanha);
            // The log key uses the new campaign number and pairs the pre-update snapshot with the
            // submitted model.
            _funcoesGerais.GravaLogAlteracao(campanha.Empresa, 1, "A", "CAC_CAMPANHA", $"{campanha.Empresa}-{campanha.Campanha}", dadosAntigos, campanha);
        }

        public void DeleteCampanha(Int32 empresa, Int32 campanha)
        {
            // The row is captured before deletion because it no longer exists afterwards. The
            // snapshot is passed as both the old and the new value of the "E" log entry.
            CacCampanhaModel dadosAntigos = ObterCampanha(empresa, campanha);

            String SQL = @" delete from CAC_CAMPANHA where EMPRESA = " + empresa.ToString() + " and CAMPANHA = " + campanha.ToString();

            Conexao.GetInstance().ManipulasiData(SQL);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_CAMPANHA", $"{empresa}-{campanha}", dadosAntigos, dadosAntigos);
        }

        /// <summary>
        /// Lists the questions of one questionnaire by joining the link table to CAC_QUESTAO on
        /// company and question, in ORDEM_QUESTAO order.
        /// </summary>
        public QuestoesModel[] GetQuestoes(int empresa, int questionario)
        {
            String SQL = @"select   QQ.ORDEM_QUESTAO as Ordem,
                                    QU.DES_QUESTAO as Questao,
                                    QU.TIPO_QUESTAO as Tipo
                                    from CAC_QUE_QUESTAO QQ, CAC_QUESTAO QU where QQ.EMPRESA = " + empresa.ToString() + "and QQ.QUESTIONARIO = " + questionario.ToString() + " and QQ.EMPRESA = QU.EMPRESA and QQ.QUESTAO = QU.QUESTAO order by ORDEM_QUESTAO";

            return Conexao.GetInstance().ObterLista<QuestoesModel>(SQL).ToArray();
        }

        /// <summary>
        /// Turns a comma-separated seller list into clean values for the :Vendedores IN binding.
        /// For example, " '12', '34' ,," splits into " '12'", " '34' ", "" and "". Trimming spaces,
        /// then single quotes, then spaces again gives "12" and "34", and the empty pieces are
        /// dropped. Null or empty input gives an empty list.
        /// </summary>
        private static List<string> ListaVendedores(string vendedoresSelecionados)
        {
            if (string.IsNullOrEmpty(vendedoresSelecionados)) return new List<string>();

            return vendedoresSelecionados.Split(',')
                .Select(v => v.Trim().Trim('\'').Trim())
                .Where(v => v.Length > 0)
                .ToList();
        }

        /// <summary>
        /// Builds one summary row per campaign with counts of clients, contacted clients,
        /// attendances and sales, then fills in the two rates. The four count subqueries each
        /// repeat the same store, team and seller conditions, so every count covers the same set of
        /// routed contacts. Any change to one filter must be copied into all four subqueries.
        /// </summary>
        public List<BuscarCampanhaResult> BuscarCampanhas(BuscarCampanhaRequest model)
        {
            // The processing date defaults to now and then drops its time part, so the Finalizado
            // flag is decided by whole days.
            model.DataProcessamento ??= DateTime.Now;
            model.DataProcessamento = model.DataProcessamento?.Date;

            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
            {
                throw new BeltaroException("Preencha o período de vigência para continuar!");
            }

            // Compare returns 1 only when the start date is later than the end date, so a one-day
            // period with equal dates is allowed.
            if (DateTime.Compare(model.DataInicial.Value.Date, model.DataFinal.Value.Date) == 1)
            {
                throw new BeltaroException("Data inicial não pode ser maior que a data final!");
            }

            // Looks up the sales team of the selected sales manager. An empty answer is replaced
            // with "-1", so from here on timeVenda is never empty. The team conditions below
            // therefore depend only on GerenteVendas being non-null.
            string timeVenda = new UsuariosModulo().BuscaTimeVenda(model.GerenteVendas.ToInt(), true);

            if (string.IsNullOrEmpty(timeVenda))
            {
                timeVenda = "-1";
            }

            var vendedores = ListaVendedores(model.VendedoresSelecionados);

            // Finalizado is 'Não' when the processing date lies within the campaign's validity
            // range, bounds included, and 'Sim' otherwise. For example, a processing day equal to
            // DTA_VALIDADE_FIM still gives 'Não'.
            String SQL = @"select CAM.CAMPANHA Campanha, CAM.DES_CAMPANHA DesCampanha, CAM.DTA_VALIDADE_INI DtaValidadeIni, CAM.DTA_VALIDADE_FIM DtaValidadeFim, CAM.DESTINO Destino, 
                      (case when :DataProcessamento >= CAM.DTA_VALIDADE_INI AND 
                                    :DataProcessamento <= CAM.DTA_VALIDADE_FIM
                        then 'Não' else 'Sim' end) Finalizado, 
                      (select count(CCO.CONTATO) 
                         from CAC_CONTATO CCO inner join FAT_VENDEDOR FV
                          on (CCO.EMPRESA = FV.EMPRESA and CCO.REVENDA = FV.REVENDA and CCO.USUARIO_ENCAMINHADO = FV.USUARIO) 
                        where CCO.EMPRESA = CAM.EMPRESA ";
            // A selected store takes priority over the request's own Revenda. The same choice is
            // made in each of the four subqueries.
            if (!string.IsNullOrEmpty(model.RevendaSelecionada))
            {
                SQL += @" and CCO.REVENDA = :RevendaSelecionada  ";
            }
            else
            {
                SQL += @"  and CCO.REVENDA = :Revenda  ";
            }
            // The whole timeVenda string is bound as one parameter inside the parentheses.
            if (model.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda)) SQL += @" and FV.TIME_VENDA in (:timeVenda) ";

            // The condition is added only when a seller list was sent. The cleaned list from
            // ListaVendedores is bound as :Vendedores.
            if (!string.IsNullOrEmpty(model.VendedoresSelecionados))
                SQL += " and FV.VENDEDOR in :Vendedores ";

            // Clientes counts the campaign's contacts that were routed to a user registered as a
            // seller in the chosen store.
            SQL += @" and CCO.CAMPANHA = CAM.CAMPANHA 
                       ) Clientes, 
                      (select count(CCO.CONTATO) 
                         from CAC_CONTATO CCO inner join CAC_PROVIDENCIA PRO 
                          on (CCO.EMPRESA = PRO.EMPRESA and CCO.REVENDA = PRO.REVENDA and CCO.CONTATO = PRO.CONTATO) 
                        inner join FAT_VENDEDOR FV 
                          on (CCO.EMPRESA = FV.EMPRESA and CCO.REVENDA = FV.REVENDA and CCO.USUARIO_ENCAMINHADO = FV.USUARIO) 
                        where CCO.EMPRESA = CAM.EMPRESA ";
            if (!string.IsNullOrEmpty(model.RevendaSelecionada))
            {
                SQL += @" and CCO.REVENDA = :RevendaSelecionada  ";
            }
            else
            {
                SQL += @"  and CCO.REVENDA = :Revenda  ";
            }
            if (model.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda)) SQL += @" and FV.TIME_VENDA in (:timeVenda) ";

            if (!string.IsNullOrEmpty(model.VendedoresSelecionados))
                SQL += " and FV.VENDEDOR in :Vendedores ";

            // ContatoEfetuado counts only contacts whose joined providence row has the lowest
            // PROVIDENCIA number among that contact's providences with contact-form type 1 or 3.
            SQL += @" and CCO.CAMPANHA = CAM.CAMPANHA 
                          and PRO.PROVIDENCIA = (SELECT MIN(PROVIDENCIA) 
                                                  FROM CAC_PROVIDENCIA PRO1 INNER JOIN CAC_FORMA_CONTATO CFC ON (PRO1.EMPRESA = CFC.EMPRESA AND PRO1.FORMA_CONTATO = CFC.FORMA_CONTATO) 
                                                  WHERE PRO1.EMPRESA = CCO.EMPRESA 
                                                    AND PRO1.REVENDA = CCO.REVENDA 
                                                    AND PRO1.CONTATO = CCO.CONTATO 
                                                    AND CFC.TIPO_FORMA_CONTATO in (1,3) 
                       )) ContatoEfetuado, 
                      (select count(CCO.CONTATO) 
                         from CAC_CONTATO CCO inner join CAC_PROVIDENCIA PRO 
                          on (CCO.EMPRESA = PRO.EMPRESA and CCO.REVENDA = PRO.REVENDA and CCO.CONTATO = PRO.CONTATO) 
                        inner join FAT_VENDEDOR FV 
                          on (CCO.EMPRESA = FV.EMPRESA and CCO.REVENDA = FV.REVENDA and CCO.USUARIO_ENCAMINHADO = FV.USUARIO) 
                        WHERE CCO.EMPRESA = CAM.EMPRESA ";
            if (!string.IsNullOrEmpty(model.RevendaSelecionada))
            {
                SQL += @" and CCO.REVENDA = :RevendaSelecionada  ";
            }
            else
            {
                SQL += @"  and CCO.REVENDA = :Revenda  ";
            }
            if (model.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda)) SQL += @" and FV.TIME_VENDA in (:timeVenda) ";

            if (!string.IsNullOrEmpty(model.VendedoresSelecionados)) SQL += " and FV.VENDEDOR in :Vendedores ";

            // Comparecidos uses the same lowest-providence rule but with contact-form type 2.
            SQL += @"  and CCO.CAMPANHA = CAM.CAMPANHA 
                          and PRO.PROVIDENCIA = (select MIN(PROVIDENCIA) 
                                                   from CAC_PROVIDENCIA PRO1 inner join CAC_FORMA_CONTATO CFC 
                                                    on (CFC.EMPRESA = PRO1.EMPRESA and CFC.FORMA_CONTATO = PRO1.FORMA_CONTATO) 
                                                  where PRO1.EMPRESA = CCO.EMPRESA 
                                                    and PRO1.REVENDA = CCO.REVENDA 
                                                    and PRO1.CONTATO = CCO.CONTATO 
                                                    and CFC.TIPO_FORMA_CONTATO = 2 
                       )) Comparecidos, 
                      (select count(CCO.CONTATO) 
                         from CAC_CONTATO CCO inner join CAC_PROVIDENCIA PRO 
                          on (PRO.EMPRESA = CCO.EMPRESA and PRO.REVENDA = CCO.REVENDA and PRO.CONTATO = CCO.CONTATO) 
                        inner join FAT_MOVIMENTO_CAPA FMC 
                          on (FMC.EMPRESA = CCO.EMPRESA and FMC.REVENDA = CCO.REVENDA and FMC.CONTATO = CCO.CONTATO and FMC.STATUS <> 'C') 
                        inner join FAT_VENDEDOR FV 
                          on (CCO.EMPRESA = FV.EMPRESA and CCO.REVENDA = FV.REVENDA and CCO.USUARIO_ENCAMINHADO = FV.USUARIO) 
                        where CCO.EMPRESA = CAM.EMPRESA ";
            if (!string.IsNullOrEmpty(model.RevendaSelecionada))
            {
                SQL += @" and CCO.REVENDA = :RevendaSelecionada  ";
            }
            else
            {
                SQL += @"  and CCO.REVENDA = :Revenda  ";
            }
            if (model.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda)) SQL += @" and FV.TIME_VENDA in (:timeVenda) ";

            if (!string.IsNullOrEmpty(model.VendedoresSelecionados))
                SQL += " and FV.VENDEDOR in :Vendedores ";

            // Vendas uses the type 2 rule and also requires a joined FAT_MOVIMENTO_CAPA row for
            // the contact with STATUS other than 'C'. Every matching movement row adds to the
            // count. The three CAST(0) columns are placeholders: the two rates are filled in after
            // the query, and TelefoneValido stays 0.
            SQL += @"   and CCO.CAMPANHA = CAM.CAMPANHA 
                          and PRO.PROVIDENCIA = (select min(PROVIDENCIA) 
                                                   from CAC_PROVIDENCIA PRO1 inner join CAC_FORMA_CONTATO CFC 
                                                    on (CFC.EMPRESA = PRO1.EMPRESA AND CFC.FORMA_CONTATO = PRO1.FORMA_CONTATO) 
                                                  where PRO1.EMPRESA = CCO.EMPRESA 
                                                    and PRO1.REVENDA = CCO.REVENDA 
                                                    and PRO1.CONTATO = CCO.CONTATO 
                                                    and CFC.TIPO_FORMA_CONTATO in (2) 
                       )) Vendas, 
                      CAST(0 as NUMBER(5))   TelefoneValido, 
                      CAST(0 as NUMBER(5,2)) TaxaAproveitamento, 
                      CAST(0 as NUMBER(5,2)) TaxaConversao 
                 FROM CAC_CAMPANHA CAM 
                WHERE CAM.EMPRESA = :Empresa
                  AND CAM.TIPO = 'V'
                  AND (CAM.DTA_VALIDADE_INI BETWEEN :DataInicial
                       AND :DataFinal
                       OR CAM.DTA_VALIDADE_FIM BETWEEN :DataInicial
                       AND :DataFinal) ";
            // Each destination flag set to 'S' adds its code: MalaDireta 'M', Agenda 'A',
            // MalaDiretaAgenda 'G' and Aberta 'T'. The IN list is opened only when at least one
            // flag is set, so it is never empty. With no flags set, no destination filter is
            // applied.
            if (model.MalaDireta == 'S' || model.Agenda == 'S' || model.MalaDiretaAgenda == 'S' || model.Aberta == 'S')
            {
                SQL += @" AND CAM.DESTINO IN ( ";
                List<string> destinos = new List<string>();
                if (model.MalaDireta == 'S') destinos.Add("'M'");
                if (model.Agenda == 'S') destinos.Add("'A'");
                if (model.MalaDiretaAgenda == 'S') destinos.Add("'G'");
                if (model.Aberta == 'S') destinos.Add("'T'");

                SQL += string.Join(",", destinos) + " )";
            }

            // The anonymous object's property names match the placeholders used in the query. The
            // period dates are passed without their time parts.
            var lstCampanhas = base.DbContext.ObterLista<BuscarCampanhaResult>(SQL,
                new
                {
                    model.Empresa,
                    model.Revenda,
                    model.RevendaSelecionada,
                    DataProcessamento = model.DataProcessamento,
                    DataInicial = model.DataInicial.Value.Date,
                    DataFinal = model.DataFinal.Value.Date,
                    timeVenda,
                    Vendedores = vendedores
                });

            // When no campaign matches, the method throws a message exception instead of returning
            // an empty list.
            if (lstCampanhas.Any())
            {
                foreach (var campanha in lstCampanhas)
                {
                    // The check on Clientes avoids division by zero, and a campaign with no
                    // clients keeps both rates at 0. For example, 8 contacted clients out of 20
                    // give 40 and 3 sales give 15, and each value is then passed to
                    // CNPUtils.RoundToCNP with -2.
                    if (campanha.Clientes > 0)
                    {
                        campanha.TaxaAproveitamento = CNPUtils.RoundToCNP(((double)campanha.ContatoEfetuado * 100) / (double)campanha.Clientes, -2);
                        campanha.TaxaConversao = CNPUtils.RoundToCNP(((double)campanha.Vendas * 100) / (double)campanha.Clientes, -2);
                    }
                }
            }
            else
            {
                throw new BeltaroException("Nenhum resultado encontrado.");
            }

            return lstCampanhas;
        }

        /// <summary>
        /// Lists the contacts behind one summary column of BuscarCampanhas for a single campaign.
        /// The column name is matched case-insensitively. Columns that hold descriptions, dates,
        /// the Finalizado flag or rates return an empty model before any validation runs.
        /// </summary>
        public MergulhoGestaoModel AbreMergulhoCampanha(BuscarCampanhaRequest model, string campo, int campanha)
        {
            campo = campo.ToUpper();

            if (campo == "DESCAMPANHA" ||
                campo == "FINALIZADO" ||
                campo == "DTAVALIDADEINI" ||
                campo == "DTAVALIDADEFIM" ||
                campo == "TAXAAPROVEITAMENTO" ||
                campo == "TAXACONVERSAO")
            {
                return new MergulhoGestaoModel();
            }

            // The period and the sales team go through the same validation and "-1" replacement as
            // in BuscarCampanhas.
            if (!model.DataInicial.HasValue || !model.DataFinal.HasValue)
            {
                throw new BeltaroException("Preencha o período de vigência para continuar!");
            }

            if (DateTime.Compare(model.DataInicial.Value.Date, model.DataFinal.Value.Date) == 1)
            {
                throw new BeltaroException("Data inicial não pode ser maior que a data final!");
            }

            string timeVenda = new UsuariosModulo().BuscaTimeVenda(model.GerenteVendas.ToInt(), true);

            if (string.IsNullOrEmpty(timeVenda))
            {
                timeVenda = "-1";
            }

            string sIn = "";

            // GER_USUARIO is joined twice through the WHERE conditions added at the end: GU1 gives
            // the name of the user who opened the contact and GU2 the name of the user it was
            // routed to.
            string SQL = @" select CC.EMPRESA Empresa, 
                                    CC.REVENDA Revenda, 
                                    CC.CONTATO Contato, 
                                    case when CC.SITUACAO = 'A' then 'Aberto' else 'Fechado' end Situacao, 
                                    FC.NOME NomeCliente, 
                                    CC.DTA_CONTATO DtaContato, 
                                    CC.DTA_NOVO_CONTATO DtaNovoContato, 
                                    GU1.NOME UsuarioAbriu, 
                                    GU2.NOME UsuarioEncaminhado
                               from GER_USUARIO GU1, GER_USUARIO GU2, CAC_CONTATO CC 
                              inner join FAT_CLIENTE FC 
                                    on (CC.CLIENTE = FC.CLIENTE) 
                              inner join FAT_VENDEDOR FV 
                                    on (CC.EMPRESA = FV.EMPRESA and CC.REVENDA = FV.REVENDA and CC.USUARIO_ENCAMINHADO = FV.USUARIO) ";

            if (campo == "CONTATOEFETUADO" || campo == "COMPARECIDOS" || campo == "VENDAS")
            {
                // The form types match those of the summary subqueries: "1,3" for contacted
                // clients and "2" for both attendances and sales.
                if (campo == "CONTATOEFETUADO") sIn = "1,3"; else sIn = "2";

                SQL += @" inner join CAC_PROVIDENCIA PROV 
                         on (CC.EMPRESA = PROV.EMPRESA and CC.REVENDA = PROV.REVENDA and CC.CONTATO = PROV.CONTATO) ";

                // Only sales add the movement join with STATUS other than 'C', which matches the
                // Vendas subquery.
                if (campo == "VENDAS")
                {
                    SQL += @" inner join FAT_MOVIMENTO_CAPA FMC 
                    on (FMC.EMPRESA = CC.EMPRESA and FMC.REVENDA = CC.REVENDA and FMC.CONTATO = CC.CONTATO and FMC.STATUS <> 'C')  ";
                }
            }

            // Any other column name, such as CLIENTES, skips the providence joins and lists every
            // routed contact of the campaign.
            SQL += @" where CC.CAMPANHA = :campanha ";

            if (campo == "CONTATOEFETUADO" || campo == "COMPARECIDOS" || campo == "VENDAS")
            {
                // sIn is inserted as text here. It only ever holds one of the two literal values
                // set above.
                SQL += @" and PROV.PROVIDENCIA = (select min(PROVIDENCIA) 
                                         from CAC_PROVIDENCIA PRO1 inner join CAC_FORMA_CONTATO CFC 
                                            on (CFC.EMPRESA = PRO1.EMPRESA AND CFC.FORMA_CONTATO = PRO1.FORMA_CONTATO) 
                                         where PRO1.EMPRESA = CC.EMPRESA 
                                           and PRO1.REVENDA = CC.REVENDA 
                                           and PRO1.CONTATO = CC.CONTATO 
                                           and CFC.TIPO_FORMA_CONTATO in (" + sIn + ")) ";
            }

            if (model.GerenteVendas != null && !string.IsNullOrEmpty(timeVenda)) SQL += @" and FV.TIME_VENDA in (:timeVenda) ";

            if (!string.IsNullOrEmpty(model.VendedoresSelecionados))
                SQL += " and FV.VENDEDOR in :Vendedores ";

            // The store choice follows the same priority as in the summary: a selected store is
            // used when present, otherwise the request's Revenda.
            if (!string.IsNullOrEmpty(model.RevendaSelecionada))
            {
                SQL += @" and CC.EMPRESA = :Empresa
                              and CC.REVENDA = :RevendaSelecionada  ";
            }
            else
            {
                SQL += @"  and CC.EMPRESA = :Empresa
                               and CC.REVENDA = :Revenda  ";
            }

            SQL += @" and GU1.USUARIO = CC.USUARIO_ABRIU 
                         and GU2.USUARIO = CC.USUARIO_ENCAMINHADO";

            var result = new MergulhoGestaoModel
            {
                InfoTela = DbContext.ObterLista<InfoMergulhoGestaoModel>(SQL,
                    new
                    {
                        model.Empresa,
                        model.Revenda,
                        model.RevendaSelecionada,
                        timeVenda,
                        campanha,
                        Vendedores = ListaVendedores(model.VendedoresSelecionados)
                    })
            };

            // The screen title names the column that was opened. A column name not listed here
            // leaves the suffix empty, so the title ends with "- ".
            string mercadoria = "";
            switch (campo)
            {
                case "CLIENTES":
                    mercadoria = "Total de Clientes";
                    break;
                case "CONTATOEFETUADO":
                    mercadoria = "Clientes Contatados";
                    break;
                case "COMPARECIDOS":
                    mercadoria = "Comparecimentos";
                    break;
                case "VENDAS":
                    mercadoria = "Vendas";
                    break;
            }

            result.NomeTela = "Detalhamento dos Contatos - " + mercadoria;

            return result;
        }

        /// <summary>
        /// Returns a campaign's description only when its destination is 'A'. Any other destination
        /// matches no row.
        /// </summary>
        public string ObterDescricaoCampanha(int empresa, int campanha)
        {
            string SQL = $@"SELECT DES_CAMPANHA 
                                FROM CAC_CAMPANHA 
                                WHERE EMPRESA = {empresa}  
                                AND CAMPANHA = {campanha}
                                AND DESTINO = 'A'";

            return base.DbContext.Obter<string>(SQL);
        }

        /// <summary>
        /// Combines two sets with UNION for one client. The first set holds the client's contacts
        /// in campaigns that are valid now, have destination M or T, and have no campaign return
        /// recorded. The second set holds 'G' campaigns that are valid now and where the client has
        /// no contact with SITUACAO 'F'; these rows report Contato as 0. The filter model must
        /// expose Empresa, Revenda and Cliente to fill the placeholders.
        /// </summary>
        public List<CacCampanhaAtendimentoClienteModel> ObterCampanhasAtendimentoVeiculos(FiltroCacCampanhaAtendimentoClienteModel filtroCacCampanhaAtendimentoCliente)
        {
            var sqlServer = base.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var SQL = $@"SELECT CAC.CONTATO Contato,
				                    CAC.CAMPANHA Campanha,
				   	      	        CAM.DES_CAMPANHA DesCampanha,
                                    CAM.DTA_VALIDADE_INI DataValidadeIni,
				   	      	        CAM.DTA_VALIDADE_FIM DataValidadeFim,
                                    CAM.TIPO Tipo, 
                                    CAM.DESTINO Destino
                             FROM   CAC_CONTATO CAC, CAC_CAMPANHA CAM
                             WHERE  CAC.EMPRESA = :Empresa
                                AND CAC.REVENDA = :Revenda 
                                AND CAC.CLIENTE = :Cliente
                                AND CAM.EMPRESA  = CAC.EMPRESA
                                AND CAM.CAMPANHA = CAC.CAMPANHA
                                AND {CNPUtils.DataPSql(DateTime.Now, base.DbContext.IsOracle())} between CAM.DTA_VALIDADE_INI
                                AND CAM.DTA_VALIDADE_FIM
                                AND CAM.DESTINO in ('M', 'T')
                                AND CAC.RETORNO_CAMPANHA IS NULL
                             
                             UNION
				             
                             SELECT CAST('0' AS INTEGER) Contato,
                                    CAMPANHA Campanha,
				   	      	        DES_CAMPANHA DesCampanha,
				   	      	        DTA_VALIDADE_INI DataValidadeIni,
				   	      	        DTA_VALIDADE_FIM DataValidadefim,
				   	      	        TIPO Tipo,
				   	      	        DESTINO Destino
                             FROM CAC_CAMPANHA
                             WHERE EMPRESA = :Empresa
                               AND {CNPUtils.DataPSql(DateTime.Now, sqlServer)} between DTA_VALIDADE_INI
                               AND DTA_VALIDADE_FIM
                               AND DESTINO = 'G'
                               AND NOT EXISTS (SELECT CONTATO 
				   	                        FROM CAC_CONTATO
                                               WHERE EMPRESA  = :Empresa
                                                 AND REVENDA  = :Revenda
                                                 AND CLIENTE  = :Cliente
                                                 AND CAMPANHA = CAC_CAMPANHA.CAMPANHA
                                                 AND SITUACAO = 'F')";

            return base.DbContext.ObterLista<CacCampanhaAtendimentoClienteModel>(SQL, filtroCacCampanhaAtendimentoCliente);
        }

        public static SelRegistro SelRegistro(SelRegistroCacCampanhaModel pFiltro, bool multiplaEscolha)
        {
            // The company number is inserted directly into the query text, and the picker lists
            // every campaign of that company.
            string SQL = $"select CAMPANHA, DES_CAMPANHA from CAC_CAMPANHA where EMPRESA = {pFiltro.Empresa}";

            var retorno = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = "Selecione um registro",
                fCampoChave = "Campanha",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = SQL,
                Colunas = new string[] { "Campanha", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            // The picker runs its query here, so the object it returns already holds the results.
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// True as soon as any campaign of the given type has neither Recebeu nor NaoRecebeu filled
        /// in. A null or empty list gives false.
        /// </summary>
        public bool PossuiCampanhaNaoRespondida(List<DadosCampanhaAtualizacaoModel> campanhas, string tipo)
        {
            if (campanhas == null) return false;

            foreach (DadosCampanhaAtualizacaoModel item in campanhas)
            {
                if (string.IsNullOrEmpty(item.Recebeu) && string.IsNullOrEmpty(item.NaoRecebeu) && item.Tipo == tipo)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same picker as SelRegistro, but limited to campaigns whose validity range includes today
        /// and ordered by description.
        /// </summary>
        public static SelRegistro SelRegistroCacCampanhaComIntervalo(SelRegistroCacCampanhaModel pFiltro, bool multiplaEscolha)
        {
            string SQL =
                             $"select CAMPANHA, DES_CAMPANHA from CAC_CAMPANHA where EMPRESA = {pFiltro.Empresa} and :DataAtual between DTA_VALIDADE_INI and DTA_VALIDADE_FIM order by DES_CAMPANHA";

            var retorno = new SelRegistro
            {
                fChaveTipoString = false,
                fCaption = "Selecione um registro",
                fCampoChave = "Campanha",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = SQL,
                Parameters = new { DataAtual = DateTime.Now.Date },
                Colunas = new string[] { "Campanha", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };
            retorno.execute();
            return retorno;
        }

        /// <summary>
        /// Returns the campaigns of a company whose destination code is in the given list, ordered
        /// by description. The char list is bound to the IN placeholder.
        /// </summary>
        public List<CacCampanhaChaveValorModel> ObterListaCampanhaDestino(int empresa, List<char> destino)
        {
            string SQL = @"SELECT
                                    CAMPANHA Campanha,
                                    DES_CAMPANHA DesCampanha
                                FROM
                                    CAC_CAMPANHA
                                WHERE
                                    EMPRESA = :Empresa
                                    AND DESTINO IN :Destino
                                ORDER BY
                                    DES_CAMPANHA";

            return base.DbContext.ObterLista<CacCampanhaChaveValorModel>(SQL, new { Empresa = empresa, Destino = destino });
        }

        /// <summary>
        /// Builds a picker from a list that is loaded here, filtered by the destination codes in
        /// pFiltro. It shows Campanha as the key next to the description.
        /// </summary>
        public SelRegistroListaFixa<CacCampanhaChaveValorModel> SelRegistroCampanhaDestino(CacCampanhaSelRegistroDestino pFiltro)
        {
            var retorno = new SelRegistroListaFixa<CacCampanhaChaveValorModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCampoChave = "Campanha",
                Colunas = new string[] { "Campanha", "Descrição" },
                fMultiplaEscolha = pFiltro.MultiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var dados = ObterListaCampanhaDestino(pFiltro.Empresa, pFiltro.Destino);
            var camposExibicao = new List<string>()
            {
                nameof(CacCampanhaChaveValorModel.Campanha),
                nameof(CacCampanhaChaveValorModel.DesCampanha)
            };

            // The loaded rows and the two display fields are handed to the picker. The picker
            // object itself is passed as the last argument.
            return retorno.SelRegistroDadosMocados(dados, camposExibicao, retorno);
        }
    }
}
