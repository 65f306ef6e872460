/*
 * Brings the database structure up to date by running update scripts, in two ways. Atualizar walks
 * the legacy list and runs an item's script only after a check: a plain query, a tag registered
 * earlier in the pass, an expected scalar value, or a key test. AtualizarGUID walks versioned
 * lists and compares each script's version rule with the database version. It then runs a script,
 * records its GUID without running it, or skips it, and stores failures in an error table while
 * GerDBVersao marks the run as active. Every statement first passes through ToSqlServer, which
 * blanks scripts meant for another database and rewrites Oracle-style SQL for SQL Server or wraps
 * it for Oracle. The static counters are shared by both processes, reset at the start of each and
 * reported in the closing log.
 */
using MelveLin.DTO.Models.Updates;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral
{
    public static class AtualizarBase
    {
        /// <summary>
        /// Tags registered during the current Atualizar pass by items whose check chose to run
        /// their script. A [TAG] item runs only if an earlier item in list order registered its
        /// tag.
        /// </summary>
        private static List<string> ListaTags;
        /// <summary>
        /// Counters shared by Atualizar and AtualizarGUID and reset at the start of each;
        /// ScriptsAnalisados counts every item visited, including those skipped for another
        /// database.
        /// </summary>
        private static int ScriptsAnalisados;
        /// <summary>
        /// Incremented for non-SELECT statements that ran without an exception and for each GUID
        /// script that succeeded.
        /// </summary>
        private static int ScriptsExecutados;
        /// <summary>
        /// Incremented when an auxiliary query, a non-SELECT statement or a GUID script throws;
        /// failing SELECT checks are not counted.
        /// </summary>
        private static int ScriptsComErro;

        /// <summary>
        /// Has no exception handling of its own, so an error thrown outside the helpers' catches,
        /// such as one from ToSqlServer or a malformed [TAG] select, ends the whole pass.
        /// </summary>
        public static void Atualizar()
        {
            // Reset on every pass, so tags never carry over between runs.
            ListaTags = new List<string>();
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel() { Descricao = "Iniciando atualização de scripts no processo antigo", Processo = EnumListaProcessos.Sistema, Operacao = EnumOperacoes.ATUALIZACAO }, EnumListaSeveridades.Debug);

            ScriptsAnalisados = 0;
            ScriptsExecutados = 0;
            ScriptsComErro = 0;

            // Items are handled strictly in list order and the first matching branch below decides
            // the check. An item's RegistrarTag is added before its script runs, whether or not
            // the script then succeeds.
            foreach (ScriptsModel item in ScriptsAtualizacao.GetLista())
            {
                ScriptsAnalisados++;

                // An item bound to one database type is skipped on any other, but it has already
                // been counted as analysed.
                if (!string.IsNullOrEmpty(item.Exclusivo))
                {
                    if (Conexao.BancoDados() != item.Exclusivo)
                        continue;
                }

                #region TAG

                //======================================================================================================
                // UTILIZADO PARA CONTROLAR CASOS ONDE É NECESSÁRIO EXECUTAR UMA ALTERAÇÃO OU RETIRAR UMA COLUNA QUE FAZ PARTE DE UM SELECT EM MAIS DE UM LUGAR
                //
                if (item.Select.StartsWith("[TAG]"))
                {
                    // The tag is the text after the first '=', so '[TAG]=COL_X' gives 'COL_X'. A
                    // [TAG] item runs only when that tag is already listed, and it may register
                    // another tag to chain further items.
                    string tag = item.Select.Split('=')[1].Trim();

                    if (ListaTags.Contains(tag))
                    {
                        if (!string.IsNullOrWhiteSpace(item.RegistrarTag))
                            ListaTags.Add(item.RegistrarTag);

                        ExecutaScript(item.Script, item.Auxiliar, item.ForcarMaiusculas);
                    }
                }

                //
                // UTILIZADO PARA CONTROLAR CASOS ONDE É NECESSÁRIO EXECUTAR UMA ALTERAÇÃO OU RETIRAR UMA COLUNA QUE FAZ PARTE DE UM SELECT EM MAIS DE UM LUGAR
                //======================================================================================================

                #endregion

                #region VALORES

                //=======================================================================================================
                // ESSE TRECHO DE CODIGO É UTILIZADO PARA COLOCAR COMO DEFAULT VALORES QUE SÓ SERÃO DEFINIDOS NA HORA QUE O SCRIPT FOR EXECUTADO
                //
                else if (item.Select.StartsWith("="))
                {
                    // Select has the form '=<value> =<query>'. The query starts two characters
                    // after the second '=', and the expected value is the text between the two
                    // signs without its last character, trimmed. For '=1 =SELECT COUNT(*) FROM T'
                    // the query is 'SELECT COUNT(*) FROM T' and the value is '1'. The script runs
                    // when the scalar differs from that value or when the query fails.
                    if (ValidaResultadoDoSelect(item.Select.Substring(item.Select.Substring(1).IndexOf("=") + 2), item.Select.Substring(1, (item.Select.Substring(1).IndexOf("=") + 1) - 2).Trim()))
                    {
                        if (!string.IsNullOrWhiteSpace(item.RegistrarTag))
                            ListaTags.Add(item.RegistrarTag);

                        ExecutaScript(item.Script, item.Auxiliar, item.ForcarMaiusculas);
                    }
                }

                //
                // ESSE TRECHO DE CODIGO É UTILIZADO PARA COLOCAR COMO DEFAULT VALORES QUE SÓ SERÃO DEFINIDOS NA HORA QUE O SCRIPT FOR EXECUTADO
                //=======================================================================================================

                #endregion

                #region CHAVE

                //=======================================================================================================
                //ESSE TRECHO DE CODIGO É UTILIZADO PARA VER SE EXISTE ALGUMA ALTERAÇÃO DE CHAVE, PARA QUE O MESMO SEJA EXECUTADO
                //
                else if (item.Select.Contains(ScriptsAtualizacao.SelKey))
                {
                    // The key query must return a column C; the script runs when C is 0 or when
                    // the check fails.
                    if (ValidaChave(item.Select))
                    {
                        if (!string.IsNullOrWhiteSpace(item.RegistrarTag))
                            ListaTags.Add(item.RegistrarTag);

                        ExecutaScript(item.Script, item.Auxiliar, item.ForcarMaiusculas);
                    }
                }

                //
                //ESSE TRECHO DE CODIGO É UTILIZADO PARA VER SE EXISTE ALGUMA ALTERAÇÃO DE CHAVE, PARA QUE O MESMO SEJA EXECUTADO
                //=======================================================================================================

                #endregion

                #region PADRÃO

                //=======================================================================================================
                // ESSE TRECHO DE CODIGO É DE UMA ATUALIZAÇÃO PADRÃO, ONDE SE BUSCA AS TABELAS E COLUNAS E VERIFICA SE AS MESMAS FORAM ATUALIZADAS
                //
                else if (ExecutaScript(item.Select) == 0)
                {
                    // For a plain check query the script runs when ExecutaScript returns 0, and it
                    // also returns 0 when the check throws, so a broken check leads to running the
                    // script.
                    if (!string.IsNullOrWhiteSpace(item.RegistrarTag))
                        ListaTags.Add(item.RegistrarTag);

                    ExecutaScript(item.Script, item.Auxiliar, item.ForcarMaiusculas);
                }

                //
                // ESSE TRECHO DE CODIGO É DE UMA ATUALIZAÇÃO PADRÃO, ONDE SE BUSCA AS TABELAS E COLUNAS E VERIFICA SE AS MESMAS FORAM ATUALIZADAS
                //=======================================================================================================

                #endregion
            }

            SisLogSingleton.GravarLogAsync(new SisLogBaseModel() { Descricao = $"Atualização de scripts no processo antigo concluída: {ScriptsAnalisados} scripts analisados, {ScriptsExecutados} executados com sucesso e {ScriptsComErro} executados com erro", Processo = EnumListaProcessos.Sistema, Operacao = EnumOperacoes.ATUALIZACAO }, EnumListaSeveridades.Debug);
        }

        /// <summary>
        /// With scriptsCriticos false, the GUID511 to GUID519 lists are run in that order. With
        /// true, the last execution date is stamped first and then the release list is run.
        /// </summary>
        public static void AtualizarGUID(bool scriptsCriticos)
        {
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel() { Descricao = "Iniciando atualização de scripts " + (scriptsCriticos ? "críticos" : string.Empty) + " no processo novo (com GUID)", Processo = EnumListaProcessos.Sistema, Operacao = EnumOperacoes.ATUALIZACAO }, EnumListaSeveridades.Debug);

            ScriptsAnalisados = 0;
            ScriptsExecutados = 0;
            ScriptsComErro = 0;

            try
            {
                // Sets the connection's internal flag before any query of this run; the helpers
                // below set it again before each statement they execute.
                Conexao.GetInstance().setInternal(true);

                // Read once, so every version rule in the loop is compared with this value even if
                // earlier scripts change the database.
                string versaoBancoDados = new GerDBVersaoModulo(null).ObterVersaoBancoDados();

                List<ScriptsGUIDModel> scripts = new List<ScriptsGUIDModel>();
                if (!scriptsCriticos)
                {
                    scripts.AddRange(ScriptsAtualizacaoGUID511.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID512.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID513.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID514.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID515.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID516.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID517.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID518.GetLista());
                    scripts.AddRange(ScriptsAtualizacaoGUID519.GetLista());
                }
                else
                {
                    new GerDBVersaoModulo(null).AtualizaDtaUltimaExecucaoGerDbVersao();
                    scripts = ScriptsRelease.GetLista();
                }

                // Marks scripts as running in GerDBVersao; it is set back to 'N' both after the
                // loop and in the catch, so an exception in the loop does not leave the flag on.
                new GerDBVersaoModulo(null).DefineExecutandoScriptsGerDbVersao('S');

                foreach (var scriptModel in scripts)
                {
                    ScriptsAnalisados++;
                    // 'S' runs the script, 'N' records its GUID without running it, and 'L' leaves
                    // it unrecorded so it is evaluated again on the next run.
                    var condicaoExecucaoVersao = TrataVersao(scriptModel.VersaoDB, versaoBancoDados);

                    if (!string.IsNullOrEmpty(scriptModel.Exclusivo))
                    {
                        if (Conexao.BancoDados() != scriptModel.Exclusivo)
                        {
                            // A script bound to another database is never run here; unless its
                            // rule gives 'L', its GUID is recorded so it is not evaluated again.
                            if (condicaoExecucaoVersao != 'L')
                            {
                                if (ValidaGuid(scriptModel.Guid))
                                    GravaGuidSemExecutar(scriptModel);
                            }
                            continue;
                        }
                    }

                    if (condicaoExecucaoVersao == 'S')
                    {
                        // ValidaGuid is true only when the GUID has no execution record (or the
                        // lookup fails), so scripts already recorded are passed over.
                        if (ValidaGuid(scriptModel.Guid))
                        {
                            ExecutaScriptGUID(scriptModel);
                        }
                    }
                    else if (condicaoExecucaoVersao != 'L')
                    {
                        if (ValidaGuid(scriptModel.Guid))
                            GravaGuidSemExecutar(scriptModel);
                    }
                }

                new GerDBVersaoModulo(null).DefineExecutandoScriptsGerDbVersao('N');
                // Triggers are recompiled only when the loop ends without an exception reaching
                // this method.
                RecompilarTriggers();
            }
            catch (Exception ex)
            {
                // An exception escaping the loop, such as one from ToSqlServer inside
                // ExecutaScriptGUID, ends the run here; later scripts are not analysed and
                // triggers are not recompiled.
                new GerDBVersaoModulo(null).DefineExecutandoScriptsGerDbVersao('N');

                // A failure to log is swallowed so the closing summary below is still reached.
                try
                {
                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                    {
                        Descricao = $"Ocorreu um erro na atualização de scripts {(scriptsCriticos ? "críticos" : string.Empty)}: {ex.Message}\n\n{ex.InnerException}",
                        Processo = EnumListaProcessos.Sistema,
                        Operacao = EnumOperacoes.ATUALIZACAO
                    }, EnumListaSeveridades.Critico);
                }
                catch { }
            }

            SisLogSingleton.GravarLogAsync(new SisLogBaseModel() { Descricao = $"Atualização de scripts {(scriptsCriticos ? "críticos" : string.Empty)} no processo novo concluída: {ScriptsAnalisados} scripts analisados, {ScriptsExecutados} executados com sucesso e {ScriptsComErro} executados com erro.", Processo = EnumListaProcessos.Sistema, Operacao = EnumOperacoes.ATUALIZACAO }, EnumListaSeveridades.Debug);
        }

        public static string ExecutaScriptsCriticosAsync()
        {
            // The task is started and not awaited, so the caller gets the message at once and
            // results show up only in the log.
            Task.Run(() => AtualizarGUID(true));
            return "Execução de scripts críticos foi iniciada em segundo plano.";
        }

        /// <summary>
        /// Removes the first '.' from both versions and reads them as integers, so '5.19' becomes
        /// 519; the first two characters of the rule are always taken as its operator.
        /// </summary>
        private static char TrataVersao(string sVersaoScript, string sVersaoBD)
        {
            try
            {
                // An empty rule always runs.
                if (sVersaoScript == string.Empty)
                {
                    return 'S';
                }

                sVersaoBD = sVersaoBD.Remove(sVersaoBD.IndexOf('.'), 1);
                // Because only the dot is removed, '5.2' becomes 52 and compares below '5.19'
                // (519).
                int iVersaoBD = Convert.ToInt32(sVersaoBD);
                string Simbolo = sVersaoScript.Substring(0, 2);
                string temp = sVersaoScript.Substring(2, sVersaoScript.Length - 2);
                int iVersaoScript = Convert.ToInt32(temp.Remove(temp.IndexOf('.'), 1));

                // With database 5.19, the rule '>=5.15' (515) gives 'N' because 519 >= 515; with
                // database 5.10 (510) the same rule gives 'S'.
                if (Simbolo == ">=")
                {
                    if (iVersaoBD >= iVersaoScript)
                    {
                        return 'N';
                    }
                    return 'S';
                }
                else if (Simbolo == "<<")
                {
                    // With database 5.19, the rule '<<5.20' gives 'L' because 519 < 520; from 5.20
                    // upward it gives 'S'.
                    if (iVersaoBD < iVersaoScript)
                    {
                        return 'L';
                    }
                    return 'S';
                }
                else if (iVersaoScript == iVersaoBD)
                {
                    // Any other two-character prefix, such as '==5.19', compares exactly: equal
                    // gives 'S', a higher database version gives 'N' and a lower one gives 'L'.
                    return 'S';
                }
                else if (iVersaoBD > iVersaoScript)
                {
                    return 'N';
                }
                return 'L';
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // Null or malformed input falls back to running the script; this includes a rule
                // whose text after the first two characters has no '.'.
                return 'S';
            }
        }

        /// <summary>
        /// When auxiliar is set, its scalar result, read after uppercasing and conversion, replaces
        /// the format item {0} in the script. The script must then hold no other braces, or
        /// String.Format throws. Any failure in this step counts as an error and the script is not
        /// run.
        /// </summary>
        private static int ExecutaScript(string script, string auxiliar, bool forcarMaiusculas = true)
        {
            if (!string.IsNullOrEmpty(auxiliar))
            {
                try
                {
                    string scriptAuxiliar = ToSqlServer(auxiliar, true, false);
                    string autoIncremento = Conexao.GetInstance().GetScalar<string>(scriptAuxiliar);

                    script = String.Format(script, autoIncremento);
                }
                catch (Exception ex)
                {
                    ScriptsComErro++;
                    Console.Write(ex.Message);
                    return 0;
                }
            }

            return ExecutaScript(script, forcarMaiusculas);
        }

        /// <summary>
        /// True means the GUID has no execution record and may be run or recorded; a lookup failure
        /// also returns true. When the text contains 'GUID_', its first five characters are
        /// dropped, so 'GUID_ABC' is looked up as 'ABC'.
        /// </summary>
        private static bool ValidaGuid(string guid)
        {
            try
            {
                if (guid.Contains("GUID_"))
                    guid = guid.Substring(5, guid.Length - 5);

                GerSqlExecutadoModulo sqlModulo = new GerSqlExecutadoModulo();

                return sqlModulo.GetSqlExecutado(guid).Count == 0;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// True, meaning run the script, when the converted query's scalar differs from resultado
        /// or when the query throws.
        /// </summary>
        private static bool ValidaResultadoDoSelect(string lScript, string resultado)
        {
            try
            {
                var lScpTemp = ToSqlServer(lScript);
                return Conexao.GetInstance().GetScalar<string>(lScpTemp) != resultado;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// ToSqlServer runs outside the try, so its exceptions reach the caller. Only statements
        /// that do not start with SELECT are counted as executed or failed, which keeps check
        /// queries out of the totals.
        /// </summary>
        private static int ExecutaScript(string lScript, bool forcarMaiusculas = true)
        {
            string scriptTemp = ToSqlServer(lScript, forcarMaiusculas);
            try
            {
                Conexao.GetInstance().setInternal(true);
                int value = Conexao.GetInstance().ManipulasiData(scriptTemp);
                if (!scriptTemp.ToUpper().StartsWith("SELECT"))
                    ScriptsExecutados++;
                // Returns ManipulasiData's value, and 0 on any exception, which Atualizar's plain
                // check treats as a reason to run the script.
                return value;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                if (scriptTemp.ToUpper().StartsWith("SELECT"))
                    return 0;
                ScriptsComErro++;
                return 0;
            }
        }

        /// <summary>
        /// On success the GUID is stored with the encrypted script text and any earlier error
        /// record for it is deleted, so the script is not run again. The model's own Guid is
        /// rewritten when the 'GUID_' prefix is stripped.
        /// </summary>
        private static int ExecutaScriptGUID(ScriptsGUIDModel model)
        {
            // Conversion happens before the try, so a conversion error is not recorded against the
            // GUID and escapes to AtualizarGUID.
            string scriptTemp = ToSqlServer(model.Script, model.ForcarMaiusculas);
            try
            {
                Conexao.GetInstance().setInternal(true);
                int value = Conexao.GetInstance().ManipulasiData(scriptTemp);
                if (model.Guid.Contains("GUID_"))
                    model.Guid = model.Guid.Substring(5, model.Guid.Length - 5);
                GerSqlExecutadoModel sqlExecutado = new GerSqlExecutadoModel()
                {
                    GuidSql = model.Guid,
                    DtaExecucao = DateTime.Now,
                    SqlExecutado = CNPUtils.EncriptarDados(model.Script)
                };

                var sqlModulo = new GerSqlExecutadoModulo();
                sqlModulo.PostSqlExecutado(sqlExecutado);
                new GerSqlExecutadoErroModulo().DeleteIdSqlExecutadoErro(sqlExecutado.GuidSql);

                ScriptsExecutados++;
                return value;
            }
            catch (Exception ex)
            {
                ScriptsComErro++;
                try
                {
                    // With UsarTry a failing script is recorded as executed, so it is never
                    // retried, though it still counts as an error.
                    if (model.UsarTry)
                    {
                        GravaGuidSemExecutar(model);
                        return 0;
                    }
                    Console.Write(ex.Message);

                    // A BeltaroException is stored through its error object, and any other
                    // exception through ToString.
                    var exMsg = ex.GetType() == typeof(ExceptionManager.BeltaroException) ? ((ExceptionManager.BeltaroException)ex).GetErrorObject().ToString() : ex.ToString();

                    if (model.Guid.Contains("GUID_"))
                        model.Guid = model.Guid.Substring(5, model.Guid.Length - 5);

                    GerSqlExecutadoErroModel sqlExecutado = new GerSqlExecutadoErroModel()
                    {
                        GuidSql = model.Guid,
                        DtaExecucao = DateTime.Now,
                        SqlExecutado = CNPUtils.RemoveEspacosExtras(model.Script),
                        Erro = exMsg.ToString()
                    };

                    var sqlModulo = new GerSqlExecutadoErroModulo();
                    // Deleting before inserting keeps one error record per GUID. With no execution
                    // record, ValidaGuid stays true and the script is tried again on the next run.
                    sqlModulo.DeleteIdSqlExecutadoErro(sqlExecutado.GuidSql);
                    sqlModulo.PostSqlExecutadoErro(sqlExecutado);

                    return 0;
                }
                catch
                {
                    // Failures while recording the error are swallowed; the GUID then has no
                    // execution record and is retried on the next run.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Stores an execution record without running the script, which makes ValidaGuid false for
        /// it from then on, and clears any error record. Failures only reach the console, leaving
        /// the GUID to be evaluated again.
        /// </summary>
        private static void GravaGuidSemExecutar(ScriptsGUIDModel model)
        {
            try
            {
                Conexao.GetInstance().setInternal(true);
                if (model.Guid.Contains("GUID_"))
                    model.Guid = model.Guid.Substring(5, model.Guid.Length - 5);
                GerSqlExecutadoModel sqlExecutado = new GerSqlExecutadoModel()
                {
                    GuidSql = model.Guid,
                    DtaExecucao = DateTime.Now,
                    SqlExecutado = CNPUtils.EncriptarDados(model.Script)
                };

                var sqlModulo = new GerSqlExecutadoModulo();
                sqlModulo.PostSqlExecutado(sqlExecutado);
                new GerSqlExecutadoErroModulo().DeleteIdSqlExecutadoErro(sqlExecutado.GuidSql);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Passes the date to the error module's delete; any failure is written to the console and
        /// not rethrown.
        /// </summary>
        public static void LimpaTabelaSqlErros(DateTime data)
        {
            try
            {
                var sqlModulo = new GerSqlExecutadoErroModulo();
                sqlModulo.DeleteSqlExecutadoErro(data);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// The query must map to ScriptIntModel. The script runs when its C is 0, or when the query
        /// or mapping fails, including a null result.
        /// </summary>
        private static bool ValidaChave(string lScript)
        {
            try
            {
                var lScpTemp = ToSqlServer(lScript);
                var result = Conexao.GetInstance().Obter<ScriptIntModel>(lScpTemp, false);
                return result.C == 0;
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Returns the statement to run on the current database, or an empty string when the script
        /// carries a marker for another one: {INTERBASE} always, {SQLSERVER} on Oracle, {ORACLE}
        /// elsewhere. Callers still pass that empty string on to execution. lBarramento only
        /// narrows which Oracle statements get wrapped.
        /// </summary>
        public static string ToSqlServer(string lScript, bool forcarMaiusculas = true, bool lBarramento = false)
        {
            if (forcarMaiusculas)
            {
                // Uppercasing comes first, so the marker and keyword tests below expect uppercase
                // text unless forcarMaiusculas is false.
                lScript = lScript.ToUpper();
            }

            if (lScript.Contains("{INTERBASE}"))
            {
                return string.Empty;
            }

            if (lScript.ToUpper().Contains("CHECK_CONSTRAINT"))
            {
                // Expects 'CHECK_CONSTRAINT <column> <table>;'. For 'CHECK_CONSTRAINT COL TABELA;'
                // the slice is 'COL TABELA;', checkName is 'COL' and tableName is 'TABELA'. This
                // branch comes before the database markers are handled, so it covers both
                // databases itself.
                string checkColumm = lScript.Substring(lScript.IndexOf("CHECK_CONSTRAINT") + 17, lScript.IndexOf(';') - (lScript.IndexOf("CHECK_CONSTRAINT") + 16));
                string checkName = checkColumm.Substring(0, checkColumm.IndexOf(' ')).Trim();
                string tableName = checkColumm.Substring(checkColumm.IndexOf(checkName) + checkName.Length, checkColumm.IndexOf(';') - (checkColumm.IndexOf(checkName) + checkName.Length)).Trim();
                string sqlCheck;

                if (Conexao.BancoDados() == "ORACLE")
                {
                    sqlCheck = " SELECT cc.CONSTRAINT_NAME CONSTRAINT_NAME \n" +
                               "                               from USER_CONS_COLUMNS CC, USER_CONSTRAINTS C \n" +
                               "                               WHERE CC.CONSTRAINT_NAME = C.CONSTRAINT_NAME\n" +
                              $"                               AND CC.TABLE_NAME = '{tableName.Replace("'", "''")}'\n" +
                              $"                               AND CC.COLUMN_NAME = '{checkName.Replace("'", "''")}'\n" +
                               "                               AND C.CONSTRAINT_TYPE = 'C' \n" +
                               "                               AND C.CONSTRAINT_NAME NOT LIKE  'SYS_%' ";
                }
                else
                {
                    // On SQL Server the check constraint is found by its definition text
                    // containing '<column>]' on the named table.
                    sqlCheck = " SELECT O.NAME CONSTRAINT_NAME\n" +
                              $"                               FROM SYSOBJECTS O \n" +
                              $"                               INNER JOIN SYSCOMMENTS C ON O.ID = C.ID \n" +
                              $"                               INNER JOIN SYS.OBJECTS T ON T.OBJECT_ID = O.PARENT_OBJ \n" +
                              $"                               WHERE T.NAME = '{tableName.Replace("'", "''")}'\n" +
                              $"                               AND C.TEXT LIKE '%{checkName.Replace("'", "''")}]%' \n" +
                               "                               AND O.XTYPE = 'C';";
                }

                string newSql = Conexao.GetInstance().GetScalar<string>(sqlCheck);

                // A constraint that is found turns the script into a drop of it by its real name;
                // otherwise the original text is returned unchanged and goes on to execution as it
                // is.
                if (!string.IsNullOrEmpty(newSql))
                {
                    return "ALTER TABLE " + tableName + " DROP CONSTRAINT " + newSql;
                }
                else
                {
                    return lScript;
                }
            }

            if (Conexao.BancoDados() == "ORACLE")
            {
                if (lScript.Contains("{SQLSERVER}"))
                {
                    return string.Empty;
                }

                lScript = lScript.Replace("{ORACLE}", " ");
                // TIMESTAMP columns become DATE on Oracle.
                lScript = lScript.Replace(" TIMESTAMP", " DATE");

                // DDL and DML are wrapped for EXECUTE IMMEDIATE: quotes are doubled and each ';'
                // closes the block. So 'ALTER TABLE T ADD X NUMBER;' becomes 'BEGIN EXECUTE
                // IMMEDIATE'ALTER TABLE T ADD X NUMBER'; END;'. With lBarramento only ALTER,
                // CREATE and INSERT INTO are wrapped.
                if (lBarramento)
                {
                    if (lScript.ToUpper().Contains("ALTER ") || lScript.ToUpper().Contains("CREATE") || lScript.ToUpper().Contains("INSERT INTO"))
                    {
                        lScript = lScript.Replace("'", "''");
                        lScript = lScript.Replace(";", "'; END;");
                        lScript = "BEGIN EXECUTE IMMEDIATE'" + lScript;
                    }
                }
                else
                {
                    if (lScript.ToUpper().Contains("ALTER ") || lScript.ToUpper().Contains("UPDATE ") || lScript.ToUpper().Contains("CREATE") ||
                        lScript.ToUpper().Contains("INSERT INTO") || lScript.ToUpper().Contains("DELETE FROM") || lScript.ToUpper().Contains("DROP TABLE "))
                    {
                        lScript = lScript.Replace("'", "''");
                        lScript = lScript.Replace(";", "'; END;");
                        lScript = "BEGIN EXECUTE IMMEDIATE'" + lScript;
                    }
                }

                return lScript;
            }
            else if (lScript.Contains("{ORACLE}"))
            {
                return string.Empty;
            }

            // The replacements below turn Oracle types and syntax into SQL Server forms. Each
            // needs a leading space, so only words that follow a space are changed.
            lScript = lScript.Replace(" ALL_CONSTRAINTS", " INFORMATION_SCHEMA.TABLE_CONSTRAINTS");
            lScript = lScript.Replace(" LENGTH(", " LEN(");
            lScript = lScript.Replace("{SQLSERVER}", " ");
            lScript = lScript.Replace(" NOCYCLE", " NOORDER"); // -> [CICLO INFINITO] sem uso no sqlserver
            lScript = lScript.Replace(" VARCHAR2", " VARCHAR");
            lScript = lScript.Replace(" NUMBER", " NUMERIC");
            // Undoes the previous line for names starting with NUMBER_: ' NUMBER_X' became '
            // NUMERIC_X' and is restored here.
            lScript = lScript.Replace(" NUMERIC_", " NUMBER_");
            // DATE is replaced only before a space, ')', ';' or ',', so names such as DATE_X are
            // left alone.
            lScript = lScript.Replace(" DATE ", " DATETIME ");
            lScript = lScript.Replace(" DATE)", " DATETIME)");
            lScript = lScript.Replace(" DATE;", " DATETIME;");
            lScript = lScript.Replace(" DATE,", " DATETIME,");
            lScript = lScript.Replace(" TIMESTAMP", " DATETIME");
            lScript = lScript.Replace(" BLOB", " VARBINARY(MAX)");
            lScript = lScript.Replace(" CLOB", " VARCHAR(MAX)");
            lScript = lScript.Replace(" RAW", " NUMERIC");
            // Turning MODIFY into ALTER COLUMN lets Oracle-style column changes reach the ALTER
            // COLUMN branch below.
            lScript = lScript.Replace(" MODIFY", " ALTER COLUMN");

            // Month abbreviations are replaced across the whole script, but only when it contains
            // TO_DATE.
            if (lScript.ToUpper().Contains("TO_DATE"))
            {
                // 09-NOV-14 09-11-14
                lScript = lScript.Replace("-JAN-", "-01-");
                lScript = lScript.Replace("-FEB-", "-02-");
                lScript = lScript.Replace("-MAR-", "-03-");
                lScript = lScript.Replace("-APR-", "-04-");
                lScript = lScript.Replace("-MAY-", "-05-");
                lScript = lScript.Replace("-JUN-", "-06-");
                lScript = lScript.Replace("-JUL-", "-07-");
                lScript = lScript.Replace("-AUG-", "-08-");
                lScript = lScript.Replace("-SEP-", "-09-");
                lScript = lScript.Replace("-OCT-", "-10-");
                lScript = lScript.Replace("-NOV-", "-11-");
                lScript = lScript.Replace("-DEC-", "-12-");
            }
            if (lScript.ToUpper().Contains("CHECK_DEFAULT"))
            {
                // Expects 'DROP CHECK_DEFAULT <column> <table>;'. 'DROP CHECK_DEFAULT COL TABELA;'
                // leaves 'COL TABELA;', so columm is 'COL ' with its space and table is 'TABELA'.
                // The query finds the default constraint (xtype 'D') bound to that column; if none
                // exists the script becomes empty. This branch runs on any non-Oracle database.
                lScript = lScript.ToUpper().Replace("DROP CHECK_DEFAULT ", "");
                string columm = lScript.ToUpper().Substring(0, lScript.IndexOf(' ') + 1);
                lScript = lScript.ToUpper().Replace(columm, "");
                string table = lScript.ToUpper().Substring(0, lScript.IndexOf(';'));
                string sqlCheck = $"  SELECT O.NAME CONSTRAINT_NAME \n" +
                                   "                                       FROM SYSOBJECTS O \n" +
                                   "                                       INNER JOIN SYSCOMMENTS C ON (O.ID = C.ID)  \n" +
                                   "                                       INNER JOIN SYS.OBJECTS T ON (T.OBJECT_ID = O.PARENT_OBJ) \n" +
                                   "                                       INNER JOIN SYS.COLUMNS L ON (L.OBJECT_ID = O.PARENT_OBJ and L.DEFAULT_OBJECT_ID = C.ID)\n" +
                                  $"                                       WHERE T.NAME = '{table.Trim().Replace("'", "''")}'\n" +
                                  $"                                       AND L.NAME = '{columm.Trim().Replace("'", "''")}' \n" +
                                   "                                       AND O.XTYPE = 'D';";
                string newSql = Conexao.GetInstance().GetScalar<string>(sqlCheck);
                return !string.IsNullOrEmpty(newSql) ? ("ALTER TABLE " + table + " DROP CONSTRAINT " + newSql) : string.Empty;
            }

            // A SQL Server ALTER COLUMN needs the column type, so a nullability change gets the
            // current type inserted. For 'ALTER TABLE CLIENTE ALTER COLUMN NOME NOT NULL', tabela
            // is 'CLIENTE' and coluna is 'NOME'. With a VARCHAR of length 60 the result is 'ALTER
            // TABLE CLIENTE ALTER COLUMN NOME VARCHAR(60) NOT NULL'.
            if (lScript.ToUpper().Contains("ALTER COLUMN") && lScript.ToUpper().Contains("NULL") && Conexao.BancoDados() == "SQLSERVER")
            {
                string alter = lScript.Trim().ToUpper().Replace("ALTER TABLE ", "");
                string tabela = alter.ToUpper().Substring(0, alter.IndexOf(' '));
                alter = alter.ToUpper().Replace(tabela, "").Replace("ALTER COLUMN ", "").Trim();
                string coluna = alter.ToUpper().Substring(0, alter.IndexOf(' '));

                string sqlCheck = $"  SELECT T.NAME TYPENAME, C.MAX_LENGTH LENGTH, C.PRECISION PREC, C.SCALE SCALE \n" +
                                   "                                       FROM SYS.COLUMNS C \n" +
                                   "                                       INNER JOIN SYS.TYPES T ON (C.USER_TYPE_ID = T.USER_TYPE_ID)  \n" +
                                   "                                       INNER JOIN SYS.OBJECTS TB ON (C.OBJECT_ID = TB.OBJECT_ID) \n" +
                                  $"                                       WHERE TB.NAME = '{tabela.Trim().Replace("'", "''")}'\n" +
                                  $"                                       AND C.NAME = '{coluna.Trim().Replace("'", "''")}'";

                System.Data.DataSet dataSet = Conexao.GetInstance().GetData(sqlCheck);

                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var row = dataSet.Tables[0].Rows[0];

                    var typeName = row["TYPENAME"].ToString().ToUpper();
                    var length = row["LENGTH"].ToString().ToUpper();
                    var prec = row["PREC"].ToString().ToUpper();
                    var scale = row["SCALE"].ToString().ToUpper();

                    // VARCHAR and CHAR keep their length, NUMERIC keeps precision and scale, and
                    // any other type gets only its name.
                    if (typeName == "VARCHAR")
                        lScript = lScript.Replace(" " + coluna + " ", " " + coluna + " VARCHAR(" + length + ") ");
                    else if (typeName == "CHAR")
                        lScript = lScript.Replace(" " + coluna + " ", " " + coluna + " CHAR(" + length + ") ");
                    else if (typeName == "NUMERIC")
                        lScript = lScript.Replace(" " + coluna + " ", " " + coluna + " NUMERIC(" + prec + ", " + scale + ") ");
                    else
                        lScript = lScript.Replace(" " + coluna + " ", " " + coluna + " " + typeName);
                }
                else
                {
                    // A column not found in the catalog turns the script into an empty string.
                    return string.Empty;
                }
            }
            return lScript;
        }

        /// <summary>
        /// Only on Oracle: lists invalid triggers as ready-made 'alter trigger &lt;name&gt;
        /// compile' statements and runs each in turn. The first failure stops the rest and is only
        /// written to the console.
        /// </summary>
        private static void RecompilarTriggers()
        {
            try
            {
                if (Conexao.BancoDados() == "ORACLE")
                {
                    string sql = @"SELECT 'alter trigger ' || object_name || ' compile' as Sql
                      FROM user_objects
                      WHERE status = 'INVALID'
                      and object_type = 'TRIGGER'
                      ORDER BY object_type, object_name";

                    Conexao.GetInstance().setInternal(true);

                    List<ScriptTriggersModel> list = Conexao.GetInstance().ObterLista<ScriptTriggersModel>(sql);

                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            Conexao.GetInstance().setInternal(true);
                            Conexao.GetInstance().ManipulasiData(item.Sql);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }
    }
}
