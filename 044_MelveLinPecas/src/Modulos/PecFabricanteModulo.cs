/*
 * Keeps the PEC_FABRICANTE manufacturer table and the manufacturer-related columns of
 * PEC_ITEM_ESTOQUE, sending SQL through the shared DbContext. The pick-list builders set up a
 * SelRegistro and execute it, and the read methods map aliased columns onto models. A CSV import
 * runs ProcessaArquivoCSV first, which matches each row to a stored manufacturer by name and
 * Topmotive code, then ImportaPecFabricantes, which updates the matches and inserts the rest.
 * Write methods take an optional transaction, and the import and the bulk item update open, commit
 * and roll back their own only when none is passed in.
 */
using MelveLin.DTO.Requests.Pecas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using static System.Text.RegularExpressions.Regex;
using MelveLin.Geral;
using MelveLin.DTO.Results.Pecas;
using System.Collections.Concurrent;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;

namespace MelveLin.Pecas.Modulos
{
    public class PecFabricanteModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Used only by ValidaAlteraRegistrosPecItemEstoque for the PermissaoFuncao permission
        /// checks.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        public PecFabricanteModulo() : this(null) { }
        public PecFabricanteModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais();
        }
        #endregion

        public SelRegistro SelRegistroPecFabricante(PecFabricanteSelRegistro filtros)
        {
            // The key column is numeric (fChaveTipoString false) and is named "Cód.", so the four
            // Colunas must follow the order of the columns in the SELECT below.
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Cód.",
                fCampoDescricao = "Fabricante",
                fCaption = "Selecione um Registro",
                Colunas = new string[] {
                "Cód.",
                "Fabricante",
                "Cód.Topmotive",
                "Ativo"
                }
            };

            // With IncluirNaoCadastrado, pseudo-rows with keys -1 and -2 are joined by UNION ahead
            // of the real manufacturers. They fill the Topmotive and Ativo columns with null and '
            // ' so each branch has four columns. ObterListaPecFabricanteItem reads -1 as "no
            // manufacturer" and -2 as "no manufacturer with an accounting quantity".
            var cmd =
            $@"
                                          {(filtros.IncluirNaoCadastrado ? "select -1, 'SEM FABRICANTE', null, ' ' from GER_DBVERSAO union " : "")}
                                          {(filtros.IncluirNaoCadastrado ? "select -2, 'SEM FABRICANTE E COM QTD CONTÁBIL', null, ' ' from GER_DBVERSAO union " : "")}
				                            select CODIGO_FABRICANTE, NOME_FABRICANTE, CODIGO_TOPMOTIVE, ATIVO from PEC_FABRICANTE
				                            {(filtros.Ativo.GetValueOrDefault('T') == 'T' ? "" : $" Where ATIVO = '{filtros.Ativo.Value}'")}
				                            ";

            selRegistro.fCommandText = cmd;

            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = filtros.MultiplaEscolha;
            selRegistro.fSelecionados = filtros.Selecionados;

            selRegistro.execute();
            return selRegistro;
        }

        public SelRegistro SelRegistroGrupoPeca(PecGrupoPecaSelRegistro request)
        {
            // Same dialog shape as the manufacturer list, but keyed by the "Grupo" column with two
            // columns shown.
            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCampoChave = "Grupo",
                fCampoDescricao = "Descrição",
                fCaption = "Selecione um Registro",
                Colunas = new string[] {
                    "Grupo",
                    "Descrição"
                }
            };

            string filtrarPorMarca = "";
            // When Marca is the literal "string", no brand filter is added and groups of every
            // brand are listed. Otherwise single quotes in the value are doubled so it stays
            // inside the SQL literal.
            if (request.Marca != "string")
            {
                filtrarPorMarca = " WHERE MARCA = '" + request.Marca?.Replace("'", "''") + "'";
            }
            // Ordering by GRUPO and then MARCA keeps a group code that exists under several brands
            // together when no brand filter is applied.
            var cmd =
            $@"select 
                                            GRUPO, 
                                            DES_GRUPO
                                          from PEC_GRUPO " + filtrarPorMarca + " order by GRUPO, MARCA";

            selRegistro.fCommandText = cmd;

            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = request.MultiplaEscolha;
            selRegistro.fSelecionados = request.Selecionados;

            selRegistro.execute();
            return selRegistro;
        }

        public List<PecFabricanteModel> ObterListaPecFabricante(IDbTransaction transaction = null)
        {
            // The aliases match the PecFabricanteModel property names, so ObterLista can map each
            // column. There is no WHERE clause, so every manufacturer is returned, active or not.
            var cmd = @$"SELECT CODIGO_FABRICANTE CodigoFabricante,
					NOME_FABRICANTE NomeFabricante,
					CODIGO_TOPMOTIVE CodigoTopmotive,
					ATIVO Ativo,
					URL_WEBSITE UrlWebsite,
					E_MAIL_CONTATO EMailContato FROM PEC_FABRICANTE ";

            return DbContext.ObterLista<PecFabricanteModel>(cmd, new { }, transaction);
        }

        public List<PecFabricanteItemResult> ObterListaPecFabricanteItem(int empresa, string fabricante, string marca, string grupo, IDbTransaction transaction = null)
        {
            var filtros = "";
            if (!string.IsNullOrEmpty(fabricante))
            {
                // Maps the -2 pseudo-code from SelRegistroPecFabricante onto -1 and keeps only
                // items whose summed QTD_CONTABIL is positive. Example: "-2" becomes "AND
                // COALESCE(PIR.QTD_CONTABIL, 0) > 0 AND COALESCE(PIE.CODIGO_FABRICANTE, -1) in
                // (-1)".
                if(fabricante == "-2")
                {
                    fabricante = "-1";
                    filtros += "AND COALESCE(PIR.QTD_CONTABIL, 0) > 0 ";
                }
                // COALESCE turns a missing manufacturer into -1, so the -1 pseudo-code selects
                // items with no CODIGO_FABRICANTE. The codes are inlined after ListaNumerica has
                // kept only integers.
                filtros += "AND COALESCE(PIE.CODIGO_FABRICANTE, -1) in (" + ListaNumerica(fabricante) + ") ";
            }

            if (!string.IsNullOrEmpty(marca))
            {
                // Marca is bound as the :marca parameter. It is always passed below, even when
                // this filter is not added.
                filtros += "AND PIE.MARCA = :marca ";
            }

            if (!string.IsNullOrEmpty(grupo))
            {
                filtros += "AND PIE.GRUPO in (" + ListaNumerica(grupo) + ") ";
            }

            // Every join is a LEFT JOIN, so items missing a brand, category, group, tax code, unit
            // or manufacturer are still returned with null descriptions. PC and GCTE/GCTS are
            // matched per EMPRESA, while GM, PUM and PF are not.
            var cmd =
            $@"SELECT PIE.ITEM_ESTOQUE ItemEstoque,
							    PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
							    PIE.DES_ITEM_ESTOQUE DesItemEstoque,
							    PIE.COD_EAN_GTIN CodEanGtin,
							    PIE.UTILIZACAO_ITEM UtilizacaoItem,
							    PIE.MARCA Marca,
							    GM.NOME_MARCA NomeMarca,
							    PIE.CATEGORIA Categoria,
							    PC.DES_CATEGORIA DesCategoria,
							    PIE.GRUPO Grupo,
							    PG.DES_GRUPO DesGrupo,
							    PIE.GRUPO_DESCONTO GrupoDesconto,
							    PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
							    GCTE.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoE,
							    PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
							    GCTS.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoS,
							    PIE.UNIDADE_MEDIDA UnidadeMedida,
							    PUM.DES_UNIDADE_MEDIDA DesUnidadeMedida,
							    PIE.CODIGO_FABRICANTE CodigoFabricante,
							    PF.NOME_FABRICANTE NomeFabricante,
							    PIE.CODIGO_TOPMOTIVE CodigoTopmotive
						   FROM PEC_ITEM_ESTOQUE PIE
						   LEFT JOIN GER_MARCA GM on (GM.MARCA = PIE.MARCA)
						   LEFT JOIN PEC_CATEGORIA PC on (PC.EMPRESA = PIE.EMPRESA and PC.CATEGORIA = PIE.CATEGORIA)
						   LEFT JOIN PEC_GRUPO PG on (PG.MARCA = PIE.MARCA and PG.GRUPO = PIE.GRUPO)
						   LEFT JOIN GER_CODIGO_TRIBUTACAO GCTE on (GCTE.EMPRESA = PIE.EMPRESA and GCTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
						   LEFT JOIN GER_CODIGO_TRIBUTACAO GCTS on (GCTS.EMPRESA = PIE.EMPRESA and GCTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
						   LEFT JOIN PEC_UNIDADE_MEDIDA PUM on (PUM.UNIDADE_MEDIDA = PIE.UNIDADE_MEDIDA)
						   LEFT JOIN PEC_FABRICANTE PF on (PF.CODIGO_FABRICANTE = PIE.CODIGO_FABRICANTE)
                           LEFT JOIN (SELECT EMPRESA, ITEM_ESTOQUE, SUM(QTD_CONTABIL) QTD_CONTABIL FROM PEC_ITEM_REVENDA GROUP BY EMPRESA, ITEM_ESTOQUE) PIR ON (PIR.EMPRESA = PIE.EMPRESA AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
						  WHERE PIE.EMPRESA = :empresa
						        {filtros}";

            return DbContext.ObterLista<PecFabricanteItemResult>(cmd, new
            {
                empresa,
                marca
            }, transaction);
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes, and keeps only entries that parse as
        /// int. Example: "'3', 5, x, 7" gives "3, 5, 7". The result is text that is inlined into IN
        /// lists.
        /// </summary>
        private static string ListaNumerica(string lista)
        {
            return string.Join(", ", lista.Split(',')
                .Select(x => x.Trim().Trim('\''))
                .Where(x => int.TryParse(x, out _))
                .Select(x => int.Parse(x)));
        }

        public PecFabricanteModel ObterRegistroPecFabricante(PecFabricanteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var cmd = @$"SELECT CODIGO_FABRICANTE CodigoFabricante,
					NOME_FABRICANTE NomeFabricante,
					CODIGO_TOPMOTIVE CodigoTopmotive,
					ATIVO Ativo,
					URL_WEBSITE UrlWebsite,
					E_MAIL_CONTATO EMailContato FROM PEC_FABRICANTE WHERE CODIGO_FABRICANTE = :CodigoFabricante";

            // :CodigoFabricante is bound from the identificadorRegistro property of the same name.
            return DbContext.Obter<PecFabricanteModel>(cmd, identificadorRegistro, transaction);
        }

        public PecFabricanteModel ObterRegistroPecFabricanteTopmotive(string nomeFabricante, int? codigoTopmotive = null, IDbTransaction transaction = null)
        {
            // Resolves the code first. A null result or a non-positive code means no match, and
            // the method then returns null.
            PecFabricanteBaseModel codigoFabricanteTopmotive = this.ObterCodigoFabricanteTopmotive(nomeFabricante, codigoTopmotive, transaction);

            if (codigoFabricanteTopmotive is null || codigoFabricanteTopmotive.CodigoFabricante <= 0)
                return null;

            return this.ObterRegistroPecFabricante(codigoFabricanteTopmotive);
        }

        public PecFabricanteBaseModel ObterCodigoFabricanteTopmotive(string nomeFabricante, int? codigoTopmotive = null, IDbTransaction transaction = null)
        {
            PecFabricanteBaseModel codigoFabricanteTopmotive;
            // A positive Topmotive code first looks for the exact name plus code. If that misses,
            // it calls itself with a null code, which looks for the same name with
            // CODIGO_TOPMOTIVE null. A zero or null code goes straight to that second query.
            if (codigoTopmotive.GetValueOrDefault(0) > 0)
            {
                var cmd =
            $@"SELECT CODIGO_FABRICANTE CodigoFabricante FROM PEC_FABRICANTE WHERE NOME_FABRICANTE = :nomeFabricante and CODIGO_TOPMOTIVE = :codigoTopmotive";

                // The name is upper-cased because CriaRegistroPecFabricante and
                // AlteraRegistroPecFabricante store NOME_FABRICANTE upper-cased. The comparison is
                // exact, so a null nomeFabricante fails at ToUpper before any query runs.
                codigoFabricanteTopmotive = DbContext.Obter<PecFabricanteBaseModel>(cmd, new { nomeFabricante = nomeFabricante.ToUpper(), codigoTopmotive = codigoTopmotive }, transaction);

                if (codigoFabricanteTopmotive is null || codigoFabricanteTopmotive.CodigoFabricante <= 0)
                    codigoFabricanteTopmotive = this.ObterCodigoFabricanteTopmotive(nomeFabricante, null, transaction);
            }
            else
            {
                var cmd =
            $@"SELECT CODIGO_FABRICANTE CodigoFabricante FROM PEC_FABRICANTE WHERE NOME_FABRICANTE = :nomeFabricante and CODIGO_TOPMOTIVE is null ";

                codigoFabricanteTopmotive = DbContext.Obter<PecFabricanteBaseModel>(cmd, new { nomeFabricante = nomeFabricante.ToUpper() }, transaction);
            }

            return codigoFabricanteTopmotive;
        }

        public string CriaRegistroPecFabricante(PecFabricanteModel registro, IDbTransaction transaction = null)
        {
            // The new key is the table maximum plus one, and 1 when the table is empty. Because it
            // runs on the given transaction, successive inserts in one import see each other: with
            // a max of 10, they get 11, then 12.
            registro.CodigoFabricante = DbContext.ExecuteScalar<int>("select coalesce(max(CODIGO_FABRICANTE),0) + 1 from PEC_FABRICANTE", null, transaction);

            // The name is upper-cased before truncation so that the name-based lookups in
            // ObterCodigoFabricanteTopmotive find it later.
            registro.NomeFabricante = registro.NomeFabricante.ToUpper().Truncate(200);
            registro.EMailContato = registro.EMailContato.Truncate(50);
            registro.UrlWebsite = registro.UrlWebsite.Truncate(200);

            try
            {
                var cmd =
        $@"INSERT INTO PEC_FABRICANTE (CODIGO_FABRICANTE,
					NOME_FABRICANTE,
					CODIGO_TOPMOTIVE,
					ATIVO,
					URL_WEBSITE,
					E_MAIL_CONTATO) VALUES (:CodigoFabricante,
					:NomeFabricante,
					:CodigoTopmotive,
					:Ativo,
                    :UrlWebsite,
                    :EMailContato)";

                // Execute returns the affected row count, and zero rows gives a message rather
                // than an exception.
                if (DbContext.Execute(cmd, registro, transaction) > 0)
                {
                    return "Registro gravado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi gravado";
                }
            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as a BeltaroException with status
                // PreconditionFailed. The full exception text is appended to the message.
                throw new BeltaroException("Erro ao gravar registro na tabela 'PEC_FABRICANTE'." + ex.ToString(),
                 "",
                 null,
                 (int)System.Net.HttpStatusCode.PreconditionFailed,
                 "");
            }
        }

        public string AlteraRegistroPecFabricante(PecFabricanteModel registro, PecFabricanteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Applies the same normalisation as on insert, so updated names stay upper-case and
            // within the same lengths.
            registro.NomeFabricante = registro.NomeFabricante.ToUpper().Truncate(200);
            registro.EMailContato = registro.EMailContato.Truncate(50);
            registro.UrlWebsite = registro.UrlWebsite.Truncate(200);

            // The WHERE clause binds :OriginalCodigoFabricante, so the parameter object is built
            // from both the new values in registro and the key in identificadorRegistro.
            var cmd =
    $@"UPDATE PEC_FABRICANTE SET NOME_FABRICANTE = :NomeFabricante,
					CODIGO_TOPMOTIVE = :CodigoTopmotive,
					ATIVO = :Ativo,
					URL_WEBSITE = :UrlWebsite,
					E_MAIL_CONTATO = :EMailContato WHERE CODIGO_FABRICANTE = :OriginalCodigoFabricante";
            try
            {
                if (DbContext.Execute(cmd, new PecFabricanteUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_FABRICANTE'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
                 "",
                 null,
                 (int)System.Net.HttpStatusCode.PreconditionFailed,
                 "");
            }
        }

        public string ExcluiRegistroPecFabricante(int codigoFabricante, IDbTransaction transaction = null)
        {
            var cmd =
    $@"DELETE FROM PEC_FABRICANTE WHERE CODIGO_FABRICANTE = :CodigoFabricante";

            try
            {
                // A PecFabricanteModel carrying only CodigoFabricante serves as the parameter
                // object for :CodigoFabricante.
                if (DbContext.Execute(cmd, new PecFabricanteModel { CodigoFabricante = codigoFabricante }, transaction) > 0)
                {
                    return "Registro excluído com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_FABRICANTE'." + ex.ToString(),
                 null,
                 (int)System.Net.HttpStatusCode.PreconditionFailed,
                 "");
            }
        }

        public string ImportaPecFabricantes(ImportaPecFabricantesModel dadosImportacao, IDbTransaction transaction = null)
        {
            // The CSV is parsed and matched before any transaction is opened here. Its lookups use
            // the transaction the caller passed in, which may be null.
            var listaRegistros = ProcessaArquivoCSV(dadosImportacao, transaction);

            // An empty result, including a file whose rows all lack a manufacturer name, is
            // rejected before anything is written.
            if (listaRegistros is null || listaRegistros.Count <= 0)
                throw new BeltaroException("Nenhum registro encontrado no arquivo.", null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");

            int totIncluidos = 0;
            int totAtualizados = 0;

            var isNewTransaction = false;
            // A transaction is opened only when the caller supplied none, and isNewTransaction
            // records that this method owns it and must commit or roll it back.
            if (transaction is null)
            {
                isNewTransaction = true;
                transaction = DbContext.BeginTrasaction();
            }

            try
            {
                foreach (var registro in listaRegistros)
                {
                    // ProcessaArquivoCSV sets CodigoFabricante only for rows matched to a stored
                    // manufacturer. Those rows are updated in place, and the others are inserted
                    // with a fresh code.
                    if (registro.CodigoFabricante > 0)
                    {
                        this.AlteraRegistroPecFabricante(registro, new PecFabricanteBaseModel() { CodigoFabricante = registro.CodigoFabricante }, transaction);
                        totAtualizados++;
                    }
                    else
                    {
                        this.CriaRegistroPecFabricante(registro, transaction);
                        totIncluidos++;
                    }
                }

                if (isNewTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rollback happens only for a transaction opened here; a caller's transaction is
                // left for the caller. Any failure, including a BeltaroException from the insert
                // or update, is reported as InternalServerError with the inner message as detail.
                if (isNewTransaction)
                    DbContext.RollbackTransaction();
                throw new BeltaroException("Falha ao gravar/atualizar registros da importação.", ex.Message, null, (int)System.Net.HttpStatusCode.InternalServerError, "");
            }

            return $"Arquivo importado, [{totIncluidos}] registros criados e [{totAtualizados}] registros atualizados!";
        }

        private List<PecFabricanteModel> ProcessaArquivoCSV(ImportaPecFabricantesModel dadosImportacao, IDbTransaction transaction = null)
        {
            var listaRegistros = new List<PecFabricanteModel>();
            var codigosInvalidos = new List<int?>();

            try
            {
                // The file is read with a header row, and each dynamic row is handed to the
                // PecFabricanteModel constructor.
                dynamic conteudoCSV = dadosImportacao.Arquivo.CsvToDynamic(semCabecalho: false, ignorarQuebradeLinha: true);

                foreach (var reg in conteudoCSV)
                {
                    PecFabricanteModel item = new PecFabricanteModel(reg);

                    // A null CodigoTopmotive turns into an empty string and passes this check.
                    // 12345678, with eight characters, is collected. The scan goes on through the
                    // whole file so that every offending code is counted.
                    if (item.CodigoTopmotive.ToString().Length > 7)
                        codigosInvalidos.Add(item.CodigoTopmotive);

                    // Rows without a manufacturer name are dropped silently, since the matching
                    // query needs a name.
                    if (!string.IsNullOrEmpty(item.NomeFabricante))
                    {
                        var codigoFabricanteTopmotive = this.ObterRegistroPecFabricanteTopmotive(item.NomeFabricante, item.CodigoTopmotive, transaction);
                        if (codigoFabricanteTopmotive is not null && codigoFabricanteTopmotive.CodigoFabricante > 0)
                        {
                            // For a matched manufacturer, fields left blank in the CSV keep their
                            // stored values, so the later update does not blank them out.
                            if (item.Ativo == null)
                                item.Ativo = codigoFabricanteTopmotive.Ativo;
                            if (item.CodigoTopmotive == null)
                                item.CodigoTopmotive = codigoFabricanteTopmotive.CodigoTopmotive;
                            if (string.IsNullOrEmpty(item.UrlWebsite))
                                item.UrlWebsite = codigoFabricanteTopmotive.UrlWebsite;
                            if (string.IsNullOrEmpty(item.EMailContato))
                                item.EMailContato = codigoFabricanteTopmotive.EMailContato;

                            item.CodigoFabricante = codigoFabricanteTopmotive.CodigoFabricante;
                            listaRegistros.Add(item);
                        }
                        else listaRegistros.Add(item);
                    }
                }

                // One invalid code is named in the message and several are only counted. Either
                // way the whole file is rejected before ImportaPecFabricantes writes anything.
                if (codigosInvalidos.Count > 0)
                {
                    if (codigosInvalidos.Count > 1)
                        throw new BeltaroException($"Não foi possível inserir os registros. Existem {codigosInvalidos.Count} códigos (DLNR) com mais de 7 digitos.",
                         null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed,
                        "");
                    throw new BeltaroException($"Não foi possível inserir os registros. O código {codigosInvalidos[0]} (DLNR) possui mais de 7 digitos.",
                         null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed,
                        "");
                }
            }
            catch (BeltaroException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Falha ao importar arquivo CSV.", ex.Message, null, (int)System.Net.HttpStatusCode.InternalServerError, "");
            }

            return listaRegistros;
        }

        public string AlteraRegistrosPecItemEstoqueFabricante(PecFabricanteItemAtualizaRequest request, IDbTransaction transaction = null)
        {
            // Validation runs before any SQL is built, and it may throw on permissions or
            // accumulated field errors.
            this.ValidaAlteraRegistrosPecItemEstoque(request);

            var cmdParc = new List<string>();

            // CODIGO_TOPMOTIVE is always set and comes from each item. The other columns are set
            // only when their new value is positive or non-empty, so zero, null or empty means
            // leave unchanged.
            cmdParc.Add("CODIGO_TOPMOTIVE = :CodigoTopmotive ");

            if (request.DadosAtualizacao.CodigoFabricante.GetValueOrDefault(0) > 0)
                cmdParc.Add("CODIGO_FABRICANTE = :CodigoFabricante ");

            if (request.DadosAtualizacao.Grupo.GetValueOrDefault(0) > 0)
                cmdParc.Add("GRUPO = :Grupo ");

            if (request.DadosAtualizacao.Categoria.GetValueOrDefault(0) > 0)
                cmdParc.Add("CATEGORIA = :Categoria ");

            if (request.DadosAtualizacao.CodigoTributacaoE.GetValueOrDefault(0) > 0)
                cmdParc.Add("CODIGO_TRIBUTACAO_E = :CodigoTributacaoE ");

            if (request.DadosAtualizacao.CodigoTributacaoS.GetValueOrDefault(0) > 0)
                cmdParc.Add("CODIGO_TRIBUTACAO_S = :CodigoTributacaoS ");

            if (!string.IsNullOrEmpty(request.DadosAtualizacao.Marca))
                cmdParc.Add("MARCA = :Marca ");

            if (!string.IsNullOrEmpty(request.DadosAtualizacao.GrupoDesconto))
                cmdParc.Add("GRUPO_DESCONTO = :GrupoDesconto ");

            if (!string.IsNullOrEmpty(request.DadosAtualizacao.UnidadeMedida))
                cmdParc.Add("UNIDADE_MEDIDA = :UnidadeMedida ");

            // Example: a positive Grupo plus a Marca gives "update PEC_ITEM_ESTOQUE set
            // CODIGO_TOPMOTIVE = :CodigoTopmotive , GRUPO = :Grupo , MARCA = :Marca ".
            string cmd = $@" update PEC_ITEM_ESTOQUE set " + String.Join(", ", cmdParc) + " ";

            // AplicarTodasEmpresas updates every company's row that shares the item's
            // ITEM_ESTOQUE_PUB. Otherwise only the one row for Empresa and ItemEstoque is changed.
            if (request.DadosAtualizacao is not null && request.DadosAtualizacao.AplicarTodasEmpresas.GetValueOrDefault(false))
            {
                cmd += " where ITEM_ESTOQUE_PUB = :ItemEstoquePub ";
            }
            else
            {
                cmd += " where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque ";
            }

            var isNewTransaction = false;
            if (transaction is null)
            {
                isNewTransaction = true;
                transaction = DbContext.BeginTrasaction();
            }

            try
            {
                // The same statement runs once per item. The anonymous object supplies every named
                // parameter, including ones the statement does not use, and its property names
                // must match the :names in the SQL.
                foreach (var item in request.ItensAtualizacao)
                    DbContext.Execute(cmd, new
                    {
                        request.Empresa,
                        request.DadosAtualizacao.CodigoFabricante,
                        request.DadosAtualizacao.Grupo,
                        request.DadosAtualizacao.Categoria,
                        request.DadosAtualizacao.CodigoTributacaoE,
                        request.DadosAtualizacao.CodigoTributacaoS,
                        request.DadosAtualizacao.Marca,
                        request.DadosAtualizacao.GrupoDesconto,
                        request.DadosAtualizacao.UnidadeMedida,
                        item.CodigoTopmotive,
                        item.ItemEstoquePub,
                        item.ItemEstoque
                    }, transaction);

                if (isNewTransaction)
                    DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // As in the import, only a transaction opened here is rolled back. The error is
                // rethrown as InternalServerError carrying the inner message.
                if (isNewTransaction)
                    DbContext.RollbackTransaction();
                throw new BeltaroException("Falha ao atualizar registros.", ex.Message, null, (int)System.Net.HttpStatusCode.InternalServerError, "");
            }

            return "Registros atualizados com sucesso!";
        }

        /// <summary>
        /// A one-property row type so that ObterLista can map the single ITEM_ESTOQUE_PUB column.
        /// </summary>
        private class ItemEstoquePubLocal
        {
            public string ItemEstoquePub
            {
                get; set;
            }
        }
        /// <summary>
        /// Looks up the public item codes for a company's numeric item list and returns them as
        /// quoted SQL text. Example: rows "A1" and "B2" give "'A1', 'B2'", and no rows give "''".
        /// </summary>
        private string ObterListaItemEstoquePub(int empresa, string itensEstoque, IDbTransaction transaction = null)
        {
            var cmd =
            @$"select ITEM_ESTOQUE_PUB ItemEstoquePub from PEC_ITEM_ESTOQUE where EMPRESA = :empresa and ITEM_ESTOQUE in ({ListaNumerica(itensEstoque)})";

            var itensPub = DbContext.ObterLista<ItemEstoquePubLocal>(cmd, new { empresa }, transaction);

            return "'" + string.Join("', '", itensPub.Select(x => x.ItemEstoquePub).ToList()) + "'";
        }

        private void ValidaAlteraRegistrosPecItemEstoque(PecFabricanteItemAtualizaRequest request)
        {
            // Field problems accumulate in exceptionList so all of them are reported together.
            // Permission failures throw at once instead.
            var exceptionList = new ExceptionList();

            if (request.Empresa <= 0)
            {
                exceptionList.AddMessage("Empresa não informada.");
            }

            if (request.Usuario < 0)
            {
                exceptionList.AddMessage("Usuário não informado.");
            }

            if (request.ItensAtualizacao == null || request.ItensAtualizacao.Count <= 0)
            {
                exceptionList.AddMessage("Nenhum item selecionado.");
            }

            // With a positive Usuario, the general piece-edit permission is required. Changing an
            // entry or exit tax code also requires the separate tax permission.
            if (request.Usuario > 0)
            {
                if (!funcoesGerais.PermissaoFuncao(request.Usuario, (Int32)Funcoes.ALTERAR_REGISTRO_PECAS))
                {
                    throw new BeltaroParametrosRequestInvalidos(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", (Int32)Funcoes.ALTERAR_REGISTRO_PECAS));
                }

                if (request.DadosAtualizacao is not null)
                {
                    if (request.DadosAtualizacao.CodigoTributacaoE.GetValueOrDefault(0) > 0 || request.DadosAtualizacao.CodigoTributacaoS.GetValueOrDefault(0) > 0)
                    {
                        if (!funcoesGerais.PermissaoFuncao(request.Usuario, (Int32)Funcoes.ALTERA_TRIBUTACAO_REGISTROS_PECAS))
                        {
                            throw new BeltaroParametrosRequestInvalidos(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", (Int32)Funcoes.ALTERA_TRIBUTACAO_REGISTROS_PECAS));
                        }
                    }
                }
            }

            if (request.DadosAtualizacao is not null)
            {
                // With AplicarTodasEmpresas, values stored per company are refused: category, both
                // tax codes and discount group. PEC_CATEGORIA and GER_CODIGO_TRIBUTACAO are
                // matched by EMPRESA in the item query.
                if (request.DadosAtualizacao.AplicarTodasEmpresas.GetValueOrDefault(false))
                {
                    if (request.DadosAtualizacao.Categoria.GetValueOrDefault(0) > 0)
                        exceptionList.AddMessage("Aplicar para todas as empresas não pode ser realizada quando selecionada uma Categoria nova.");
                    if (request.DadosAtualizacao.CodigoTributacaoE.GetValueOrDefault(0) > 0)
                        exceptionList.AddMessage("Aplicar para todas as empresas não pode ser realizada quando selecionada uma Tributação de Entrada nova.");
                    if (request.DadosAtualizacao.CodigoTributacaoS.GetValueOrDefault(0) > 0)
                        exceptionList.AddMessage("Aplicar para todas as empresas não pode ser realizada quando selecionada uma Tributação de Saída nova.");
                    if (!string.IsNullOrEmpty(request.DadosAtualizacao.GrupoDesconto))
                        exceptionList.AddMessage("Aplicar para todas as empresas não pode ser realizada quando selecionado um Grupo de Desconto novo.");
                }

                // Marca and Grupo must be given together, because PEC_GRUPO is keyed by MARCA and
                // GRUPO. If only one is present, the other is reported as missing.
                if (!string.IsNullOrEmpty(request.DadosAtualizacao.Marca) || request.DadosAtualizacao.Grupo.GetValueOrDefault(0) > 0)
                {
                    if (string.IsNullOrEmpty(request.DadosAtualizacao.Marca))
                    {
                        // This branch is reached only when Marca is empty, and then Grupo must be
                        // positive, so Grupo.Value is set here.
                        exceptionList.AddMessage($"Marca não informada para o Grupo [{request.DadosAtualizacao.Grupo.Value}].");
                    }

                    if (request.DadosAtualizacao.Grupo.GetValueOrDefault(0) <= 0)
                    {
                        exceptionList.AddMessage($"Grupo não informado para a Marca [{request.DadosAtualizacao.Marca}].");
                    }
                }
            }

            // Every message collected above is handed to RaiseBeltaroException with status
            // PreconditionFailed.
            exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }
    }
}
