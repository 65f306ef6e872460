using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.DTO;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Infra;
using System.Data.Common;
using MelveLin.DTO.Interfaces.Oficina;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Most queries scope rows by the EMPRESA and REVENDA columns. Some bind them as parameters,
    /// while others write the integer values straight into the SQL text.
    /// </summary>
    public class OfiMecanicoModulo : BaseModulo
    {
        /// <summary>
        /// Collaborators that this class delegates to. The programming module loads, deletes and
        /// inserts scheduled jobs. The mechanic-programming module computes durations and end
        /// times. The attendance module and the requested-service module update the rows that a
        /// move touches.
        /// </summary>
        private readonly OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo;
        private readonly MntProgramacaoMecanicoModulo mntProgramacaoMecanicoModulo;
        private readonly OfiAtendimentoModulo ofiAtendimentoModulo;
        private readonly OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo;
        /// <summary>
        /// Selecionados, Empresa and Revenda are read when an instance of this class is passed as
        /// the filter to SelOfiNomeMecanico.
        /// </summary>
        public string Selecionados { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Login { get; set; }

        /// <summary>
        /// Passes a null context to the other constructor, so BaseModulo decides which context
        /// DbContext ends up holding.
        /// </summary>
        public OfiMecanicoModulo() : this(null) { }

        /// <summary>
        /// Each collaborator is given the base class's DbContext property, not the raw argument, so
        /// all of them work on the context that the base settled on.
        /// </summary>
        public OfiMecanicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.mntProgramacaoMecanicoModulo = new MntProgramacaoMecanicoModulo(DbContext);
            this.ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            this.ofiAtendimentoModulo = new OfiAtendimentoModulo(DbContext);
            this.ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
        }

        #region Select

        /// <summary>
        /// Whitelist for text that is spliced into ORDER BY. Only letters, digits, underscore, dot,
        /// comma and whitespace are allowed, and at least one non-blank character is required.
        /// "NOME, MECANICO" and "NOME desc" pass. "NOME;x", "NOME--" and "(1)" fail, as do null and
        /// blank input.
        /// </summary>
        private static bool OrdenacaoValida(string ordem)
        {
            return !string.IsNullOrWhiteSpace(ordem) && Regex.IsMatch(ordem, @"^[A-Za-z0-9_.,\s]+$");
        }

        /// <summary>
        /// Returns the MECANICO number whose USUARIO column matches the given user inside one
        /// empresa/revenda. The optional transaction lets the query run inside a caller's open unit
        /// of work.
        /// </summary>
        public int? MecanicoUsuario(int empresa, int revenda, int usuario, IDbTransaction conexao = null)
        {
            string sql = @"SELECT MECANICO FROM OFI_MECANICO WHERE EMPRESA = :empresa and REVENDA = :revenda and USUARIO = :usuario";
            return DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, usuario }, conexao);
        }

        /// <summary>
        /// Empresa, Revenda and Selecionados come from the passed instance, not from this one. The
        /// key defaults to "Mecanico;Nome", and the returned SelRegistro has already been executed.
        /// </summary>
        public SelRegistro SelOfiNomeMecanico(OfiMecanicoModulo pFiltro, string campoChave = "Mecanico;Nome", bool pMultiplaEscolha = true, string orderBy = "MECANICO")
        {
            // The integer Empresa and Revenda are interpolated as literals. orderBy is used only
            // if OrdenacaoValida accepts it; otherwise the list is sorted by MECANICO.
            string vQuery = $@" select MECANICO,
                                    NOME
                               from OFI_MECANICO
                              where EMPRESA = {pFiltro.Empresa}
                                and REVENDA = {pFiltro.Revenda}
                           order by {(OrdenacaoValida(orderBy) ? orderBy : "MECANICO")} ";

            SelRegistro vSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = campoChave,
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = pMultiplaEscolha,
                fCommandText = vQuery,
                Colunas = new string[] { "Mecanico", "Nome" },
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };
            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Lists mechanics for one empresa/revenda pair or for several, depending on whether
        /// pFiltro.EmpresaRevenda is filled, and returns the SelRegistro after executing it.
        /// </summary>
        public SelRegistro SelOfiNomeMecanicoEmpRev(SelRegistroOfiMecanicoEmpRev pFiltro, string campoChave = "Código", bool pMultiplaEscolha = true)
        {
            object parametros = pFiltro;

            String query = @"SELECT OME.MECANICO, OME.NOME
                            FROM OFI_MECANICO OME";
            // With a multi-company selection string, CNPUtils builds the WHERE fragment and its
            // parameter object, and that object replaces pFiltro as the bound parameters.
            if (!string.IsNullOrWhiteSpace(pFiltro.EmpresaRevenda))
            {
                var clause = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevenda, "OME.EMPRESA", "OME.REVENDA", pFiltro);

                query += $" WHERE {clause.Command} ";
                parametros = clause.Parameter;
            }
            else
            {
                // Without a selection string, :Empresa and :Revenda are bound from pFiltro itself,
                // because parametros still points at the filter object.
                query += " WHERE OME.EMPRESA = :Empresa AND OME.REVENDA = :Revenda ";
            }

            query += " ORDER BY OME.MECANICO";

            SelRegistro vSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = campoChave,
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fMultiplaEscolha = pMultiplaEscolha,
                fCommandText = query,
                Parameters = parametros,
                Colunas = new string[] { "Código", "Nome" },
                fIndice = 0,
                fSelecionados = pFiltro.Selecionados
            };
            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Returns mechanics for one empresa/revenda sorted by name. Three optional filters narrow
        /// the result: disponivel, an explicit list of mechanic numbers, and a user login.
        /// </summary>
        public List<OfiMecanicoModel> ObtemMecanico(int empresa, int revenda, bool disponivel = true, List<int> mecanicos = null, string login = null)
        {
            string strSQL = @" Select  OM.EMPRESA Empresa,
                                            OM.REVENDA Revenda,
                                            OM.MECANICO Mecanico,
                                            OM.USUARIO Usuario,
                                            OM.NOME Nome
                                    From OFI_MECANICO OM ";

            // GER_USUARIO is joined only when a login is given, because the login condition
            // appended further down is the only part that references GU.
            if (!string.IsNullOrEmpty(login))
            {
                strSQL += " INNER JOIN GER_USUARIO GU ON (GU.USUARIO = OM.USUARIO) ";
            }

            strSQL += @" Where OM.EMPRESA = :empresa
                               and OM.REVENDA = :revenda ";

            if (disponivel)
            {
                strSQL += " and OM.PRODUTIVO = 'S' and OM.STATUS <> 2";
            }

            // The mechanic numbers are integers joined straight into the text, so [3, 7] becomes
            // "in (3,7)". A null or empty list adds no filter, rather than producing an empty IN
            // list.
            if (mecanicos != null && mecanicos.Count > 0)
            {
                strSQL += " and OM.MECANICO in (" + String.Join(',', mecanicos) + ")";
            }

            // The login is upper-cased before binding, so the comparison uses the upper-case form
            // of whatever the caller passed. The anonymous parameter object always includes login,
            // even when no :login placeholder was added.
            if (!string.IsNullOrEmpty(login))
            {
                login = login.ToUpper();
                strSQL += " and GU.LOGIN = :login";
            }

            strSQL += " order by OM.NOME";

            return DbContext.ObterLista<OfiMecanicoModel>(strSQL, new { empresa, revenda, login });
        }

        /// <summary>
        /// Returns mechanics with STATUS = 0 for the pair. If the user is itself a mechanic, only
        /// that user's rows are returned. Otherwise, when incluiSelecione is set, a "Selecione" row
        /// comes first.
        /// </summary>
        public List<OfiMecanicoModel> ObtemMecanicosDisponiveis(int empresa, int revenda, int usuario, bool incluiSelecione = false)
        {
            List<OfiMecanicoModel> result = new List<OfiMecanicoModel>();
            string where = "";
            // usuario values of 0 or below skip the UsuarioMecanico lookup entirely. When the
            // lookup succeeds, no "Selecione" row is added, even if incluiSelecione is true.
            if (usuario > 0 && UsuarioMecanico(empresa, revenda, usuario))
            {
                where = @" and OM.USUARIO = :usuario ";
            }
            else if (incluiSelecione)
            {
                // Placeholder entry with Mecanico and Usuario set to -1. It is added before the
                // query runs, so AddRange keeps it at index 0, ahead of the name-sorted rows.
                result.Add(new OfiMecanicoModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Mecanico = -1,
                    Nome = "Selecione",
                    Usuario = -1
                });
            }

            // The left join means a missing OFI_PARAMETRO_CDT row makes coalesce yield 'S', so
            // every STATUS 0 mechanic qualifies. Only when ATUALIZAR_IMPRODUTIVO is set to
            // something other than 'S' must the mechanic have PRODUTIVO = 'S'. A null PRODUTIVO
            // counts as 'N'.
            string vQuery = @"select OM.EMPRESA Empresa,
                                          OM.REVENDA Revenda,
                                          OM.MECANICO Mecanico,
                                          OM.USUARIO Usuario,
                                          OM.NOME Nome,
                                          OM.PRODUTIVO Produtivo,
                                          OM.SECAO_OFICINA SecaoOficina,
                                          OM.CDT_ABERTO    CdtAberto
                                     from OFI_MECANICO OM
                                     left join OFI_PARAMETRO_CDT OPC on (OPC.EMPRESA = OM.EMPRESA and OPC.REVENDA = OM.REVENDA)
                                    where OM.EMPRESA = :empresa
                                      and OM.REVENDA = :revenda
                                      and ((coalesce(OPC.ATUALIZAR_IMPRODUTIVO, 'S') = 'S')
                                        or (coalesce(OM.PRODUTIVO,'N') = 'S'))
		                              and OM.STATUS = 0
                                 " + where + @"
                                    order by OM.NOME, OM.MECANICO ";

            result.AddRange(DbContext.ObterLista<OfiMecanicoModel>(vQuery, new { empresa, revenda, usuario }));

            return result;
        }

        /// <summary>
        /// True when at least one mechanic row in the pair is linked to this user and passes the
        /// same ATUALIZAR_IMPRODUTIVO / PRODUTIVO rule as ObtemMecanicosDisponiveis. The condition
        /// USUARIO &gt; 0 means user 0 or a negative user never matches.
        /// </summary>
        public bool UsuarioMecanico(int empresa, int revenda, int usuario)
        {
            string vQuery = @"select count(0) 
                                    from OFI_MECANICO OM
                                    left join OFI_PARAMETRO_CDT OPC on (OPC.EMPRESA = OM.EMPRESA and OPC.REVENDA = OM.REVENDA)
                                   where OM.EMPRESA = :empresa
                                     and OM.REVENDA = :revenda
                                     and OM.USUARIO = :usuario
                                     and OM.USUARIO > 0
                                     and ((coalesce(OPC.ATUALIZAR_IMPRODUTIVO, 'S') = 'S')
                                       or (coalesce(OM.PRODUTIVO,'N') = 'S')) ";
            return DbContext.ExecuteScalar<int>(vQuery, new { empresa, revenda, usuario }) > 0;
        }
        /// <summary>
        /// Joins mechanics to FAT_VENDEDOR through the shared user, using an implicit inner join on
        /// EMPRESA, REVENDA and USUARIO. The NOT (a IS NULL OR b IS NULL) condition keeps only rows
        /// where both reception hours are filled.
        /// </summary>
        public ICollection<OfiMecanicoHorarioRecepcaoModel> ObterMecanicoshorarioRecepcao(int empresa, int revenda)
        {
            string strSQL = @"SELECT OM.EMPRESA , OM.REVENDA, OM.MECANICO, OM.NOME, OM.USUARIO, FV.HORARIO_RECEPCAO, FV.HORARIO_RECEPCAO_SABADO  
                                    FROM OFI_MECANICO OM, FAT_VENDEDOR FV 
                                    WHERE OM.EMPRESA = :empresa AND OM.REVENDA = :revenda
                                    AND FV.EMPRESA  = OM.EMPRESA  AND FV.REVENDA = OM.REVENDA
                                    AND FV.USUARIO  = OM.USUARIO 
                                    AND NOT ((FV.HORARIO_RECEPCAO IS NULL) OR (FV.HORARIO_RECEPCAO_SABADO IS NULL))";

            return DbContext.ObterLista<OfiMecanicoHorarioRecepcaoModel>(strSQL, new { empresa, revenda });
        }

        /// <summary>
        /// Returns the NOME of one mechanic, selected by the full key EMPRESA, REVENDA, MECANICO.
        /// </summary>
        public string ObtemNome(int empresa, int revenda, int mecanico)
        {
            string vQuery = @"select NOME Nome from OFI_MECANICO
                         where EMPRESA  = :empresa
                           and REVENDA  = :revenda
                           and MECANICO = :mecanico";
            return DbContext.Obter<String>(vQuery, new { empresa, revenda, mecanico });
        }

        /// <summary>
        /// Delegates to the base class's ExisteRegistro with the table name, a WHERE over the full
        /// key, and bound values, so that the check can join a caller's transaction.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, int pMecanico, IDbTransaction transaction = null)
        {
            return ExisteRegistro($@"OFI_MECANICO", @"EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    and MECANICO = :Mecanico", new { Empresa = pEmpresa, Revenda = pRevenda, Mecanico = pMecanico }, transaction);
        }

        /// <summary>
        /// Reads the MECANICO_SERVICO_TERCEIRO setting from OFI_PARAMETRO for the pair. The result
        /// type is nullable int, so an empty setting can come back without a number.
        /// </summary>
        public int? ObterMecanicoServicoTerceiro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string vQuery = @"select MECANICO_SERVICO_TERCEIRO from OFI_PARAMETRO
                         where EMPRESA  = :empresa
                           and REVENDA  = :revenda";
            return DbContext.ObterScalar<int?>(vQuery, new { empresa, revenda }, transaction);
        }


        /// <summary>
        /// Builds a single-choice mechanic list whose SQL depends on indice. The default text
        /// filters PRODUTIVO = 'S' and STATUS &lt;&gt; 2, with no ORDER BY.
        /// </summary>
        public SelRegistro SelRegistroOfiMecanico(OfiMecanicoSelRegistro pFiltro, int indice = 0)
        {
            SelRegistro vSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Mecanico", "Nome" },
                fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND PRODUTIVO = 'S'
                                     AND STATUS <> 2",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            // Cases 1 to 5 replace the whole command text. Any other indice, including 0, keeps
            // the default. fIndice stays 0 whatever indice is.
            switch (indice)
            {
                // Case 1 keeps STATUS = 0 rows whatever PRODUTIVO is, sorted by name and then
                // number. Case 2 adds PRODUTIVO = 'S' to the same filter.
                case 1:
                    {
                        vSelReg.fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND STATUS = 0
                                   order by NOME, MECANICO ";
                        break;
                    }
                case 2:
                    {
                        vSelReg.fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND PRODUTIVO = 'S' 
                                    and STATUS = 0
                                   order by NOME, MECANICO ";
                        break;
                    }
                // Case 3 keeps STATUS <> 2 without a PRODUTIVO filter. Case 4 adds PRODUTIVO =
                // 'S'. Both sort by name only. Case 5 keeps STATUS = 0 with no ordering.
                case 3:
                    {
                        vSelReg.fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND STATUS <> 2
                                   order by NOME";
                        break;
                    }
                case 4:
                    {
                        vSelReg.fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND PRODUTIVO = 'S'
                                     AND STATUS <> 2
                                   order by NOME";
                        break;
                    }
                case 5:
                    {
                        vSelReg.fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND STATUS = 0";
                        break;
                    }
            }

            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Multiple-choice mechanic list that can span several empresa/revenda pairs. The mechanic
        /// columns are aliased to match Colunas and fCampoChave.
        /// </summary>
        public SelRegistro SelRegistroMdoOfiMecanico(OfiMecanicoMdoSelRegistro pFiltro)
        {
            SelRegistro vSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Mecanico", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };
            String vQuery = $"Select MECANICO Mecanico, NOME Nome from OFI_MECANICO where ";
            // With no selection string, the pair is bound from pFiltro.Empresa and
            // pFiltro.Revenda. Otherwise the CNPUtils fragment is appended after "where", and its
            // parameter object is bound instead.
            if (pFiltro.EmpresaRevenda.IsNullOrEmpty())
            {
                vQuery += "EMPRESA = :empresa and REVENDA = :revenda";
                vSelReg.Parameters = new { empresa = pFiltro.Empresa, revenda = pFiltro.Revenda };
            }
            else
            {
                SqlEmpresaRevendaResult vEmpresaRevenda = CNPUtils.GetSqlInClauseEmpresaRevenda(pFiltro.EmpresaRevenda, "EMPRESA", "REVENDA");
                vQuery += $"{vEmpresaRevenda.Command}";
                vSelReg.Parameters = vEmpresaRevenda.Parameter;
            }
            vSelReg.fCommandText = vQuery;
            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Single-choice list of mechanics with STATUS &lt;&gt; 2, with no PRODUTIVO filter and no
        /// ORDER BY. The integer pair is interpolated into the text.
        /// </summary>
        public SelRegistro SelRegistroMecanico(OfiMecanicoSelRegistro pFiltro)
        {
            SelRegistro vSelReg = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Mecanico",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Mecanico", "Nome" },
                fCommandText = $@"SELECT MECANICO Mecanico, NOME Nome
                                  FROM OFI_MECANICO
                                   WHERE EMPRESA = {pFiltro.Empresa}
                                     AND REVENDA = {pFiltro.Revenda}
                                     AND STATUS <> 2",
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = pFiltro.Selecionados
            };

            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Loads every schedulable mechanic across all companies: STATUS &lt;&gt; 2, PRODUTIVO =
        /// 'S', and PERMITE_AGENDAMENTO either 'S' or null. ObterHorariosMecanico searches this
        /// full list for one mechanic.
        /// </summary>
        public List<ObterOfiMecanico> ObterMecanicosDisponiveis(IDbTransaction transaction = null)
        {
            String sql = @"select EMPRESA as Empresa,
                                   REVENDA as Revenda,
                                   MECANICO as Mecanico,
                                   'A' as Situacao,
                                   NOME as Nome,
                                   USUARIO as Usuario,
                                   HORARIO_OFICINA as HorarioOficina,
                                   HORARIO_OFICINA_SAB as HorarioOficinaSabado,";

            // EmpRevMec concatenates zero-padded empresa (2), revenda (2) and mechanic (7). For
            // empresa 1, revenda 3 and mechanic 45, the result is "01"+"03"+"0000045" =
            // "01030000045". Oracle uses lpad and ||. The other branch uses
            // right('0...'+cast(...)) and +.
            if (DbContext.IsOracle())
            {
                sql += " lpad(EMPRESA,2,'0') || lpad(REVENDA,2,'0') || lpad(MECANICO,7,'0') as EmpRevMec,";
            }
            else
            {
                sql += @"  right('00' + cast(EMPRESA as varchar(2)),2)
                         + right('00' + cast(REVENDA as varchar(2)),2) + 
                         + right('0000000' + cast(MECANICO as varchar(7)),7) as EmpRevMec,";
            }

            // Especialidades is returned as an empty string cast to varchar(400), so the column
            // exists in the result with the same type on both databases.
            sql += @"      cast('' as varchar(400)) as Especialidades
                      from OFI_MECANICO
                     where STATUS <> 2
                       and PRODUTIVO = 'S'
                       and ((PERMITE_AGENDAMENTO = 'S') or ( PERMITE_AGENDAMENTO is null))
                  order by EMPRESA, REVENDA, NOME";
            return DbContext.ObterLista<ObterOfiMecanico>(sql, transaction: transaction);
        }

        /// <summary>
        /// Same selection as the parameterless overload, limited to the pairs in
        /// SelRegistroEmpresaRevenda. Its column list ends at EmpRevMec, and there is no
        /// Especialidades column.
        /// </summary>
        public List<ObterOfiMecanico> ObterMecanicosDisponiveis(string SelRegistroEmpresaRevenda, IDbTransaction transaction = null)
        {
            String sql = @"select EMPRESA as Empresa,
                                   REVENDA as Revenda,
                                   MECANICO as Mecanico,
                                   'A' as Situacao,
                                   NOME as Nome,
                                   USUARIO as Usuario,
                                   HORARIO_OFICINA as HorarioOficina,
                                   HORARIO_OFICINA_SAB as HorarioOficinaSabado,";

            if (DbContext.IsOracle())
            {
                // Unlike the other overload, these fragments end without a trailing comma because
                // " from" follows directly. A column added after EmpRevMec would need the comma
                // added here first.
                sql += " lpad(EMPRESA,2,'0') || lpad(REVENDA,2,'0') || lpad(MECANICO,7,'0') as EmpRevMec ";
            }
            else
            {
                sql += @"  right('00' + cast(EMPRESA as varchar(2)),2)
                         + right('00' + cast(REVENDA as varchar(2)),2) + 
                         + right('0000000' + cast(MECANICO as varchar(7)),7) as EmpRevMec ";
            }

            var clause = CNPUtils.GetSqlInClauseEmpresaRevenda(SelRegistroEmpresaRevenda, "EMPRESA", "REVENDA");
            // The CNPUtils fragment is appended as an extra AND condition, and clause.Parameter is
            // bound alongside the optional transaction.
            sql += $@" from OFI_MECANICO
                      where STATUS <> 2
                        and PRODUTIVO = 'S'
                        and ((PERMITE_AGENDAMENTO = 'S') or ( PERMITE_AGENDAMENTO is null))
                        and {clause.Command}
                   order by EMPRESA, REVENDA, NOME";
            return DbContext.ObterLista<ObterOfiMecanico>(sql, clause.Parameter, transaction: transaction);
        }

        /// <summary>
        /// Reads OFI_HORARIO_MECANICO schedule rows, each keyed by HORARIO_OFICINA, with start and
        /// end times for two shifts and two breaks.
        /// </summary>
        public List<ObterOfiHorarioMecanico> ObterHorariosMecanicos(int? Empresa = null, int? Revenda = null, IDbTransaction transaction = null)
        {
            string vQuery = @" select EMPRESA as Empresa,
                                   REVENDA as Revenda,
                                   HORARIO_OFICINA as HorarioOficina,
                                   INICIO_TURNO1 as InicioTurno1,
                                   FINAL_TURNO1 as FinalTurno1,
                                   INICIO_TURNO2 as InicioTurno2,
                                   FINAL_TURNO2 as FinalTurno2,
                                   INICIO_INTERVALO1 as InicioIntervalo1,
                                   FINAL_INTERVALO1 as FinalIntervalo1,
                                   INICIO_INTERVALO2 as InicioIntervalo2,
                                   FINAL_INTERVALO2 as FinalIntervalo2
                              from OFI_HORARIO_MECANICO ";

            // Revenda narrows the result only when Empresa is also given. A Revenda on its own is
            // ignored, and two nulls return every schedule row.
            if (Empresa != null)
            {
                vQuery += " where Empresa = :Empresa ";

                if (Revenda != null)
                {
                    vQuery += " and Revenda = :Revenda ";
                }
            }

            return DbContext.ObterLista<ObterOfiHorarioMecanico>(vQuery, new { Empresa, Revenda }, transaction: transaction);
        }

        /// <summary>
        /// Returns SQL text only, with nothing executed. Mechanics are joined to their weekday
        /// schedule through HOR.HORARIO_OFICINA = MEC.HORARIO_OFICINA, and the same PRODUTIVO,
        /// STATUS and PERMITE_AGENDAMENTO filters as ObterMecanicosDisponiveis apply. The
        /// empresa/revenda condition comes from CNPUtils.SQLEmpresaRevendaCNPUtils as inline text.
        /// </summary>
        public string SqlHorarioMecanicosDisponiveis(string selRegistroEmpresaRevenda, DateTime dataAgenda)
        {
            string sql = @" select MEC.EMPRESA as Empresa,
                                    MEC.REVENDA as Revenda,
                                    MEC.MECANICO as Mecanico,
                                    MEC.NOME as Nome,
                                    HOR.INICIO_TURNO1 as InicioTurno1,
                                    HOR.FINAL_TURNO1 as FinalTurno1,
                                    HOR.INICIO_TURNO2 as InicioTurno2,
                                    HOR.FINAL_TURNO2 as FinalTurno2,
                                    HOR.INICIO_INTERVALO1 as InicioIntervalo1,
                                    HOR.FINAL_INTERVALO1 as FinalIntervalo1,
                                    HOR.INICIO_INTERVALO2 as InicioIntervalo2,
                                    HOR.FINAL_INTERVALO2 as FinalIntervalo2,
                                    MEC.FOTO_MECANICO as FotoMecanico
                               from OFI_MECANICO MEC JOIN OFI_HORARIO_MECANICO HOR on HOR.EMPRESA = MEC.EMPRESA and HOR.REVENDA = MEC.REVENDA and HOR.HORARIO_OFICINA = MEC.HORARIO_OFICINA 
                              where " + 
	                          CNPUtils.SQLEmpresaRevendaCNPUtils(selRegistroEmpresaRevenda, "MEC.EMPRESA", "MEC.REVENDA", 2, false, false) + @"
                                and MEC.STATUS <> 2
                                and MEC.PRODUTIVO = 'S'
                                and ((MEC.PERMITE_AGENDAMENTO = 'S') or ( MEC.PERMITE_AGENDAMENTO is null)) 
                            order by MEC.NOME ";
            return sql;
        }

        /// <summary>
        /// Runs the text from SqlHorarioMecanicosDisponiveis as a pick list. The key is composite
        /// ("Empresa;Revenda;Mecânico"), so a mechanic number is identified together with its pair.
        /// </summary>
        public SelRegistro SelRegistroHorariosMecanicos(SelRegistroHorariosMecanicosRequest pFiltro, bool MutiplaEscolha = false)
        {
            SelRegistro result = new SelRegistro()
            {
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                fCampoChave = "Empresa;Revenda;Mecânico",
                fCampoDescricao = "Nome",
                Colunas = new string[] { "Empresa", "Revenda", "Mecânico", "Nome" },
                fCommandText = SqlHorarioMecanicosDisponiveis(pFiltro.SelRegistroEmpresaRevenda, pFiltro.DataAgenda),
                fIndice = 0,
                fMultiplaEscolha = MutiplaEscolha,
                fSelecionados = pFiltro.Selecionados
            };

            result.execute();
            return result;
        }

        /// <summary>
        /// Executes the same text as SqlHorarioMecanicosDisponiveis, mapped to
        /// ObterOfiHorarioMecanicoDisponivel rows.
        /// </summary>
        public List<ObterOfiHorarioMecanicoDisponivel> ObterHorariosMecanicosDisponiveis(string selRegistroEmpresaRevenda, DateTime dataAgenda, IDbTransaction transaction = null)
        {
            string vQuery = SqlHorarioMecanicosDisponiveis(selRegistroEmpresaRevenda, dataAgenda);

            return DbContext.ObterLista<ObterOfiHorarioMecanicoDisponivel>(vQuery, new
            {
                Empresa, Revenda
            }, transaction: transaction);
        }

        /// <summary>
        /// Returns the matching mechanic from ObterHorariosMecanicosDisponiveis. When none matches,
        /// it returns a freshly constructed empty object, not null.
        /// </summary>
        public ObterOfiHorarioMecanicoDisponivel ObterHorarioMecanicoEspecifico(string selRegistroEmpresaRevenda, DateTime dataAgenda, int mecanico, IDbTransaction transaction = null)
        {
            ObterOfiHorarioMecanicoDisponivel mecanicoSelecionado = new ObterOfiHorarioMecanicoDisponivel();
            List<ObterOfiHorarioMecanicoDisponivel> lista = ObterHorariosMecanicosDisponiveis(selRegistroEmpresaRevenda, dataAgenda);

            // The loop does not stop at the first match, so if the list held the same mechanic
            // number twice (for example under two pairs), the last one would win.
            foreach (ObterOfiHorarioMecanicoDisponivel item in lista)
            {
                if (item.Mecanico == mecanico)
                {
                    mecanicoSelecionado = item;
                }
            }

            return mecanicoSelecionado;
        }

        /// <summary>
        /// Percorre todos os itens da lista de origem e aplica as alterações no destino ajustando os horários
        /// conforme o sinal da operação e a quantidade de minutos informado.
        /// Se a operação for de ativação do CDT, o parâmetro duracaoTotal tem que ser maior que zero para 
        /// ajustar os agendamentos que já estiverem no CDT.
        /// </summary>
        /// <returns>Mensagem informando o resultado da operação</returns>
        public string AjustarHorarioMecanico(AnteciparAtrasar request, string sinal, int duracaoTotal = 0)
        {
            RetornaListasPreenchidasOrigem listas = new();
            DateTime? HoraFim = null;
            int? posicao = null;
            TimeSpan? duracao = null;
            // Job situations loaded for the move. "A" and "B" are always included, and "X" is
            // included only when duracaoTotal is positive.
            List<string> listaTiposOrigem = new() { "A", "B" };

            // Zero or negative minutes are rejected before any transaction opens, so nothing is
            // written.
            if (request.Minutos <= 0)
                throw new BeltaroException("Informe um tempo válido para continuar.", null, 412);

            // The sign is applied to request.Minutos itself, so the caller's object leaves this
            // method holding the negated value. For example, 15 with "-" becomes -15.
            if (sinal == "-")
                request.Minutos = request.Minutos * -1;

            if (duracaoTotal > 0)
                listaTiposOrigem.Add("X");

            // Everything from loading the jobs to updating OS and contacts runs in this one
            // transaction. It is committed only if every step succeeds.
            IDbTransaction transaction = DbContext.IniciaTransacao();

            try
            {
                // Loads the mechanic's jobs from DataAgendamento up to one day later, filtered by
                // the situation list. The returned order is the order in which
                // PercorreOrigemDestino chains them.
                List<OfiProgramacaoOficinaCompletoModel> lista = ofiProgramacaoOficinaModulo.SelecionaProgramacaoOficinaSituacao(request.AgendamentoBase.Empresa, request.AgendamentoBase.Revenda,
                    request.AgendamentoBase.Mecanico, listaTiposOrigem, request.AgendamentoBase.DataAgendamento, request.AgendamentoBase.DataAgendamento.AddDays(1), transaction);

                if (lista != null)
                {
                    // Posicao and HoraFim start as null. With HoraFim null, the first job is the
                    // one shifted by Minutos, and Posicao stays null throughout the walk.
                    listas = PercorreOrigemDestino(new()
                    {
                        Origem = lista, Request = request.AgendamentoBase, Posicao = posicao,
                        DuracaoTotal = duracaoTotal, Duracao = duracao, HoraFim = HoraFim, Minutos = request.Minutos, Sinal = sinal
                    }, transaction);

                    // The OS and contact updates run after all jobs have been moved, once for each
                    // entry collected.
                    PercorreAtualizaListaContatoNroOs(request.AgendamentoBase.Empresa, request.AgendamentoBase.Revenda, listas.ListaOs, listas.ListaContato, transaction);
                }

                DbContext.FazCommit(transaction);
                return "Operação realizada com sucesso.";
            }
            catch
            {
                // Any exception inside the try rolls back the whole move and surfaces as a 412
                // BeltaroException carrying the expediente message, whichever step actually
                // failed.
                DbContext.FazRollback(transaction);
                throw new BeltaroException("Horário projetado ultrapassa expediente do mecânico. \n Agenda do mecânico não atualizada.", null, 412);
            }
        }

        /// <summary>
        /// Walks the jobs in the order returned and moves each one. The first job is shifted by the
        /// requested minutes. Every later job is placed from the end just given to the job before
        /// it, through HoraFim, so the whole chain moves together. Returns the OS numbers and
        /// contacts touched, so the caller can update them once after the loop.
        /// </summary>
        private RetornaListasPreenchidasOrigem PercorreOrigemDestino(PercorreOrigemDestinoAux request, IDbTransaction transaction = null)
        {
            RetornaListasPreenchidasOrigem result = new()
            {
                ListaContato = new(),
                ListaOs = new()
            };

            foreach (var item in request.Origem)
            {
                // Posicao advances only when it started with a value. A null Posicao stays null.
                request.Posicao = request.Posicao != null ? ++request.Posicao : request.Posicao;

                OfiProgramacaoOficinaCompletoModel itemGravado = item;
                // The original start is saved before ValidaHoraFim rewrites DtaAgendamento,
                // because the delete below is keyed by the old start.
                DateTime dataAgendamentoOriginal = item.DtaAgendamento;
                // The job's length is computed from its current start and end before either is
                // changed. The move therefore keeps the same duration while the start shifts.
                request.Duracao = mntProgramacaoMecanicoModulo.CalculaDuracaoAgendamento(item.DtaAgendamento, item.DtaEncerramento.Value, false, request.Request.Empresa, request.Request.Revenda, request.Request.Mecanico, transaction: transaction);

                itemGravado.DtaAgendamento = ValidaHoraFim(request, item.DtaAgendamento, itemGravado.DtaAgendamento, transaction);

                // The new end is derived from DtaAgendamento plus the duration in whole minutes.
                // request.Sinal == "-" is passed as the backward flag. A fractional minute in
                // Duracao is dropped by the int cast.
                itemGravado.DtaEncerramento = mntProgramacaoMecanicoModulo.CalculaTerminoAgendamento(item.DtaAgendamento, (int)request.Duracao.Value.TotalMinutes, false, request.Request.Empresa, request.Request.Revenda, request.Request.Mecanico, false, request.Sinal == "-", transaction: transaction);
                // Remembers this job's new end. The next iteration reads it through
                // ValidaHoraFim to place the following job.
                request.HoraFim = itemGravado.DtaEncerramento;

                // When a total duration is given, every moved job is marked with situation 'E'
                // before it is written.
                if (request.DuracaoTotal > 0)
                    itemGravado.Situacao = 'E';

                // An OS number or contact is added for each job that has one, so duplicates are
                // kept and updated once per occurrence.
                var nroOs = itemGravado.NroOs;
                if (nroOs > 0 && nroOs != null)
                    result.ListaOs.Add(itemGravado.NroOs.Value);

                var contato = itemGravado.Contato;
                if (contato > 0 && contato != null)
                    result.ListaContato.Add(itemGravado.Contato.Value);

                // A job is rewritten only if both its new start and its new end fall on the
                // requested day. A job pushed into another day is left in the table unchanged,
                // although its new end still feeds the next job through HoraFim.
                if (itemGravado.DtaAgendamento.Date.ComparaDatasDatime(request.Request.DataAgendamento.Date) == 0 &&
                    request.Request.DataAgendamento.Date.ComparaDatasDatime(itemGravado.DtaEncerramento.Value.Date) == 0)
                {
                    // The row to insert copies the moved values. Situacao and Tipo are converted
                    // from char to string.
                    OfiProgramacaoOficinaModel oper = new()
                    {
                        Empresa = itemGravado.Empresa,
                        Revenda = itemGravado.Revenda,
                        Contato = itemGravado.Contato,
                        Mecanico = itemGravado.Mecanico,
                        DataAgendamento = itemGravado.DtaAgendamento,
                        Tempo = itemGravado.Tempo,
                        DataEncerramento = itemGravado.DtaEncerramento,
                        Situacao = itemGravado.Situacao.ToString(),
                        Tipo = itemGravado.Tipo.ToString(),
                        MotivoCancelamentoAgenda = itemGravado.MotivoCancelamentoAgenda
                    };

                    // Delete and insert run in the caller's transaction, so a failure in either
                    // one is undone by the rollback in AjustarHorarioMecanico. The delete is keyed
                    // by the item's original date and time.
                    ofiProgramacaoOficinaModulo.ExcluiRegistroOfiProgramacaoOficina(request.Request.Empresa, request.Request.Revenda, request.Request.Mecanico, dataAgendamentoOriginal, transaction: transaction);
                    ofiProgramacaoOficinaModulo.InserirOfiProgramacaoOficina(oper, transaction: transaction);
                }
            }

            return result;
        }

        /// <summary>
        /// Decides the new start of one job. If this is the first job and no total duration is
        /// given, the start is shifted by Minutos. If this is the first job and a total duration is
        /// given, the start is kept. For every later job, the start is recalculated from the
        /// previous job's new end with 0 extra minutes.
        /// </summary>
        private DateTime ValidaHoraFim(PercorreOrigemDestinoAux request, DateTime dataAgendamentoItem, DateTime dataAgendamentoAtual, IDbTransaction transaction = null)
        {
            // For the first job with a positive DuracaoTotal, neither branch below changes
            // anything, so the job keeps its current start.
            DateTime result = dataAgendamentoAtual;

            if (request.HoraFim == null)
            {
                if (request.DuracaoTotal == 0)
                    result = mntProgramacaoMecanicoModulo.CalculaTerminoAgendamento(dataAgendamentoItem, request.Minutos, false, request.Request.Empresa, request.Request.Revenda, request.Request.Mecanico, true, request.Sinal == "-", transaction: transaction);
            }
            else
            {
                // HoraFim has a value in this branch, so the DateTime.Now fallback is not reached.
                // Passing 0 minutes lets CalculaTerminoAgendamento place the next start from the
                // previous end.
                result = mntProgramacaoMecanicoModulo.CalculaTerminoAgendamento(request.HoraFim.GetValueOrDefault(DateTime.Now), 0, false, request.Request.Empresa, request.Request.Revenda, request.Request.Mecanico, true, request.Sinal == "-", transaction: transaction);
            }

            return result;
        }

        /// <summary>
        /// Updates the service type by request for each collected OS number, then marks
        /// review/delivery on each collected contact. All calls use the caller's transaction.
        /// </summary>
        private void PercorreAtualizaListaContatoNroOs(int empresa, int revenda, List<int> listaOs, List<long> listaContato, IDbTransaction transaction = null)
        {
            if (listaOs.Count > 0)
            {
                foreach (int item in listaOs)
                {
                    ofiProgramacaoOficinaModulo.AlterarTipoServicoPorSolicitacao(empresa, revenda, item, transaction);
                }
            }

            if (listaContato.Count > 0)
            {
                foreach(var item in listaContato)
                {
                    ofiAtendimentoModulo.AtualizaRevisarEntregaSim(empresa, revenda, item, transaction);
                }
            }
        }

        /// <summary>
        /// Moves one booking to a new mechanic and start time. The order is: source situation
        /// check, company check, conflict check, update of the solicitation's mechanic, the
        /// date/mechanic update, and finally a split if the new booking crosses midnight.
        /// </summary>
        public string ColarAgendamentoMecanico(ColarAgendamento copiaRequest, IAtendimentoOficinaModulo modulo = null)
        {
            // Only a booking whose situation is 'A' may be moved. Any other situation throws 412
            // before anything is computed or written.
            if (ofiProgramacaoOficinaModulo.SelecionaProgramacaoOficina(copiaRequest.Empresa, copiaRequest.Revenda, copiaRequest.Mecanico, copiaRequest.DataAgendamento, null).Situacao != 'A')
                throw new BeltaroException("Já existe apontamento para o agendamento selecionado. \n Operação não permitida.", null, 412);

            // Only the time-of-day parts are subtracted, so 09:00 to 11:30 gives 150 minutes
            // whatever the dates are.
            TimeSpan duracao = copiaRequest.DataEncerramento.TimeOfDay - copiaRequest.DataAgendamento.TimeOfDay;

            // Moving across companies or branches is refused. The check compares the booking's
            // pair against the caller's current pair.
            if (copiaRequest.Empresa != copiaRequest.EmpresaAtual || copiaRequest.Revenda != copiaRequest.RevendaAtual)
                throw new BeltaroException("Operação não permitida entre empresas/revendas diferentes!", null, 412);

            // The new end is computed for the target mechanic from the new start and the same
            // number of minutes, with both trailing flags false.
            var agendamentoNovaDataHora = mntProgramacaoMecanicoModulo.CalculaTerminoAgendamento(copiaRequest.NovaDtaAgendamento, 
                (int)duracao.TotalMinutes, 
                false, copiaRequest.Empresa, copiaRequest.Revenda, copiaRequest.NovoMecanico, false, false);

            HorarioAgendadoModel request = new()
            {
                Empresa = copiaRequest.Empresa,
                Revenda = copiaRequest.Revenda,
                Mecanico = copiaRequest.Mecanico,
                DtaAgendamento = copiaRequest.DataAgendamento,
            };

            //Verifica se o horário de copia informado gera conflito com horários já marcados
            if (!ofiProgramacaoOficinaModulo.AgendamentoAutorizadoMecanico(request, copiaRequest.Empresa, copiaRequest.Revenda, copiaRequest.NovoMecanico, copiaRequest.NovaDtaAgendamento, agendamentoNovaDataHora))
                throw new BeltaroException("Horário gera intersecção com outro agendamento. \n Operação não permitida.", null, 412);

            //Busca os dados para leitura do OFI_SOLICITACAO_LANCAMENTO
            DadosAgendaMecanicoCopia consulta = ofiProgramacaoOficinaModulo.SelecionaProgramacaoOficinaServicoOs(copiaRequest.Empresa, copiaRequest.Revenda,
                copiaRequest.Mecanico, copiaRequest.ContatoAtual, copiaRequest.DataAgendamento);

            // When the booking is linked to a solicitation lancamento, that lancamento is
            // reassigned to the new mechanic. The nullable contact and numbers are cast to plain
            // values here.
            if (consulta != null)
            {
                ofiServicoSolicitadoModulo.GravaMecanicoEmLancamentoDaSolicitacao(copiaRequest.Empresa, copiaRequest.Revenda, (long)consulta.Contato, (int)consulta.NroSolicitacao, (int)consulta.NroLancamento, copiaRequest.NovoMecanico);
            }

            //Atualiza a data de copiar do novo mecânico
            AtualizaDatasEMecanicoRequest dadosCopiarparaNovoMecanico = new()
            {
                Empresa = copiaRequest.Empresa,
                Revenda = copiaRequest.Revenda,
                Mecanico = copiaRequest.Mecanico,
                DtaAgendamento = copiaRequest.DataAgendamento,
                NovoMecanico = copiaRequest.NovoMecanico,
                NovaDtaAgendamento = copiaRequest.NovaDtaAgendamento,
                NovaDtaEncerramento = agendamentoNovaDataHora
            };

            // The booking, found by old mechanic and old start, is rewritten with the new
            // mechanic, start and end.
            ofiProgramacaoOficinaModulo.AtualizaDatasEMecanico(dadosCopiarparaNovoMecanico);

            // When the new end falls on the same date as the new start, the move is complete.
            // Otherwise the booking is passed on to be divided across days.
            if (copiaRequest.NovaDtaAgendamento.Date == agendamentoNovaDataHora.Date)
                return "Operação realizada com sucesso.";

            DividirAgendamentoMecanicoRequest model = new()
            {
                Empresa = copiaRequest.Empresa,
                Revenda = copiaRequest.Revenda,
                Mecanico = copiaRequest.NovoMecanico,
                DataAgendamento = copiaRequest.NovaDtaAgendamento,
                DataEncerramento = agendamentoNovaDataHora,
                IntervaloAgendamento = null,
            };

            // The split request carries the new mechanic and the new start and end, with no
            // interval. The module passed in as modulo carries out the split.
            return modulo.DividirAgendamentoMecanico(model);
        }

        /// <summary>
        /// Returns false if the day is not a working day, if either end of the booking falls inside
        /// a break or the gap between shifts, or if it falls outside the span from the first
        /// shift's start to the later shift end. Otherwise it returns true.
        /// </summary>
        public bool HorarioValidoMecanico(int Empresa, int Revenda, int Mecanico, DateTime DataInicio, DateTime DataFim, IDbTransaction transaction = null)
        {
            if (!EhDiaUtil(Empresa, Revenda, DataInicio))
                return false;

            ObterOfiHorarioMecanico horariosMecanico = ObterHorariosMecanico(Empresa, Revenda, Mecanico, DataInicio, transaction);

            // hora becomes the later of the two shift ends, comparing full DateTime values. It is
            // the upper bound used in the span checks below.
            DateTime hora = horariosMecanico.FinalTurno1;

            if (hora.CompareTo(horariosMecanico.FinalTurno2) < 0)
                hora = horariosMecanico.FinalTurno2;

            // Break 1 is checked only when both its start and end are past midnight. With a
            // 12:00–13:00 break, a start at 12:30 or 12:00 is refused and an end at 12:30 is
            // refused. An end at exactly 12:00 passes, and 11:00–14:00 also passes because neither
            // endpoint lies inside the break.
            if (horariosMecanico.InicioIntervalo1.GetValueOrDefault().TimeOfDay.TotalMinutes > 0 && horariosMecanico.FinalIntervalo1.GetValueOrDefault().TimeOfDay.TotalMinutes > 0)
            {
                if (DataInicio.TimeOfDay.CompareTo(horariosMecanico.InicioIntervalo1.GetValueOrDefault().TimeOfDay) >= 0
                    && DataInicio.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo1.GetValueOrDefault().TimeOfDay) < 0
                    || DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioIntervalo1.GetValueOrDefault().TimeOfDay) > 0
                    && DataFim.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo1.GetValueOrDefault().TimeOfDay) < 0)
                    return false;
            }

            if (horariosMecanico.InicioIntervalo2.GetValueOrDefault().TimeOfDay.TotalMinutes > 0 && horariosMecanico.FinalIntervalo2.GetValueOrDefault().TimeOfDay.TotalMinutes > 0)
            {
                if (DataInicio.TimeOfDay.CompareTo(horariosMecanico.InicioIntervalo2.GetValueOrDefault().TimeOfDay) >= 0 && DataInicio.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo2.GetValueOrDefault().TimeOfDay) < 0 ||
                    DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioIntervalo2.GetValueOrDefault().TimeOfDay) > 0 && DataFim.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo2.GetValueOrDefault().TimeOfDay) < 0)
                    return false;
            }

            // The gap between shift 1 ending and shift 2 starting is treated like a break. With
            // 12:00 and 13:30, a start at 12:00 or an end at 13:00 is refused.
            if (horariosMecanico.FinalTurno1.TimeOfDay.TotalMinutes > 0 && horariosMecanico.InicioTurno2.TimeOfDay.TotalMinutes > 0)
            {
                if (DataInicio.TimeOfDay.CompareTo(horariosMecanico.FinalTurno1.TimeOfDay) >= 0 && DataInicio.TimeOfDay.CompareTo(horariosMecanico.InicioTurno2.TimeOfDay) < 0 ||
                    DataFim.TimeOfDay.CompareTo(horariosMecanico.FinalTurno1.TimeOfDay) > 0 && DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioTurno2.TimeOfDay) < 0)
                    return false;
            }


            // Both endpoints must lie inside InicioTurno1..hora, inclusive. With 08:00–18:00, a
            // booking of 17:00–18:00 passes, while 17:30–18:15 and 07:45–09:00 fail.
            if (horariosMecanico.InicioTurno1.TimeOfDay.TotalMinutes > 0 && hora.TimeOfDay.TotalMinutes > 0)
            {
                if (!(DataInicio.TimeOfDay.CompareTo(horariosMecanico.InicioTurno1.TimeOfDay) >= 0 && DataInicio.TimeOfDay.CompareTo(hora.TimeOfDay) <= 0))
                    return false;

                if (!(DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioTurno1.TimeOfDay) >= 0 && DataFim.TimeOfDay.CompareTo(hora.TimeOfDay) <= 0))
                    return false;

                // A zero-length booking must start strictly before hora, so with a day end of
                // 18:00 a booking of 18:00–18:00 is refused.
                if (DataInicio.TimeOfDay.CompareTo(DataFim.TimeOfDay) == 0 &&
                    !(DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioTurno1.TimeOfDay) >= 0 && DataFim.TimeOfDay.CompareTo(hora.TimeOfDay) < 0))
                    return false;

                // A booking that ends exactly when shift 2 or a break ends is refused. With break
                // 1 at 12:00–13:00, 11:00–13:00 gets past the break check (13:00 is not < 13:00)
                // and is stopped here.
                if (
                    DataInicio.CompareTo(DataFim) < 0 &&
                    (
                        DataFim.TimeOfDay.CompareTo(horariosMecanico.InicioTurno2.TimeOfDay) == 0 ||
                        DataFim.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo1.GetValueOrDefault().TimeOfDay) == 0 ||
                        DataFim.TimeOfDay.CompareTo(horariosMecanico.FinalIntervalo2.GetValueOrDefault().TimeOfDay) == 0
                    )
                )
                    return false;
            }

            return true;
        }

        //Veriica se o dia informado é dom, seg, ter, qua, qui, sex e se ter o calendario gerencial
        public bool EhDiaUtil(int Empresa, int Revenda, DateTime Dia)
        {
            // Saturday is excluded by the day-of-week test. Any other day counts as working only
            // when GerCalendario.VerificaDiaUtil returns a non-zero value for the pair.
            GerCalendario modulo = new GerCalendario();

            return (Dia.DayOfWeek != DayOfWeek.Saturday && modulo.VerificaDiaUtil(Empresa, Revenda, Dia) != 0);
        }

        /// <summary>
        /// Returns the booked minutes less one break. The break subtracted is the first of these
        /// that lies strictly inside the booking: break 1, the gap between shifts, or break 2.
        /// </summary>
        public double ContabilizaMinutosServicoMecanico(int Empresa, int Revenda, int Mecanico, DateTime DataInicio, DateTime DataFim, IDbTransaction transaction = null)
        {
            // Only times of day are used, so 10:00 to 15:00 gives 300 whatever the dates are.
            var minutos = DataFim.TimeOfDay.TotalMinutes - DataInicio.TimeOfDay.TotalMinutes;
            ObterOfiHorarioMecanico horarios = ObterHorariosMecanico(Empresa, Revenda, Mecanico, DataInicio, transaction);

            // This throws a 412 when the mechanic is not in the schedulable list or no schedule
            // row matches, so callers never get a count without a schedule.
            if (horarios is null)
            {
                throw new BeltaroException("Horários do mecânico não encontrados", null, 412);
            }

            // With break 1 at 12:00–13:00, a booking of 10:00–15:00 gives 300 − 60 = 240. If the
            // booking starts at exactly 12:00, the strict < test fails and this break is not
            // subtracted. Each branch returns at once, so later breaks are never subtracted as
            // well.
            if (
                horarios.InicioIntervalo1.GetValueOrDefault().TimeOfDay.TotalMinutes > 0 &&
                DataInicio.TimeOfDay.CompareTo(horarios.InicioIntervalo1.GetValueOrDefault().TimeOfDay) < 0 &&
                DataFim.TimeOfDay.CompareTo(horarios.FinalIntervalo1.GetValueOrDefault().TimeOfDay) > 0
            )
            {
                return minutos - (horarios.FinalIntervalo1.GetValueOrDefault().TimeOfDay.TotalMinutes - horarios.InicioIntervalo1.GetValueOrDefault().TimeOfDay.TotalMinutes);
            }

            if (
                horarios.FinalTurno1.TimeOfDay.TotalMinutes > 0 &&
                horarios.InicioTurno2.TimeOfDay.TotalMinutes > 0 &&
                DataInicio.TimeOfDay.CompareTo(horarios.FinalTurno1.TimeOfDay) < 0 &&
                DataFim.TimeOfDay.CompareTo(horarios.InicioTurno2.TimeOfDay) > 0
            )
            {
                return minutos - (horarios.InicioTurno2.TimeOfDay.TotalMinutes - horarios.FinalTurno1.TimeOfDay.TotalMinutes);
            }

            if (
                horarios.InicioIntervalo2.GetValueOrDefault().TimeOfDay.TotalMinutes > 0 &&
                DataInicio.TimeOfDay.CompareTo(horarios.InicioIntervalo2.GetValueOrDefault().TimeOfDay) < 0 &&
                DataFim.TimeOfDay.CompareTo(horarios.FinalIntervalo2.GetValueOrDefault().TimeOfDay) > 0
            )
            {
                return minutos - (horarios.FinalIntervalo2.GetValueOrDefault().TimeOfDay.TotalMinutes - horarios.InicioIntervalo2.GetValueOrDefault().TimeOfDay.TotalMinutes);
            }

            return minutos;
        }

        /// <summary>
        /// Returns null when the mechanic is not among the schedulable mechanics of any company, or
        /// when no schedule row in the pair has the matching code.
        /// </summary>
        public ObterOfiHorarioMecanico ObterHorariosMecanico(int Empresa, int Revenda, int Mecanico, DateTime DataInicio, IDbTransaction transaction = null)
        {
            // ObterMecanicosDisponiveis loads every company's schedulable mechanics, and the list
            // is then searched in memory by the full key.
            List<ObterOfiMecanico> mecanicosDisponiveis = ObterMecanicosDisponiveis(transaction);


            ObterOfiMecanico mecanico = mecanicosDisponiveis.Find(item => item.Empresa == Empresa && item.Revenda == Revenda && item.Mecanico == Mecanico);

            if (mecanico is null)
                return null;

            List<ObterOfiHorarioMecanico> horaioMecanicos = ObterHorariosMecanicos(Empresa, Revenda, transaction);
            ObterOfiHorarioMecanico horarios;


            // Saturdays use HorarioOficinaSabado and other days use HorarioOficina. A null
            // Saturday code is replaced by its default value before matching.
            if (DataInicio.DayOfWeek == DayOfWeek.Saturday)
                horarios = horaioMecanicos.Find(item => item.HorarioOficina == mecanico.HorarioOficinaSabado.GetValueOrDefault());
            else
                horarios = horaioMecanicos.Find(item => item.HorarioOficina == mecanico.HorarioOficina);

            return horarios;
        }

        /// <summary>
        /// True when no row in OFI_PROGRAMACAO_OFICINA for this mechanic and pair overlaps
        /// [DataHoraInicio, DataHoraFim). Back-to-back bookings do not count as overlaps: for a
        /// request of 10:00–11:00, a row of 09:00–10:00 is allowed, while 10:30–12:00, 09:00–10:30
        /// and 09:00–12:00 all conflict.
        /// </summary>
        public bool AgendamentoAutorizado(int Empresa, int Revenda, int Mecanico, DateTime DataHoraInicio, DateTime DataHoraFim, IDbTransaction transaction = null)
        {
            // The three OR branches catch a row starting inside the range, a row ending inside it,
            // and a row covering it entirely. The dates are written inline through
            // CNPUtils.DataHoraPSql in the current database's format, while the pair and the
            // mechanic are bound.
            String sql =
                $@" select count(*)
                               from OFI_PROGRAMACAO_OFICINA OPO
                              where OPO.EMPRESA = :Empresa
                                and OPO.REVENDA = :Revenda
                                and (    (OPO.DTA_AGENDAMENTO  >= {CNPUtils.DataHoraPSql(DataHoraInicio, DbContext.IsOracle())} and OPO.DTA_AGENDAMENTO  <  {CNPUtils.DataHoraPSql(DataHoraFim, DbContext.IsOracle())})
                                      or (OPO.DTA_ENCERRAMENTO >  {CNPUtils.DataHoraPSql(DataHoraInicio, DbContext.IsOracle())} and OPO.DTA_ENCERRAMENTO <= {CNPUtils.DataHoraPSql(DataHoraFim, DbContext.IsOracle())})
                                      or (OPO.DTA_AGENDAMENTO  <  {CNPUtils.DataHoraPSql(DataHoraInicio, DbContext.IsOracle())} and OPO.DTA_ENCERRAMENTO >  {CNPUtils.DataHoraPSql(DataHoraFim, DbContext.IsOracle())})
                                    )
                                and OPO.MECANICO = :Mecanico ";
            return DbContext.ExecuteScalar<int>(sql, new
            {
                Empresa,
                Revenda,
                Mecanico
            }, transaction: transaction) == 0;
        }

        /// <summary>
        /// Multiple-choice list of productive mechanics with STATUS &lt;&gt; 2, keyed by "Cód" and
        /// sorted by number. The integer pair is interpolated into the text.
        /// </summary>
        public SelRegistro SelRegistroOfiMecanico(SelRegistroOfiMecanico pFiltro)
        {
            SelRegistro vSelReg = new()
            {
                fChaveTipoString = false,
                fCampoChave = "Cód",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $"SELECT MECANICO, NOME FROM OFI_MECANICO WHERE EMPRESA = {pFiltro.Empresa} and REVENDA = {pFiltro.Revenda} " +
                               $@"     and STATUS <> 2 AND PRODUTIVO = 'S' ORDER BY MECANICO",
                Colunas = new string[] { "Cód", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados,
                fCampoDescricao = "Nome"
            };

            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Loads one mechanic by full key with its schedule codes, section, CDT fields, PRODUTIVO
        /// and STATUS.
        /// </summary>
        public ObterMecanicoModel ObterOfiMecanico(int Empresa, int Revenda, int Mecanico, IDbTransaction Transaction = null)
        {
            string vQuery = @"SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                USUARIO Usuario,
                                MECANICO Mecanico,
                                NOME Nome, 
                                HORARIO_OFICINA HorarioOficina,
                                HORARIO_OFICINA_SAB HorarioOficinaSabado,
                                SECAO_OFICINA SecaoOficina,
                                ULTIMO_CDT_FECHADO UltimoCdtFechado,
                                CDT_ABERTO CdtAberto,
                                PRODUTIVO Produtivo,
                                STATUS Status
                           FROM OFI_MECANICO
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico ";

            return DbContext.Obter<ObterMecanicoModel>(vQuery, new { Empresa, Revenda, Mecanico }, Transaction);
        }

        /// <summary>
        /// Productive mechanics with STATUS &lt;&gt; 2 for the pair, sorted by name and then
        /// number. This method takes a DbTransaction rather than an IDbTransaction.
        /// </summary>
        public List<ObterOfiMecanico> ObterListaOfiMecanico(int Empresa, int Revenda, DbTransaction Transaction = null)
        {
            string vQuery = @"SELECT NOME Nome,
                                MECANICO Mecanico,
                                HORARIO_OFICINA HorarioOficina,
                                HORARIO_OFICINA_SAB HorarioOficinaSabado
                           FROM OFI_MECANICO
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda 
                            AND PRODUTIVO = 'S' 
                            AND STATUS <> 2 
                          ORDER BY NOME, MECANICO ";
            return DbContext.ObterLista<ObterOfiMecanico>(vQuery, new { Empresa, Revenda }, Transaction);
        }
        /// <summary>
        /// Mechanic search in which each optional filter is added only when its property has a
        /// value. The model itself is the parameter object, so :Equipe, :Secao, :Horario,
        /// :Produtivo and :Status bind to properties with those names.
        /// </summary>
        public List<DadosMecanicoModel> PesquisarMecanicos(OfiMecanicoPesquisarModel model, IDbTransaction transaction = null)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(@"SELECT MECANICO Mecanico,
                                 NOME Nome,
                                 HORARIO_OFICINA HorarioOficina,
                                 HORARIO_OFICINA_SAB HorarioOficinaSab,
                                 SECAO_OFICINA SecaoOficina,
                                 STATUS Status
                            FROM OFI_MECANICO
                           WHERE EMPRESA = :Empresa
                             AND REVENDA = :Revenda ");

            // Each fragment ends with a space, so the next Append joins cleanly. A null filter
            // adds nothing and leaves that column unrestricted.
            sql.Append(model.Equipe.HasValue ? "AND EQUIPE = :Equipe " : "");
            sql.Append(model.Secao.HasValue ? "AND SECAO_OFICINA = :Secao " : "");
            sql.Append(model.Horario.HasValue ? "AND HORARIO_OFICINA = :Horario " : "");
            sql.Append(model.Produtivo.HasValue ? "AND PRODUTIVO = :Produtivo " : "");
            sql.Append(model.Status.HasValue ? "AND STATUS = :Status " : "");
            sql.Append(model.ConsiderarSabado ? "AND HORARIO_OFICINA_SAB IS NOT NULL " : "");
            // Ordering is added only when OrdenacaoValida accepts model.Ordem. Otherwise the query
            // has no ORDER BY.
            sql.Append(OrdenacaoValida(model.Ordem) ? "ORDER BY " + model.Ordem : "");

            return DbContext.ObterLista<DadosMecanicoModel>(sql.ToString(), model, transaction);
        }

        /// <summary>
        /// The selection without the one mechanic given.
        /// </summary>
        public static SelRegistro SelRegistro(SelRegistroOfiMecanico model, int desconsiderar)
        {
            // Wraps the single mechanic in a one-element array so that the array overload builds
            // the NOT IN clause.
            return SelRegistro(model, new[] { desconsiderar });
        }

        /// <summary>
        /// Static, so it needs no DbContext of its own. It lists every mechanic of the pair,
        /// whatever STATUS or PRODUTIVO is, sorted by name, with any excluded numbers removed.
        /// </summary>
        public static SelRegistro SelRegistro(SelRegistroOfiMecanico model, int[] desconsiderar = null)
        {
            // When desconsiderar has entries, [4, 9] adds "AND MECANICO NOT IN (4,9)". Otherwise,
            // as decided by IsAny, nothing is added.
            SelRegistro vSelReg = new()
            {
                fCaption = "Selecione um Mecânico",
                fChaveTipoString = false,
                fCampoChave = "Cód",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $"SELECT MECANICO, " +
                                $@"         NOME 
                                    FROM OFI_MECANICO 
                                   WHERE EMPRESA = {model.Empresa} 
                                     AND REVENDA = {model.Revenda} 
								     {(desconsiderar.IsAny() ? " AND MECANICO NOT IN (" + String.Join(',', desconsiderar) + ")" : "")}
                                ORDER BY NOME",
                Colunas = new string[] { "Cód", "Nome" },
                fIndice = 0,
                fMultiplaEscolha = model.MultiplaEscolha,
                fSelecionados = model.Selecionados,
                fCampoDescricao = "Nome"
            };
            vSelReg.execute();
            return vSelReg;
        }

        /// <summary>
        /// Number and name only, for every mechanic of the pair, sorted by number.
        /// </summary>
        public IEnumerable<OfiMecanicoModel> ListarMecanicosResumido(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string vQuery = @"SELECT MECANICO Mecanico,
                                 NOME Nome
                            FROM OFI_MECANICO 
                           WHERE EMPRESA = :empresa 
                             AND REVENDA = :revenda
                        ORDER BY MECANICO";
            return DbContext.ObterLista<OfiMecanicoModel>(vQuery, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Number and name of productive mechanics with STATUS &lt;&gt; 2. No ORDER BY is given, so
        /// the database chooses the order.
        /// </summary>
        public IEnumerable<OfiMecanicoModel> ListarMecanicosProdutivoResumido(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string vQuery = @"SELECT MECANICO Mecanico,
                                 NOME Nome
                            FROM OFI_MECANICO 
                           WHERE EMPRESA = :empresa 
                             AND REVENDA = :revenda
                             AND PRODUTIVO = 'S'
                             AND STATUS <> 2";
            return DbContext.ObterLista<OfiMecanicoModel>(vQuery, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Full mechanic row by key, with column aliases matching the DadosMecanicoModel properties
        /// that IncluirMecanico and AlterarMecanico bind back.
        /// </summary>
        public DadosMecanicoModel ObterMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            string vQuery = @"SELECT EMPRESA Empresa, 
                                 REVENDA Revenda, 
                                 MECANICO Mecanico, 
                                 EQUIPE Equipe, 
                                 SECAO_OFICINA SecaoOficina, 
                                 HORARIO_OFICINA HorarioOficina, 
                                 NOME Nome, 
                                 USUARIO Usuario, 
                                 PER_COMISSAO PerComissao, 
                                 VAL_HORA ValHora, 
                                 STATUS Status, 
                                 TIPO_SERVICO_VW TipoServicoVw, 
                                 PRODUTIVO Produtivo, 
                                 CDT_ABERTO CdtAberto, 
                                 ULTIMO_CDT_FECHADO UltimoCdtFechado, 
                                 FORMA_COMISSAO FormaComissao, 
                                 HORARIO_OFICINA_SAB HorarioOficinaSab, 
                                 COD_PULSAR_GMB CodPulsarGmb, 
                                 PERMITE_AGENDAMENTO PermiteAgendamento, 
                                 COD_PREPARADOR CodPreparador, 
                                 CPF Cpf, 
                                 COD_STAR_FORD CodStarFord, 
                                 FOTO_MECANICO FotoMecanico,
                                 CERTIFICADO_MASTER_DIAGNOSIS CertificadoMasterDiagnosis, 
                                 CERTIFICADO_TEAM21 CertificadoTeam21, 
                                 NIVEL_HABILIDADE_SELROZO NivelHabilidadeSelrozo,
                                 ID_SERVICE_BOX_PSA IdServiceBoxPsa, 
                                 DTA_INICIO_AUSENCIA DtaInicioAusencia, 
                                 DTA_FIM_AUSENCIA DtaFimAusencia, 
                                 SIGLA_MEC SiglaMec, 
                                 MAC_MECANICO_APOAUTO MacMecanicoApoauto
                            FROM OFI_MECANICO
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico";
            return DbContext.Obter<DadosMecanicoModel>(vQuery, new { empresa, revenda, mecanico }, transaction);
        }
        #endregion

        #region Crud
        /// <summary>
        /// Inserts every column, including the key and the photo, bound by name from the model. The
        /// model must therefore carry the mechanic number as well.
        /// </summary>
        public void IncluirMecanico(DadosMecanicoModel model, IDbTransaction transaction = null)
        {
            string vQuery = @"INSERT INTO OFI_MECANICO (EMPRESA, REVENDA, MECANICO, EQUIPE, SECAO_OFICINA, HORARIO_OFICINA, NOME, 
                                                      USUARIO, PER_COMISSAO, VAL_HORA, STATUS, TIPO_SERVICO_VW, PRODUTIVO, CDT_ABERTO, ULTIMO_CDT_FECHADO, FORMA_COMISSAO,
                                                      HORARIO_OFICINA_SAB, COD_PULSAR_GMB, PERMITE_AGENDAMENTO, COD_PREPARADOR, CPF, COD_STAR_FORD, FOTO_MECANICO, 
                                                      CERTIFICADO_MASTER_DIAGNOSIS, CERTIFICADO_TEAM21, NIVEL_HABILIDADE_SELROZO,
                                                      ID_SERVICE_BOX_PSA, DTA_INICIO_AUSENCIA, DTA_FIM_AUSENCIA, SIGLA_MEC, MAC_MECANICO_APOAUTO)
                                              VALUES (:Empresa, :Revenda, :Mecanico, :Equipe, :SecaoOficina, :HorarioOficina, :Nome, 
                                                      :Usuario, :PerComissao, :ValHora, :Status, :TipoServicoVw, :Produtivo, :CdtAberto, :UltimoCdtFechado, :FormaComissao, 
                                                      :HorarioOficinaSab, :CodPulsarGmb, :PermiteAgendamento, :CodPreparador, :Cpf, :CodStarFord, :FotoMecanico, 
                                                      :CertificadoMasterDiagnosis, :CertificadoTeam21, :NivelHabilidadeSelrozo,
                                                      :IdServiceBoxPsa, :DtaInicioAusencia, :DtaFimAusencia, :SiglaMec, :MacMecanicoApoauto)";
            DbContext.Execute(vQuery, model,transaction);
        }

        /// <summary>
        /// Updates every non-key column except FOTO_MECANICO, so the photo changes only through
        /// AlterarFotoMecanico. The row is located by EMPRESA, REVENDA and MECANICO taken from the
        /// model.
        /// </summary>
        public void AlterarMecanico(DadosMecanicoModel model, IDbTransaction transaction = null)
        {
            string vQuery = @"UPDATE OFI_MECANICO SET
                                 SECAO_OFICINA = :SecaoOficina, 
                                 HORARIO_OFICINA = :HorarioOficina, 
                                 NOME = :Nome,  
                                 USUARIO = :Usuario, 
                                 PER_COMISSAO = :PerComissao, 
                                 VAL_HORA = :ValHora, 
                                 STATUS = :Status,
                                 TIPO_SERVICO_VW = :TipoServicoVw,
                                 PRODUTIVO = :Produtivo, 
                                 CDT_ABERTO = :CdtAberto,
                                 EQUIPE = :Equipe,
                                 ULTIMO_CDT_FECHADO = :UltimoCdtFechado,
                                 FORMA_COMISSAO = :FormaComissao,
                                 HORARIO_OFICINA_SAB = :HorarioOficinaSab,
                                 COD_PULSAR_GMB = :CodPulsarGmb,
                                 PERMITE_AGENDAMENTO = :PermiteAgendamento,
                                 COD_PREPARADOR = :CodPreparador,
                                 CPF = :Cpf,
                                 COD_STAR_FORD = :CodStarFord,
                                 CERTIFICADO_MASTER_DIAGNOSIS = :CertificadoMasterDiagnosis,
                                 CERTIFICADO_TEAM21 = :CertificadoTeam21,
                                 NIVEL_HABILIDADE_SELROZO = :NivelHabilidadeSelrozo,
                                 ID_SERVICE_BOX_PSA = :IdServiceBoxPsa,
                                 DTA_INICIO_AUSENCIA = :DtaInicioAusencia,
                                 DTA_FIM_AUSENCIA = :DtaFimAusencia,
                                 SIGLA_MEC = :SiglaMec,
                                 MAC_MECANICO_APOAUTO = :MacMecanicoApoauto
                           WHERE EMPRESA = :Empresa 
                             AND REVENDA = :Revenda 
                             AND MECANICO = :Mecanico";
            DbContext.Execute(vQuery, model,transaction);
        }

        /// <summary>
        /// Deletes one mechanic by full key and returns the value from DbContext.Execute.
        /// </summary>
        public int ExcluirMecanico(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            string vQuery = @"DELETE FROM OFI_MECANICO 
                             WHERE EMPRESA = :empresa 
                               AND REVENDA = :revenda
                               AND MECANICO = :mecanico";
            return DbContext.Execute(vQuery, new { empresa, revenda, mecanico }, transaction);
        }

        /// <summary>
        /// Replaces only the FOTO_MECANICO bytes of one mechanic, leaving the other columns as they
        /// are.
        /// </summary>
        public void AlterarFotoMecanico(int empresa, int revenda, int mecanico, byte[] foto, IDbTransaction transaction = null)
        {
            string vQuery = @"UPDATE OFI_MECANICO SET
                                 FOTO_MECANICO = :foto
                           WHERE EMPRESA = :empresa 
                             AND REVENDA = :revenda 
                             AND MECANICO = :mecanico";
            DbContext.Execute(vQuery, new { empresa, revenda, mecanico, foto }, transaction);
        }
        #endregion

        /// <summary>
        /// Returns the two schedule codes, the name and the section of one mechanic, with no
        /// transaction parameter.
        /// </summary>
        public MecanicoOficina BuscaMecanico(int empresa, int revenda, int mecanico)
        {
            var query = @"select MEC.HORARIO_OFICINA HorarioOficina,
                                                              MEC.HORARIO_OFICINA_SAB HorarioOficinaSab,
                                                              MEC.NOME Nome,
                                                              MEC.SECAO_OFICINA SecaoOficina
                                                         from OFI_MECANICO MEC
                                                        WHERE MEC.EMPRESA = :empresa
                                                          and MEC.REVENDA = :revenda
                                                          and MEC.MECANICO = :mecanico";

            return DbContext.Obter<MecanicoOficina>(query, new { empresa, revenda, mecanico });
        }

        /// <summary>
        /// Returns one mechanic's shift and break times. On Saturdays it tries the Saturday
        /// schedule first and falls back to the weekday one.
        /// </summary>
        public HorarioMecanicoCdt RetornaHorariosMecanicoParaCdt(int empresa, int revenda, int mecanico, bool sabado = false, IDbTransaction transaction = null)
        {
            if (sabado)
            {
                var consultaSabado = DbContext.Obter<HorarioMecanicoCdt>(@"SELECT HOR.INICIO_TURNO1 InicioTurno1,
                                                                               HOR.FINAL_TURNO1 FinalTurno1,
                                                                               HOR.INICIO_TURNO2 InicioTurno2,
                                                                               HOR.FINAL_TURNO2 FinalTurno2,
                                                                               HOR.INICIO_INTERVALO1 InicioIntervalo1,
                                                                               HOR.FINAL_INTERVALO1 FinalIntervalo1,
                                                                               HOR.INICIO_INTERVALO2 InicioIntervalo2,
                                                                               HOR.FINAL_INTERVALO2 FinalIntervalo2
                                                                          from OFI_MECANICO MEC, OFI_HORARIO_MECANICO HOR
                                                                         where MEC.EMPRESA = :empresa
                                                                           and MEC.REVENDA = :revenda
                                                                           and MEC.MECANICO = :mecanico
                                                                           and HOR.EMPRESA = MEC.EMPRESA
                                                                           and HOR.REVENDA = MEC.REVENDA
                                                                           and HOR.HORARIO_OFICINA = MEC.HORARIO_OFICINA_SAB", new { empresa, revenda, mecanico }, transaction);
                // When HORARIO_OFICINA_SAB matches no schedule row (or is null), the same query is
                // repeated through HORARIO_OFICINA, so a Saturday lookup still returns weekday
                // hours.
                if (consultaSabado == null)
                {
                    consultaSabado = DbContext.Obter<HorarioMecanicoCdt>(@"SELECT HOR.INICIO_TURNO1 InicioTurno1,
                                                                               HOR.FINAL_TURNO1 FinalTurno1,
                                                                               HOR.INICIO_TURNO2 InicioTurno2,
                                                                               HOR.FINAL_TURNO2 FinalTurno2,
                                                                               HOR.INICIO_INTERVALO1 InicioIntervalo1,
                                                                               HOR.FINAL_INTERVALO1 FinalIntervalo1,
                                                                               HOR.INICIO_INTERVALO2 InicioIntervalo2,
                                                                               HOR.FINAL_INTERVALO2 FinalIntervalo2
                                                                          from OFI_MECANICO MEC, OFI_HORARIO_MECANICO HOR
                                                                         where MEC.EMPRESA = :empresa
                                                                           and MEC.REVENDA = :revenda
                                                                           and MEC.MECANICO = :mecanico
                                                                           and HOR.EMPRESA = MEC.EMPRESA
                                                                           and HOR.REVENDA = MEC.REVENDA
                                                                           and HOR.HORARIO_OFICINA = MEC.HORARIO_OFICINA", new { empresa, revenda, mecanico }, transaction); ;
                }

                return consultaSabado;
            }

            // On other days only the weekday schedule code is used.
            return DbContext.Obter<HorarioMecanicoCdt>(@"SELECT HOR.INICIO_TURNO1 InicioTurno1,
                                                                     HOR.FINAL_TURNO1 FinalTurno1,
                                                                     HOR.INICIO_TURNO2 InicioTurno2,
                                                                     HOR.FINAL_TURNO2 FinalTurno2,
                                                                     HOR.INICIO_INTERVALO1 InicioIntervalo1,
                                                                     HOR.FINAL_INTERVALO1 FinalIntervalo1,
                                                                     HOR.INICIO_INTERVALO2 InicioIntervalo2,
                                                                     HOR.FINAL_INTERVALO2 FinalIntervalo2
                                                                from OFI_MECANICO MEC, OFI_HORARIO_MECANICO HOR
                                                               where MEC.EMPRESA = :empresa
                                                                 and MEC.REVENDA = :revenda
                                                                 and MEC.MECANICO = :mecanico
                                                                 and HOR.EMPRESA = MEC.EMPRESA
                                                                 and HOR.REVENDA = MEC.REVENDA
                                                                 and HOR.HORARIO_OFICINA = MEC.HORARIO_OFICINA", new { empresa, revenda, mecanico }, transaction);
        }

        /// <summary>
        /// Sets CDT_ABERTO to the given flag and ULTIMO_CDT_FECHADO to dtaInicio in the same
        /// statement, so the two columns change together.
        /// </summary>
        public void AtualizaMecanicoCdtAbertoSim(int empresa, int revenda, int mecanico, DateTime dtaInicio, string simOuNao, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_MECANICO set CDT_ABERTO = :simOuNao,
                                                         ULTIMO_CDT_FECHADO = :dtaInicio
                                               where EMPRESA = :empresa
                                                 and REVENDA = :revenda
                                                 and MECANICO = :mecanico", new { simOuNao, dtaInicio, empresa, revenda, mecanico }, transaction);
        }

        /// <summary>
        /// Sets only CDT_ABERTO for one mechanic, binding the char flag.
        /// </summary>
        public bool AtualizaCdtAberto(int Empresa, int Revenda, int Mecanico, char CdtAberto, IDbTransaction Transaction = null)
        {
            string vQuery = $@" UPDATE OFI_MECANICO 
                          SET CDT_ABERTO = :CdtAberto
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda 
                            AND MECANICO = :Mecanico ";
            return DbContext.ObterScalar<bool>(vQuery, new
            {
                Empresa,
                Revenda,
                Mecanico,
                CdtAberto
            }, Transaction);
        }

        /// <summary>
        /// Sets only ULTIMO_CDT_FECHADO for one mechanic.
        /// </summary>
        public bool AtualizaUltimoCdtFechado(int Empresa, int Revenda, int Mecanico, DateTime UltimoCdtFechado, IDbTransaction Transaction = null)
        {
            // The date is formatted inline by DataHoraPSql for "SqlServer" when the context
            // reports SQL Server, and for "Oracle" in every other case.
            var dbType = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string vQuery = $@" UPDATE OFI_MECANICO 
                          SET ULTIMO_CDT_FECHADO = {CNPUtils.DataHoraPSql(UltimoCdtFechado, dbType)}
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda 
                            AND MECANICO = :Mecanico ";
            return DbContext.ObterScalar<bool>(vQuery, new
            {
                Empresa,
                Revenda,
                Mecanico,
                UltimoCdtFechado
            }, Transaction);
        }

        /// <summary>
        /// Updates ULTIMO_CDT_FECHADO and CDT_ABERTO together from bound values, without the inline
        /// date formatting used above.
        /// </summary>
        public bool AtualizaUltimoCdtFechadoStatus(int empresa, int revenda, int mecanico, DateTime ultimoCdtFechado, char cdtAberto, IDbTransaction transaction = null)
        {
            string vQuery = $@" UPDATE OFI_MECANICO 
                          SET ULTIMO_CDT_FECHADO = :ultimoCdtFechado,
                              CDT_ABERTO = :cdtAberto
                          WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda 
                            AND MECANICO = :mecanico ";
            return DbContext.ObterScalar<bool>(vQuery, new { empresa, revenda, mecanico, ultimoCdtFechado, cdtAberto }, transaction);
        }

        /// <summary>
        /// Returns the DES_SECAO text of the mechanic's section through an implicit join on
        /// EMPRESA, REVENDA and SECAO_OFICINA.
        /// </summary>
        public string ObterSecaoMecanico(int empresa, int revenda, int mecanico, IDbTransaction Transaction = null)
        {
            string sql = @"SELECT OSE.DES_SECAO
                           FROM OFI_MECANICO OME, OFI_SECAO OSE
                          WHERE OME.EMPRESA = :empresa 
                            AND OME.REVENDA = :revenda 
                            AND OME.MECANICO = :mecanico
                            AND OSE.EMPRESA = OME.EMPRESA
                            AND OSE.REVENDA = OME.REVENDA 
                            AND OSE.SECAO_OFICINA = OME.SECAO_OFICINA";
            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, mecanico }, Transaction);
        }

        /// <summary>
        /// Mechanics of the pair with STATUS &lt;&gt; 2, whatever PRODUTIVO is, with no ORDER BY
        /// and no transaction parameter.
        /// </summary>
        public List<OfiMecanicoModel> ListaMecanico(int Empresa, int Revenda)
        {
            string vQuery = $@" SELECT EMPRESA Empresa,
                                          REVENDA Revenda,
                                          MECANICO Mecanico,
                                          USUARIO Usuario,
                                          NOME Nome
                                   FROM OFI_MECANICO
                                   WHERE EMPRESA = :Empresa
                                     AND REVENDA = :Revenda 
                                     AND STATUS <> 2 ";
            return this.DbContext.ObterLista<OfiMecanicoModel>(vQuery, new
            {
                Empresa,
                Revenda
            });
        }
    }
}
