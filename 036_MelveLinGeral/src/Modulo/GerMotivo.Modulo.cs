/*
 * Reads and maintains GER_MOTIVO rows (reason codes per EMPRESA and REVENDA, grouped by a
 * one-character TIPO_MOTIVO) and hands them back as model lists, single values or configured
 * SelRegistro pickers. Queries run through one of two channels: some use the shared
 * Conexao.GetInstance() connection with values written into the SQL text, and the rest use the
 * inherited DbContext with named :parameters. Most list readers hide rows whose INATIVO_CONSULTAS
 * is set to anything other than 'N', and several prepend a -1 placeholder entry for combo boxes.
 * The SelRegistro builders set keys, columns, separators and SQL, then call execute() before
 * returning. BuscaMotivoECadastra and ObterMotivosExclusaoVW also write to the table before they
 * return.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using System.Data.Common;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;

namespace MelveLin.Geral.Modulo
{
    /// <summary>
    /// Module over GER_MOTIVO. The context constructor supplies the DbContext that the
    /// parameterized methods use, while the methods built on Conexao.GetInstance() do not touch
    /// that context.
    /// </summary>
    public class GerMotivoModulo : BaseModulo
    {
        public GerMotivoModulo(IMelveLinDbContext _dbContext)
               : base(_dbContext)
        {
        }

        public GerMotivoModulo()
        {
        }

        /// <summary>
        /// Returns the active motives for one company and store, ordered by description, with an
        /// optional placeholder first. IncluiTodos wins over IncluiSelecione, and with both false
        /// no placeholder is added.
        /// </summary>
        public List<GerMotivoModel> SelecionarMotivo(int empresa, int revenda, string tipoMotivo, bool IncluiSelecione = true, bool IncluiTodos = false)
        {
            // EMPRESA and REVENDA are ints formatted into the text, so only tipoMotivo needs quote
            // doubling.
            string sql = @"    select EMPRESA,
                                      REVENDA,
                                      MOTIVO,
                                      DES_MOTIVO,
                                      TIPO_MOTIVO,
                                      CODIGO_MYHONDA 
                                 from GER_MOTIVO  
                                where coalesce(INATIVO_CONSULTAS,'N') = 'N'  
                                  and EMPRESA = " + empresa.ToString() + @" 
                                  and REVENDA = " + revenda.ToString();

            // An empty tipoMotivo skips the type filter. A null passes this test, and
            // null?.Replace yields null, so the concatenation produces "and TIPO_MOTIVO = ''".
            if (tipoMotivo != "")
            {
                // Doubling single quotes keeps a value such as O'K inside the literal as 'O''K'.
                sql += @"       and TIPO_MOTIVO = '" + tipoMotivo?.Replace("'", "''") + "'";
            }
            sql += "  order by EMPRESA, REVENDA, DES_MOTIVO ";

            DataSet data = Conexao.GetInstance().GetData(sql);

            List<GerMotivoModel> Result = new List<GerMotivoModel>();
            // Placeholder entries use Motivo -1 and CodigoMyLorneren -1, which cannot clash with
            // stored codes read from the table, and they carry a null TipoMotivo.
            if (IncluiTodos)
            {
                Result.Add(new GerMotivoModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Motivo = -1,
                    DesMotivo = "TODOS",
                    TipoMotivo = null,
                    CodigoMyLorneren = -1
                });
            }
            else if (IncluiSelecione)
            {
                Result.Add(new GerMotivoModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Motivo = -1,
                    DesMotivo = "SELECIONE",
                    TipoMotivo = null,
                    CodigoMyLorneren = -1
                });
            }
            // GetData may give back no DataSet or one with no tables; in that case only the
            // placeholder (if any) is returned.
            if (data != null && data.Tables.Count > 0)
            {
                foreach (DataRow row in data.Tables[0].Rows)
                {
                    // Every numeric column is read as text and converted through the ToInt
                    // extension, so the model's numeric fields come from the string form of each
                    // cell.
                    GerMotivoModel item = new GerMotivoModel()
                    {
                        Empresa = row["EMPRESA"].ToString().ToInt(),
                        Revenda = row["REVENDA"].ToString().ToInt(),
                        Motivo = row["MOTIVO"].ToString().ToInt(),
                        DesMotivo = row["DES_MOTIVO"].ToString(),
                        TipoMotivo = row["TIPO_MOTIVO"].ToString(),
                        CodigoMyLorneren = row["CODIGO_MYHONDA"].ToString().ToInt()
                    };
                    Result.Add(item);
                }
            }
            return Result;

        }

        /// <summary>
        /// Returns the type '5' motives for the filter's company and store, always with a SELECIONE
        /// placeholder first, and marks which ones should ask for a reschedule date.
        /// </summary>
        public List<GerMotivoNaoAtendimentoModel> SelecionarMotivoNaoAtendimento(SelecionarGerMotivoNaoAtendimentoModel Filtros)
        {
            try
            {
                // Empresa and Revenda from the filter are interpolated directly; the type is fixed
                // to '5', which is the same type that ObterQuantidadeTentativasContato joins on.
                string sql = $@"select EMPRESA,
                                          REVENDA,
                                          MOTIVO,
                                          DES_MOTIVO,
                                          TIPO_MOTIVO,
                                          CODIGO_MYHONDA,
                                          IDENTIFICACAO
                                     from GER_MOTIVO
                                    where coalesce(INATIVO_CONSULTAS,'N') = 'N'
                                      and EMPRESA = {Filtros.Empresa} 
                                      and REVENDA = {Filtros.Revenda}
                                      and TIPO_MOTIVO = '5'
                                    order by EMPRESA, REVENDA, DES_MOTIVO";

                DataSet data = Conexao.GetInstance().GetData(sql);

                List<GerMotivoNaoAtendimentoModel> Result = new List<GerMotivoNaoAtendimentoModel>();
                // Unlike SelecionarMotivo, the placeholder here is unconditional and has
                // InformarDtaReagendamento false.
                Result.Add(new GerMotivoNaoAtendimentoModel()
                {
                    Empresa = Filtros.Empresa,
                    Revenda = Filtros.Revenda,
                    Motivo = -1,
                    DesMotivo = "SELECIONE",
                    TipoMotivo = null,
                    CodigoMyLorneren = -1,
                    InformarDtaReagendamento = false
                });

                if (data != null && data.Tables.Count > 0)
                {
                    // 99999 marks "attempt count not loaded yet", so the count query runs at most
                    // once per call, on the first row, and only when the type is FWP.
                    int quantidadeTentativasContato = 99999;
                    // Declared outside the loop and only reassigned in the FWP branch, so for any
                    // other TipoNaoAtendimento every row gets false.
                    bool informarDataReaagendamento = false;
                    foreach (DataRow row in data.Tables[0].Rows)
                    {
                        if (Filtros.TipoNaoAtendimento == "FWP")
                        {
                            int identificacao = row["IDENTIFICACAO"].ToString().ToInt();

                            if (quantidadeTentativasContato == 99999)
                            {
                                quantidadeTentativasContato = ObterQuantidadeTentativasContato(Filtros);
                            }
                            // Example: a row with IDENTIFICACAO 4 and a count of 1 gets true; the
                            // same row with a count of 2 gets false, and IDENTIFICACAO 2 gets
                            // false regardless of the count.
                            if ((identificacao == 1 || identificacao == 4 || identificacao == 6) && quantidadeTentativasContato < 2)
                            {
                                informarDataReaagendamento = true;
                            }
                            else
                            {
                                informarDataReaagendamento = false;
                            }
                        }

                        GerMotivoNaoAtendimentoModel item = new GerMotivoNaoAtendimentoModel()
                        {
                            Empresa = row["EMPRESA"].ToString().ToInt(),
                            Revenda = row["REVENDA"].ToString().ToInt(),
                            Motivo = row["MOTIVO"].ToString().ToInt(),
                            DesMotivo = row["DES_MOTIVO"].ToString(),
                            TipoMotivo = row["TIPO_MOTIVO"].ToString(),
                            CodigoMyLorneren = row["CODIGO_MYHONDA"].ToString().ToInt(),
                            InformarDtaReagendamento = informarDataReaagendamento
                        };
                        Result.Add(item);
                    }
                }
                return Result;
            }
            catch (Exception ex)
            {
                // Only the inner message text is carried into the new exception; the original
                // exception is not attached as InnerException.
                throw new Exception("Falha ao obter motivos de contato não realizado. " + ex.Message);
            }

        }

        /// <summary>
        /// Returns active motives of one type, either for a single company/store pair with a
        /// SELECIONE entry or, when either value is zero, for every pair in ListEmpresaRevenda.
        /// </summary>
        public List<GerMotivoContatoModel> SelecionarMotivoContato(int Empresa, int Revenda, char TipoMotivo, List<GerRevendaBaseModel> ListEmpresaRevenda = null)
        {
            try
            {
                // Column aliases match the GerMotivoContatoModel property names so ObterLista can
                // map them.
                string sql = @"select EMPRESA Empresa,
                                              REVENDA Revenda,
                                              MOTIVO Motivo,
                                              DES_MOTIVO as DesMotivo
                                         from GER_MOTIVO
                                        where coalesce(INATIVO_CONSULTAS,'N') = 'N'
                                          and TIPO_MOTIVO = :TipoMotivo
                                       ";

                List<GerMotivoContatoModel> Result = new List<GerMotivoContatoModel>();

                // Both values must be nonzero for the single-pair branch; otherwise
                // ListEmpresaRevenda has to be supplied.
                if (Empresa != 0 && Revenda != 0)
                {
                    sql += @"and EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    order by DES_MOTIVO";
                    
                    // The placeholder carries only Motivo -1 and a description; Empresa and
                    // Revenda keep their defaults.
                    Result.Add(new GerMotivoContatoModel()
                    {
                        Motivo = -1,
                        DesMotivo = "SELECIONE"
                    });
                }
                else
                {
                    // Builds an OR list of pairs. Example with (1,1) and (1,2): " and ( (EMPRESA =
                    // 1 and REVENDA = 1)  or (EMPRESA = 1 and REVENDA = 2) ) order by ...".
                    string inTwo = " and (";

                    for (int i = 0; i < ListEmpresaRevenda.Count; i++)
                    {
                        var e = ListEmpresaRevenda[i];
                        inTwo += $" (EMPRESA = {e.Empresa} and REVENDA = {e.Revenda}) ";

                        // Adds "or" after every pair except the last, so a single pair gets no
                        // connector.
                        if (i < (ListEmpresaRevenda.Count - 1) && ListEmpresaRevenda.Count > 1)
                            inTwo += " or";
                    }

                    sql += $"{inTwo}) order by EMPRESA, REVENDA, DES_MOTIVO ";
                }

                // Empresa and Revenda are passed in both branches, but only the single-pair SQL
                // references them; TipoMotivo is always bound.
                Result.AddRange(DbContext.ObterLista<GerMotivoContatoModel>(sql, new { Empresa, Revenda, TipoMotivo }));
                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao obter motivos de contato. " + ex.Message);
            }
        }

        /// <summary>
        /// Motivos de paralisação (TIPO_MOTIVO '!', os mesmos de SelRegistroParalizacao), usados ao paralisar o CDT.
        /// </summary>
        public List<GerMotivoContatoModel> SelecionarMotivoContato(int Empresa, int Revenda)
        {
            // Calls the three-argument overload with no list, so both Empresa and Revenda must be
            // nonzero here.
            return SelecionarMotivoContato(Empresa, Revenda, '!');
        }

        /// <summary>
        /// Finds the motive code with this exact type and description, creating it when absent, and
        /// returns that code.
        /// </summary>
        public int BuscaMotivoECadastra(int Empresa, int Revenda, string Tipo, string DesMotivo)
        {
            string sql = $@"select MOTIVO
                              from GER_MOTIVO
                             where EMPRESA = {Empresa}
                               and REVENDA = {Revenda}
                               and TIPO_MOTIVO = '{Tipo?.Replace("'", "''")}'
                               and DES_MOTIVO = '{DesMotivo?.Replace("'", "''")}'";

            // When several rows share type and description, the first row returned is used.
            DataTable dtValida = Conexao.GetInstance().GetData(sql).Tables[0];
            if (dtValida.Rows.Count > 0)
            {
                return dtValida.Rows[0][0].ToString().ToInt();
            }

            // New codes are the highest existing MOTIVO for the company and store plus one,
            // counted across all types. Example: a maximum of 12 gives 13; no rows gives
            // COALESCE(NULL,0)+1 = 1.
            sql = $"select COALESCE(MAX(MOTIVO),0) + 1 from GER_MOTIVO where EMPRESA = {Empresa} and REVENDA = {Revenda}";
            int motivoNovo = Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt();

            // Only the five key and description columns are written; every other column takes its
            // database default.
            sql = $@"insert into GER_MOTIVO
                             (EMPRESA, REVENDA, MOTIVO, DES_MOTIVO, TIPO_MOTIVO)
                         values
                             ({Empresa}, {Revenda}, {motivoNovo}, '{DesMotivo?.Replace("'", "''")}', '{Tipo?.Replace("'", "''")}')";
            Conexao.GetInstance().ManipulasiData(sql);

            return motivoNovo;
        }
        /// <summary>
        /// Picker over active questionnaire motives (type 'Q') ordered by code. The key field list
        /// and column index are caller-tunable, with defaults of "Empresa,Revenda,Motivo" and 2.
        /// </summary>
        public static SelRegistro SelRegistroMotivoQuestionario(GerMotivoSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Empresa,Revenda,Motivo",int indice = 2)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = true;
            SelRegistro.fCampoChave = campoChave;
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.fCommandText = $@" select MOTIVO, DES_MOTIVO from GER_MOTIVO 
                                           where EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} and TIPO_MOTIVO = 'Q'
                                           and (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS NULL) order by MOTIVO ";
            SelRegistro.Colunas = new string[] { "Cod", "Descrição" };
            SelRegistro.fIndice = indice;
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }
        /// <summary>
        /// Reads one motive's description. Wrapping it in max() makes the query always yield one
        /// row, so a missing motive comes back as '' instead of no row.
        /// </summary>
        public string BuscaDescricaoMotivo(int Empresa, int Revenda, int Motivo, char? TipoMotivo = null, IDbTransaction transaction = null)
        {
            // The type filter is only added when TipoMotivo has a value; the parameter is still
            // passed either way.
            string where = TipoMotivo != null ? " and TIPO_MOTIVO = :TipoMotivo" : string.Empty;
            string sql = $@"  select coalesce(max(DES_MOTIVO),'') 
                                                        from GER_MOTIVO 
                                                        where EMPRESA = :Empresa 
                                                            and REVENDA = :Revenda 
                                                            and MOTIVO = :Motivo
                                                            {where}
                                                     ";
            return base.DbContext.ExecuteScalar<string>(sql, new { Empresa, Revenda, Motivo, TipoMotivo}, transaction);
        }

        /// <summary>
        /// Counts the active (STATUS 'A') activities of the given type and FICHA whose providence
        /// carries a type '5' motive. A Motivo above zero limits the count to that motive, and the
        /// default -1 counts all of them.
        /// </summary>
        public int ObterQuantidadeTentativasContato(SelecionarGerMotivoNaoAtendimentoModel Filtros, int Motivo = -1)
        {
            try
            {
                string sql = $@"select count(0) Quantidade
                                  from CAC_ATIVIDADE CA
                                  join CAC_PROVIDENCIA CP on (CP.EMPRESA = CA.EMPRESA and CP.REVENDA = CA.REVENDA and CP.CONTATO = CA.CONTATO and CP.PROVIDENCIA = CA.PROVIDENCIA)
                                  join GER_MOTIVO GM on (GM.EMPRESA = CP.EMPRESA and GM.REVENDA = CP.REVENDA and GM.MOTIVO = CP.MOTIVO and GM.TIPO_MOTIVO = '5')
                                 where CA.COD_ATIVIDADE = '{Filtros.TipoNaoAtendimento?.Replace("'", "''")}'
                                   and CA.FICHA  = {Filtros.Ficha}
                                   and CA.EMPRESA = {Filtros.Empresa}
                                   and CA.REVENDA = {Filtros.Revenda}
                                   and CA.STATUS = 'A'
                                   {(Motivo > 0 ? $" and GM.MOTIVO = {Motivo}" : "")}";

                // The count comes from the first cell of the first row, which a count query always
                // returns.
                return Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString().ToInt();
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao obter quantidade de tentativas de contato. " + ex.Message);
            }

        }

        /// <summary>
        /// Picker over one company and store's motives, ordered by code, filtered either by one
        /// type or by a list of types.
        /// </summary>
        public SelRegistro SelRegistroGerMotivo(SelRegistroGerMotivoRequest pFiltro, bool multiplaEscolha = true)
        {
            // With TipoMotivoWhere "=" the single :TipoMotivo is bound; otherwise :TiposMotivo is
            // used. Example: "'+', '*', '-'" splits into "'+'", " '*'", " '-'", and trimming
            // spaces and quotes gives +, * and -. When BuscaApenasMotivosAtivos is true, only rows
            // whose INATIVO_CONSULTAS is exactly 'N' qualify, so null rows are left out.
            SelRegistro selRegGerMotivo = new SelRegistro()
            {
                fChaveTipoString = false,
                fCampoChave = "Motivo",
                fSeparadorCampo = ".",
                fCampoDescricao = "Descrição",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Motivo", "Descrição" },
                fCommandText = $@"SELECT MOTIVO, DES_MOTIVO
                                            FROM GER_MOTIVO
                                           WHERE EMPRESA = {pFiltro.Empresa}
                                             AND REVENDA = {pFiltro.Revenda}
                                             AND TIPO_MOTIVO {(pFiltro.TipoMotivoWhere == "=" ? " = :TipoMotivo" : " in :TiposMotivo")}
                                             {(pFiltro.BuscaApenasMotivosAtivos == true ? "AND (INATIVO_CONSULTAS = 'N' and INATIVO_CONSULTAS is not null)" : "")}
                                           ORDER BY MOTIVO",
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados,
                // For "in", TipoMotivo is a list such as "'+', '*', '-'", sent as a list of values.
                Parameters = new { pFiltro.TipoMotivo, TiposMotivo = (pFiltro.TipoMotivo ?? "").Split(',').Select(t => t.Trim().Trim('\'')).ToArray() }
            };
            selRegGerMotivo.execute();
            return selRegGerMotivo;
        }

        /// <summary>
        /// Fills missing help texts for type 'R' motives from VWB_MOB_MOTIVO, then returns every
        /// type 'R' motive of the store ordered by description.
        /// </summary>
        public List<MotivoExclusaoVW> ObterMotivosExclusaoVW(int empresa, int revenda)
        {
            // Only rows with no DADOS_COMPLEMENTARES yet and with a description present in the
            // view are updated, so existing help text is never overwritten. The scalar subquery
            // expects one AJUDA per matching DESCRICAO.
            string sql = $@"
                            update GER_MOTIVO 
                             set DADOS_COMPLEMENTARES = (select AJUDA 
                                                           from VWB_MOB_MOTIVO 
                                                          where DESCRICAO = GER_MOTIVO.DES_MOTIVO) 
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and TIPO_MOTIVO = 'R' 
                               and DADOS_COMPLEMENTARES is null 
                               and DES_MOTIVO in (select DESCRICAO from VWB_MOB_MOTIVO) 
                            ";

            // The update must run before the select below so that the returned rows already carry
            // the newly copied help texts.
            Conexao.GetInstance().ManipulasiData(sql);

            sql = $@"
                        select MOTIVO codigoExclusao,
                               DES_MOTIVO descricaoExclusao,
                               DADOS_COMPLEMENTARES descricaoAjuda
                          from GER_MOTIVO 
                         where EMPRESA = {empresa}
                           and REVENDA = {revenda}
                           and TIPO_MOTIVO = 'R'
                         order by DES_MOTIVO 
                        ";
            // Aliases match the MotivoExclusaoVW property names used for mapping.
            var dados = Conexao.GetInstance().ObterLista<MotivoExclusaoVW>(sql, false);

            // Null help becomes "" and line feeds are removed from descriptions before the list is
            // returned.
            dados.ForEach(t =>
            {
                t.descricaoAjuda = t.descricaoAjuda ?? "";
                t.descricaoExclusao = t.descricaoExclusao.Replace("\n", "");
            });

            return dados;
        }

        /// <summary>
        /// Lists view descriptions not yet registered as type 'R' motives for this store, in
        /// alphabetical order; these are candidates for ObterMotivosExclusaoVW's table.
        /// </summary>
        public List<string> ObterMotivosSugestaoVW(int empresa, int revenda)
        {
            string sql = $@"
                            select DESCRICAO 
                              from VWB_MOB_MOTIVO 
                             where DESCRICAO not in (select DES_MOTIVO 
                                                       from GER_MOTIVO 
                                                      where EMPRESA = {empresa}
                                                        and REVENDA = {revenda}
                                                        and TIPO_MOTIVO = 'R') 
                             order by DESCRICAO
                            ";

            DataTable dt = Conexao.GetInstance().GetData(sql).Tables[0];

            List<string> Retorno = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Retorno.Add(dt.Rows[i]["DESCRICAO"].ToString());
            }

            return Retorno;
        }

        /// <summary>
        /// Returns active motives of one type, with aliases mapped onto GerMotivoModel.
        /// </summary>
        public List<GerMotivoModel> BuscaMotivosContatoFAA(int Empresa, int Revenda, char TipoMotivo)
        {
            string sql = @"SELECT empresa Empresa,
                                       revenda Revenda,
                                       motivo Motivo,
                                       des_motivo DesMotivo,
                                       tipo_motivo TipoMotivo,
                                       codigo_myhonda CodigoMyLorneren
                                FROM   ger_motivo
                                WHERE  COALESCE(inativo_consultas, 'N') = 'N'
                                       AND empresa = :Empresa
                                       AND revenda = :Revenda
                                       AND tipo_motivo = :TipoMotivo
                                ORDER BY ";
            // '%' orders by code and any other type orders by description. The type is compared
            // with =, so '%' only matches rows whose type is literally '%'.
            if (TipoMotivo == '%')
            {
                sql += "MOTIVO";
            }
            else
            {
                sql += "DES_MOTIVO";
            }
           

            return DbContext.ObterLista<GerMotivoModel>(sql, new { Empresa, Revenda, TipoMotivo });
        }

        /// <summary>
        /// Reads one active motive including MOTIVO_INCOMING_ORDER; inactive rows are not found.
        /// </summary>
        public GerMotivoModel BuscaDetalhesMotivo(int empresa, int revenda, int motivo)
        {
            string sql = @"SELECT EMPRESA Empresa,
                                       REVENDA Revenda,
                                       MOTIVO Motivo,
                                       DES_MOTIVO DesMotivo,
                                       TIPO_MOTIVO TipoMotivo,
                                       CODIGO_MYHONDA CodigoMyLorneren,
                                       MOTIVO_INCOMING_ORDER MotivoIncomingOrder
                                  FROM GER_MOTIVO
                                 WHERE COALESCE(INATIVO_CONSULTAS, 'N') = 'N'
                                       AND EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND MOTIVO = :motivo ";

            return DbContext.Obter<GerMotivoModel>(sql, new { empresa, revenda, motivo });
        }

        /// <summary>
        /// Builds a "code - description" label from the linked agenda motive table for the
        /// cancellation or exclusion motive, with a fixed fallback text.
        /// </summary>
        public string ObterDescricaoMotivo(int empresa, int revenda, int? motivoCancelamentoAgendamento, int? motivoExclusaoAgendamento)
        {
            // SQLConcatCampos produces the concatenation syntax for the configured database type,
            // joining RMA.MOTIVO, " - " and RMA.DES_MOTIVO.
            string sql = "select " + CNPUtils.SQLConcatCampos(ConexaoDat.BancoDados, new string[] {"RMA.MOTIVO", " - ", "RMA.DES_MOTIVO"} ) + @" Descricao 
                           from GER_MOTIVO GM                                                         
                           inner join REN_MOTIVO_AGENDA_ONLINE RMA on (RMA.MOTIVO = GM.MOTIVO_RENAULT) 
                           where GM.EMPRESA = :empresa
                             and GM.REVENDA = :revenda";

            // A null int? formats as "", so this picks the cancellation motive when it has a value
            // and otherwise the exclusion motive. Example: cancellation null and exclusion 7
            // filters GM.MOTIVO = 7. With both null, no MOTIVO filter is added.
            if (!string.IsNullOrEmpty(motivoCancelamentoAgendamento.ToString()))
            {
                sql += " and GM.MOTIVO = :motivoCancelamentoAgendamento";
            }
            else if(!string.IsNullOrEmpty(motivoExclusaoAgendamento.ToString())) {
                sql += " and GM.MOTIVO = :motivoExclusaoAgendamento";
            }

            var result = DbContext.Obter<string>(sql, new { empresa, revenda, motivoCancelamentoAgendamento, motivoExclusaoAgendamento });

            // A null or empty result falls through to the fixed "4 - ..." label.
            if(!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return "4 - Dados inválidos do cliente";
        }

        /// <summary>
        /// Active motives as code/description pairs, ordered by code. When tipoMotivos.IsAny()
        /// holds, the IN filter binds the array; otherwise all types are listed.
        /// </summary>
        public List<ComboGerMotivo> RetornaListaGerMotivo(int empresa, int revenda, string[] tipoMotivos = null)
        {
            string sql = $@"select MOTIVO as Motivo, 
                                DES_MOTIVO as DescricaoMotivo 
                         from GER_MOTIVO 
                                where EMPRESA = :empresa 
                                  and REVENDA = :revenda
                                  and (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS NULL) 
                                  { (tipoMotivos.IsAny() ? $" and TIPO_MOTIVO IN :tipoMotivos" : "")}
                         order by MOTIVO ";

            return DbContext.ObterLista<ComboGerMotivo>(sql, new { empresa , revenda, tipoMotivos});
        }

        /// <summary>
        /// Traz a lista de motivos de cancelamento para o autoshop paginado.
        /// </summary>
        /// <param name="request">Request da paginação.</param>
        /// <exception cref="BeltaroParametrosRequestInvalidos"></exception>
        public SQLPaginacaoResultado<GerMotivoFiltro> ObterMotivoCancelamentoAutoShopPaginado(SQLPaginacaoRequest<GerMotivoFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            // Checked before any SQL is built, so a request without DadosAdicionais never reaches
            // the database.
            if (request.DadosAdicionais == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Dados adicionais não podem ser nulo.");
            }

            // The inner query exposes DES_MOTIVO as DesMotivo for mapping; the paging helper
            // receives it together with MOTIVO as the ordering column.
            string SQLFrom = " SELECT MOTIVO, DES_MOTIVO DesMotivo FROM GER_MOTIVO GM WHERE GM.EMPRESA = :Empresa AND GM.REVENDA = :Revenda AND GM.TIPO_MOTIVO = 'R' ";

            return new SQLPaginacao().SQLPaginationExecute<GerMotivoFiltro, SQLPaginacaoDadosAdicionaisModel, GerMotivoFiltro>(request,SQLFrom, true, "MOTIVO");
        }

        #region SEL_REGISTRO

        /// <summary>
        /// Generic motive picker for a company and store. index chooses the query text, while
        /// fIndice stays 0 for every index.
        /// </summary>
        public static SelRegistro SelRegistroMotivo(GerMotivoSelRegistro pFiltro, bool multiplaEscolha = false, int index = 0)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            // The default query (any index other than 1, 2 or 3) lists all types, including
            // inactive rows, with no ordering.
            SelRegistro.fCommandText = $"select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = {pFiltro.Empresa} AND REVENDA = {pFiltro.Revenda} ";
            SelRegistro.fIndice = 0;
            SelRegistro.fSelecionados = pFiltro.Selecionados;

            // 1 narrows the list to type '7'; 2 lists every active type ordered by code; 3 lists
            // active type 'Y'. These three versions use :Empresa and :Revenda bound from pFiltro.
            switch (index)
            {
                case 1:
                    SelRegistro.fCommandText = "select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda and TIPO_MOTIVO = '7' ";
                    break;
                case 2:
                    SelRegistro.fCommandText = "select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda and     \n                                                    (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL) order by MOTIVO ";
                    break;
                case 3:
                    SelRegistro.fCommandText = "select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda and     \n                                                    (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL) and TIPO_MOTIVO = 'Y' ";
                    break;
            }

            SelRegistro.Parameters = pFiltro;
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
        /// Lost-sale motive picker. The brand data, parts parameters and the leads NOK flag decide
        /// which types join the list. pecParametroModulo is dereferenced, so callers must pass one.
        /// </summary>
        public static SelRegistro SelRegistroVendaPerdidaMotivo(SelRegistroVendaPerdidaMotivoRequest pFiltro, IPecParametroModulo pecParametroModulo = null, bool multiplaEscolha = false)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            var oTabEmpresa = gerRevendaModulo.ObterDadosMarca(pFiltro.Empresa, pFiltro.Revenda, null);
            var oPecParametro = pecParametroModulo.ObterRegistroPecParametro(pFiltro.Empresa, pFiltro.Revenda,null);

            GerProjetosModulo gerProjetosModulo = new GerProjetosModulo(null);
            // The first character of TipoMarca is passed as the brand type, or null when TipoMarca
            // is empty.
            bool PiUtilizaNok = gerProjetosModulo.UtilizaLeadsNok(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Usuario, oTabEmpresa.Marca, !string.IsNullOrEmpty(oTabEmpresa.TipoMarca) ? oTabEmpresa.TipoMarca[0] : null);
                
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            // The base text ends in AND, so one of the two branches below must always append a
            // condition.
            SelRegistro.fCommandText = "select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda and     \n                                                    (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS  NULL) AND ";
            // For this Marca code the list also admits the store's unavailable-item motive code,
            // whatever its type.
            if (oTabEmpresa.Marca == "TOYO")
            {
                SelRegistro.fCommandText += " (TIPO_MOTIVO = :TipoMotivo OR MOTIVO = :MotivoIndisponivel) ";
            }
            else
            {
                SelRegistro.fCommandText += " TIPO_MOTIVO = :TipoMotivo ";
            }

            // When leads NOK is on for this second Marca code, type 'R' motives are OR-ed onto the
            // condition.
            if (PiUtilizaNok && oTabEmpresa.Marca == "VW")
            {
                SelRegistro.fCommandText += " OR ( TIPO_MOTIVO = 'R') ";

            }
            SelRegistro.fCommandText += " order by MOTIVO ";
            SelRegistro.fIndice = 0;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            // Defaults: MotivoIndisponivel 10 when the parameter is unset, and TipoMotivo 'P' when
            // the request has none.
            SelRegistro.Parameters = new { pFiltro.Empresa, pFiltro.Revenda, MotivoIndisponivel = oPecParametro.MotivoIndisponivel.GetValueOrDefault(10), TipoMotivo = pFiltro.TipoMotivo.GetValueOrDefault('P') };
            SelRegistro.execute();

            return SelRegistro;
        }

        /// <summary>
        /// Lists all of a store's motives ordered by code. index 1 switches to type '+' only, with
        /// the key column renamed to "Código Motivo"; other index values keep the full list.
        /// </summary>
        public SelRegistro SelRegistroTodosDadosGerMotivo(SelRegistroRetornaTodosDadosGerMotivo pFiltro, int index = 0)
        {
            SelRegistro selRegGerMotivo = new SelRegistro()
            {
                fCampoDescricao = "Descrição",
                fChaveTipoString = false,
                fCampoChave = "MOTIVO",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Motivo", "Descrição" },
                fCommandText = $@"SELECT MOTIVO, DES_MOTIVO
                                            FROM GER_MOTIVO
                                           WHERE EMPRESA = {pFiltro.Empresa}
                                             AND REVENDA = {pFiltro.Revenda}
                                           ORDER BY MOTIVO",
                fIndice = 0,
                fMultiplaEscolha = false
            };

            if (index == 1)
            {
                selRegGerMotivo.fCampoDescricao = "Descrição";
                selRegGerMotivo.fCampoChave = "Código Motivo";
                selRegGerMotivo.Colunas = new string[] { "Código Motivo", "Descrição" };
                selRegGerMotivo.fCommandText = $@"select MOTIVO, DES_MOTIVO 
                                                      from GER_MOTIVO  
                                                     where EMPRESA = {pFiltro.Empresa}
                                                      and REVENDA = {pFiltro.Revenda}
                                                      and TIPO_MOTIVO = '+'
                                                     order by 1 ";
            }
            selRegGerMotivo.execute();
            return selRegGerMotivo;
        }

        #endregion

        /// <summary>
        /// Looks a motive code up by exact description. Without an ORDER BY, which row wins when
        /// several descriptions match is not fixed.
        /// </summary>
        public int? RetornaMotivoPorDesc(int empresa, int revenda, string desMotivo, IDbTransaction transacao = null)
        {
            string sql = $@"select COALESCE(gm.MOTIVO,0) 
                                from GER_MOTIVO gm 
                               where gm.EMPRESA = :empresa
                                 and gm.REVENDA = :revenda
                                 and gm.DES_MOTIVO = :desMotivo";
            return base.DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, desMotivo }, transacao);
        }

        #region SEL_REGISTRO

        /// <summary>
        /// Picker over active type 'V' motives whose MOTIVO_RENNOTIA is filled in. COALESCE to ' '
        /// lets the != test drop both null and single-space values.
        /// </summary>
        public static SelRegistro SelRegistroMotivoRennotia(GerMotivoSelRegistro pFiltro)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fMultiplaEscolha = false;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            SelRegistro.fCommandText = " select MOTIVO, DES_MOTIVO from GER_MOTIVO where EMPRESA = :Empresa and REVENDA = :Revenda and TIPO_MOTIVO = 'V' and COALESCE(MOTIVO_RENNOTIA, ' ') != ' ' \n                                           and (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS NULL) order by MOTIVO ";
            SelRegistro.fIndice = 0;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.Parameters = pFiltro;
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
        /// Picker over type '!' motives, including inactive ones and with no ordering. Records are
        /// split with ";" rather than the "." used by most pickers here.
        /// </summary>
        public static SelRegistro SelRegistroParalizacao(GerMotivoSelRegistro pFiltro)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.fCaption = "Seleção de Motivo de Paralização";
            SelRegistro.fSeparadorCampo = ";";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCommandText = $@"SELECT MOTIVO, DES_MOTIVO from GER_MOTIVO where TIPO_MOTIVO = '!'
                                     and EMPRESA = {pFiltro.Empresa} 
                                     and REVENDA = {pFiltro.Revenda}";
            SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = false;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
        /// Picker over type '1' motives ordered by code, including inactive rows; :Empresa and
        /// :Revenda bind from pFiltro.
        /// </summary>
        public SelRegistro SelRegistroOfiMotivoNaoAprovacao(GerMotivoSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fCaption = "Seleção de Motivos Não Aprovação";
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCampoDescricao = "Motivo";
            SelRegistro.Colunas = new string[] { "Código", "Motivo" };
            SelRegistro.Parameters = pFiltro;
            SelRegistro.fCommandText = @"SELECT MOTIVO, DES_MOTIVO 
                                  FROM GER_MOTIVO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
									AND TIPO_MOTIVO = '1'
                                   ORDER BY MOTIVO";
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
        /// Picker over active type 'W' motives. SelRegistroMotivoW lists the same type but keeps
        /// inactive rows.
        /// </summary>
        public SelRegistro SelRegistroMotivoCancelamento(GerMotivoSelRegistro pFiltro, bool multiplaEscolha = false)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fCaption = "Seleção de Motivos";
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCampoDescricao = "Motivo";
            SelRegistro.Colunas = new string[] { "Código", "Motivo" };
            SelRegistro.Parameters = pFiltro;
            SelRegistro.fCommandText = @"SELECT MOTIVO, DES_MOTIVO 
                                  FROM GER_MOTIVO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND TIPO_MOTIVO = 'W'
                                    AND (INATIVO_CONSULTAS = 'N' OR INATIVO_CONSULTAS IS NULL)
                                   ORDER BY MOTIVO";
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }

        /// <summary>
        /// Type 'W' picker that includes inactive rows, keys on "Motivo" and uses ";" as the field
        /// separator.
        /// </summary>
        public SelRegistro SelRegistroMotivoW(GerMotivoSelRegistro filtro, bool multiplaEscolha = false)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fCaption = "Seleção de Motivo";
            SelRegistro.fSeparadorCampo = ";";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fCampoChave = "Motivo";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.Colunas = new string[] { "Motivo", "Descrição" };
            SelRegistro.Parameters = filtro;
            SelRegistro.fCommandText = @" select MOTIVO, DES_MOTIVO 
                                   from GER_MOTIVO 
                                   where EMPRESA = :Empresa
                                     and REVENDA = :Revenda
                                     and TIPO_MOTIVO = 'W'
                                   order by MOTIVO ";
            SelRegistro.fIndice = 0;
            SelRegistro.fMultiplaEscolha = multiplaEscolha;
            SelRegistro.fSelecionados = filtro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }
        #endregion

        /// <summary>
        /// Counts every motive of one type, active or not; a null scalar becomes 0.
        /// </summary>
        public int TotalMotivos(int empresa, int revenda, char tipoMotivo)
        {
            string sql = @"select count(MOTIVO) NRO_MOTIVOS 
                            from GER_MOTIVO 
                            where EMPRESA = :empresa 
                              and REVENDA = :revenda 
                              and TIPO_MOTIVO = :tipoMotivo ";
            return base.DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, tipoMotivo}) ?? 0;
        }

        /// <summary>
        /// All motives of one type, including inactive ones, ordered by description, with aliases
        /// that match GerMotivoContatoModel.
        /// </summary>
        public List<GerMotivoContatoModel> ObterListaGerMotivoTipoMotivo(int empresa, int revenda, char tipoMotivo)
        {
            string sql = @"SELECT
                                    EMPRESA    Empresa,
                                    REVENDA    Revenda,
                                    MOTIVO     Motivo,
                                    DES_MOTIVO DesMotivo
                                FROM
                                    GER_MOTIVO
                                WHERE
                                    EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND TIPO_MOTIVO = :TipoMotivo
                                ORDER BY
                                    DES_MOTIVO";
            return base.DbContext.ObterLista<GerMotivoContatoModel>(sql, new { Empresa = empresa, Revenda = revenda, TipoMotivo = tipoMotivo });
        }

        /// <summary>
        /// Builds a fixed-list picker from ObterListaGerMotivoTipoMotivo. Company and store come
        /// from the separate arguments, not from pFiltro, which only supplies the current
        /// selection.
        /// </summary>
        public SelRegistroListaFixa<GerMotivoContatoModel> SelRegistroGerMotivoTipoMotivo(BuscaSelRegistro pFiltro,
                                                                                            int empresa,
                                                                                            int revenda,
                                                                                            char tipoMotivo,
                                                                                            bool multiplaEscolha = false)
        {
            var SelRegistro = new SelRegistroListaFixa<GerMotivoContatoModel>
            {
                fIndice = 0,
                fChaveTipoString = false,
                fCaption = "Seleção de motivos",
                fCampoChave = "Motivo",
                Colunas = new string[] { "Motivo", "Descrição" },
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            var dadosMocados = ObterListaGerMotivoTipoMotivo(empresa, revenda, tipoMotivo);
            var remocaoDuplicidade = new List<string>() { "Motivo", "DesMotivo" };

            // Motivo and DesMotivo are named as the fields used to drop duplicate entries; the
            // picker passes itself as the target configuration.
            return SelRegistro.SelRegistroDadosMocados(dadosMocados, remocaoDuplicidade, SelRegistro);       
        }

        #region SEL_REGISTRO

        /// <summary>
        /// Picker over one type taken from the filter, including inactive rows; "order by 1" sorts
        /// by the first selected column, MOTIVO.
        /// </summary>
        public static SelRegistro SelRegistroMotivoGarantia(GerMotivoSelRegistroOfiParametro pFiltro)
        {
            SelRegistro SelRegistro = new SelRegistro();
            SelRegistro.fChaveTipoString = false;
            SelRegistro.fSeparadorCampo = ".";
            SelRegistro.fSeparadorRegistro = ",";
            SelRegistro.fMultiplaEscolha = false;
            SelRegistro.fCampoChave = "Código";
            SelRegistro.fCampoDescricao = "Descrição";
            SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            SelRegistro.fCommandText = "select MOTIVO, DES_MOTIVO from GER_MOTIVO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TIPO_MOTIVO = :TipoMotivo order by 1 ";
            SelRegistro.Parameters = new { Empresa = pFiltro.Empresa, Revenda = pFiltro.Revenda, TipoMotivo = pFiltro.TipoMotivo };
            SelRegistro.fIndice = 0;
            SelRegistro.fSelecionados = pFiltro.Selecionados;
            SelRegistro.execute();
            return SelRegistro;
        }

        #endregion
    }
}
