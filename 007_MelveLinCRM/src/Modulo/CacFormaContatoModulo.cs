/*
 * Reads and maintains the contact-form rows in CAC_FORMA_CONTATO, which are kept per company, and
 * builds reports on CAC_CONTATO grouped by contact-form type. Lookup methods build SQL text in
 * different ways and run it either through the inherited DbContext or through
 * Conexao.GetInstance(). Some fill values straight into the text, while others bind named
 * :parameters from a model or anonymous object. The write methods share one order of steps: read
 * the current row when needed, write, then call BeforePost. BeforePost keeps each
 * TIPO_FORMA_CONTATO on at most one row per company and records the change log. The two report
 * methods add the same optional filters to a query string one at a time, using the private list
 * helpers at the end of the class.
 */
using System;
using System.Globalization;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Geral;
using MelveLin.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.VEP;
using MelveLin.Oficina.Modulo;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Instance methods take their company as an argument. Only the static selection builders read
    /// state from an instance, through the Empresa and Selecionados properties.
    /// </summary>
    public class CacFormaContatoModulo : BaseModulo
    {
        /// <summary>
        /// Read only by SelRegistroFormaContato when an instance is passed as its filter.
        /// SelecionarFormaDeContato has a parameter with the same name that hides this property
        /// inside that method.
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Passed unchanged as fSelecionados to the selection built by SelRegistroFormaContato.
        /// </summary>
        public string Selecionados { get; set; } // Parametro preenchido na hora de montar o Sel Registro (form. de contato na carteira de cliente)
        /// <summary>
        /// Builds a filtered list of contact forms, ordered by description, with an optional
        /// placeholder entry first. With Empresa 5 and every other argument at its default, the
        /// text becomes "where 1 = 1 and EMPRESA = 5 and TIPO_CONTATO is not null and TIPO_CONTATO
        /// not in ('PROS','LEAD') order by DES_FORMA_CONTATO". The result is "SELECIONE" with code
        /// -1, followed by the matching rows.
        /// </summary>
        public List<CacFormaContatoModel> SelecionarFormaDeContato(
            int Empresa,
            bool FiltrarEmpresa = true,
            bool SelrozoVendas = true,
            bool IncluiSelecione = true,
            string FiltroAdiconal = "",
            bool ShowExterno = false,
            bool TipoFormaContato = true, bool Prospeccao = false

            )
        {
            // habilitaProspeccaoPerdida comes back as the text 'true' or 'false', not as a
            // boolean. A null ATIVO_PASSIVO becomes 'X', so it reads 'false'. A null
            // LeadPadraoRennotia comes back as 'N'.
            var SQL = @" select EMPRESA as empresa,
                                   FORMA_CONTATO as formaContato,
                                   DES_FORMA_CONTATO as desFormaContato,
                                   TIPO_FORMA_CONTATO as tipoFormaContato,
                                   case when COALESCE(ATIVO_PASSIVO, 'X') = 'A' then 'true' else 'false' end as habilitaProspeccaoPerdida,
                                   COALESCE ( LEAD_PADRAO_RENNOTIA, 'N' ) LeadPadraoRennotia
                              from CAC_FORMA_CONTATO ";


            // The always-true condition lets every later filter, including FiltroAdiconal, start
            // with " and" no matter which filters come before it.
            SQL += " where 1 = 1";

            // The non-short-circuit & evaluates both flags but gives the same result as &&. The
            // classification filter applies only when the sales filter is off, so with the
            // defaults it is skipped.
            if (!SelrozoVendas & TipoFormaContato)
            {
                SQL += " and TIPO_FORMA_CONTATO is not null "; // Filtrar apenas tipos com classificação
            }

            if (FiltrarEmpresa)
            {
                SQL += " and EMPRESA = " + Empresa;
            }


            // Prospeccao is read only inside this branch. When SelrozoVendas is false, the
            // TIPO_CONTATO filter comes only from ShowExterno.
            if (SelrozoVendas)
            {
                if (Prospeccao)
                {
                    SQL += " and TIPO_CONTATO = 'PROS'";
                }
                else
                {
                    SQL += " and TIPO_CONTATO is not null and TIPO_CONTATO not in ('PROS','LEAD')";
                }

            }

            // This adds to the sales filter instead of replacing it. With SelrozoVendas true and
            // Prospeccao false, the two conditions together leave only SHOW and VEXT. With
            // Prospeccao true, they leave only PROS.
            if (ShowExterno)
            {
                SQL += " and TIPO_CONTATO is not null and TIPO_CONTATO in ('PROS','SHOW','VEXT')";
            }

            // The extra filter is appended as raw text. It must begin with a space and "and", and
            // it must not contain its own order by. A null argument throws on Length; only the
            // default empty string skips this step.
            if (FiltroAdiconal.Length > 0)
            {
                SQL += FiltroAdiconal;
            }

            // The order by goes last so that every condition added above stays inside the where
            // clause.
            SQL += "       order by DES_FORMA_CONTATO ";

            List<CacFormaContatoModel> lista = new List<CacFormaContatoModel>();
            // The placeholder is added before the database rows, so it stays first whatever the
            // sort order. Its code -1 marks "nothing chosen".
            if (IncluiSelecione)
            {
                lista.Add(new CacFormaContatoModel { empresa = Empresa, formaContato = -1, desFormaContato = "SELECIONE" });
            }
            lista.AddRange(Conexao.GetInstance().ObterLista<CacFormaContatoModel>(SQL, false));
            return lista;

        }

        /// <summary>
        /// Returns true only when the scalar read equals 'S'. That requires the row for this
        /// company and code to have TIPO_CONTATO 'SHOW' and the description exactly 'SHOWROOM'.
        /// </summary>
        public bool VerificaFormaContatoShowroom(int Empresa, int FormaContato)
        {
            string SQL = $" select 'S' from CAC_FORMA_CONTATO \n "
                       + $"                  where TIPO_CONTATO = 'SHOW'\n "
                       + $"                    and DES_FORMA_CONTATO = 'SHOWROOM'\n"
                       + $"                    and EMPRESA = {Empresa}\n"
                       + $"                    and FORMA_CONTATO = {FormaContato}";

            return Conexao.GetInstance().GetScalar<string>(SQL) == "S";
        }

        /// <summary>
        /// The FormaContato parameter is always passed but is referenced only when a code is given.
        /// Without a code, all of the company's rows come back ordered by code. The array is empty
        /// when nothing matches, so callers that index [0] throw IndexOutOfRangeException on a
        /// missing code.
        /// </summary>
        public Cac_FormaContatoModel[] GetFormaContato(int empresa, int? formaContato = null)
        {
            string SQL = "SELECT \n\t "
                                + "C.EMPRESA Empresa"
                                + ",C.FORMA_CONTATO FormaContato"
                                + ",C.DES_FORMA_CONTATO DesFormaContato"
                                + ",C.TIPO_FORMA_CONTATO TipoFormaContato"
                                + ",C.INDICADOR_PRESENCA IndicadorPresenca"
                                + ",COALESCE ( C.UTILIZAR_FAP, 'N' ) UtilizarFap"
                                + ",COALESCE ( C.LEAD_PADRAO_RENNOTIA, 'N' ) LeadPadraoRennotia"
                                + " FROM CAC_FORMA_CONTATO C"
                            + "  WHERE C.EMPRESA = :Empresa ";
            if (formaContato.HasValue)
            {
                SQL += "  AND C.FORMA_CONTATO = :FormaContato ";
            }
            SQL += " ORDER BY C.FORMA_CONTATO ";
            return DbContext.ObterLista<Cac_FormaContatoModel>(SQL, new { Empresa = empresa, FormaContato = formaContato }).ToArray();
        }

        /// <summary>
        /// Inserts the model by column name, then calls BeforePost with the same object as both
        /// states and type "I". The new row keeps its TIPO_FORMA_CONTATO, and any other row of the
        /// company with that type loses it.
        /// </summary>
        public void PostFormaContato(Cac_FormaContatoModel prazo)

        {
            var SQL = "insert into CAC_FORMA_CONTATO "
                            + " ( EMPRESA , FORMA_CONTATO , DES_FORMA_CONTATO , TIPO_FORMA_CONTATO , INDICADOR_PRESENCA , UTILIZAR_FAP, LEAD_PADRAO_RENNOTIA ) values "
                            + " (:Empresa, :FormaContato, :DesFormaContato, :TipoFormaContato, :IndicadorPresenca, :UtilizarFap, :LeadPadraoRennotia )";

            Conexao.GetInstance().Execute(SQL, prazo);
            BeforePost(prazo, prazo, "I");
        }

        /// <summary>
        /// Checks whether the company and code exist. A null from Obter means absent. The columns
        /// read are not used beyond that check.
        /// </summary>
        public bool VerificaBanco(int empresa, int formaContato)
        {
            var SQL = "select   EMPRESA as Empresa," +
                                    "FORMA_CONTATO as FormaContato," +
                                    "DES_FORMA_CONTATO as DesFormaContato," +
                                    "TIPO_FORMA_CONTATO as TipoFormaContato," +
                                    "INDICADOR_PRESENCA as IndicadorPresenca," +
                                    "UTILIZAR_FAP as UtilizarFap," +
                                    "COALESCE ( LEAD_PADRAO_RENNOTIA, 'N' ) LeadPadraoRennotia " +
                                    "from CAC_FORMA_CONTATO " +
                                    "where EMPRESA = " + empresa + " and FORMA_CONTATO = " + formaContato +
                                    " order by FORMA_CONTATO";
            var formacontatoBD = Conexao.GetInstance().Obter<Cac_FormaContatoModel>(SQL);
            if (formacontatoBD == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the row found by the old code. The SET clause also writes FormaContato, so the
        /// key itself can change: with FormaContatoAntigo 3 and model FormaContato 7, row 3 becomes
        /// row 7 in the same company.
        /// </summary>
        public void PutFormaContato(int FormaContatoAntigo, Cac_FormaContatoModel formaContato)
        {
            // The previous state must be read before the update so the log records old against new
            // values. A missing old code throws here, before anything is written.
            Cac_FormaContatoModel formaContatoAnterior = GetFormaContato(formaContato.Empresa, FormaContatoAntigo)[0];
            var SQL = "update CAC_FORMA_CONTATO set\n" +
                                    "FORMA_CONTATO = :FormaContato,\n" +
                                    "DES_FORMA_CONTATO = :DesFormaContato,\n" +
                                    "TIPO_FORMA_CONTATO = :TipoFormaContato,\n" +
                                    "INDICADOR_PRESENCA = :IndicadorPresenca,\n" +
                                    "UTILIZAR_FAP = :UtilizarFap,\n" +
                                    "LEAD_PADRAO_RENNOTIA = :LeadPadraoRennotia\n" +
                                "where EMPRESA = :Empresa and \n" +
                                    "	  FORMA_CONTATO = " + FormaContatoAntigo;
            Conexao.GetInstance().Execute(SQL, formaContato);

            BeforePost(formaContato, formaContatoAnterior, "A");
        }

        /// <summary>
        /// Called by Post, Put and Delete after their write. It first enforces that a non-null
        /// TIPO_FORMA_CONTATO belongs to at most one row per company. For example, when row 4 is
        /// saved with type 2, every other row of that company with type 2 has its type set to null,
        /// and row 4 is excluded by the &lt;&gt; condition.
        /// </summary>
        public void BeforePost(Cac_FormaContatoModel formaContatoAtual, Cac_FormaContatoModel formaContatoAnterior, string Tipo = "")
        {
            if (formaContatoAtual.TipoFormaContato != null)
            {
                var SQL = "Update CAC_FORMA_CONTATO set TIPO_FORMA_CONTATO = null\n" +
                   "where EMPRESA = :Empresa\n" +
                   "  and TIPO_FORMA_CONTATO = :TipoFormaContato\n" +
                   "  and FORMA_CONTATO <> :FormaContato ";

                this.DbContext.Execute(SQL, formaContatoAtual);
            }

            // An empty Tipo skips the change log. The callers pass "I" for insert, "A" for update
            // and "E" for delete. The log key is company and code joined by a hyphen, such as
            // "5-7".
            if (Tipo != "")
            {
                FuncoesGerais funcGerais = new FuncoesGerais();

                funcGerais.GravaLogAlteracao(formaContatoAtual.Empresa, 1, Tipo, "CAC_FORMA_CONTATO",
                                             $"{formaContatoAtual.Empresa}-{formaContatoAtual.FormaContato}",
                                             formaContatoAnterior, formaContatoAtual);
            }
        }

        /// <summary>
        /// Reads the row before deleting it so the log still has its values. A missing code throws
        /// on [0] before the delete runs. After the delete, BeforePost runs its type update with
        /// the removed row's values and logs with type "E".
        /// </summary>
        public void DeleteFormaContato(int empresa, int formaContato)
        {
            Cac_FormaContatoModel formaContatoAtual = GetFormaContato(empresa, formaContato)[0];
            var SQL = "delete from CAC_FORMA_CONTATO where EMPRESA = " + empresa + " and FORMA_CONTATO = " + formaContato;
            Conexao.GetInstance().ManipulasiData(SQL);
            BeforePost(formaContatoAtual, formaContatoAtual, "E");
        }

        /// <summary>
        /// Returns the code whose description matches the given text, creating a row when none
        /// matches. The description is cut to 30 characters and upper-cased for both the lookup and
        /// the insert, so a later call with the same text finds the row just created.
        /// </summary>
        public int ObterFormaContato(int empresa, string descricaoFormaContato)
        {
            // Truncation happens before both queries, so the stored text and the searched text
            // stay identical even for long input.
            if (descricaoFormaContato.Length > 30)
            {
                descricaoFormaContato = descricaoFormaContato.Substring(0, 30);
            }
            // Matches only rows whose stored description equals the upper-cased text. Single
            // quotes are doubled so the value stays inside its SQL literal.
            var SQL = $"SELECT FORMA_CONTATO FROM CAC_FORMA_CONTATO " +
                       $"WHERE DES_FORMA_CONTATO = '{descricaoFormaContato.ToUpper().Replace("'", "''")}' AND EMPRESA = {empresa} ";

            var retorno = Conexao.GetInstance().GetData(SQL);

            var formaContato = 0;
            // A missing row, an unparsable value or a stored code 0 all leave formaContato at 0.
            // All of them lead to the insert branch below.
            if (retorno.Tables.Count > 0 && retorno.Tables[0].Rows.Count > 0)
            {
                formaContato = int.TryParse(retorno.Tables[0].Rows[0]["FORMA_CONTATO"].ToString(), out int formaContatoToInt) ? formaContatoToInt : 0;
            }

            if (formaContato == 0)
            {
                // Finds the first free code: for every code c of the company that has no c+1, c+1
                // is a candidate, and MIN takes the lowest. With codes 1,2,3,5, both 3 and 5
                // qualify, giving 4. With codes 2,3, the result is 4, because a gap below the
                // lowest existing code is never chosen.
                SQL = $"SELECT (MIN(FC1.FORMA_CONTATO) + 1) PROXIMO_NUMERO FROM CAC_FORMA_CONTATO FC1 " +
                        $"WHERE FC1.EMPRESA = {empresa} AND (SELECT COUNT(*) FROM CAC_FORMA_CONTATO FC2 " +
                            $"WHERE FC2.EMPRESA = {empresa} AND FC2.FORMA_CONTATO = (FC1.FORMA_CONTATO + 1)) = 0 ";

                retorno = Conexao.GetInstance().GetData(SQL);

                // With no rows for the company, MIN is null and reads back as empty text, so the
                // code starts at 1. The same happens if the value cannot be parsed.
                if (retorno.Tables.Count > 0 && retorno.Tables[0].Rows.Count > 0 && retorno.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().Length > 0)
                {
                    formaContato = int.TryParse(retorno.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString(), out int formaContatoToInt) ? formaContatoToInt : 1;
                }
                else
                {
                    formaContato = 1;
                }

                // Only company, code and description are written. The type and flag columns are
                // left to the table's defaults.
                SQL = $"INSERT INTO CAC_FORMA_CONTATO (EMPRESA, FORMA_CONTATO, DES_FORMA_CONTATO) " +
                        $"VALUES ({empresa}, {formaContato}, '{descricaoFormaContato.ToUpper().Replace("'", "''")}') ";

                Conexao.GetInstance().ManipulasiData(SQL);
            }

            return formaContato;
        }

        /// <summary>
        /// Returns the code for the showroom (pTipoContato 0) or external (1) contact form of a
        /// company, or -1 when no row matches. Any other pTipoContato leaves the type text empty in
        /// the query.
        /// </summary>
        public int ObterFormaShowExt(int pTipoContato, int pEmpresa)
        {
            /*      pTipoContato
             *      0 - SHOW
             *      1 - VEXT
             */
            int wRet = -1;
            string wTipoContato = "";
            string wFiltoSow = "";

            switch (pTipoContato)
            {
                case 0:
                    {
                        wTipoContato = "SHOW";
                        // The showroom form is identified by both TIPO_CONTATO 'SHOW' and the
                        // description 'SHOWROOM', as in VerificaFormaContatoShowroom.
                        wFiltoSow = " and DES_FORMA_CONTATO = 'SHOWROOM' ";
                        break;
                    }
                case 1:
                    {
                        wTipoContato = "VEXT";
                        break;
                    }
            }

            var SQL = "  SELECT FORMA_CONTATO     " +
          "    FROM CAC_FORMA_CONTATO    " +
          "   WHERE EMPRESA = " + pEmpresa.ToString() + "     " +
         "     AND TIPO_CONTATO = '" + wTipoContato + "'";

            SQL += wFiltoSow;

            // The loop keeps overwriting wRet, so with several matching rows the result is the
            // code of the last row returned. The query has no order by.
            foreach (System.Data.DataRow wRow in Conexao.GetInstance().GetData(SQL).Tables[0].Rows)
            {
                wRet = wRow["FORMA_CONTATO"].ToString().ToInt();
            }


            return wRet;
        }

        /// <summary>
        /// Paged code-and-description search for one company. No value is bound to :Empresa here;
        /// the base query, pFiltro and FORMA_CONTATO as the sort column are all passed to
        /// SQLPaginationExecute.
        /// </summary>
        public static SQLPaginacaoResultado<CacFormaContatoFiltroModel> SelRegistroFormaContatoPaginado(SQLPaginacaoRequest<CacFormaContatoFiltroModel, CacFormaContatoDadosAdicionaisModel> pFiltro)
        {
            var query = @" select FORMA_CONTATO as Codigo, 
                                              DES_FORMA_CONTATO as Descricao 
                                        from CAC_FORMA_CONTATO
                                        where EMPRESA = :Empresa ";

            return new SQLPaginacao().SQLPaginationExecute<CacFormaContatoFiltroModel,
                                CacFormaContatoDadosAdicionaisModel, CacFormaContatoFiltroModel>(pFiltro,
                                                                                                query,
                                                                                                true,
                                                                                                "FORMA_CONTATO",
                                                                                                false);
        }

        /// <summary>
        /// Builds the selection over the company's forms, ordered by code, runs it and returns it
        /// already executed. With chaveComposta, the key is code and description together.
        /// Otherwise the key is the code alone and the description goes into fCampoDescricao.
        /// </summary>
        public static SelRegistro SelRegistroFormaContato(CacFormaContatoModulo pFiltro, bool multiplaEscolha = true, bool chaveComposta = true)
        {
            var queryForm = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = chaveComposta ? "Código;Descrição" : "Código",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText =
                        $" select FORMA_CONTATO, DES_FORMA_CONTATO\n" +
                        $"        from CAC_FORMA_CONTATO\n" +
                        $"             where EMPRESA = {pFiltro.Empresa}\n" +
                        $"        order by FORMA_CONTATO ",
                Colunas = new[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            if (!chaveComposta)
            {
                queryForm.fCampoDescricao = "Descrição";
            }

            queryForm.execute();
            return queryForm;

        }

        /// <summary>
        /// Single-choice variant whose column names match the query aliases. Records are joined
        /// with "," without a space, and the description field is always set.
        /// </summary>
        public static SelRegistro SelRegistroFormaContatoCodigo(CacFormaContatoSelRegistro pFiltro)
        {
            var queryForm = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "FormaContato",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "DesFormaContato",
                fCommandText =
                        $" select FORMA_CONTATO FormaContato, DES_FORMA_CONTATO DesFormaContato\n" +
                        $"        from CAC_FORMA_CONTATO\n" +
                        $"             where EMPRESA = {pFiltro.Empresa}\n" +
                        $"        order by FORMA_CONTATO ",
                Colunas = new[] { "FormaContato", "DesFormaContato" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };


            queryForm.execute();
            return queryForm;

        }

        /// <summary>
        /// TIPO_FORMA_CONTATO &gt; 0 drops rows with no type as well as rows with a zero or
        /// negative type.
        /// </summary>
        public static List<CacFormaContatoSimplificadoModel> DropDownFormaContatoFAA(int empresa)
        {
            var query = $"select FORMA_CONTATO as FormaContato, \n" +
                        $"         DES_FORMA_CONTATO as DescricaoFormaContato,\n" +
                        $"         TIPO_FORMA_CONTATO as TipoFormaContato\n" +
                        $"         from CAC_FORMA_CONTATO\n" +
                        $"         where EMPRESA = {empresa}\n" +
                        $"         and TIPO_FORMA_CONTATO > 0\n" +
                        $"         order by DES_FORMA_CONTATO";

            return Conexao.GetInstance().ObterLista<CacFormaContatoSimplificadoModel>(query);
        }

        /// <summary>
        /// Counts, per contact-form type 1 to 4, the distinct vendor-origin contacts and the
        /// distinct contacts that have a proposal. The counts are then merged into a fixed
        /// four-entry list, so every type appears even with zero counts.
        /// </summary>
        public List<CacFormaContatoTotalizacaoModel> ObterQuadroTotalClientesPorFormaContato(CacFormaContatoTotalizacaoRequest model)
        {

            // This text only tells CNPUtils.DataPSql which date-literal syntax to produce.
            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var timeVenda = "";

            // Both counts use distinct because the proposal and providence joins can repeat a
            // contact. VP.CONTATO is null when there is no proposal and is not counted.
            var queryFormasContato = $" select                CFC.TIPO_FORMA_CONTATO as TipoFormaContato,\n" +
                                     $"                                                   CFC.DES_FORMA_CONTATO  as DescricaoFormaContato, \n" +
                                     $"                                    count(distinct(CAC.CONTATO))             TotalClientes,\n" +
                                     $"                                    count(distinct(VP.CONTATO))              TotalPropostas\n" +
                                     $"                               from CAC_CONTATO CAC\n" +
                                     $"                         inner join CAC_FORMA_CONTATO CFC on (CAC.EMPRESA = CFC.EMPRESA and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO)\n" +
                                     $"                         inner join FAT_VENDEDOR FV on (CAC.EMPRESA = FV.EMPRESA and CAC.REVENDA = FV.REVENDA and CAC.USUARIO_ENCAMINHADO = FV.USUARIO)\n" +
                                     $"                          left join VEI_PROPOSTA VP on (CAC.EMPRESA = VP.EMPRESA and CAC.REVENDA = VP.REVENDA and CAC.CONTATO = VP.CONTATO)\n" +
                                     $"                          left join CAC_PROVIDENCIA CP on (CAC.EMPRESA = CP.EMPRESA and CAC.REVENDA = CP.REVENDA and CAC.CONTATO = CP.CONTATO and CP.TIPO_PROVIDENCIA = 'F')\n" +
                                     $"                              where CFC.TIPO_FORMA_CONTATO in (1,2,3,4)\n" +
                                     $"                                and CAC.ORIGEM = 'V'\n" +
                                     $"                                and CAC.EMPRESA = {model.codigoEmpresa} ";

            if (model.codigoRevenda != null)
            {
                queryFormasContato += $" and CAC.REVENDA = {model.codigoRevenda} ";
            }

            if (model.codigoGerente != null)
            {
                // The team list returned here is placed directly inside the IN list. An empty or
                // null result leaves the team filter off.
                timeVenda = new FatVendedorModulo().ObterTimeVenda(model.codigoGerente.Value);
                if (!string.IsNullOrEmpty(timeVenda))
                {
                    queryFormasContato += $" and FV.TIME_VENDA in ({timeVenda}) ";
                }
            }

            if (!string.IsNullOrEmpty(model.vendedoresSelecionados))
            {
                // Each selected seller must parse as an integer. One bad item throws
                // FormatException before the query runs.
                queryFormasContato += $" and FV.VENDEDOR in ({ListaNumerosSql(model.vendedoresSelecionados)}) ";
            }

            if (!string.IsNullOrEmpty(model.contatosComInteresseEmNovosUsados))
            {
                string[] novosUsados = model.contatosComInteresseEmNovosUsados.Split(',');
                // Each item is quoted as it comes from Split, with inner quotes doubled. For
                // example, "N,U" becomes 'N','U'.
                queryFormasContato += $" and CAC.NOVO_USADO in ({string.Join(",", novosUsados.Select(x => $"'{x.Replace("'", "''")}'"))})";
            }

            // Open and overdue use dataProcessamento, while VENDAS and PERDA use dataInicial and
            // dataFinal. A needed date that is null throws InvalidOperationException on .Value.
            // Enum values not listed here add no date filter.
            switch (model.tipoBusca)
            {
                case CacFormaContatoTotalizacaoTipoEnum.CLIENTES_EM_ABERTO: queryFormasContato += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) > {CNPUtils.DataPSql(DateTime.FromOADate(model.dataProcessamento.Value.ToOADate()), dataBase.ToString())} and CAC.SITUACAO = 'A' "; break;
                case CacFormaContatoTotalizacaoTipoEnum.CLIENTES_ATRASADOS: queryFormasContato += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(model.dataProcessamento.Value.ToOADate()), dataBase.ToString())} and CAC.SITUACAO = 'A' "; break;
                // The max subquery keeps a contact only when its latest providence of any type is
                // the joined 'F' one and falls in the date range. Result 'P' counts as a sale
                // here; the PERDA case below uses 'R'.
                case CacFormaContatoTotalizacaoTipoEnum.VENDAS: queryFormasContato += $" and CP.DTA_PROVIDENCIA between {CNPUtils.DataPSql(DateTime.FromOADate(model.dataInicial.Value.ToOADate()), dataBase.ToString())} and {CNPUtils.DataPSql(DateTime.FromOADate(model.dataFinal.Value.ToOADate()), dataBase.ToString())}\n" +
                                                                $"                               and CP.PROVIDENCIA = (select max(providencia) \n" +
                                                                $"                                                       from CAC_PROVIDENCIA CP1 \n" +
                                                                $"                                                      where CP1.EMPRESA = CAC.EMPRESA and\n" +
                                                                $"                                                            CP1.REVENDA = CAC.REVENDA and\n" +
                                                                $"                                                            CP1.CONTATO = CAC.CONTATO\n" +
                                                                $"                                                    )\n" +
                                                                $"                               and CAC.RESULTADO = 'P'\n" +
                                                                $"                               and CAC.SITUACAO = 'F' "; break;
                case CacFormaContatoTotalizacaoTipoEnum.PERDA: queryFormasContato += $" and CP.DTA_PROVIDENCIA between {CNPUtils.DataPSql(DateTime.FromOADate(model.dataInicial.Value.ToOADate()), dataBase.ToString())} and {CNPUtils.DataPSql(DateTime.FromOADate(model.dataFinal.Value.ToOADate()), dataBase.ToString())}\n" +
                                                                $"                               and CP.PROVIDENCIA = (select max(providencia) \n" +
                                                                $"                                                       from CAC_PROVIDENCIA CP1\n" +
                                                                $"                                                      where CP1.EMPRESA = CAC.EMPRESA \n" +
                                                                $"                                                        and CP1.REVENDA = CAC.REVENDA\n" +
                                                                $"                                                        and CP1.CONTATO = CAC.CONTATO\n" +
                                                                $"                                                    )\n" +
                                                                $"                               and CAC.RESULTADO = 'R'\n" +
                                                                $"                               and CAC.SITUACAO = 'F' "; break;
            }

            // Types are limited to 1 to 4 in the where clause. Because BeforePost keeps each type
            // on one row per company, each type normally yields one group.
            queryFormasContato += $" group by CFC.TIPO_FORMA_CONTATO, CFC.DES_FORMA_CONTATO ";

            // The order of this list, 2, 3, 1, 4, is the order of the result. The database rows
            // only overwrite counts in it.
            var tiposFormasContatos = new List<CacFormaContatoTotalizacaoModel>
            {
                new CacFormaContatoTotalizacaoModel(){TipoFormaContato="2",DescricaoFormaContato="Showroom",TotalClientes=0,TotalPropostas=0},
                new CacFormaContatoTotalizacaoModel(){TipoFormaContato="3",DescricaoFormaContato="Telefone",TotalClientes=0,TotalPropostas=0},
                new CacFormaContatoTotalizacaoModel(){TipoFormaContato="1",DescricaoFormaContato="Web",TotalClientes = 0 , TotalPropostas=0},
                new CacFormaContatoTotalizacaoModel(){TipoFormaContato="4",DescricaoFormaContato="Externo",TotalClientes = 0 , TotalPropostas=0},
            };

            var listaBanco = DbContext.ObterLista<CacFormaContatoTotalizacaoModel>(queryFormasContato);

            foreach (var itemBanco in listaBanco)
            {
                // The match compares text, so the type column must read back as "1" to "4". A
                // second group with the same type would overwrite the first.
                var fc = tiposFormasContatos.FirstOrDefault(f => f.TipoFormaContato == itemBanco.TipoFormaContato);
                if (fc != null)
                {
                    fc.TotalClientes = itemBanco.TotalClientes;
                    fc.TotalPropostas = itemBanco.TotalPropostas;
                }
            }

            return tiposFormasContatos;
        }

        /// <summary>
        /// Lists one row per contact for the drill-down of the totals. Temperatura is the highest
        /// closing chance among the contact's interests, or 0. The vehicle comes from the contact's
        /// highest interest number, and the comment from its highest providence number.
        /// </summary>
        public List<CacFormaContatoDetalhamento> ObterDetalhamentoContatos(CacFormaContatoObterDetalhamentoRequest model)
        {

            var dataBase = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var timeVenda = "";

            var queryDetalhamento = $"select CAC.EMPRESA codigoEmpresa,\n" +
                                    $"         CAC.REVENDA codigoRevenda,\n" +
                                    $"         CAC.CONTATO codigoContato,\n" +
                                    $"         case when CAC.SITUACAO = 'A' then 'Aberto' else 'Fechado' end descricaoStatus,\n" +
                                    $"         GU1.NOME nomeUsuarioAbriu,\n" +
                                    $"         GU2.NOME nomeUsuarioEncaminhado,\n" +
                                    $"         coalesce(max(CI.POSSIBILIDADE_FECHAR),0) temperatura,\n" +
                                    $"         FC.NOME clienteNome,\n" +
                                    $"	     (select MD.DES_MODELO \n" +
                                    $"	        from CAC_INTERESSE INTE, VEI_MODELO MD\n" +
                                    $"	       where INTE.EMPRESA = CAC.EMPRESA \n" +
                                    $"	        and INTE.REVENDA = CAC.REVENDA\n" +
                                    $"	    	and INTE.CONTATO = CAC.CONTATO\n" +
                                    $"	    	and INTE.EMPRESA = MD.EMPRESA\n" +
                                    $"	    	and INTE.MODELO = MD.MODELO\n" +
                                    $"	    	and INTE.INTERESSE = (select max(INTE2.INTERESSE)\n" +
                                    $"                                    from CAC_INTERESSE INTE2\n" +
                                    $"                                   where INTE2.EMPRESA = INTE.EMPRESA\n" +
                                    $"                                     and INTE2.REVENDA = INTE.REVENDA\n" +
                                    $"                                     and INTE2.CONTATO = INTE.CONTATO\n" +
                                    $"                                 )\n" +
                                    $"         ) veiculoInteresse,\n" +
                                    $"         CAC.DTA_CONTATO dataContato,\n" +
                                    $"         CAC.DTA_NOVO_CONTATO dataNovoContato,\n" +
                                    $"         (select CP1.DES_PROVIDENCIA\n" +
                                    $"	        from CAC_PROVIDENCIA CP1\n" +
                                    $"	       where CP1.EMPRESA = CAC.EMPRESA\n" +
                                    $"	    	 and CP1.REVENDA = CAC.REVENDA\n" +
                                    $"	    	 and CP1.CONTATO = CAC.CONTATO\n" +
                                    $"	    	 and CP1.PROVIDENCIA = (select max(CP2.PROVIDENCIA)\n" +
                                    $"                                      from CAC_PROVIDENCIA CP2\n" +
                                    $"                                     where CP2.EMPRESA = CP1.EMPRESA\n" +
                                    $"                                       and CP2.REVENDA = CP1.REVENDA\n" +
                                    $"                                       and CP2.CONTATO = CP1.CONTATO\n" +
                                    $"                                   )\n" +
                                    $"         ) comentario\n" +
                                    $"    from      GER_USUARIO GU1,\n" +
                                    $"              GER_USUARIO GU2,\n" +
                                    $"              CAC_CONTATO CAC\n" +
                                    $"   inner join CAC_FORMA_CONTATO CFC on (CAC.EMPRESA = CFC.EMPRESA and CAC.FORMA_CONTATO = CFC.FORMA_CONTATO)\n" +
                                    $"   inner join FAT_CLIENTE FC        on (CAC.CLIENTE = FC.CLIENTE)\n" +
                                    $"   inner join FAT_VENDEDOR FV       on (    CAC.EMPRESA = FV.EMPRESA\n" +
                                    $"                                        and CAC.REVENDA = FV.REVENDA \n" +
                                    $"                                        and CAC.USUARIO_ENCAMINHADO = FV.USUARIO\n" +
                                    $"                                       )\n" +
                                    $"    left join CAC_INTERESSE CI      on (    CAC.EMPRESA = CI.EMPRESA\n" +
                                    $"                                        and CAC.REVENDA = CI.REVENDA\n" +
                                    $"                                        and CAC.CONTATO = CI.CONTATO)\n" +
                                    $"    left join CAC_PROVIDENCIA CP    on (CAC.EMPRESA = CP.EMPRESA and CAC.REVENDA = CP.REVENDA and CAC.CONTATO = CP.CONTATO and CP.TIPO_PROVIDENCIA = 'F') ";

            // tipoDetalhamento is separate from tipoBusca. Only VENDAS here turns the proposal
            // into an inner join, which keeps contacts that have at least one proposal.
            if (model.tipoDetalhamento == CacFormaContatoDetalhamentoContatoTipoEnum.VENDAS)
            {
                queryDetalhamento += $" inner join VEI_PROPOSTA VP on (    CAC.EMPRESA = VP.EMPRESA\n" +
                                     $"                                 and CAC.REVENDA = VP.REVENDA \n" +
                                     $"                                 and CAC.CONTATO = VP.CONTATO\n" +
                                     $"                                ) ";
            }
            // model.formaContato is converted to text and must parse as one or more
            // comma-separated integers. The two user tables are joined in the where clause through
            // the opening and forwarded users.
            queryDetalhamento += $" where CFC.TIPO_FORMA_CONTATO in ( {ListaNumerosSql(Convert.ToString(model.formaContato))})\n" +
                                 $"                                and CAC.ORIGEM = 'V'\n" +
                                 $"                                and GU1.USUARIO = CAC.USUARIO_ABRIU\n" +
                                 $"                                and GU2.USUARIO = CAC.USUARIO_ENCAMINHADO ";
            if (model.codigoGerente != null)
            {
                timeVenda = new FatVendedorModulo().ObterTimeVenda(model.codigoGerente.Value);
                if (!string.IsNullOrEmpty(timeVenda))
                {
                    queryDetalhamento += $" and FV.TIME_VENDA in ({timeVenda}) ";
                }
            }

            if (!string.IsNullOrEmpty(model.vendedoresSelecionados))
            {
                queryDetalhamento += $" and FV.VENDEDOR in ( {ListaNumerosSql(model.vendedoresSelecionados)} ) ";
            }

            if (!string.IsNullOrEmpty(model.contatosComInteresseEmNovosUsados))
            {
                // Unlike the totals query, this method trims each item and strips outer quotes
                // through ListaLiteraisSql before quoting.
                queryDetalhamento += $" and CAC.NOVO_USADO in ({ListaLiteraisSql(model.contatosComInteresseEmNovosUsados)}) ";
            }

            queryDetalhamento += $" and CAC.EMPRESA = {model.codigoEmpresa} ";

            if (model.codigoRevenda != null)
            {
                queryDetalhamento += $" and CAC.REVENDA = {model.codigoRevenda} ";
            }

            switch (model.tipoBusca)
            {
                // These date and result filters match the totals query, so the detail rows line up
                // with the counts shown there.
                case CacFormaContatoTotalizacaoTipoEnum.CLIENTES_EM_ABERTO: queryDetalhamento += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) > {CNPUtils.DataPSql(DateTime.FromOADate(model.dataProcessamento.Value.ToOADate()), dataBase.ToString())} and CAC.SITUACAO = 'A' "; break;
                case CacFormaContatoTotalizacaoTipoEnum.CLIENTES_ATRASADOS: queryDetalhamento += $" and coalesce(CAC.DTA_NOVO_CONTATO, CAC.DTA_CONTATO) < {CNPUtils.DataPSql(DateTime.FromOADate(model.dataProcessamento.Value.ToOADate()), dataBase.ToString())} and CAC.SITUACAO = 'A' "; break;
                case CacFormaContatoTotalizacaoTipoEnum.VENDAS: queryDetalhamento += $" and CP.DTA_PROVIDENCIA between {CNPUtils.DataPSql(DateTime.FromOADate(model.dataInicial.Value.ToOADate()), dataBase.ToString())} and {CNPUtils.DataPSql(DateTime.FromOADate(model.dataFinal.Value.ToOADate()), dataBase.ToString())}\n" +
                                                                $"                                      and CP.PROVIDENCIA = (select max(providencia) \n" +
                                                                $"                                                              from CAC_PROVIDENCIA CP1 \n" +
                                                                $"                                                             where CP1.EMPRESA = CAC.EMPRESA and\n" +
                                                                $"                                                                   CP1.REVENDA = CAC.REVENDA and\n" +
                                                                $"                                                             CP1.CONTATO = CAC.CONTATO\n" +
                                                                $"                                                           )\n" +
                                                                $"                                      and CAC.RESULTADO = 'P'\n" +
                                                                $"                                      and CAC.SITUACAO = 'F' "; break;
                case CacFormaContatoTotalizacaoTipoEnum.PERDA: queryDetalhamento += $" and CP.DTA_PROVIDENCIA between {CNPUtils.DataPSql(DateTime.FromOADate(model.dataInicial.Value.ToOADate()), dataBase.ToString())} and {CNPUtils.DataPSql(DateTime.FromOADate(model.dataFinal.Value.ToOADate()), dataBase.ToString())}\n" +
                                                                $"                                      and CP.PROVIDENCIA = (select max(providencia) \n" +
                                                                $"                                                              from CAC_PROVIDENCIA CP1\n" +
                                                                $"                                                             where CP1.EMPRESA = CAC.EMPRESA \n" +
                                                                $"                                                              and CP1.REVENDA = CAC.REVENDA\n" +
                                                                $"                                                              and CP1.CONTATO = CAC.CONTATO\n" +
                                                                $"                                                           )\n" +
                                                                $"                                     and CAC.RESULTADO = 'R'\n" +
                                                                $"                                     and CAC.SITUACAO = 'F' "; break;
            }
            // Every selected non-aggregated column is listed here. This lets
            // max(CI.POSSIBILIDADE_FECHAR) combine the interest rows, while the correlated
            // subqueries refer only to grouped columns.
            queryDetalhamento += " GROUP BY CAC.CONTATO, \n"
                                              + "                                      CAC.SITUACAO, \n"
                                              + "                                      CAC.USUARIO_ABRIU, \n"
                                              + "                                      CAC.USUARIO_ENCAMINHADO, \n"
                                              + "                                      FC.NOME, \n"
                                              + "                                      CAC.DTA_CONTATO, \n"
                                              + "                                      CAC.DTA_NOVO_CONTATO, \n"
                                              + "                                      GU1.NOME, \n"
                                              + "                                      GU2.NOME, \n"
                                              + "                                      CAC.EMPRESA, \n"
                                              + "                                      CAC.REVENDA ";

            // model is passed as the parameter object. The company, dealership and filters are
            // already written into the text.
            return DbContext.ObterLista<CacFormaContatoDetalhamento>(queryDetalhamento, model);
        }

        /// <summary>
        /// A positive pEmpresa is used first and is bound as :Empresa. Otherwise pEmpresaIn is
        /// turned into an IN list, so "1, 2" becomes "1,2". With neither, every company's rows are
        /// returned.
        /// </summary>
        public List<CacFormaContatoSimplesModel> ObterListaSimples(int? pEmpresa = null, string pEmpresaIn = null)
        {
            var SQL = string.Empty;

            if (pEmpresa.GetValueOrDefault(0) > 0)
            {
                SQL = " Where EMPRESA = :Empresa ";
            }
            else if (!string.IsNullOrEmpty(pEmpresaIn))
            {
                SQL = " Where EMPRESA in (" + ListaNumerosSql(pEmpresaIn) + ")";
            }

            var query = @"Select  EMPRESA Empresa,
                                    FORMA_CONTATO FormaContato,
                                    DES_FORMA_CONTATO Descricao
                            From CAC_FORMA_CONTATO
                            " + SQL;

            return DbContext.ObterLista<CacFormaContatoSimplesModel>(query, new { Empresa = pEmpresa });
        }

        /// <summary>
        /// Returns only forms that have a type, ordered by description. An empty result throws with
        /// status 412, and the message asks for the types to be set in the contact-form registry.
        /// </summary>
        public List<FormaContatoIniciativaModel> ObterListaFormaContato(int empresa)
        {
            string SQL = @"select
                                    FORMA_CONTATO as FormaContato,
                                    DES_FORMA_CONTATO as DescricaoFormaContato
                                    from CAC_FORMA_CONTATO 
                                    where EMPRESA = :empresa and TIPO_FORMA_CONTATO is not null
                                    ORDER BY DES_FORMA_CONTATO";

            var lista = DbContext.ObterLista<FormaContatoIniciativaModel>(SQL, new { Empresa = empresa});

            if (!lista.Any())
            {
                throw new BeltaroException("Antes de distribuir os contatos, acesse o cadastro de formas de contato, e marque o tipo para: \r\n- E-mail;\r\n- Telefone;\r\n- Pessoal.", null, 412);
            }

            return lista;
        }
        /// <summary>
        /// Returns the description for one company and code, read as a single scalar.
        /// </summary>
        public string ObterNomeFormaContato(int empresa, int formaContato)
        {
            return DbContext.ObterScalar<string>("SELECT DES_FORMA_CONTATO from CAC_FORMA_CONTATO where EMPRESA = :empresa and FORMA_CONTATO = :formaContato", new { empresa, formaContato });
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes, parses each item as an invariant long
        /// and joins the items again. "'3', 10" becomes "3,10". An empty or non-numeric item throws
        /// FormatException.
        /// </summary>
        private static string ListaNumerosSql(string valores)
        {
            return string.Join(",", valores.Split(',')
                .Select(x => long.Parse(x.Trim().Trim('\''), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Trims each comma-separated item, strips outer single quotes, doubles inner ones and
        /// wraps the item in quotes. " N ,O'K" becomes "'N','O''K'".
        /// </summary>
        private static string ListaLiteraisSql(string valores)
        {
            return string.Join(",", valores.Split(',')
                .Select(x => $"'{x.Trim().Trim('\'').Replace("'", "''")}'"));
        }
    }
}
