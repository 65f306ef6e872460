/*
 * Reads transaction-type rows from FAT_TIPO_TRANSACAO, and links from
 * FAT_TIPO_TRANSACAO_VINCULADA, and returns them in three shapes: configured and executed
 * SelRegistro pickers, lists for combo boxes, and single flag or column values. Picker methods set
 * every SelRegistro property first and call execute() last. SqlSelRegistroTransacao builds the one
 * query shared by the paged search, the plain list and the static picker. Several queries append a
 * per-user or per-group restriction obtained from UsuariosModulo. CarregaDadosTransacao supplies
 * the percentage that CalculaPrecoAcrescimo applies to a value.
 */
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Module for transaction-type lookups. It keeps no state of its own: every method builds its
    /// SQL on each call and runs it through base.DbContext, through Conexao.GetInstance() or
    /// through a new SelRegistro.
    /// </summary>
    public class FatTipoTransacaoModulo: BaseModulo
    {
        public FatTipoTransacaoModulo() : this(null) { }
        public FatTipoTransacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Loads either just the VALORIZACAO column or a fixed set of pricing and tax columns for
        /// one code into a FatTipoTransacaoPecModel. Properties that are not selected keep their
        /// default values. CalculaPrecoAcrescimo calls this with somenteValorizacao false because
        /// it needs the acrescimo columns.
        /// </summary>
        public FatTipoTransacaoPecModel CarregaDadosTransacao(string tipoTransacao, bool somenteValorizacao)
        {
            // Each column carries an alias equal to a model property name, such as
            // USA_PCT_ACRESC_DESC_TRAN UsaPercentualAcrescDescTran. Renaming an alias breaks the
            // mapping of that property.
            string campos = somenteValorizacao ? " VALORIZACAO Valorizacao " :
                @" VALORIZACAO Valorizacao,
                    TIPO Tipo,
                    SUBTIPO_TRANSACAO SubtipoTransacao,
                    IPI_VENDA IpiVenda,
                    USA_PCT_ACRESC_DESC_TRAN UsaPercentualAcrescDescTran,
                    PCT_ACRESC_CUSTO_MED PercentualAcrescimoCustoMedio,
                    APLICA_PCT_ACRESC_CUSTOMED AplicaAcrescimoCustoMedio, 
                    PCT_ACRE_CUSMED_PISCOF PercentualAcrescimoPisCofins, 
                    APLICA_ACRESC_CUSTMED_PISCOF AplicaAcrescimoPisCofins,
                    CALCULA_PIS_COFINS CalculaPisCofins
                ";
            // The code is spliced into the literal, not bound as a parameter. A single quote is
            // doubled so it stays inside the literal: A'B becomes 'A''B'. A null code turns into
            // an empty literal, ''.
            string sSQL = @$"SELECT {campos}
                FROM FAT_TIPO_TRANSACAO
                    WHERE TIPO_TRANSACAO = '{tipoTransacao?.Replace("'", "''")}'";

            // Goes through Conexao.GetInstance() instead of base.DbContext, which the
            // parameterized methods further down use. The SQL text is sent with no bind
            // parameters.
            return Conexao.GetInstance().Obter<FatTipoTransacaoPecModel>(sSQL, true);
        }

        #region DADOS TIPO TRANCASAO;
        /// <summary>
        /// Builds a picker over all codes, optionally including inactive ones. The argument named
        /// tipoTransacao is compared with the TIPO column, not with TIPO_TRANSACAO. The result is
        /// ordered by code.
        /// </summary>
        public SelRegistro SelRegistrosFatTipoTransacao(bool multipla, string selecionados = "", bool considerarInativos = false, string tipoTransacao = "")
        {
            // Leaves out rows whose INATIVO_CONSULTAS is neither null nor 'N'. A stored 'X' is
            // therefore excluded here, while the "<> 'S' or is null" form used in other queries
            // would keep it.
            string inativo = @" and ((INATIVO_CONSULTAS is null) or (INATIVO_CONSULTAS = 'N')) ";

            // Always built, but spliced in only when tipoTransacao is non-empty. With null, the
            // string would read "and TIPO = '' ", and the IsNullOrEmpty check below keeps it out.
            string filtroPorTipoTransacao = @" and TIPO = '" + tipoTransacao?.Replace("'", "''") + "' ";

            // The key is not treated as a string here, unlike most pickers in this class. Key and
            // description captions must match entries in Colunas.
            SelRegistro t1registro = new SelRegistro();
            t1registro.fChaveTipoString = false;
            t1registro.fCampoChave = "Código";
            t1registro.fSeparadorCampo = ".";
            t1registro.fSeparadorRegistro = ",";
            t1registro.Colunas = new[] { "Código", "Descrição" };
            // Both optional fragments begin with "and", so they can follow the fixed "is not null"
            // condition directly. Empty fragments leave a valid WHERE clause.
            t1registro.fCommandText = $@"select TIPO_TRANSACAO as TipoTransacao,
                                                 DES_TIPO_TRANSACAO as DesTipoTransacao
                                            from FAT_TIPO_TRANSACAO
                                           where TIPO_TRANSACAO is not null
                                                 {(considerarInativos ? "" : inativo)} 
                                                 {(string.IsNullOrEmpty(tipoTransacao) ? "" : filtroPorTipoTransacao)}
                                        order by TIPO_TRANSACAO ";
            t1registro.fIndice = 0;
            t1registro.fMultiplaEscolha = multipla;
            t1registro.fSelecionados = selecionados;
            // Called only after the command, columns, separators and preselection are all set, so
            // it runs with this configuration.
            t1registro.execute();

            return t1registro;
        }


        /// <summary>
        /// Returns combo entries filtered by an optional TIPO, a three-state free-description flag,
        /// a vehicle-sale filter and the current user's permitted codes. Inactive rows are always
        /// left out.
        /// </summary>
        public List<ComboFatTipoTransacao> ComboFatTipoTransacao(
                        bool filtroTransacoesVendaVeiculos = false, bool opcaoBranco = false,
                        string tipo = null, bool? usaDescricaoLivre = null)
        {
            List<ComboFatTipoTransacao> sDados = new List<ComboFatTipoTransacao>();
            // The blank entry is added before the database rows, so it sits at the top of the
            // list.
            if (opcaoBranco)
            {
                sDados.Add(new ComboFatTipoTransacao
                {
                    TipoTransacao = "",
                    DesTipoTransacao = ""
                });
            }

            // Null means no TIPO filter. An empty string, however, still adds "and TIPO = ''".
            string sIfTipo = tipo != null ? " and TIPO = '" + tipo.Replace("'", "''") + "'" : string.Empty;
            string sSQLCommand;
            // Three-way choice: null adds no filter, true requires 'S', false accepts null or 'N'.
            // For example, false keeps a row whose UTILIZA_DESCLIVRE is null, and true drops it.
            string sIfDescLivre = usaDescricaoLivre != null ?
                (bool)usaDescricaoLivre ? " and UTILIZA_DESCLIVRE = 'S' " : " and (UTILIZA_DESCLIVRE is null or UTILIZA_DESCLIVRE = 'N') " :
                string.Empty;

            // All four conditions must hold together: both vehicle flags set to 'S', TIPO 'S' and
            // SUBTIPO_TRANSACAO 'N'.
            string sVendaVeiculos = filtroTransacoesVendaVeiculos ? $@" and UTILIZA_VEICULOS = 'S' 
                    and UTILIZA_VEICULOS_NOVOS = 'S' 
                    and TIPO = 'S' 
                    and SUBTIPO_TRANSACAO = 'N'" : string.Empty;

            // The permitted lists come from a new UsuariosModulo. This method passes it no user,
            // so the choice of user is made inside that module.
            TipoTransacaoUsuarioModel transList = new UsuariosModulo().TransacoesPermitidasGrupoUsuario();
            string tipoTransacoesUsuario = string.Empty;
            if (transList != null)
            {
                // The user's own list takes priority. The group list is used only when the user
                // list is null or empty, and with both empty no restriction is added. Elements are
                // comma-joined with no quoting added here, so {A, B} becomes "in (A,B)".
                if (transList.TipoTransacaoUsuario != null && transList.TipoTransacaoUsuario.Length > 0)
                    tipoTransacoesUsuario = " and TIPO_TRANSACAO in (" + string.Join(',', transList.TipoTransacaoUsuario) + ")";
                else if (transList.TipoTransacaoGrupo != null && transList.TipoTransacaoGrupo.Length > 0)
                    tipoTransacoesUsuario = " and TIPO_TRANSACAO in (" + string.Join(',', transList.TipoTransacaoGrupo) + ")";
            }

            // Fragments are appended in a fixed order after the inactive filter. Each one starts
            // with "and", so any subset may be empty without breaking the WHERE clause.
            sSQLCommand = $@"select TIPO_TRANSACAO as TipoTransacao,
                                        DES_TIPO_TRANSACAO as DesTipoTransacao
                                 from FAT_TIPO_TRANSACAO
                                 where TIPO_TRANSACAO is not null
                                 and ((INATIVO_CONSULTAS is null)
                                 or (INATIVO_CONSULTAS = 'N'))
                                 {sIfTipo}
                                 {sIfDescLivre}
                                 {tipoTransacoesUsuario}
                                 {sVendaVeiculos}";

            // AddRange appends, which keeps the optional blank entry ahead of the rows returned by
            // the query.
            sDados.AddRange(Conexao.GetInstance().ObterLista<ComboFatTipoTransacao>(sSQLCommand, true));

            return sDados;

        }

        /// <summary>
        /// Single-choice picker over codes whose UTILIZA_OFICINA is 'S' and that are not inactive,
        /// narrowed to the current user's or group's permitted codes in the same way as
        /// ComboFatTipoTransacao.
        /// </summary>
        public SelRegistro SelRegistroTransacaoTipoServico()
        {
            TipoTransacaoUsuarioModel transList = new UsuariosModulo().TransacoesPermitidasGrupoUsuario();
            string tipoTransacoesUsuario = string.Empty;
            if (transList != null)
            {
                if (transList.TipoTransacaoUsuario != null && transList.TipoTransacaoUsuario.Length > 0)
                    tipoTransacoesUsuario = " and TIPO_TRANSACAO in (" + string.Join(',', transList.TipoTransacaoUsuario) + ")";
                else if (transList.TipoTransacaoGrupo != null && transList.TipoTransacaoGrupo.Length > 0)
                    tipoTransacoesUsuario = " and TIPO_TRANSACAO in (" + string.Join(',', transList.TipoTransacaoGrupo) + ")";
            }

            // The captions are the SQL aliases themselves (TipoTransacao, DesTipoTransacao) rather
            // than display labels, so the key and description names must match the aliases in the
            // query below.
            SelRegistro selRegistro1 = new SelRegistro();
            selRegistro1.fChaveTipoString = false;
            selRegistro1.fCampoChave = "TipoTransacao";
            selRegistro1.fSeparadorCampo = ".";
            selRegistro1.fSeparadorRegistro = ",";
            selRegistro1.fCampoDescricao = "DesTipoTransacao";
            selRegistro1.Colunas = new[] { "TipoTransacao", "DesTipoTransacao" };

            // The permission fragment is appended last. When neither list has entries it is empty
            // and leaves only the two fixed conditions.
            selRegistro1.fCommandText = $@"select TIPO_TRANSACAO TipoTransacao, DES_TIPO_TRANSACAO DesTipoTransacao
                                  from FAT_TIPO_TRANSACAO
                                  where UTILIZA_OFICINA = 'S' 
                                    and (INATIVO_CONSULTAS is null or  INATIVO_CONSULTAS = 'N')
                                    {tipoTransacoesUsuario}";

            selRegistro1.fIndice = 0;
            selRegistro1.fMultiplaEscolha = false;
            selRegistro1.fSelecionados = "";
            selRegistro1.execute();
            return selRegistro1;
        }

        /// <summary>
        /// Single-choice picker for codes with TIPO 'S' and UTILIZA_OFICINA 'S' that are not
        /// inactive.
        /// </summary>
        public SelRegistro SelRegistroTipoTransacaoDepartamentos()
        {
            SelRegistro selRegistro1 = new SelRegistro();
            selRegistro1.fMultiplaEscolha = false;
            // Both inactive conditions are in the query. Coalesce maps null to 'N', so a null
            // INATIVO_CONSULTAS passes both, and only 'S' is excluded.
            selRegistro1.fCommandText = @"SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                  FROM FAT_TIPO_TRANSACAO
                                  WHERE TIPO = 'S' AND UTILIZA_OFICINA = 'S'
                                  AND ((INATIVO_CONSULTAS <> 'S') OR (INATIVO_CONSULTAS IS NULL))
                                  AND ( coalesce(FAT_TIPO_TRANSACAO.INATIVO_CONSULTAS,'N') <> 'S')";
            selRegistro1.fCampoChave = "Código";
            selRegistro1.Colunas = new[] { "Código", "Descrição" };
            // The field separator here is ';', whereas most pickers in this class use '.'.
            selRegistro1.fSeparadorCampo = ";";
            selRegistro1.fSeparadorRegistro = ",";
            selRegistro1.fSelecionados = "";
            selRegistro1.fCampoDescricao = "Descrição";
            selRegistro1.execute();

            return selRegistro1;
        }

        /// <summary>
        /// Picks one of a set of fixed queries by indice. The settings before the switch are
        /// defaults that a case may override, for example fChaveTipoString. Preselected values come
        /// from filter.Selecionados.
        /// </summary>
        public SelRegistro SelRegistroTipoTransacao(BuscaSelRegistro filtro, int indice, bool multiplaEscolha = true)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;

            // Each case sets the caption, key, optional description column, column captions and
            // SQL. The number of captions matches the number of selected columns in every case.
            switch (indice)
            {
                // The description column is set to the key caption "Cód.", and the list is sorted
                // by description rather than by code. Inactive rows are included.
                case 0:
                    // Cod. Todas (61) - 14/10/2014 - Filtro Deve trazer TODAS transações com o código e descrição e tipo.
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"   SELECT  TIPO_TRANSACAO,
                                                            TIPO,
                                                            DES_TIPO_TRANSACAO
                                                    FROM    FAT_TIPO_TRANSACAO
                                                    ORDER   BY DES_TIPO_TRANSACAO";
                    break;

                // No filter, no ordering and no description column: every row is returned in the
                // order the database yields them.
                case 1:
                    // Cod. Todas
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO 
                                                  from FAT_TIPO_TRANSACAO";
                    break;

                // TIPO 'S' codes with both UTILIZA_VEICULOS and UTILIZA_VEICULOS_USADOS set to
                // 'S', excluding inactive rows, ordered by code.
                case 2: // CodTodasUs
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'S' 
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_USADOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))
                                                        ORDER BY TIPO_TRANSACAO";
                    break;

                // "SUBTIPO_TRANSACAO <> 'N'" also drops rows whose subtype is null, because a
                // comparison with null is never true in SQL. The key caption here is "Tipo".
                case 3: // CodSerVeiculos
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo";
                    selRegistro.Colunas = new[] { "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    FROM FAT_TIPO_TRANSACAO 
                                                        WHERE UTILIZA_VEICULOS = 'S' 
                                                                      AND TIPO = 'S' 
                                                                      AND SUBTIPO_TRANSACAO <> 'N' 
                                                                      AND ((INATIVO_CONSULTAS <> 'S') 
                                                                        OR (INATIVO_CONSULTAS is null))
                                                        ORDER BY TIPO_TRANSACAO";
                    break;

                // Like case 3, but without the subtype condition and without ordering.
                case 4: // CodSerVeiculosTodas
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO
                                                 from FAT_TIPO_TRANSACAO
                                                        where TIPO = 'S'
                                                          and UTILIZA_VEICULOS = 'S'
                                                          and ((INATIVO_CONSULTAS <> 'S') 
                                                          or (INATIVO_CONSULTAS is null))";
                    break;

                // TIPO 'E' with subtype 'T' for codes that use new vehicles. Case 6 differs: it
                // takes subtype 'N' and has no new-vehicle condition.
                case 5: // CodEntTrocaVeiculos
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'E'
                                                        and SUBTIPO_TRANSACAO = 'T'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_NOVOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Orders by code, which case 5 does not.
                case 6: // CodEntTroVeicUs - 14/10/2014 - Alterado consulta para filtrar o campo veículos para 'S'.
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'E'
                                                        and SUBTIPO_TRANSACAO = 'N'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))
                                                        ORDER BY TIPO_TRANSACAO";
                    break;

                // Every active code with TIPO 'S', with no vehicle condition, despite the
                // neighbouring vehicle cases.
                case 7: // CodSaidTrocaVeiculos
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO
                                                 from FAT_TIPO_TRANSACAO
                                                        where TIPO = 'S'
                                                          and ((INATIVO_CONSULTAS <> 'S') 
                                                          or (INATIVO_CONSULTAS is null))";
                    break;

                // Cases 8 and 9 are identical except that 8 requires UTILIZA_VEICULOS_NOVOS and 9
                // requires UTILIZA_VEICULOS_USADOS.
                case 8: // CodSaiTrocaVeicOk
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'S'
                                                        and SUBTIPO_TRANSACAO = 'T'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_NOVOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Output subtype 'T' with both vehicle flags set and the used-vehicle flag set.
                case 9: // CodSaiTroVeicUs - utilizado nas tabelas de configurações do RENNOTIA
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'S'
                                                        and SUBTIPO_TRANSACAO = 'T'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_USADOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Case 8 without the subtype restriction: any active TIPO 'S' code that uses new
                // vehicles.
                case 10: // CodMovVeiculosOk
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'S' 
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_NOVOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Filters on subtype 'I' regardless of TIPO, so both entry and exit codes can
                // appear.
                case 11: // CodInvVeicOkTodasS
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                        WHERE SUBTIPO_TRANSACAO = 'I'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Entry counterpart of case 9: TIPO 'E' and subtype 'T' with the used-vehicle
                // flag.
                case 12: // CodEntSerVeiculosUs - utilizado nas tabelas de configurações do RENNOTIA
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'E'
                                                        and SUBTIPO_TRANSACAO = 'T'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_USADOS = 'S' 
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))";
                    break;

                // Cases 13, 14 and 15 apply no inactive filter, so inactive codes are offered too.
                case 13: // FiltroTransEntradaTroca
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO_TRANSACAO IS NOT NULL
                                                    AND TIPO = 'E' 
                                                    AND SUBTIPO_TRANSACAO = 'T' ";
                    break;

                // Every entry code, of any subtype.
                case 14: // FiltroTransEntrada
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO_TRANSACAO IS NOT NULL
                                                    AND TIPO = 'E' ";
                    break;

                // Subtype 'A' of any TIPO.
                case 15: // FiltroTransAcertoEnt
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO_TRANSACAO IS NOT NULL
                                                    and SUBTIPO_TRANSACAO = 'A' ";
                    break;

                // Every row, ordered by code. The key is not treated as a string, unlike the
                // default set before the switch.
                case 16:
                    //Trás todas as transações
                    selRegistro.fChaveTipoString = false;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                                 FROM FAT_TIPO_TRANSACAO order by TIPO_TRANSACAO ";
                    break;

                // Output codes that use the workshop flag, without an inactive filter and with a
                // non-string key.
                case 17:
                    //Trás somente saídas de oficina
                    selRegistro.fChaveTipoString = false;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                         DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                   where TIPO_TRANSACAO IS NOT NULL 
                                                     and TIPO = 'S'
                                                     and UTILIZA_OFICINA = 'S'  ";
                    break;

                // Three columns, like case 0: active codes with UTILIZA_DESCLIVRE 'S', sorted by
                // description. This caption is singular, unlike most other cases.
                case 18:
                    selRegistro.fCaption = "Seleção de Transação";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, TIPO, DES_TIPO_TRANSACAO
                                                 FROM FAT_TIPO_TRANSACAO
                                                    where TIPO_TRANSACAO IS NOT NULL and (UTILIZA_DESCLIVRE = 'S') and ((INATIVO_CONSULTAS is null) or (INATIVO_CONSULTAS = 'N'))
                                                    order by DES_TIPO_TRANSACAO";
                    break;

                // Cases 19 and 20 both return TIPO 'E' codes with a non-string key. Only 19
                // removes inactive ones.
                case 19:
                    selRegistro.fChaveTipoString = false;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                         DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                   where TIPO = 'E' 
                                                         and ((INATIVO_CONSULTAS <> 'S') 
                                                         or (INATIVO_CONSULTAS is null)) ";
                    break;

                case 20:
                    selRegistro.fChaveTipoString = false;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                         DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                   where TIPO = 'E'  ";
                    break;

                // Cases 21 and 22 differ only in TIPO ('S' versus 'E'). Both take subtype 'A' and
                // include inactive codes.
                case 21:
                    selRegistro.fChaveTipoString = true;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                                        from FAT_TIPO_TRANSACAO    
                                                        where TIPO = 'S'
                                                        and SUBTIPO_TRANSACAO = 'A'
                                                        order by TIPO_TRANSACAO  ";
                    break;

                case 22:
                    selRegistro.fChaveTipoString = true;
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                                        from FAT_TIPO_TRANSACAO    
                                                        where TIPO = 'E'
                                                        and SUBTIPO_TRANSACAO = 'A'
                                                        order by TIPO_TRANSACAO  ";
                    break;

                // Entry codes with subtype 'N', without a vehicle or inactive condition, despite
                // what the caption says.
                case 23:
                    selRegistro.fCaption = "Seleção das Transações de Entrada de Veículos Usados";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                   FROM FAT_TIPO_TRANSACAO 
                                                  WHERE TIPO = 'E' 
                                                    AND SUBTIPO_TRANSACAO = 'N'";
                    break;

                // Every output code with the "Tipo" key caption. Inactive codes are included.
                case 24:
                    // Cod. Todas
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO
                                                 from FAT_TIPO_TRANSACAO
                                                        where TIPO = 'S'";
                    break;

                // Workshop codes that are not inactive, using the "Tipo Transação" caption. The
                // same case appears in SelRegistroTipoTransacaoHistoricoFaa.
                case 25:
                    // Cod. Todas
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo Transação";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Tipo Transação", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO
                                                 from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO is not null 
                                                    and (UTILIZA_OFICINA = 'S') 
                                                    and ((INATIVO_CONSULTAS is null) or (INATIVO_CONSULTAS = 'N'))";
                    selRegistro.fChaveTipoString = true;
                    break;

                // Like case 14, but for TIPO 'S'.
                case 26:
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO_TRANSACAO IS NOT NULL
                                                    AND TIPO = 'S' ";
                    break;

                // Case 27 returns output codes that use vehicles. Case 28 drops the TIPO condition
                // and returns any code that uses vehicles. Neither case filters inactive rows.
                case 27:
                    selRegistro.fCaption = "Selecione as Transações";
                    selRegistro.fChaveTipoString = true;
                    selRegistro.fCampoChave = "Transação";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Transação", "Descrição" };
                    selRegistro.fCommandText = $@"   SELECT
	                                                    TIPO_TRANSACAO,
	                                                    DES_TIPO_TRANSACAO
                                                    FROM
	                                                    FAT_TIPO_TRANSACAO
                                                    WHERE
	                                                    UTILIZA_VEICULOS = 'S'
	                                                    AND TIPO = 'S'
                                                    ORDER BY
	                                                    TIPO_TRANSACAO";
                    break;

                case 28:
                    selRegistro.fCaption = "Selecione o Tipo de Transação";
                    selRegistro.fChaveTipoString = true;
                    selRegistro.fCampoChave = "Transação";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Transação", "Descrição" };
                    selRegistro.fCommandText = $@"   SELECT
	                                                    TIPO_TRANSACAO,
	                                                    DES_TIPO_TRANSACAO
                                                    FROM
	                                                    FAT_TIPO_TRANSACAO
                                                    WHERE
	                                                    UTILIZA_VEICULOS = 'S'
                                                    ORDER BY
	                                                    TIPO_TRANSACAO";
                    break;

                // Active codes that are either output with subtype 'N' or entry with subtype 'D',
                // sorted by description.
                case 29:
                    selRegistro.fCaption = "Selecione as Transações";
                    selRegistro.fChaveTipoString = true;
                    selRegistro.fCampoChave = "Transação";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Transação", "Descrição" };
                    selRegistro.fCommandText = $@"   SELECT
	                                                    TIPO_TRANSACAO,
	                                                    DES_TIPO_TRANSACAO
                                                    FROM
	                                                    FAT_TIPO_TRANSACAO
                                                    WHERE
	                                                    ((INATIVO_CONSULTAS <> 'S') OR (INATIVO_CONSULTAS IS NULL))
	                                                    AND ((TIPO = 'S' AND SUBTIPO_TRANSACAO = 'N')
	                                                    OR (TIPO = 'E' AND SUBTIPO_TRANSACAO = 'D'))
                                                    ORDER BY
	                                                    DES_TIPO_TRANSACAO";
                    break;


            }

            // Runs once, after the switch, whatever case was taken.
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Uses the same defaults as SelRegistroTipoTransacao but its own smaller case set. Cases 0
        /// and 25 repeat the other method's queries, and 30 to 34 exist only here.
        /// </summary>
        public SelRegistro SelRegistroTipoTransacaoHistoricoFaa(BuscaSelRegistro filtro, int indice, bool multiplaEscolha = true)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;

            switch (indice)
            {
                // Same columns as case 0 of SelRegistroTipoTransacao but without ORDER BY, so rows
                // are not sorted by description here.
                case 0:
                    // Cod. Todas (61) - 14/10/2014 - Filtro Deve trazer TODAS transações com o código e descrição e tipo.
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Tipo", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, TIPO,DES_TIPO_TRANSACAO
                                                 FROM FAT_TIPO_TRANSACAO";
                    break;

                case 25:
                    // Cod. Todas
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Tipo Transação";
                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.Colunas = new[] { "Tipo Transação", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, 
                                                        DES_TIPO_TRANSACAO
                                                 from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO is not null 
                                                    and (UTILIZA_OFICINA = 'S') 
                                                    and ((INATIVO_CONSULTAS is null) or (INATIVO_CONSULTAS = 'N'))";
                    selRegistro.fChaveTipoString = true;
                    break;

                // "ORDER BY 1" sorts on the first selected column, TIPO_TRANSACAO.
                case 30:
                    // Cod. Todas
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                                 FROM FAT_TIPO_TRANSACAO ORDER BY 1";
                    break;

                // "in ('N')" with a single value behaves like "= 'N'". The query returns output
                // workshop codes with subtype 'N', including inactive ones.
                case 31:
                    // Ser Termo Dep Refer
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                                   FROM FAT_TIPO_TRANSACAO
                                                  WHERE  UTILIZA_OFICINA = 'S' 
                                                    AND TIPO = 'S' 
                                                    AND SUBTIPO_TRANSACAO in ('N')";
                    break;

                // Entry workshop codes with subtype 'N'. No inactive filter is applied.
                case 32:
                    // Ent garantia 62/15/12/2014 - novo 15/12/2014
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO  
                                                  WHERE UTILIZA_OFICINA = 'S'
                                                    AND TIPO = 'E' 
                                                    and (SUBTIPO_TRANSACAO = 'N') ";
                    break;

                // Workshop codes of any TIPO, restricted to rows whose INATIVO_CONSULTAS is null
                // or 'N'.
                case 33:
                    // Sai garantia
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO  
                                                  WHERE UTILIZA_OFICINA = 'S'
                                                    and ((INATIVO_CONSULTAS is null)
                                                     or  (INATIVO_CONSULTAS = 'N'))";
                    break;

                // Every code not marked 'S' as inactive. Values other than 'S' and 'N' pass this
                // form.
                case 34:
                    selRegistro.fCampoDescricao = "Cód.";
                    selRegistro.fCaption = "Seleção das Transações";
                    selRegistro.fCampoChave = "Cód.";
                    selRegistro.Colunas = new[] { "Cód.", "Descrição" };
                    selRegistro.fCommandText = @"select TIPO_TRANSACAO, DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO  
                                                  WHERE TIPO_TRANSACAO is not null
                                                    and ((INATIVO_CONSULTAS <> 'S') OR (INATIVO_CONSULTAS is null))";
                    break;

                case 26:
                    break;

                case 27:
                    break;

                case 28:
                    break;

                case 29:
                    break;

            }

            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Picker listing clients that have a row in fat_financeira, by code and name. Unlike the
        /// other pickers, fIndice takes the caller's indice instead of 0.
        /// </summary>
        public SelRegistro SelRegistroAdministradoraConsorcio(BuscaSelRegistro filtro, int indice = 0, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            // The inner join drops fat_financeira rows whose cliente has no match in fat_cliente.
            // The names come from fat_cliente, sorted alphabetically.
            selRegistro.fCommandText = $@"select FA.CLIENTE,
	                                     FC.NOME
                                    from fat_financeira FA
                                    inner  join fat_cliente FC on
	                                     (FC.cliente = FA.cliente)
                                order by FC.NOME";
            selRegistro.fCampoChave = "Código";
            selRegistro.Colunas = new[] { "Código", "Descrição" };
            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fIndice = indice;
            selRegistro.execute();

            return selRegistro;
        }

        #endregion

        #region CRUD

        /// <summary>
        /// True when a row with this exact code exists. A missing row yields null from the scalar,
        /// and that makes the result false.
        /// </summary>
        public bool TransacaoCadastrada(string tipoTransacao)
        {
            return !string.IsNullOrEmpty(base.DbContext.ExecuteScalar<string>(
              "select TIPO_TRANSACAO from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :tipoTransacao ",
              new { tipoTransacao }));
        }
        #endregion

        /// <summary>
        /// The optional transaction lets the read take place inside a transaction the caller
        /// already holds. The code is bound as :TipoTransacao instead of being spliced into the
        /// text.
        /// </summary>
        public string ObterValorizacao(string pTipoTransacao, IDbTransaction transaction = null)
        {
            string sCommandText =
                $@" Select VALORIZACAO 
                                    From FAT_TIPO_TRANSACAO
                                    Where TIPO_TRANSACAO = :TipoTransacao";

            return base.DbContext.ObterScalar<string>(sCommandText, new { TipoTransacao = pTipoTransacao }, transaction);
        }

        /// <summary>
        /// Applies the code's PCT_ACRESC_CUSTO_MED percentage only when USA_PCT_ACRESC_DESC_TRAN is
        /// 'S'. In every other case pValor is returned unchanged.
        /// </summary>
        public decimal CalculaPrecoAcrescimo(string pTipoTransacao, decimal pValor)
        {
            var dadosTransacao = CarregaDadosTransacao(pTipoTransacao, false);
            // Example: pValor 200 with a percentage of 10 gives 200 × (1 + 10/100) = 220. A null
            // percentage counts as 0, so the factor is 1. The factor is computed in double and
            // then converted to decimal.
            if (dadosTransacao.UsaPercentualAcrescDescTran == "S")
                return pValor * Convert.ToDecimal(1 + ((double)(dadosTransacao.PercentualAcrescimoCustoMedio ?? 0) / 100));

            return pValor;
        }

        /// <summary>
        /// Returns the raw CALCULA_RENTABILIDADE character. The value is nullable, so callers have
        /// to handle a null result.
        /// </summary>
        public char? ObterCalculaRentabilidade(string tipoTransacao)
        {
            string sql = $@" SELECT CALCULA_RENTABILIDADE from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :tipoTransacao";

            return base.DbContext.ExecuteScalar<char?>(sql, new { tipoTransacao = tipoTransacao });
        }

        /// <summary>
        /// Fixed list of active entry codes with subtype 'N' that use new vehicles, ordered by
        /// code. It has no user restriction.
        /// </summary>
        public List<ComboFatTipoTransacao> ComboRetornaListaFatTipoTransacao()
        {
            string sqlCommand =
                @"select TIPO_TRANSACAO as TipoTransacao, 
                                                        DES_TIPO_TRANSACAO as DesTipoTransacao
                                                    from FAT_TIPO_TRANSACAO 
                                                 where TIPO = 'E'
                                                        and SUBTIPO_TRANSACAO = 'N'
                                                        and UTILIZA_VEICULOS = 'S' 
                                                        and UTILIZA_VEICULOS_NOVOS = 'S'
                                                        and ((INATIVO_CONSULTAS <> 'S') 
                                                    or (INATIVO_CONSULTAS is null))
                                                        ORDER BY TIPO_TRANSACAO";

            return base.DbContext.ObterLista<ComboFatTipoTransacao>(sqlCommand);
        }

        /// <summary>
        /// Only indice 0 produces a query. The command starts as a single space, and the SELECT is
        /// appended after it.
        /// </summary>
        public SelRegistro SelRegistroTipoTransacaoPecas(BuscaSelRegistro filtro, int indice, bool multiplaEscolha)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText += @" ";

            if (indice == 0)
            {
                // Cod. Todas (61) - 14/10/2014 - Filtro Deve trazer TODAS transações com o código e descrição e tipo.
                selRegistro.fCaption = "Seleção das Transações";
                selRegistro.fCampoChave = "Cód.";
                selRegistro.Colunas = new[] { "Cód.", "Tipo", "Descrição" };
                selRegistro.fCommandText += @"SELECT TIPO_TRANSACAO, TIPO,DES_TIPO_TRANSACAO
                                                 FROM FAT_TIPO_TRANSACAO";
            }
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.execute();
            return selRegistro;

        }

        /// <summary>
        /// Builds a combo of codes. Indice 0 narrows the list to active codes that use parts. Any
        /// other indice returns every non-null code, including inactive ones.
        /// </summary>
        public List<ComboFatTipoTransacao> ComboBoxTipoTransacaoPecas(int indice)
        {
            string sqlCommand =
                $@" select TIPO_TRANSACAO TipoTransacao,
                                   DES_TIPO_TRANSACAO DesTipoTransacao  
                            from FAT_TIPO_TRANSACAO 
                                   where TIPO_TRANSACAO is not null ";
            // The appended text starts with "and", so it joins the base "is not null" condition.
            if (indice == 0) // ->Transações Saidas de Peças
            {
                sqlCommand += $@"   and UTILIZA_PECAS = 'S'
                                and ((INATIVO_CONSULTAS is NULL) or (INATIVO_CONSULTAS = 'N'))";
            }

            return base.DbContext.ObterLista<ComboFatTipoTransacao>(sqlCommand);
        }

        /// <summary>
        /// "REM" selects subtype 'F' and "RET" selects subtype 'M'. Any other value, including
        /// null, adds no subtype filter.
        /// </summary>
        public List<ComboFatTipoTransacao> ComboBoxTipoTransacaoFulfillment(string subtipotransacao)
        {
            string sqlCommand =
                $@" SELECT TIPO_TRANSACAO AS TipoTransacao,
               DES_TIPO_TRANSACAO AS DesTipoTransacao  
               FROM FAT_TIPO_TRANSACAO 
               WHERE TIPO_TRANSACAO IS NOT NULL";

            // Both checks are plain string comparisons and can never both hold. At most one
            // subtype condition is added.
            if (subtipotransacao == "REM") // ->Transações Remessas Fulfillment
            {
                sqlCommand += $@" AND SUBTIPO_TRANSACAO IN ('F')";
            }
            if (subtipotransacao == "RET") // ->Transações Retornos Fulfillment
            {
                sqlCommand += $@" AND SUBTIPO_TRANSACAO IN ('M')"; 
            }
            // The inactive filter is appended whatever subtipotransacao is.
            sqlCommand += $@" AND ((INATIVO_CONSULTAS IS NULL) OR (INATIVO_CONSULTAS = 'N'))";

            return base.DbContext.ObterLista<ComboFatTipoTransacao>(sqlCommand);
        }

        /// <summary>
        /// Lists the codes linked to one code, each with its description. The inner join with
        /// FAT_TIPO_TRANSACAO drops links to codes that have no row there. The optional transaction
        /// is passed through.
        /// </summary>
        public List<VerificaTransacaoVinculadaModel> GetVerificaTransacoesVinculadas(string transacao, IDbTransaction transaction = null)
        {
          string sqlCommand =
            $@" select V.TIPO_TRANSACAO TipoTransacao,
                             V.TIPO_TRANSACAO_VINCULADA TipoTransacaoVinculada, 
                             T.DES_TIPO_TRANSACAO DesTipoTransacao
                from FAT_TIPO_TRANSACAO_VINCULADA V,
                     FAT_TIPO_TRANSACAO T
               where V.TIPO_TRANSACAO_VINCULADA = T.TIPO_TRANSACAO
                 and V.TIPO_TRANSACAO = :transacao ";

          return base.DbContext.ObterLista<VerificaTransacaoVinculadaModel>(sqlCommand, new { transacao }, transaction);
        }

        /// <summary>
        /// False both when the stored value is anything other than 'S' and when the row or value is
        /// null.
        /// </summary>
        public bool PerguntaImportaIcmsRetido(string tipoTransacao)
        {
            return DbContext.ObterScalar<char?>("SELECT PERGUNTA_IMPORTA_ICMS_RETIDO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :tipoTransacao",
                new { tipoTransacao }) == 'S';
        }

        /// <summary>
        /// Lists parts codes in one of two modes, both narrowed by the restriction for
        /// request.Usuario. The restriction text is placed directly after the last condition.
        /// </summary>
        public List<ComboFatTipoTransacao> ConsultaTransacaoLitigio(ConsultaTransacaoLitigioRequest request)
        {
            // The fragment is appended after fixed conditions, so it has to carry its own leading
            // connective or be empty.
            string restricao = new UsuariosModulo().TransacoesPermitidasGrupoUsuarioSQL(request.Usuario, "TIPO_TRANSACAO", true);
           
            string sql = string.Empty;

            // Tipo null or 0 selects TIPO 'S', and any other value selects 'E'. For example, Tipo
            // 1 gives 'E'. This branch has no inactive filter.
            if (!request.TransacaoLitigio)
            {
                sql = $@"select TIPO_TRANSACAO as TipoTransacao, 
                                                        DES_TIPO_TRANSACAO as DesTipoTransacao
                                                    from FAT_TIPO_TRANSACAO 
                            where SUBTIPO_TRANSACAO = 'A' and TIPO = {((request.Tipo ?? 0) == 0 ? "'S'" : "'E'")} 
                                                        AND UTILIZA_PECAS = 'S' {restricao} ";
            }
            else
            {
                // Litigation mode: subtype 'L', TIPO 'S', parts flag and active rows only.
                // request.Tipo is ignored here.
                sql = @"select TIPO_TRANSACAO as TipoTransacao, 
                                                        DES_TIPO_TRANSACAO as DesTipoTransacao
                                                    from FAT_TIPO_TRANSACAO 
                            where SUBTIPO_TRANSACAO = 'L' and  ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null)) and TIPO = 'S' 
                                                        AND UTILIZA_PECAS = 'S' " + restricao + " ";
            }

            return base.DbContext.ObterLista<ComboFatTipoTransacao>(sql);
        }

        /// <summary>
        /// Returns a combo of codes for a user. Each supported indice adds its own WHERE clause.
        /// Any other indice runs the base query with no WHERE and no user restriction.
        /// </summary>
        public List<ComboFatTipoTransacao> ComboRetornaListaFatTipoTransacao(int usuario, int indice = 0)
        {
            string sqlCommand = @"select TIPO_TRANSACAO as TipoTransacao, 
                                                        DES_TIPO_TRANSACAO as DesTipoTransacao
                                                    from FAT_TIPO_TRANSACAO ";

            // The restriction is computed before the switch but is appended only inside cases 0
            // and 1.
            string filtroUsuario = new UsuariosModulo().TransacoesPermitidasGrupoUsuarioSQL(usuario, "TIPO_TRANSACAO", true);

            // Filtros utilizado em mais de um app
            switch (indice)
            {
                case 0:
                    sqlCommand += @" where TIPO = 'E'
                                                        and UTILIZA_PECAS = 'S'
                                                        and ((INATIVO_CONSULTAS <> 'S') or (INATIVO_CONSULTAS is null)) ";
                    sqlCommand += filtroUsuario;
                    // Users lacking function permission 362 also lose the subtype 'D' entry codes.
                    // This condition is appended after the user restriction.
                    if (!new FuncoesGerais().PermissaoFuncao(usuario, 362))
                    {
                        sqlCommand += " AND SUBTIPO_TRANSACAO <> 'D' ";
                    }
                    break;

                // Output parts codes with subtype 'A'. No inactive filter is applied.
                case 1: // Ent acertos
                    sqlCommand +=
                        @" where SUBTIPO_TRANSACAO = 'A' and TIPO = 'S' AND UTILIZA_PECAS = 'S' " + filtroUsuario;
                    break;

            }

            return base.DbContext.ObterLista<ComboFatTipoTransacao>(sqlCommand);
        }

        /// <summary>
        /// Builds a list of codes with subtype and PIS/COFINS flag. Each non-null filter adds a
        /// bound condition, the user's restriction comes next, and the list is sorted by
        /// description.
        /// </summary>
        public List<ComboFatTipoTransacaoFI> ObterListaFatTipoTransacaoNotaEntradaInventario(
              int usuario, char? tipo, char? subtipoTransacao = null, char? utilizaPecas = null, char? utilizaDesclivre = null, bool somenteAtivoConsultas = false)
        {
            string sqlCommand =
                $@"select
	                                TIPO_TRANSACAO TipoTransacao,
	                                DES_TIPO_TRANSACAO DesTipoTransacao,
                                    SUBTIPO_TRANSACAO SubtipoTransacao,
                                    CALCULA_PIS_COFINS CalculaPisCofins
                                from
	                                FAT_TIPO_TRANSACAO
                                where
	                                TIPO_TRANSACAO is not null";

            // Each condition is appended only when its argument is non-null, so the bound
            // parameter is referenced only when a value exists for it.
            if (tipo != null)
                sqlCommand += $@" and TIPO = :Tipo";

            if (subtipoTransacao != null)
                sqlCommand += $@" and SUBTIPO_TRANSACAO = :SubtipoTransacao";

            if (utilizaPecas != null)
                sqlCommand += $@" and UTILIZA_PECAS = :UtilizaPecas";

            if (utilizaDesclivre != null)
                sqlCommand += $@" and UTILIZA_DESCLIVRE = :UtilizaDesclivre";

            if (somenteAtivoConsultas)
                sqlCommand += $@" and ((INATIVO_CONSULTAS is null) or (INATIVO_CONSULTAS = 'N'))";

            // Must come before the ORDER BY appended next, because it adds WHERE conditions.
            sqlCommand += new UsuariosModulo().TransacoesPermitidasGrupoUsuarioSQL(usuario, "TIPO_TRANSACAO", true);

            // Appended last, because ORDER BY has to follow every condition.
            sqlCommand += " order by DES_TIPO_TRANSACAO"; 

            return base.DbContext.ObterLista<ComboFatTipoTransacaoFI>(sqlCommand, new { tipo, utilizaPecas, utilizaDesclivre, subtipoTransacao });
        }

        /// <summary>
        /// Reads the whole row for one code into FatTipoTransacaoModel. Each column is aliased to
        /// the property name it fills, so a column missing from this list leaves that property at
        /// its default.
        /// </summary>
        public FatTipoTransacaoModel ObterRegistroFatTipoTransacao(string tipoTransacao)
        {
            string sql = @"SELECT 
						TIPO_TRANSACAO TipoTransacao,
						DES_TIPO_TRANSACAO DesTipoTransacao,
						TIPO Tipo,
						SUBTIPO_TRANSACAO SubtipoTransacao,
						ATUALIZA_DEMANDA AtualizaDemanda,
						VALORIZACAO Valorizacao,
						PCT_ACRESC_CUSTO_MED PctAcrescCustoMed,
						CALCULA_PIS_COFINS CalculaPisCofins,
						PEDIR_DADOS_NFGARANTIA PedirDadosNfgarantia,
						APLICA_PCT_ACRESC_CUSTOMED AplicaPctAcrescCustomed,
						UTILIZA_PECAS UtilizaPecas,
						UTILIZA_VEICULOS UtilizaVeiculos,
						UTILIZA_OFICINA UtilizaOficina,
						UTILIZA_DESPESAS UtilizaDespesas,
						UTILIZA_DESCLIVRE UtilizaDesclivre,
						COD_OPERACAO_ANP CodOperacaoAnp,
						IMPRIME_FATURA_NFE ImprimeFaturaNfe,
						GERAR_FICHA_INDIVIDUAL GerarFichaIndividual,
						ARMAZENAGEM Armazenagem,
						IPI_VENDA IpiVenda,
						UTILIZA_VEICULOS_NOVOS UtilizaVeiculosNovos,
						UTILIZA_VEICULOS_USADOS UtilizaVeiculosUsados,
						INATIVO_CONSULTAS InativoConsultas,
						COD_VEICULO_OBRIGATORIO CodVeiculoObrigatorio,
						IMPRIME_VENDEDOR ImprimeVendedor,
						ATUALIZA_DEMANDA_TRANSF AtualizaDemandaTransf,
						IMP_DESC_TTRANSA_NATOPER_DANFE ImpDescTtransaNatoperDanfe,
						MOV_MERCADORIA MovMercadoria,
						COD_FIN_NFE CodFinNfe,
						CALCULA_RETENCAO_PIS_COFINS CalculaRetencaoPisCofins,
						ENTRADA_INDUSTRIALIZACAO EntradaIndustrializacao,
						VENDA_A_ORDEM VendaAOrdem,
						DEPARTAMENTO_VEICULO DepartamentoVeiculo,
						COMPLPRECO_ATUALIZA_CUSTO_PECA ComplprecoAtualizaCustoPeca,
						PERTENCE_TERCEIROS_PODE_SAIR PertenceTerceirosPodeSair,
						SOMAR_IPI_PIS_COFINS_DEV_SAI SomarIpiPisCofinsDevSai,
						PRC_VENDA_EH_BASE_ICMS_DENTRO PrcVendaEhBaseIcmsDentro,
						SOMA_ICMS_NORMAL_CUSTO SomaIcmsNormalCusto,
						ORIGEM_CNAE OrigemCnae,
						ISENTO_PIS_COFINS_PECAS IsentoPisCofinsPecas,
						MARCAR_ITENS_CONFERE MarcarItensConfere,
						ESPERA_RETORNO EsperaRetorno,
						DESPESA_DE_OS DespesaDeOs,
						DESPESA_DE_VEICULO DespesaDeVeiculo,
						CALC_AUTOMATICO_PIS_COFINS CalcAutomaticoPisCofins,
						MARCA_CALCULAR_LIQUIDO MarcaCalcularLiquido,
						NOTA_ORDEM NotaOrdem,
						CHAMAR_VENDA_A_ORDEM ChamarVendaAOrdem,
						USA_PCT_ACRESC_DESC_TRAN UsaPctAcrescDescTran,
						AUTO_SOMA_ICMS_TOT_NOTA AutoSomaIcmsTotNota,
						AUTO_SOMA_ICMS_CUSTO_MEDIO AutoSomaIcmsCustoMedio,
						EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins,
						PERGUNTA_IMPORTA_ICMS_RETIDO PerguntaImportaIcmsRetido,
						CALCULA_RENTABILIDADE CalculaRentabilidade,
						DEPARTAMENTO_PECAS DepartamentoPecas,
						FAZER_PERGUNTA_I0499 FazerPerguntaI0499,
						FAZER_PERGUNTA_I0599 FazerPerguntaI0599,
						FAZER_PERGUNTA_I0600 FazerPerguntaI0600,
						IMP_ICMSRET_DESCRICAO ImpIcmsretDescricao,
						BLOQUEAR_ENTRADA_SEMICMST BloquearEntradaSemicmst,
						IMPRIME_CPF_VENDEDOR ImprimeCpfVendedor,
						APLICA_ACRESC_CUSTMED_PISCOF AplicaAcrescCustmedPiscof,
						PCT_ACRE_CUSMED_PISCOF PctAcreCusmedPiscof,
						GERA_NF_DL_ICMSST GeraNfDlIcmsst,
						BLOOUEAR_NF_SEMRATEIO BloouearNfSemrateio,
						FAZER_PERGUNTA_I0825 FazerPerguntaI0825,
						UTILIZA_CONTROLE_PATRIMONIAL UtilizaControlePatrimonial,
						RETORNO_ITEM_RECON RetornoItemRecon,
						TIPO_ARMAZENAGEM TipoArmazenagem,
						FECHA_TIPO_ARMAZENAGEM FechaTipoArmazenagem,
						DIASFAT_ARMAZENAGEM DiasfatArmazenagem,
						DIASAVISO_ARMAZENAGEM DiasavisoArmazenagem,
						INFO_DUPLICATA_XML_NFE InfoDuplicataXmlNfe,
						IMPRIME_NOME_VENDEDOR ImprimeNomeVendedor,
						TIPO_SERVICO_TERC TipoServicoTerc,
						NOTAS_DE_REMESSA NotasDeRemessa,
						PRT_REDUCAO_PISCOF PrtReducaoPiscof,
						CALCULA_PIS_COFINS_FPF CalculaPisCofinsFpf,
						EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins
					FROM FAT_TIPO_TRANSACAO 
					WHERE 
						TIPO_TRANSACAO = :tipoTransacao";

            // Obter maps the single row selected by the bound code.
            return this.DbContext.Obter<FatTipoTransacaoModel>(sql, new { tipoTransacao });
        }


        /// <summary>
        /// Returns TIPO_ARMAZENAGEM only for an output code with subtype 'D'. Any other code gives
        /// no row, so the nullable result covers that case.
        /// </summary>
        public char? VerificaTipoArmazenagem(string tipoTransacao)
        { 
            string sql = $@" select TIPO_ARMAZENAGEM
                                  from FAT_TIPO_TRANSACAO
                                 where TIPO_TRANSACAO = :tipoTransacao
                                   and  TIPO = 'S'
                                   and SUBTIPO_TRANSACAO = 'D'";
            return this.DbContext.ObterScalar<char?>(sql, new { tipoTransacao });
        }

        /// <summary>
        /// Checks that every space-separated code in transacoes appears among the user's permitted
        /// codes. A refusal either throws with the code and its description, or, when
        /// mostrarMensagem is false, shows up in the returned flag.
        /// </summary>
        public bool ValidaTransacaoGrupoUsuario(int usuario, string transacoes, bool mostrarMensagem = true, string complementoMsg = "")
        {
            string sqlCommand, transacoesPermitidas = null;
            bool retorno = true;

            // Trimming removes leading spaces, so the first token never begins at index 0. The
            // splitting below relies on that.
            transacoes = transacoes.Trim();

            // A user id of zero or less, or an empty list of codes, skips every check, and the
            // method returns true.
            if (usuario > 0 && !string.IsNullOrEmpty(transacoes))
            {
                var usuarioModulo = new GerUsuarioModulo();
                List<TransacoesPermitidasUsuarioGrupoModel> listaTransacoes = 
                    usuarioModulo.RetornaTransacoesPermitidasParaUsuario(usuario);

                // Having no permission records for a valid user is treated as an error, not as
                // "nothing allowed".
                if (listaTransacoes.Any())
                {
                    string transacao, transacoesDesc;
                    foreach (TransacoesPermitidasUsuarioGrupoModel item in listaTransacoes)
                    {
                        // The user's own list wins. The group list is used only when the trimmed
                        // user list is empty.
                        if ((transacoesPermitidas = item.TransacoesPermUsuario.Trim()).Length == 0)
                            transacoesPermitidas = item.TransacoesPermGrupo.Trim();

                        // Consumes transacoes one token at a time from the front, cutting at the
                        // first space. The last token is the remaining text.
                        while (!string.IsNullOrEmpty(transacoes))
                        {
                            int idxSpace = transacoes.IndexOf(' ');
                            if (idxSpace > 0)
                            {
                                transacao = transacoes.Substring(0, idxSpace);
                                transacoes = transacoes.Substring(idxSpace + 1);
                            }
                            else
                            {
                                transacao = transacoes;
                                transacoes = string.Empty;
                            }


                            // Padding both sides with spaces matches whole codes only. With a
                            // permitted list of "10 20 30", code "20" finds " 20 " and passes,
                            // while "2" looks for " 2 " and fails. Each token's check overwrites
                            // retorno.
                            retorno = (" " + transacoesPermitidas + " ").Contains(" " + transacao + " ");
                            if (!retorno && mostrarMensagem)
                            {

                                transacoesDesc = transacao;

                                // The description is read only to build the refusal message.
                                sqlCommand =
                                    "select DES_TIPO_TRANSACAO from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :transacao";
                                string descricaoTransacao = DbContext.ObterScalar<string>(sqlCommand,
                                    new { transacao = transacao });
                                // A refused code that has no description throws its own error
                                // before the permission message is built.
                                if (string.IsNullOrEmpty(descricaoTransacao))
                                    throw new BeltaroException("Erro ao Consultar descrição da transação",
                                        null, 412);
                                transacoesDesc = transacoesDesc + " - " + descricaoTransacao;
                                if (!string.IsNullOrEmpty(complementoMsg))
                                    complementoMsg = "\r\r" + complementoMsg;

                                // The complement, when present, is put on new lines after the
                                // message. The exception carries code 412, like the other errors
                                // in this method.
                                throw new BeltaroException(
                                    "Usuário não possui permissão para utilização da transação " +
                                    transacoesDesc + "!" + complementoMsg,
                                    null, 412);
                            }

                        }
                    }
                }
                else
                {
                    // Thrown only when the user id and codes are valid but no permission record
                    // came back.
                    throw new BeltaroException("Transações Permitidas não encontradas", 
                        null, 412);
                }
            }

            return retorno;
        }



        /// <summary>
        /// Returns the TIPO character of one code through ExecuteScalar with a non-nullable char.
        /// </summary>
        public char ObterTipoOperacao(string tipoTransacao)
        {
            string sql = $@" SELECT TIPO from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :tipoTransacao";

            return base.DbContext.ExecuteScalar<char>(sql, new { tipoTransacao = tipoTransacao });
        }

        /// <summary>
        /// True only for an entry code of the given subtype whose TIPO_ARMAZENAGEM is exactly "S".
        /// A missing row gives null, which yields false.
        /// </summary>
        public bool VerificaTipoArmazenagem(string tipoTransacao, char subtipoTransacao, IDbTransaction transaction = null)
        {
            string sqlCommand =
                 @"SELECT TIPO_ARMAZENAGEM
                         FROM FAT_TIPO_TRANSACAO
                         WHERE TIPO_TRANSACAO = :tipoTransacao
                           AND TIPO = 'E'
                           AND SUBTIPO_TRANSACAO = :subtipoTransacao";

            // The comparison is done as a string, so the column's text must be exactly "S".
            return base.DbContext.ObterScalar<string>(sqlCommand, new { tipoTransacao, subtipoTransacao }, transaction) == "S";
        }

        /// <summary>
        /// Returns SUBTIPO_TRANSACAO as text through Obter, not a scalar call. The optional
        /// transaction is passed through.
        /// </summary>
        public string RetornaSubtipoTransacao(string codigoTransacao, IDbTransaction transaction = null)
        {
            string sqlCommand = "SELECT SUBTIPO_TRANSACAO from FAT_TIPO_TRANSACAO where TIPO_TRANSACAO = :codigoTransacao";

            return base.DbContext.Obter<String>(sqlCommand, new { codigoTransacao = codigoTransacao }, transaction);
        }

        /// <summary>
        /// Reads DEPARTAMENTO_VEICULO as a nullable int, so an empty column or a missing row can
        /// come back as null.
        /// </summary>
        public int? BuscaDeptoVeiculoPelaTransacao(string tipoTransacao)
        {
            string sqlCommand =
                @" select DEPARTAMENTO_VEICULO 
                     from FAT_TIPO_TRANSACAO 
                    where TIPO_TRANSACAO = :tipoTransacao ";

            return this.DbContext.ObterScalar<int?>(sqlCommand, new { tipoTransacao = tipoTransacao });
        }

        /// <summary>
        /// Only indice 0 sets a command: active entry codes with UTILIZA_DESCLIVRE 'S', narrowed to
        /// filtro.Usuario's permitted codes.
        /// </summary>
        public SelRegistro SelRegistroTipoTransacaoPermitidas(SelRegistroTipoTransacaoPermitidasRequest filtro,
           int indice = 0, bool multiplaEscolha = false)
        {
            string sqlCommand;
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = filtro.Selecionados;

            // The restriction is computed whatever indice is, even though only the indice 0 query
            // uses it.
            string restricao = new UsuariosModulo().TransacoesPermitidasGrupoUsuarioSQL(
                filtro.Usuario, "TIPO_TRANSACAO", true);

            // The key is set back to non-string here, overriding the default set above.
            if (indice == 0)
            {
                selRegistro.fChaveTipoString = false;
                selRegistro.fCampoChave = "Cód.";
                selRegistro.fCampoDescricao = "Descrição";
                selRegistro.Colunas = new[] { "Cód.", "Descrição" };

                sqlCommand = 
                    @"select TIPO_TRANSACAO, 
                                                         DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                  where TIPO_TRANSACAO IS NOT NULL 
                                                     and (UTILIZA_DESCLIVRE = 'S')  
                                                     and ((INATIVO_CONSULTAS is null)
                                                      or  (INATIVO_CONSULTAS = 'N'))
                                                     and TIPO = 'E'
                                                " + restricao + " ";

                selRegistro.fCommandText = sqlCommand;
            }
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Static picker over every non-null code, active or not. It takes the preselected text
        /// directly and uses ';' between fields.
        /// </summary>
        public static SelRegistro SelRegistroTipoTransacaoRennotiaParametros(string selecionados, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new[] { "Cód.", "Descrição" };

            selRegistro.fCommandText = 
                @"select TIPO_TRANSACAO, 
                                                         DES_TIPO_TRANSACAO 
                                                    from FAT_TIPO_TRANSACAO 
                                                   WHERE TIPO_TRANSACAO IS NOT NULL";

            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fSelecionados = selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// True only when UTILIZA_CONTROLE_PATRIMONIAL is exactly "S". Null or any other value
        /// gives false.
        /// </summary>
        public bool ObterUtilizaControlePatimonial(string tipoTransacao, IDbTransaction transaction = null)
        {
            string sqlCommand =
                @"SELECT UTILIZA_CONTROLE_PATRIMONIAL 
                               FROM FAT_TIPO_TRANSACAO
                              WHERE TIPO_TRANSACAO = :tipoTransacao";

            // The optional transaction lets the flag be read inside the caller's transaction.
            return base.DbContext.ExecuteScalar<string>(sqlCommand, new { tipoTransacao }, transaction) == "S";
        }

        /// <summary>
        /// Paged search over the shared transaction query. Tipo and SubTipo from the request's
        /// extra data decide which bound conditions the SQL contains.
        /// </summary>
        public SQLPaginacaoResultado<TipoTransacaoDadosFiltro> ObterFatTipoTransacaoPaginado(
            SQLPaginacaoRequest<TipoTransacaoDadosFiltro, TipoTransacaoDadosAdicional> request)
        {
            // "TIPO_TRANSACAO" is passed to the paging helper together with the SQL, and true is
            // passed as its third argument.
            return new SQLPaginacao().SQLPaginationExecute<TipoTransacaoDadosFiltro, TipoTransacaoDadosAdicional, TipoTransacaoDadosFiltro>(request,
                SqlSelRegistroTransacao(request.DadosAdicionais.Tipo, request.DadosAdicionais.SubTipo),
                true, "TIPO_TRANSACAO");

        }

        public List<TipoTransacaoDadosFiltro> ObterListaFatTipoTransacao(TipoTransacaoDadosAdicional request)
        {
            List<TipoTransacaoDadosFiltro> retorno = new List<TipoTransacaoDadosFiltro>
            {
                new TipoTransacaoDadosFiltro
                {
                    TipoTransacao = "TODOS",
                    DesTipoTransacao = "Todos"
                }
            };

            // The request object is passed as the parameter source, so its Tipo and SubTipo fill
            // :Tipo and :SubTipo when the SQL contains them.
            retorno.AddRange(base.DbContext.ObterLista<TipoTransacaoDadosFiltro>(
                    SqlSelRegistroTransacao(request.Tipo, request.SubTipo), request));

            return retorno;
        }

        /// <summary>
        /// Static picker with four columns built on the shared query. pFiltro is both the
        /// preselection source and the parameter object for the optional bound filters.
        /// </summary>
        public static SelRegistro SelRegistroFatTipoTransacao(SelRegistroTipoTransacao pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ";";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fMultiplaEscolha = pFiltro.MultiplaEscolha.GetValueOrDefault();
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new[] { "Cód.", "Descrição", "Tipo", "Sub-Tipo" };
            // The captions follow the column order of the query: code, description, TIPO and
            // subtype.
            selRegistro.fCommandText = SqlSelRegistroTransacao(pFiltro.Tipo, pFiltro.SubTipo);
            selRegistro.fIndice = 0;

            selRegistro.fSelecionados = pFiltro.Selecionados;
            // Assigned before execute, so :Tipo and :SubTipo can be bound from pFiltro.
            selRegistro.Parameters = pFiltro;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Builds the shared SQL used by the paged search, the plain list and the static picker.
        /// Inactive rows are always excluded, and Tipo and SubTipo add bound conditions only when
        /// non-null.
        /// </summary>
        private static string SqlSelRegistroTransacao(char? tipo, char? subTipo)
        {
            // Coalesce maps a null INATIVO_CONSULTAS to 'N', so null rows count as active. Any
            // value other than 'N', such as 'S', is excluded.
            string sql =
                $@"select TIPO_TRANSACAO TipoTransacao, 
                               DES_TIPO_TRANSACAO DesTipoTransacao,
                               TIPO,
                               SUBTIPO_TRANSACAO SubtipoTransacao
                          from FAT_TIPO_TRANSACAO
                         where TIPO_TRANSACAO IS NOT NULL 
                           and coalesce(INATIVO_CONSULTAS,'N') = 'N' ";

            // Appending a placeholder only for a non-null argument means a null filter needs no
            // parameter value. For example, tipo 'E' with subTipo null adds only "and TIPO =
            // :Tipo".
            if (tipo != null)
                sql += " and TIPO = :Tipo ";
            if (subTipo != null)
                sql += " and SUBTIPO_TRANSACAO = :SubTipo ";

            return sql;
        }

        /// <summary>
        /// Returns NOTA_ORDEM as a nullable char for one code.
        /// </summary>
        public char? RetornaNotaOrdemTransacao(string tipoTransacao)
        {
            string sql =
                @"SELECT NOTA_ORDEM 
                        FROM FAT_TIPO_TRANSACAO 
                        WHERE TIPO_TRANSACAO = :tipoTransacao ";

            return base.DbContext.ExecuteScalar<char?>(sql, new { tipoTransacao = tipoTransacao });
        }

        /// <summary>
        /// Returns ATUALIZA_DEMANDA as text, inside the caller's transaction when one is given.
        /// </summary>
        public string ObterAtualizaDemandaTransacao(string tipoTransacao, IDbTransaction transaction = null)
        {
            string sqlCommand =
                @"SELECT ATUALIZA_DEMANDA 
                               FROM FAT_TIPO_TRANSACAO
                              WHERE TIPO_TRANSACAO = :tipoTransacao";

            return base.DbContext.ObterScalar<string>(sqlCommand, new { tipoTransacao }, transaction);
        }
        
        /// <summary>
        /// Returns MARCAR_ITENS_CONFERE as text, inside the caller's transaction when one is given.
        /// </summary>
        public string ObterConferenciaTransacao(string tipoTransacao, IDbTransaction transaction = null)
        {
            string sqlCommand =
                @"SELECT MARCAR_ITENS_CONFERE 
                               FROM FAT_TIPO_TRANSACAO
                              WHERE TIPO_TRANSACAO = :tipoTransacao";

            return base.DbContext.ObterScalar<string>(sqlCommand, new { tipoTransacao }, transaction);
        }

        /// <summary>
        /// The selected column is itself filtered to 'S', so any non-empty result means the code
        /// exists with subtype 'N' and storage flag 'S'.
        /// </summary>
        public bool ValidaEhNfArmazem(string codigoTransacao, IDbTransaction transaction = null)
        {
          return !string.IsNullOrEmpty(this.DbContext.Obter<string>(@"select TIPO_ARMAZENAGEM
                                               from FAT_TIPO_TRANSACAO
                                              where TIPO_TRANSACAO = :codigoTransacao
                                                and SUBTIPO_TRANSACAO = 'N'
                                                and TIPO_ARMAZENAGEM = 'S'", new { codigoTransacao }, transaction));
        }

        // Tipo & Tipo Origem, possuem diferenças no tipo de rertonez via grid.
        public SelRegistro SelRegistroTipoTransacaoPorTipo(SelregistroTipoTransacaoPorTipoRequest pFiltro)
        {
            // Single-choice picker of every code whose TIPO equals pFiltro's Tipo, with a
            // non-string key and no inactive filter.
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fCaption = "Seleção Tipo Transação";
            selRegistro.Colunas = new[] { "Cód.", "Descrição" };
            // :Tipo has no default, so the Parameters object assigned below has to supply it.
            selRegistro.fCommandText =
                $@"
                                    Select TIPO_TRANSACAO, DES_TIPO_TRANSACAO  
                                      from FAT_TIPO_TRANSACAO 
                                     where TIPO = :Tipo";
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            // REV:2062
            selRegistro.fSelecionados = pFiltro.Selecionados;
            // Assigned before execute, so :Tipo can be bound from pFiltro.
            selRegistro.Parameters = pFiltro;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Like SelRegistroTipoTransacaoPorTipo, but excludes subtype 'D' and sorts by code.
        /// </summary>
        public SelRegistro SelRegistroFatTipoTransacaoOrigem(SelregistroTipoTransacaoPorTipoRequest pFiltro)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fCampoChave = "Cód.";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new[] { "Cód.", "Descrição" };
            // On Oracle the codes are listed in descending order, and on other databases in the
            // default ascending order. This is the only place in this module where the SQL depends
            // on IsOracle().
            selRegistro.fCommandText = $@"
                                  SELECT TIPO_TRANSACAO, DES_TIPO_TRANSACAO
                                    FROM FAT_TIPO_TRANSACAO
                                   WHERE TIPO = :Tipo
	                                 AND SUBTIPO_TRANSACAO <> 'D' 
                                     ORDER BY 1 {(base.DbContext.IsOracle() ? " DESC " : "")}";

            selRegistro.fIndice = 0;
            // REV:2330
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.Parameters = pFiltro;
            selRegistro.execute();
            return selRegistro;
        }
    }
}
