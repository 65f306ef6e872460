/*
 * Builds SQL filter text from delimited composite-key lists, keeps an N-to-N link table in step
 * with a new selection, and handles a few directory and query helpers. Both key builders turn
 * records such as "1.10,1.11" into OR-joined groups of field equality tests. Both also use
 * ValorChaveComposta to decide whether a value goes bare or quoted. The GravaSelecionados pair
 * compare a stored list with a new one and run caller-supplied insert and delete templates once
 * per differing item. RetornaDiretorioWeb reads a base directory per empresa and revenda, and
 * VerificaDiretorioWeb creates the DocumentosWeb folders under a given base.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        //Cria filtro SQL a partir de uma lista agrupada passada na query string
        //PLista = Lista com os registros separados por SeparadorRegistros a serem filtrados.
        //PCampos = Campos utilizados na composição do SQL, separados por ponto e virgula na mesma ordem
        //          da lista passada em PLista.  Ex: CI.USUARIO;CI.COD_EMPRESA;CI.COD_REVENDA
        //SeparadorCampos = Separador de campos do registro passado em PLista
        //SeparadorRegistros = Separador de registros da lista passada em PLista
        //PFormato = Passar 'S' se os valores devem ser delimitados por aspas simples; sem 'S', só os números inteiros vão sem aspas
        public string SQLChaveCompostaCNPUtilsV2(string PLista, string PCampos, string SeparadorCampos = ".", string SeparadorRegistros = ",", string PFormato = "")
        {
            // Every single quote is removed from the whole list before splitting, so values never
            // carry their own quotes. An empty list still yields one empty record, which passes
            // the field-count check only when PCampos names a single field.
            var _lista = PLista.Replace("'", "").Split(SeparadorRegistros);
            var _campos = PCampos.Split(";");
            var _retorno = "";
            var _delimitador = "";

            //Campo formatado?
            if(PFormato == "S")
            {
                // With "S" every value is quoted. Otherwise ValorChaveComposta leaves whole
                // numbers bare and still quotes anything else.
                _delimitador = "'";
            }

            var i = 0;
            foreach (var registro in _lista)
            {
                var y = 0;
                var registroSeparado = registro.Split(SeparadorCampos);

                // Each record must split into exactly as many parts as there are field names,
                // otherwise the whole build fails with a BeltaroException that shows both counts.
                if (registroSeparado.Length != _campos.Length)
                {
                    throw new BeltaroException($"Número de campos não confere na pesquisa de lista composta: {registroSeparado.Length} x {_campos.Length}");
                }

                // Records are OR-joined and fields inside a record AND-joined: list "1.2,3.4" with
                // fields "A;B" gives " (  ( A = 1 AND B = 2 )  OR  ( A = 3 AND B = 4 )  ) ".
                _retorno += i == 0 ? " ( " : " OR ";
                
                foreach (var campo in _campos)
                {
                    _retorno += y == 0 ? " ( " : " AND ";
                    _retorno += $"{campo} = {ValorChaveComposta(registroSeparado[y], _delimitador)}";
                    y++;
                }
                _retorno += " ) ";
                i++;
            }
            _retorno += " ) ";
            return _retorno;
        }
        // Whole numbers go bare when no quotes are asked; any other value goes as quoted text.
        private static string ValorChaveComposta(string valor, string aspas) => aspas == "" && long.TryParse(valor, out _) ? valor : "'" + valor.Replace("'", "''") + "'";

        /// <summary>
        /// Builds the same kind of filter by walking the list with index positions instead of
        /// Split, consuming records from the front of PLista until it is empty. With two fields and
        /// no PFormato, consecutive records that share a first key are folded into "first = key and
        /// second in (...)" groups. Otherwise each record becomes its own AND chain joined by " or
        /// ". The result gets one more outer pair of parentheses, so an empty PLista returns "()".
        /// </summary>
        public string SQLChaveCompostaCNPUtils(string PLista, string PCampos, string SeparadorCampos = ".", string SeparadorRegistros = ",", string PFormato = "")
        {

            int k, tam, l, i, j, w, m, n, o, p, q, r, Q;
            string lRetorno, aux, aux2, Lista, aux3, aux4, formato, delimitador, chaveAnterior;

            lRetorno = "";
            aux2 = "";

            // tam sets how many passes the inner loop makes, one field name per pass, and the
            // value 2 switches on the grouped IN form.
            tam = CNPComponentes.CNPUtils.NumStr(PCampos, ';') + 1;

            // Q counts the values written into the currently open IN list. Zero means no list is
            // open, so the next record must first write its "first = key and" part.
            Q = 0;
            lRetorno = "";
            Lista = "";
            // chaveAnterior keeps the last non-empty first key seen, and a new group opens only
            // when the first key changes from one record to the next. Records must therefore be
            // ordered by that key to share a group.
            chaveAnterior = "";

            aux4 = CNPUtilsInfra.Copy(PCampos, 0, PCampos.IndexOf(';'));

            while (PLista != "")
            {

                p = SeparadorRegistros.Length;
                j = SeparadorCampos.Length;

                // m is the position of the next record separator. Only a positive position splits
                // the list, so with no separator left the rest of PLista becomes the last record.
                m = PLista.IndexOf(SeparadorRegistros);
                if (m > 0)
                {
                    Lista = CNPUtilsInfra.Copy(PLista, 0, m).Trim();
                }
                else
                {
                    Lista = PLista.Trim();
                }

                q = PLista.Length;
                PLista = CNPUtilsInfra.Copy(PLista, m + p, q - m);
                k = 0;
                // Outside grouping, every record after the first starts with " or ". In grouping
                // mode " or " is added only after a full IN list was closed and Q went back to 0,
                // because a change of first key writes its own ") or ".
                if ((lRetorno != "" && tam != 2))
                {
                    lRetorno = lRetorno + " or ";
                }
                else
                {
                    if (Q == 0 && lRetorno != "")
                    {
                        lRetorno = lRetorno + " or ";
                    }
                }

                // The name and format lists both get a trailing ';' so the last entry is found by
                // the same IndexOf(";") step as the others.
                aux3 = PCampos + ";";
                aux = PFormato + ";";

                while (k < tam)
                {
                    // An empty PFormato picks the branch that chooses quoting from the field name;
                    // any other PFormato picks the per-field format branch below.
                    if (PFormato == "")
                    {
                        o = aux3.IndexOf(";");
                        l = aux3.Length;
                        aux2 = CNPUtilsInfra.Copy(aux3, 0, o);
                        aux3 = CNPUtilsInfra.Copy(aux3, o + j, l - o);
                        n = aux.IndexOf(";");
                        w = aux.Length;
                        formato = CNPUtilsInfra.Copy(aux, 0, n);
                        aux = CNPUtilsInfra.Copy(aux, n + j, w - n);
                        r = Lista.IndexOf(SeparadorCampos);
                        i = Lista.Length;
                        aux4 = CNPUtilsInfra.Copy(Lista, 0, r).Trim();

                        // When the first key differs from the previous group's key, the open IN
                        // list is closed with ") or " and Q is reset, so the next value starts a
                        // new "first = key and second in (" group.
                        if (tam == 2)
                        {
                            if (aux4 != "" && chaveAnterior != "" && chaveAnterior != aux4)
                            {
                                lRetorno = lRetorno + ") or ";
                                Q = 0;
                            }
                            if (aux4 != "")
                            {
                                chaveAnterior = aux4;
                            }
                        }

                        // A double quote anywhere in the field name makes that field's values
                        // quoted text, and only single quotes are stripped from the name. Without
                        // it, ValorChaveComposta still quotes any value that is not a whole
                        // number.
                        if (aux2.IndexOf("\"") == -1)
                        {
                            delimitador = "";
                        }
                        else
                        {
                            aux2 = aux2.Replace("'", "");
                            delimitador = "'";
                        }

                        // In grouping mode the second field's value goes into the IN list. The
                        // first field's "= key and" text is written only while no list is open (Q
                        // == 0).
                        if (tam == 2)
                        {
                            if (k == tam - 1)
                            {
                                if (Q == 0)
                                {
                                    lRetorno = lRetorno + aux2 + " in (" + ValorChaveComposta(Lista, delimitador);
                                }
                                else
                                {
                                    // At Q 950 the value is appended and the list is closed; Q
                                    // goes to -1 and then back to 0. Each IN list thus holds at
                                    // most 951 values (one opening value, 949 added at Q 1 to 949,
                                    // one closing value at Q 950), and the next record reopens a
                                    // group.
                                    if (Q >= 950)
                                    {
                                        lRetorno = lRetorno + "," + ValorChaveComposta(Lista, delimitador) + ")";
                                        Q = -1;
                                    }
                                    else
                                    {

                                        lRetorno = lRetorno + "," + ValorChaveComposta(Lista, delimitador);

                                    }
                                }
                                Q = Q + 1;
                            }
                            else
                            {
                                Lista = CNPUtilsInfra.Copy(Lista, r + p, i - r).Trim();
                                if (Q == 0)
                                {
                                    lRetorno = lRetorno + aux2 + " = " + ValorChaveComposta(aux4, delimitador) + " and ";
                                }
                            }
                        }
                        else
                        {
                            // Without grouping, each field becomes "name = value", joined by " and
                            // ", and the last field takes whatever remains of the record.
                            if (k == tam - 1)
                            {
                                lRetorno = lRetorno + aux2 + " = " + ValorChaveComposta(Lista, delimitador);
                            }
                            else
                            {

                                // The text before the field separator (aux4) is this field's
                                // value, and Lista keeps only the rest for the next field.
                                Lista = CNPUtilsInfra.Copy(Lista, r + p, i - r).Trim();

                                lRetorno = lRetorno + aux2 + " = " + ValorChaveComposta(aux4, delimitador) + " and ";

                            }
                        }

                        k = k + 1;
                    }
                    else
                    {

                        // Single quotes are stripped from the current record first, so the values
                        // that the "S" format wraps in quotes carry none of their own.
                        aux2 = aux2.Replace("\"", "");
                        aux2 = aux2.Replace("''", "");
                        Lista = Lista.Replace("'", "");
                        aux4 = aux4.Replace("'", "");


                        o = aux3.IndexOf(";");
                        l = aux3.Length;
                        aux2 = CNPUtilsInfra.Copy(aux3, 0, o);
                        aux3 = CNPUtilsInfra.Copy(aux3, o + j, l - o);
                        n = aux.IndexOf(";");
                        w = aux.Length;
                        // formato is this field's entry in PFormato, read in the same order as
                        // PCampos. For example, PCampos "A;B", PFormato "S;N" and record "x.5"
                        // give "A = 'x' and B = 5". Two fields do not group here.
                        formato = CNPUtilsInfra.Copy(aux, 0, n);
                        aux = CNPUtilsInfra.Copy(aux, n + j, w - n);
                        r = Lista.IndexOf(SeparadorCampos);
                        i = Lista.Length;
                        aux4 = CNPUtilsInfra.Copy(Lista, 0, r).Trim();

                        if (formato == "S")
                        {
                            if (k == tam - 1)
                            {
                                lRetorno = lRetorno + aux2 + " = '" + Lista + "'";
                            }
                            else
                            {

                                Lista = CNPUtilsInfra.Copy(Lista, r + p, i - r).Trim();
                                lRetorno = lRetorno + aux2 + " = '" + aux4 + "' and ";

                            }

                            k = k + 1;
                        }
                        else
                        {

                            // Any format other than "S" leaves whole numbers bare and quotes the
                            // rest with doubled inner quotes.
                            if (k == tam - 1)
                            {
                                lRetorno = lRetorno + aux2 + " = " + ValorChaveComposta(Lista, "");
                            }
                            else
                            {

                                Lista = CNPUtilsInfra.Copy(Lista, r + p, i - r).Trim();

                                lRetorno = lRetorno + aux2 + " = " + ValorChaveComposta(aux4, "") + " and ";

                            }

                            k = k + 1;

                        }
                    }
                }
                // With no separator left, this record was the last, so the list is emptied to end
                // the outer loop.
                if (m < 0)
                {
                    PLista = "";
                }

            }



            // Closes the IN list that is still open after the last record in grouping mode.
            if (tam == 2 && PFormato == "" && Q > 0)
            {
                lRetorno = lRetorno + ")";
            }

            return "(" + lRetorno + ")";
        }


        //Gravar tabela de relacionamento sendo ela N para N
        public void GravaSelecionados<T>(string sqlInsert
                                             , string sqlDelete
                                             , string selecionados
                                             , string selecionadosAtual
                                             , T entidade
                                             , string separador = ",")
        {
            // selecionados is read as the stored rows (atual) and selecionadosAtual as the new
            // selection (seleciona). Items only in the new list are inserted and items only in the
            // stored list are deleted, each placed into the template's {0} as a quoted literal
            // with doubled quotes, with entidade passed alongside. For example, stored "1,2,3" and
            // new "2,4" insert '4' and delete '1' and '3'.
            string[] atual = null;
            string[] seleciona = null;

            if (selecionados != null)
            {
                atual = selecionados.Split(separador);
            }
           

            if (!selecionadosAtual.IsNullOrEmpty())
            {
                if (!selecionados.IsNullOrEmpty())
                {
                   
                        seleciona = selecionadosAtual.Split(separador);
                        foreach (var item in seleciona)
                        {
                            if (!atual.IsNullOrEmpty())
                            {
                                // Matching is exact string comparison with no trimming, so " 2"
                                // and "2" differ. An empty item, such as one from a doubled
                                // separator, is never found and so is always inserted.
                                if (string.IsNullOrEmpty(atual.FirstOrDefault(a => a == item)))
                                {
                                    Conexao.GetInstance().Execute(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"), entidade);
                                    atual = atual.Where(a => a != item).ToArray();
                                }
                            }
                            else
                            {

                                Conexao.GetInstance().Execute(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"), entidade);
                            }
                        }


                        // atual cannot be null here because selecionados was non-empty, so this
                        // path deletes the stored items missing from the new list and returns.
                        if (atual != null)
                        {
                            foreach (var item in atual)
                            {
                                if (string.IsNullOrEmpty(seleciona.FirstOrDefault(a => a == item)))
                                {
                                    Conexao.GetInstance().Execute(string.Format(sqlDelete, "'" + item.Replace("'", "''") + "'"), entidade);
                                }
                            }
                            return;
                        }

                    
                }
                else if (!selecionadosAtual.IsNullOrEmpty())
                {
                    // When there is no stored list, every new item is inserted.
                    seleciona = selecionadosAtual.Split(separador);
                    foreach (var item in seleciona)
                    {
                        Conexao.GetInstance().Execute(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"), entidade);
                    }
                    return;
                }
            }
            else if (atual != null)
            {
                // With an empty new selection every stored item is deleted. A stored value of ""
                // still splits into one empty item, so the delete then runs once with ''.
                foreach (var item in atual)
                {
                    Conexao.GetInstance().Execute(string.Format(sqlDelete, "'" + item.Replace("'", "''") + "'"), entidade);
                }
            }
        }


        //Gravar tabela de relacionamento sento ela N para N
        public void GravaSelecionados(string sqlInsert
                                             , string sqlDelete
                                             , string selecionados
                                             , string selecionadosAtual
                                             , string separador = ",")
        {
            // Uses the same comparison as the generic overload, but statements run through
            // ManipulasiData and no parameter object is passed with them.
            string[] atual = null;
            string[] seleciona = null;

            if (selecionados != null)
            {
                atual = selecionados.Split(separador);
            }

            if (!selecionadosAtual.IsNullOrEmpty())
            {
                if (!selecionados.IsNullOrEmpty())
                {
                    seleciona = selecionadosAtual.Split(separador);
                    foreach (var item in seleciona)
                    {
                        if (!atual.IsNullOrEmpty())
                        {
                            if (string.IsNullOrEmpty(atual.FirstOrDefault(a => a == item)))
                            {
                                Conexao.GetInstance().ManipulasiData(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"));
                                atual = atual.Where(a => a != item).ToArray();
                            }
                        }
                        else
                        {

                            Conexao.GetInstance().ManipulasiData(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"));
                        }
                    }


                    if (atual != null)
                    {
                        foreach (var item in atual)
                        {
                            if (string.IsNullOrEmpty(seleciona.FirstOrDefault(a => a == item)))
                            {
                                Conexao.GetInstance().ManipulasiData(string.Format(sqlDelete, "'" + item.Replace("'", "''") + "'"));
                            }
                        }
                        return;
                    }


                }
                else if (!selecionadosAtual.IsNullOrEmpty())
                {
                    seleciona = selecionadosAtual.Split(separador);
                    foreach (var item in seleciona)
                    {
                        Conexao.GetInstance().ManipulasiData(string.Format(sqlInsert, "'" + item.Replace("'", "''") + "'"));
                    }
                    return;
                }
            }
            else if (atual != null)
            {
                foreach (var item in atual)
                {
                    Conexao.GetInstance().ManipulasiData(string.Format(sqlDelete, "'" + item.Replace("'", "''") + "'"));
                }
            }
        }
        public string RetornaDiretorioWeb(int Empresa, int Revenda)
        {
            string cSQL;

            // Empresa and Revenda are integers joined straight into the text. When no revenda
            // matches, the result is an empty string.
            cSQL = "select dir_arquivos_web" +
                    "  from ger_revenda rev" +
                    " where empresa = " + Empresa +
                    "   and revenda = " + Revenda;

            var Resultado = Conexao.GetInstance().GetData(cSQL).Tables[0];

            if (Resultado.Rows.Count == 0)
            {
                return "";
            }
            else
            {
                // Only the first row is read. A null column becomes an empty string through
                // DBNull.ToString.
                return Resultado.Rows[0]["dir_arquivos_web"].ToString();
            }
        }
        public string VerificaDiretorioWeb(int Empresa, int Revenda, string dirArquivosWeb)
        {
            var dirDocumentosWeb = @"DocumentosWeb\";
            // Paths are joined by plain concatenation, so dirArquivosWeb must end with a
            // backslash. For example, base "C:\web\", empresa 1 and revenda 2 create
            // C:\web\DocumentosWeb\1.2\ and return "DocumentosWeb\1.2\", the part relative to the
            // base.
            var dirEmpresaRevenda = Empresa.ToString() + "." + Revenda.ToString() + @"\";

            if (!Directory.Exists(dirArquivosWeb))
            {
                Directory.CreateDirectory(dirArquivosWeb);
            }
            if (!Directory.Exists(dirArquivosWeb + dirDocumentosWeb))
            {
                Directory.CreateDirectory(dirArquivosWeb + dirDocumentosWeb);
            }
            if (!Directory.Exists(dirArquivosWeb + dirDocumentosWeb + dirEmpresaRevenda))
            {
                Directory.CreateDirectory(dirArquivosWeb + dirDocumentosWeb + dirEmpresaRevenda);
            }

            return dirDocumentosWeb + dirEmpresaRevenda;

        }

        //Monta SQL de consulta (Geral)
        public string MontaSQLConsulta(string[] campos, string tabela, string[] where)
        {
            // Fields are comma-joined, or replaced by * when none are given, and where items are
            // AND-joined. " WHERE " is always appended, so an empty where array leaves the text
            // ending with it, and a null array throws on Length.
            var sql = "SELECT ";

            if (campos.Length > 0)
            {
                var separador = "";

                for (var i = 0; i < campos.Length; i++)
                {
                    sql += separador + campos[i];
                    separador = ",";
                }
            }
            else
            {
                sql += "*";
            }

            sql += " FROM " + tabela + " WHERE ";

            var separadorWhere = "";

            if (where.Length > 0)
            {
                for (var i = 0; i < where.Length; i++)
                {
                    sql += separadorWhere + where[i];
                    separadorWhere = " AND ";
                }
            }

            return sql;
        }

        /// <summary>
        /// Traz a lista de permissões que o usuário pode usar
        /// </summary>
        public List<RetornaPermissoesUsuario> RetornaPermissoesUsuario(int usuario, string permissoes)
        {
            var request = new RetornaPermissoesUsuarioRequest
            {
                Usuario = usuario, Permissoes = permissoes,
            };

            return RetornaPermissoesUsuario(request);
        }

        public List<RetornaPermissoesUsuario> RetornaPermissoesUsuario(RetornaPermissoesUsuarioRequest request)
        {
            // Every requested function comes back. PossuiFuncao is 'S' when the left join finds a
            // GER_FUNCAO_USUARIO row for this user and 'N' otherwise.
            var sql = "select GF.FUNCAO Funcao, \n" +
                      "                                GF.DES_FUNCAO DesFuncao,\n" +
                      "                                CASE WHEN (GFU.USUARIO is not null OR GFU.USUARIO = 0) \n" +
                      "                                then 'S'\n" +
                      "\t\t\t\t\t\t\t\tELSE 'N' \n" +
                      "\t\t\t\t\t\t\t    END PossuiFuncao\n" +
                      "                           from GER_FUNCAO GF\n" +
                      "                           LEFT JOIN GER_FUNCAO_USUARIO GFU ON (GF.FUNCAO = GFU.FUNCAO AND GFU.USUARIO = :usuario)\n" +
                      "                          WHERE GF.FUNCAO IN :permissoes";

            // The list is split on commas, each item is trimmed of spaces and single quotes, and
            // empty items are dropped. So "'10', '20',," becomes ["10","20"], and null gives an
            // empty array, which is bound to :permissoes for the IN filter.
            var permissoes = (request.Permissoes ?? "")
                .Split(',')
                .Select(p => p.Trim().Trim('\'').Trim())
                .Where(p => p != "")
                .ToArray();

            return DbContext.ObterLista<RetornaPermissoesUsuario>(sql, new
            {
                usuario = request.Usuario,
                permissoes
            });
        }
    }
}
