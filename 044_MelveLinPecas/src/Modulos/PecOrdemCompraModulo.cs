/*
 * Reads, inserts, updates and deletes purchase-order header rows in PEC_ORDEM_COMPRA, and builds
 * filtered queries and selection lists over them. Writes go through base.DbContext with an
 * optional caller transaction. The insert, the full update and the keyed delete each pass before
 * and after images to PreparaLogAlteracao, which writes through the shared _funcoesGerais.
 * ConsultaOrdemDeCompra turns request ranges into a WHERE fragment plus a readable filter
 * description, and ExecutaSqlConsultaOrdemDeCompra wraps them in the select, joins and ordering.
 * The SELROZO region folds every selected order into one ValidaDemandaModel and maps the resulting
 * flag combination to an order-type code or an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.Enums;
using loo = MelveLin.Utils.Conexao;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every query is built for the PEC_ORDEM_COMPRA header table; item rows of an order are
    /// handled through PecPecaOrdemCompraModulo.
    /// </summary>
    public class PecOrdemCompraModulo : BaseModulo
    {
        /// <summary>
        /// Set once in the constructor to "ORACLE" or "SQLSERVER" and passed to
        /// CNPUtils.SQLConcatCampos, so the report's concatenated class column uses the syntax of
        /// the connected database.
        /// </summary>
        private string BancoDados;
        /// <summary>
        /// Bound to this module's DbContext and used only by PreparaLogAlteracao; the other methods
        /// create their own FuncoesGerais instances.
        /// </summary>
        private FuncoesGerais _funcoesGerais;
        /// <summary>
        /// Assigned only inside ExcluirOrdemCompra, where it is built on the same DbContext as the
        /// transaction it works in.
        /// </summary>
        private PecPecaOrdemCompraModulo _pecPecaOrdemCompraModulo;

        /// <summary>
        /// Chains to the context constructor, so BancoDados and _funcoesGerais are set up the same
        /// way on both paths.
        /// </summary>
        public PecOrdemCompraModulo() : this(null)
        { }

        public PecOrdemCompraModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Decides the SQL dialect once per instance; every later use of BancoDados relies on
            // this value.
            BancoDados = base.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
            _funcoesGerais = new FuncoesGerais(base.DbContext);
        }

        /// <summary>
        /// The where array holds raw condition strings that MontaSQLConsulta combines with the
        /// column list. The aliases make column names match the model properties. DEMANDA_CRIADA is
        /// not selected, so DemandaCriada keeps its default in the returned models.
        /// </summary>
        public List<PecOrdemCompraModel> RetornaPecOrdemCompra(string[] where, IDbTransaction transaction = null)
        {
            // A fresh FuncoesGerais built without this module's context; it is only used here to
            // compose the SQL text.
            FuncoesGerais funcoes = new FuncoesGerais();
            string[] colunas = { "EMPRESA", "REVENDA", "ORDEM_COMPRA as OrdemCompra", "DTA_ORDEM_COMPRA as DtaOrdemCompra", "ORIGEM", "TIPO", "SITUACAO", "CONTATO", "COTACAO", "TOY_SUGESTAO as ToySugestao" };
            string sql = funcoes.MontaSQLConsulta(colunas, "PEC_ORDEM_COMPRA", where);
            // Without a transaction the read runs on the loo.GetInstance() connection; with one it
            // runs on DbContext, so it can see uncommitted changes made earlier in the caller's
            // transaction.
            if (transaction == null)
            {
                return loo.GetInstance().ObterLista<PecOrdemCompraModel>(sql);
            }
            else
            {
                return base.DbContext.ObterLista<PecOrdemCompraModel>(sql, transaction: transaction);
            }
        }

        /// <summary>
        /// Reads a single order by its full key. The LEFT JOIN keeps orders that have no cotação,
        /// in which case DesCotacao comes back null. ExcluiPecOrdemCompra and the full
        /// AlterarPecOrdemCompra call it to capture the before-image for the change log.
        /// </summary>
        public PecOrdemCompraModel ObterPecOrdemCompra(int empresa, int revenda, int ordemCompra, IDbTransaction transaction = null)
        {
            string sql = @"SELECT OC.EMPRESA AS Empresa,
                                       OC.REVENDA AS Revenda,
                                       OC.ORDEM_COMPRA AS OrdemCompra,
                                       OC.DTA_ORDEM_COMPRA AS DtaOrdemCompra, 
                                       OC.ORIGEM AS Origem,
                                       OC.TIPO AS Tipo, 
                                       OC.SITUACAO AS Situacao, 
                                       OC.CONTATO AS Contato,
                                       OC.COTACAO AS Cotacao, 
                                       OC.TOY_SUGESTAO AS ToySugestao,
                                       OC.DEMANDA_CRIADA AS DemandaCriada,
                                       CC.DES_COTACAO DesCotacao
                                  FROM PEC_ORDEM_COMPRA OC
                                  LEFT JOIN PEC_COTACAO CC ON (OC.EMPRESA = CC.EMPRESA 
                                                               AND OC.REVENDA = CC.REVENDA 
                                                               AND OC.COTACAO = CC.COTACAO)
                                 WHERE OC.EMPRESA = :empresa 
                                   AND OC.REVENDA = :revenda 
                                   AND OC.ORDEM_COMPRA = :ordemCompra";
            // The anonymous object's member names match the :empresa, :revenda and :ordemCompra
            // placeholders by name.
            return base.DbContext.Obter<PecOrdemCompraModel>(sql, new { empresa, revenda, ordemCompra }, transaction);
        }

        /// <summary>
        /// Lists the orders of one empresa/revenda in a given situação. A null situacao is bound as
        /// NULL, and SITUACAO = NULL is never true in SQL, so that call returns no rows.
        /// </summary>
        public List<PecOrdemCompraModel> ObterListaPecOrdemCompraSituacao(int empresa, int revenda, char? situacao, IDbTransaction transaction = null)
        {
            string sql = @"SELECT EMPRESA AS Empresa,
                                       REVENDA AS Revenda,
                                       ORDEM_COMPRA AS OrdemCompra,
                                       DTA_ORDEM_COMPRA AS DtaOrdemCompra, 
                                       ORIGEM AS Origem,
                                       TIPO AS Tipo, 
                                       SITUACAO AS Situacao, 
                                       CONTATO AS Contato,
                                       COTACAO AS Cotacao, 
                                       TOY_SUGESTAO AS ToySugestao,
                                       DEMANDA_CRIADA AS DemandaCriada
                                  FROM PEC_ORDEM_COMPRA 
                                 WHERE EMPRESA = :empresa 
                                   AND REVENDA = :revenda 
                                   AND SITUACAO = :situacao";


            return base.DbContext.ObterLista<PecOrdemCompraModel>(sql, new { empresa, revenda, situacao }, transaction);
        }

        /// <summary>
        /// Finds the order whose COTACAO is the cotação carrying the given Comlink number, joining
        /// on empresa, revenda and cotação.
        /// </summary>
        public int ObterOrdemCompraCotacaoComlink(int empresa, int revenda, long numeroComlink, IDbTransaction transaction = null)
        {
            string sql = @"SELECT POC.ORDEM_COMPRA
                             FROM PEC_COTACAO PC
                            inner join PEC_ORDEM_COMPRA POC on (POC.EMPRESA = PC.EMPRESA and POC.REVENDA = PC.REVENDA and POC.COTACAO = PC.COTACAO)
                            WHERE PC.EMPRESA = :empresa 
                              AND PC.REVENDA = :revenda 
                              AND PC.NUMERO_COMLINK = :numeroComlink ";
            return base.DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, numeroComlink }, transaction);
        }

        /// <summary>
        /// Mutates the caller's model before inserting it. A generated OrdemCompra and any optional
        /// ids reset to null stay visible to the caller after the call.
        /// </summary>
        public void GravarPecOrdemCompra(PecOrdemCompraModel ordemCompra, IDbTransaction transaction = null, bool gerarProximoNumero = false)
        {
            // Must run before the INSERT so that the generated number and the nulls are what get
            // written and logged.
            ordemCompra = TrataDadosPecOrdemCompra(ordemCompra, gerarProximoNumero);

            string sql = @"INSERT INTO PEC_ORDEM_COMPRA ( 
                                                 EMPRESA,  
                                                 REVENDA,   
                                            ORDEM_COMPRA,  
                                        DTA_ORDEM_COMPRA,  
                                                  ORIGEM,  
                                                    TIPO,  
                                                SITUACAO,  
                                                 CONTATO,  
                                                 COTACAO,  
                                            TOY_SUGESTAO,
						  DEMANDA_CRIADA ) 
                                                 VALUES ( 
                                                :Empresa, 
                                                :Revenda, 
                                            :OrdemCompra,  
                                         :DtaOrdemCompra,   
                                                 :Origem, 
                                                   :Tipo, 
                                               :Situacao, 
                                                :Contato, 
                                                :Cotacao, 
                                            :ToySugestao,
                                          :DemandaCriada )";
            // Each :Name placeholder is filled from the model property of the same name.
            base.DbContext.Execute(sql, ordemCompra, transaction);

            // An inclusion has no previous row, so the same object serves as both the before and
            // the after image.
            PreparaLogAlteracao(ordemCompra, ordemCompra, EnumTipoAlteracao.Inclusao.ObterDescricao(), transaction);
        }

        /// <summary>
        /// Returns the same instance it receives, changed in place. Contato, Cotacao and
        /// ToySugestao are kept only when positive. For example, Contato 0, Cotacao -3 and
        /// ToySugestao 5 become null, null and 5.
        /// </summary>
        public PecOrdemCompraModel TrataDadosPecOrdemCompra(PecOrdemCompraModel ordemCompra, bool gerarProximoNumero = false)
        {
            //gerar proximo numero da compra
            if (gerarProximoNumero)
            {
                // Replaces any OrdemCompra the caller set with the next number for
                // PEC_ORDEM_COMPRA.ORDEM_COMPRA within the order's empresa/revenda; the remaining
                // arguments are passed as they stand.
                ordemCompra.OrdemCompra = new FuncoesGerais().BuscaProximoNumeroTran(ordemCompra.Empresa, ordemCompra.Revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "", 0);
            }

            // A zero or negative id from the caller is stored as NULL rather than as a number. The
            // same rule is applied to the next two fields.
            if (ordemCompra.Contato != null)
                ordemCompra.Contato = ordemCompra.Contato <= 0 ? null : ordemCompra.Contato;

            if (ordemCompra.Cotacao != null)
                ordemCompra.Cotacao = ordemCompra.Cotacao <= 0 ? null : ordemCompra.Cotacao;

            if (ordemCompra.ToySugestao != null)
                ordemCompra.ToySugestao = ordemCompra.ToySugestao <= 0 ? null : ordemCompra.ToySugestao;

            return ordemCompra;
        }

        /// <summary>
        /// Reads the next order number through BuscaProximoNumero, with no transaction, and does
        /// not assign it to any model.
        /// </summary>
        public int ObterProximoNumero(int empresa, int revenda)
        {
            return new FuncoesGerais().BuscaProximoNumero(empresa, revenda, "PEC_ORDEM_COMPRA", "ORDEM_COMPRA", 1, "", 0);
        }

        /// <summary>
        /// Deletes only the header row; item rows must already be gone, which ExcluirOrdemCompra
        /// ensures. Only the key is validated, so the situação plays no part here.
        /// </summary>
        public void ExcluiPecOrdemCompra(PecOrdemCompraBaseModel ordemCompra, IDbTransaction transaction = null)
        {
            // validaSomenteChave is true, so the empty situacao passed here is never checked
            // against C/N/P.
            ValidarDadosOrdemCompra(ordemCompra, string.Empty, true);

            // The current row is read before the DELETE because afterwards nothing is left to log.
            PecOrdemCompraModel ordemCompraAtual = ObterPecOrdemCompra(ordemCompra.Empresa, ordemCompra.Revenda, ordemCompra.OrdemCompra, transaction);

            string sql = @"DELETE FROM PEC_ORDEM_COMPRA 
                            WHERE EMPRESA = :Empresa 
                              AND REVENDA = :Revenda 
                              AND ORDEM_COMPRA = :OrdemCompra";

            base.DbContext.Execute(sql, ordemCompra, transaction);

            // The exclusion log passes the deleted row as both images.
            PreparaLogAlteracao(ordemCompraAtual, ordemCompraAtual, EnumTipoAlteracao.Exclusao.ObterDescricao(), transaction);
        }

        /// <summary>
        /// Deletes an order and all its items in a transaction it opens itself, so it must not be
        /// called from inside another transaction. The situacao argument is trusted as given and is
        /// not reread from the table.
        /// </summary>
        public void ExcluirOrdemCompra(int empresa, int revenda, int ordemCompra, char situacao)
        {
            // The 'P' check runs before any transaction is opened, so a refused request touches
            // nothing. Every other letter is allowed through.
            if (situacao == 'P')
            {
                throw new BeltaroException("Somente Ordens de Compra não pedidas ou cancelas podem ser excluídas", null, 412);
            }

            IDbTransaction transaction = base.DbContext.IniciaTransacao();
            try
            {
                // Built on the same DbContext so that its deletes run inside this transaction.
                _pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo(DbContext);

                string sql = @"SELECT ITEM_ESTOQUE 
                                      FROM PEC_PECA_ORDEM_COMPRA 
                                     WHERE EMPRESA = :empresa 
                                       AND REVENDA = :revenda 
                                       AND ORDEM_COMPRA = :ordemCompra";
                // The item list is read inside the transaction, so it matches what the loop below
                // deletes.
                List<int> itensEstoque = base.DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, ordemCompra }, transaction);

                foreach (int item in itensEstoque)
                {
                    // Each item row is removed through the item module, which also receives the
                    // order's situação.
                    _pecPecaOrdemCompraModulo.ExcluiPecPecaOrdemCompra(empresa, revenda, ordemCompra, situacao, item, transaction);
                }
                PecOrdemCompraBaseModel ordemCompraBD = new PecOrdemCompraBaseModel()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    OrdemCompra = ordemCompra
                };

                // The header goes last, after all its items. It reuses the key validation, the
                // before-image read and the exclusion log of ExcluiPecOrdemCompra within the same
                // transaction.
                ExcluiPecOrdemCompra(ordemCompraBD, transaction);
                base.DbContext.CommitTransaction(transaction);
            }
            catch
            {
                // Any failure, including a validation exception, undoes the item deletes already
                // made and is then rethrown to the caller.
                base.DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Reads the headers matching the raw where conditions, then runs one item query per
        /// header. With no headers it returns an empty list. Nothing here uses a transaction, so
        /// the headers are read on the loo connection.
        /// </summary>
        public List<PecOrdemCompra> GetOrdemCompraCompleta(string[] where)
        {
            List<PecOrdemCompra> lstOrdemCompra = new List<PecOrdemCompra>();
            List<PecOrdemCompraModel> lstPecPecOrdemCompraModel = RetornaPecOrdemCompra(where);
            PecOrdemCompra model;

            // Created with the parameterless constructor, not on this module's DbContext.
            PecPecaOrdemCompraModulo PecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();
            foreach (PecOrdemCompraModel pecOrdemCompra in lstPecPecOrdemCompraModel)
            {
                model = new PecOrdemCompra();

                model.OrdemCompra = pecOrdemCompra;

                // The key values are written into the condition text, in the same raw-string form
                // RetornaPecOrdemCompra accepts.
                string[] where2 = { $"EMPRESA = {pecOrdemCompra.Empresa}", $"REVENDA = {pecOrdemCompra.Revenda}", $"ORDEM_COMPRA = {pecOrdemCompra.OrdemCompra}" };
                PecPecaOrdemCompraModel[] lstPecPecaOrdemCompraModel = PecPecaOrdemCompraModulo.RetornaPecPecaOrdemCompra(where2);

                model.PecaOrdemCompra = lstPecPecaOrdemCompraModel.ToList();

                lstOrdemCompra.Add(model);
            }

            return lstOrdemCompra;
        }

        /// <summary>
        /// Updates only SITUACAO after checking the key and that situacao is C, N or P. This
        /// overload writes no change log.
        /// </summary>
        public void AlterarPecOrdemCompra(PecOrdemCompraBaseModel ordemCompra, string situacao, IDbTransaction transaction = null)
        {
            ValidarDadosOrdemCompra(ordemCompra, situacao);

            // The values are interpolated into the statement text; ValidarDadosOrdemCompra has
            // already limited situacao to one of three single letters.
            string sql = $@"update PEC_ORDEM_COMPRA set SITUACAO = '{situacao}'
                        where EMPRESA = {ordemCompra.Empresa} 
                            and REVENDA = {ordemCompra.Revenda} 
                            and ORDEM_COMPRA = {ordemCompra.OrdemCompra}";

            // As in RetornaPecOrdemCompra, the write goes to the loo connection when there is no
            // transaction, and to DbContext inside one.
            if (transaction == null)
            {
                loo.GetInstance().ManipulasiData(sql);
            }
            else
            {
                base.DbContext.Execute(sql, transaction: transaction);
            }
        }

        /// <summary>
        /// Updates every non-key column except DTA_ORDEM_COMPRA and logs the before and after
        /// images. Unlike GravarPecOrdemCompra, it does not run TrataDadosPecOrdemCompra, so ids
        /// are written exactly as they arrive.
        /// </summary>
        public void AlterarPecOrdemCompra(PecOrdemCompraModel ordemCompra, IDbTransaction transaction = null)
        {
            // Situacao is converted to a string so the same C/N/P check used by the other overload
            // applies.
            ValidarDadosOrdemCompra(ordemCompra, ordemCompra.Situacao.ToString());

            // The before-image has to be read before the UPDATE overwrites the row.
            PecOrdemCompraModel ordemCompraAnterior = ObterPecOrdemCompra(ordemCompra.Empresa, ordemCompra.Revenda, ordemCompra.OrdemCompra, transaction);

            string sql = @"UPDATE PEC_ORDEM_COMPRA 
                                    SET ORIGEM = :Origem,
                                        TIPO = :Tipo, 
                                        SITUACAO = :Situacao, 
                                        CONTATO = :Contato,
                                        COTACAO = :Cotacao, 
                                        TOY_SUGESTAO = :ToySugestao,
                                        DEMANDA_CRIADA = :DemandaCriada
                                  WHERE EMPRESA = :Empresa 
                                    AND REVENDA = :Revenda 
                                    AND ORDEM_COMPRA = :OrdemCompra";
            base.DbContext.Execute(sql, ordemCompra, transaction);

            PreparaLogAlteracao(ordemCompraAnterior, ordemCompra, EnumTipoAlteracao.Alteracao.ObterDescricao(), transaction);
        }

        /// <summary>
        /// Collects every problem before throwing, so the caller receives a single exception with
        /// status 412. For example, Empresa 0, Revenda 3, OrdemCompra 0 and situacao "X" produce
        /// three messages joined into one text; each message ends with a space, which separates
        /// them.
        /// </summary>
        public void ValidarDadosOrdemCompra(PecOrdemCompraBaseModel ordemCompra, string situacao, bool validaSomenteChave = false)
        {
            List<string> erros = new List<string>();
            if (ordemCompra.Empresa <= 0)
            {
                erros.Add($"Empresa não informada na operação da PEC_ORDEM_COMPRA. ");
            }
            if (ordemCompra.Revenda <= 0)
            {
                erros.Add($"Revenda não informada na operação da PEC_ORDEM_COMPRA. ");
            }
            if (ordemCompra.OrdemCompra <= 0)
            {
                erros.Add($"Ordem compra não informada na operação da PEC_ORDEM_COMPRA. ");
            }

            if (!validaSomenteChave)
            {
                // The match is exact and case-sensitive, so "c", "CN" or an empty string are all
                // rejected.
                if (situacao != "C" && situacao != "N" && situacao != "P")
                {
                    erros.Add("Situação da Ordem compra inválida na operação da PEC_ORDEM_COMPRA. ");
                }
            }

            if (erros.Count > 0)
            {
                throw new BeltaroException(string.Concat(erros), "", null, 412);
            }
        }

        /// <summary>
        /// Returns two flags for the maintenance screen: whether the product checked for the
        /// empresa is released, and whether the revenda's marca matches one of the pipe-separated
        /// codes passed to CNPMarcas.VerificaMarca.
        /// </summary>
        public InicializaTelaManutencaoOrdemCompraModel InicializaTelaManutencaoOrdemCompra(int empresa, int revenda)
        {
            return new InicializaTelaManutencaoOrdemCompraModel()
            {
                IntegracaoComLink = Seguranca.Modulo.ChaveMelveLinModulo.ProdutoLiberado(empresa, "ICL", false),
                ParametrosDRARORO = CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(empresa, revenda), "SUZU|SZK|MIT|MITS|DRARORO")
            };
        }

        /// <summary>
        /// The final statement is assembled in this order: base columns, optional report columns,
        /// FROM, optional report joins, the cotação join, the empresa/revenda WHERE, the filters,
        /// then ORDER BY. Placeholders such as :EmpresaAplicacao and :NumeroInicial are bound from
        /// request properties with the same names. An empty result throws instead of returning an
        /// empty response.
        /// </summary>
        private EmitirOrdensCompraResponse ExecutaSqlConsultaOrdemDeCompra(ConsultaOrdensCompraRequest request, bool relatorio, string opcaoFiltro, string sqlQuery, string ordenacao)
        {
            // An empty sqlQuery means ConsultaOrdemDeCompra found no filled range, so the query is
            // refused rather than listing every order of the revenda.
            if (string.IsNullOrEmpty(sqlQuery))
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            string sqlAuxiliarSelParte = "";
            // With IncluirCotacaoComlink 'S', the INNER JOIN keeps only orders whose cotação has a
            // positive Comlink number. Any other value, including null (read as 'N'), uses a LEFT
            // JOIN that keeps every order. The report description gains matching text in both
            // cases.
            if (request.IncluirCotacaoComlink.GetValueOrDefault('N') == 'S')
            {
                sqlAuxiliarSelParte = string.Concat(" INNER JOIN PEC_COTACAO PC ON (PC.NUMERO_COMLINK > 0 AND ");
                opcaoFiltro += "NUMERO COMLINK > 0";
            }
            else
            {
                sqlAuxiliarSelParte = string.Concat(" LEFT JOIN PEC_COTACAO PC ON (");
                opcaoFiltro += "NUMERO COMLINK NÃO LEVADO EM CONSIDERAÇÃO";
            }
            // Both branches leave the ON clause open; these shared key conditions close it.
            sqlAuxiliarSelParte += @" PC.EMPRESA = POC.EMPRESA AND
                                      PC.REVENDA = POC.REVENDA AND
                                      PC.COTACAO = POC.COTACAO) ";

            // StatusComlink is turned into text by the CASE, and codes other than the four listed
            // give NULL. VerificacaoComlimk compares against these same texts, so the two must be
            // changed together.
            string sql = @"
                       SELECT 
                            POC.EMPRESA         	                                                                    AS Empresa,
                            POC.REVENDA         	                                                                    AS Revenda,
                            POC.ORDEM_COMPRA    	                                                                    AS OrdemCompra,
                            POC.DTA_ORDEM_COMPRA                                                                        AS DataOrdemCompra,
                            POC.ORIGEM                                                                                  AS Origem,
                            POC.TIPO                                                                                    AS Tipo,
                            POC.SITUACAO                                                                                AS Situacao,
                            POC.CONTATO                                                                                 AS Contato,
                            POC.COTACAO                                                                                 AS Cotacao,
                            PC.NUMERO_COMLINK                                                                           AS NumeroComlink,
	                        CASE PC.STATUS_COMLINK 
		                        WHEN 'S' THEN 'Não enviada'
		                        WHEN 'E' THEN 'Aguardando cotação'
		                        WHEN 'N' THEN 'Finalizada'
		                        WHEN 'C' THEN 'Cancelada'                                                               
		                    END                                                                                         AS StatusComlink,
                            POC.TOY_SUGESTAO                                                                            AS ToySugestao,
                            POC.DEMANDA_CRIADA                                                                          AS DemandaCriada ";

            // Report mode adds item, stock and revenda columns. Mes01 to Mes06 and ClassAbcxyz are
            // constants here. DescricaoRelatorio carries opcaoFiltro as a string literal.
            // Disponivel uses the shared formula with its "PIR." prefixes removed, and
            // Class_Abcxyz1 joins the two class columns in the syntax of BancoDados.
            if (relatorio)
            {
                sql += $@"  
                            ,PPOC.STATUS                                                                                 AS Status,
	                        CASE 
		                        WHEN PPOC.STATUS = 'PLENO' THEN 'P'
		                        WHEN PPOC.STATUS = 'EXCEDENTE' THEN 'E'
		                        WHEN PPOC.STATUS = 'NOVO' THEN 'N'
		                        WHEN PPOC.STATUS = 'CRÍTICO' THEN 'C'
		                    END                                                                                         AS StatusAbreviado,
                            PPOC.ITEM_ESTOQUE AS PecaItemEstoque,
                            PPOC.QUANTIDADE AS Quantidade,
                            PPOC.QTDE_INFORMADA AS QuantidadeInformada,
                            PIE.ITEM_EDICAO AS ItemEdicao,
                            PIE.GRUPO AS Grupo,
                            PIE.MARCA AS Marca,
                            PIE.CATEGORIA AS Categoria,
                            PIE.DES_ITEM_ESTOQUE AS DesItemEstoque,
                            PIE.GRUPO_DESCONTO AS GrupoDesconto,
                            PIE.ITEM_ESTOQUE AS ItemEstoque,
                            PIE.CODIGO_INVERTIDO AS CodigoInvertido,
                            PIE.ITEM_ESTOQUE_PUB AS ItemEstoquePub,
                            PIR.QTD_CONTABIL AS QuantidadeContabil,
                            PIR.TAXA_ESGOTAMENTO AS TaxaEsgotamento,
                            (PIR.QTD_NEGOCIACAO +
                            PIR.QTD_ALOCADA +
                            PIR.QTD_ORCADA)                                                                             AS Alocada,
                            PIR.DTA_SAIDA AS DataEntradaSaida,
                            0                                                                                           AS Mes01,
                            0                                                                                           AS Mes02,
                            0                                                                                           AS Mes03,
                            0                                                                                           AS Mes04,
                            0                                                                                           AS Mes05,
                            0                                                                                           AS Mes06,
                            ' '                                                                                         AS ClassAbcxyz,
                            '{opcaoFiltro}'                                                                             AS DescricaoRelatorio,
                            {FormulasGerais.FormulaDisponivelOficina.Replace("PIR.", "")} AS Disponivel,
                            {CNPUtils.SQLConcatCampos(BancoDados, "PIR.CLASS_ABC", "PIR.CLASS_XYZ")} AS Class_Abcxyz1 ";
            }

            sql += " FROM PEC_ORDEM_COMPRA POC ";

            // The inner joins keep only orders that have items, and only items whose public item
            // links to an estoque item. PEC_ITEM_REVENDA is left-joined, so the PIR columns can be
            // null.
            if (relatorio)
            {
                sql += @"
                            INNER JOIN PEC_PECA_ORDEM_COMPRA PPOC ON (POC.EMPRESA = PPOC.EMPRESA AND 
                                                                      POC.REVENDA = PPOC.REVENDA AND 
                                                                      POC.ORDEM_COMPRA = PPOC.ORDEM_COMPRA)
                            INNER JOIN PEC_ITEM_RELACAO PIREL ON (PPOC.EMPRESA = PIREL.EMPRESA AND 
                                                                  PPOC.ITEM_ESTOQUE = PIREL.ITEM_PUBLICO)
                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIREL.EMPRESA = PIE.EMPRESA AND 
                                                                PIREL.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                            LEFT JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PPOC.EMPRESA AND 
                                                               PIR.REVENDA = PPOC.REVENDA AND 
                                                               PIR.ITEM_ESTOQUE = PPOC.ITEM_ESTOQUE) ";
            }

            // The cotação join always follows the report joins. Each filter fragment starts with "
            // and", so it can be appended straight after this WHERE.
            sql += @"      " + sqlAuxiliarSelParte + @"
                        WHERE POC.EMPRESA = :EmpresaAplicacao 
                          AND POC.REVENDA = :RevendaAplicacao
            ";

            string sqlConsultaOrdemCompra;
            // The custom ordering applies only in report mode, because the PIE columns it may use
            // exist only then. Commas are removed and up to three leading digits become sort
            // options. For example, "2,1" becomes "21", giving 2, 1 and 0, and so " order by
            // PIE.CODIGO_INVERTIDO, POC.ORDEM_COMPRA". A non-digit character makes int.Parse
            // throw.
            if (relatorio && !string.IsNullOrEmpty(request.SequenciaOrdenacao))
            {
                int primeiroNum = 0;
                int segundoNum = 0;
                int terceiroNum = 0;
                string sequenciaOrdenacao = request.SequenciaOrdenacao.Replace(",", "");
                primeiroNum = int.Parse(sequenciaOrdenacao.Substring(0, 1));
                // Length - 2 >= 0 means at least two characters remain, so a second digit exists.
                // The next check does the same for a third.
                if ((sequenciaOrdenacao.Length - 2) >= 0)
                {
                    segundoNum = int.Parse(sequenciaOrdenacao.Substring(1, 1));
                }
                if ((sequenciaOrdenacao.Length - 3) >= 0)
                {
                    terceiroNum = int.Parse(sequenciaOrdenacao.Substring(2, 1));
                }
                ordenacao = " order by" + ObterOrdenacao(primeiroNum, segundoNum, terceiroNum);
            }

            // The ordering chosen above replaces the default " order by POC.ORDEM_COMPRA " passed
            // in by the caller.
            sqlConsultaOrdemCompra = sql + sqlQuery + ordenacao;

            // The whole request object is the parameter source, so only its properties named in
            // the SQL are bound.
            List<ConsultaOrdensCompraResponse> listaOrdensCompra = base.DbContext.ObterLista<ConsultaOrdensCompraResponse>(sqlConsultaOrdemCompra, request);

            if (!listaOrdensCompra.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro foi encontrado para as opções informadas.");
            }

            return new EmitirOrdensCompraResponse()
            {
                ItensOrdensCompra = listaOrdensCompra.Count,
                ListaOrdensCommpra = listaOrdensCompra
            };
        }

        /// <summary>
        /// Adds the " E " connector and a line break only after an existing description, so the
        /// first filter text never starts with a connector.
        /// </summary>
        private string TratarOpcaoFiltro(string opcaoFiltro)
        {
            if (!string.IsNullOrEmpty(opcaoFiltro))
            {
                opcaoFiltro += " E \r\n";
            }
            return opcaoFiltro;
        }

        /// <summary>
        /// Each of the three ranges becomes a BETWEEN when both ends are given, or an equality when
        /// only the start is. A final value without a start is ignored. For example, NumeroInicial
        /// 10, NumeroFinal 20 and ContatoInicial 7 give " and POC.ORDEM_COMPRA between
        /// :NumeroInicial and :NumeroFinal and POC.CONTATO = :ContatoInicial" and the description
        /// "ORDENS DE COMPRA DE 10 A 20 E \r\nCONTATO NRO. 7".
        /// </summary>
        public EmitirOrdensCompraResponse ConsultaOrdemDeCompra(ConsultaOrdensCompraRequest request, bool relatorio)
        {
            string sqlQuery = "";
            string opcaoFiltro = "";
            string ordenacao = " order by POC.ORDEM_COMPRA ";

            // The number range is checked first, so it assigns opcaoFiltro directly instead of
            // going through TratarOpcaoFiltro.
            if (request.NumeroInicial != null)
            {
                if (request.NumeroFinal != null)
                {
                    sqlQuery += " and POC.ORDEM_COMPRA between :NumeroInicial and :NumeroFinal";
                    opcaoFiltro = $"ORDENS DE COMPRA DE {request.NumeroInicial} A {request.NumeroFinal}";
                }
                else
                {
                    sqlQuery += " and POC.ORDEM_COMPRA = :NumeroInicial";
                    opcaoFiltro = $"ORDEM DE COMPRA NRO. {request.NumeroInicial}";
                }
            }

            if (request.ContatoInicial != null)
            {
                opcaoFiltro = TratarOpcaoFiltro(opcaoFiltro);
                if (request.ContatoFinal != null)
                {
                    sqlQuery += " and POC.CONTATO between :ContatoInicial and :ContatoFinal";
                    opcaoFiltro += $"CONTATOS DE {request.ContatoInicial} A {request.ContatoFinal}";
                }
                else
                {
                    sqlQuery += " and POC.CONTATO = :ContatoInicial";
                    opcaoFiltro += $"CONTATO NRO. {request.ContatoInicial}";
                }
            }

            // Dates are bound as parameters for the query and formatted dd/MM/yyyy only for the
            // readable description.
            if (request.DataInicial != null)
            {
                opcaoFiltro = TratarOpcaoFiltro(opcaoFiltro);
                if (request.DataFinal != null)
                {
                    sqlQuery += " and POC.DTA_ORDEM_COMPRA BETWEEN :DataInicial and :DataFinal";
                    opcaoFiltro += "ORDENS DE COMPRA ENTRE " + request.DataInicial.Value.ToString("dd/MM/yyyy") + " E " + request.DataFinal.Value.ToString("dd/MM/yyyy");
                }
                else
                {
                    sqlQuery += " and POC.DTA_ORDEM_COMPRA = :DataInicial";
                    opcaoFiltro += "ORDENS DE COMPRA DE " + request.DataInicial.Value.ToString("dd/MM/yyyy");
                }
            }

            return ExecutaSqlConsultaOrdemDeCompra(request, relatorio, opcaoFiltro, sqlQuery, ordenacao);
        }

        /// <summary>
        /// Turns up to three sort codes into a column list: 1 gives ORDEM_COMPRA, 2 gives
        /// CODIGO_INVERTIDO and 3 gives ITEM_ESTOQUE_PUB. Zeros are skipped and repeats are not
        /// removed, so 1, 1 yields " POC.ORDEM_COMPRA, POC.ORDEM_COMPRA". Each entry starts with a
        /// space, so appending it to " order by" reads correctly.
        /// </summary>
        private string ObterOrdenacao(int primeiroNum, int segundoNum, int terceiroNum)
        {
            string ordenacao = "";

            List<int> ordenacaoSelecionada = new List<int>();
            ordenacaoSelecionada.Add(primeiroNum);
            ordenacaoSelecionada.Add(segundoNum);
            ordenacaoSelecionada.Add(terceiroNum);

            foreach (int item in ordenacaoSelecionada)
            {
                if (item > 0)
                {
                    // A comma is added only when an earlier entry exists, which keeps the list
                    // from starting with a separator.
                    if (!string.IsNullOrEmpty(ordenacao))
                    {
                        ordenacao += ",";
                    }

                    switch (item)
                    {
                        case 1:
                            ordenacao += " POC.ORDEM_COMPRA";
                            break;
                        case 2:
                            ordenacao += " PIE.CODIGO_INVERTIDO";
                            break;
                        case 3:
                            ordenacao += " PIE.ITEM_ESTOQUE_PUB";
                            break;
                        default:
                            break;
                    }
                }
            }

            return ordenacao;
        }

        /// <summary>
        /// Requires a Usuario and then hands the whole request to RelatorioEmiteOrdemCompraModulo,
        /// returning its generated bytes unchanged.
        /// </summary>
        public byte[] GeraEmissaoOrdemCompra(ConsultaOrdensCompraRequest request)
        {
            if (request.Usuario == null)
            {
                throw new BeltaroException("Campo usuario não foi preenchido", null, 412);
            }

            return new RelatorioEmiteOrdemCompraModulo(request, null).GeraRelatorio();
        }

        /// <summary>
        /// Finds the contato's order in situação 'N'. The providência status is checked only when
        /// validaStatusProvidencia is true, and then only 0 and 3 pass. For example, status 2 with
        /// the check on throws a 412 naming status 2, while the same status with the check off is
        /// ignored.
        /// </summary>
        public int ObterCodigoOrdemCompra(int empresa, int revenda, int contato, int statusProvidencia, bool validaStatusProvidencia = false, IDbTransaction transaction = null)
        {
            if (validaStatusProvidencia && statusProvidencia != 0 && statusProvidencia != 3)
            {
                throw new BeltaroException($"Processo de compra não pode ser realizado pois a\n                                           providência está com o status {statusProvidencia}", "", null, 412);
            }
            else
            {
                string sql = @"SELECT ORDEM_COMPRA 
                                  FROM PEC_ORDEM_COMPRA 
                                 WHERE EMPRESA = :empresa 
                                   AND REVENDA = :revenda    
                                   AND CONTATO = :contato
                                   AND SITUACAO = 'N'";
                return base.DbContext.ObterScalar<int>(sql, new { empresa, revenda, contato }, transaction);
            }
        }

        /// <summary>
        /// Returns the other 'N' orders of the same empresa/revenda that contain the given item,
        /// without duplicates and in ascending order. The order passed in is always excluded.
        /// </summary>
        public List<int> ListarOrdensCompraMesmaPeca(int empresa, int revenda, int ordemCompra, int itemEstoque)
        {
            string sql = @"SELECT DISTINCT POC.ORDEM_COMPRA 
                                  FROM PEC_ORDEM_COMPRA POC,
                                       PEC_PECA_ORDEM_COMPRA PPOC 
                                 WHERE PPOC.EMPRESA = :empresa 
                                   AND PPOC.REVENDA = :revenda 
                                   AND PPOC.ITEM_ESTOQUE = :itemEstoque
                                   AND PPOC.EMPRESA = POC.EMPRESA 
                                   AND PPOC.REVENDA = POC.REVENDA 
                                   AND PPOC.ORDEM_COMPRA = POC.ORDEM_COMPRA 
                                   AND POC.SITUACAO = 'N' 
                                   AND POC.ORDEM_COMPRA <> :ordemCompra 
                              ORDER BY POC.ORDEM_COMPRA";

            return base.DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, ordemCompra, itemEstoque });
        }

        /// <summary>
        /// Builds a SelRegistro multi-selection list of 'N' orders for the empresa, keyed on
        /// revenda and order number and preselected from filtro.Selecionados. ORIGEM 'B' and 'O'
        /// are shown as text, and any other value shows as null. The list is filtered further by
        /// permission and by the revenda's marca before execute runs the command.
        /// </summary>
        public SelRegistro SelRegistroOrdemCompra(SelRegistroOrdemCompraRequest filtro)
        {
            SelRegistro Registro = new SelRegistro();
            Registro.fChaveTipoString = false;
            Registro.fSeparadorCampo = ".";
            Registro.fSeparadorRegistro = ",";
            Registro.fCampoChave = "Rev.;Ordem de Compra";
            Registro.Colunas = new string[] { "Rev.", "Ordem de Compra", "Data da Ordem de Compra", "Origem" };
            Registro.fCommandText = $@" select REVENDA, ORDEM_COMPRA, DTA_ORDEM_COMPRA, 
                                             (case when ORIGEM = 'B' then  'BALCAO' 
                                                  else 
                                                  case when ORIGEM = 'O' then 'OFICINA'
                                              end end) ORIGEM
                                             from PEC_ORDEM_COMPRA 
                                            where EMPRESA  = {filtro.Empresa}
                                              and SITUACAO = 'N' ";

            // Users without the function permission checked here see only filtro.Revenda. With it,
            // every revenda of the empresa is listed.
            if (!new FuncoesGerais().PermissaoFuncao(filtro.Usuario, 284))
            {
                Registro.fCommandText += $" and REVENDA = {filtro.Revenda} ";
            }

            // Only for the marca compared here, the list is split by DEMANDA_CRIADA: Tipo 'F'
            // shows demanda-criada orders, and any other Tipo shows the rest. This matches the "F"
            // code returned by VerificaOrdemComprasTipoPedidoSelrozo.
            if (new GerRevendaModulo(filtro.Empresa, filtro.Revenda).Marca == "TOYO")
            {
                if (filtro.Tipo == 'F')
                {
                    Registro.fCommandText += " and DEMANDA_CRIADA = 'S' ";
                }
                else
                {
                    // COALESCE makes a NULL DEMANDA_CRIADA count as 'N', so such orders land in
                    // the non-'F' list.
                    Registro.fCommandText += " and coalesce(DEMANDA_CRIADA, 'N') = 'N' ";
                }
            }

            Registro.fIndice = 0;
            Registro.fMultiplaEscolha = true;
            Registro.fSelecionados = filtro.Selecionados;
            Registro.execute();

            return Registro;
        }

        /// <summary>
        /// Sets SITUACAO with no validation, no change log and no transaction;
        /// AlterarPecOrdemCompra is the validated path.
        /// </summary>
        public void AlteraSituacaoOrdemCompra(int empresa, int revenda, int ordemCompra, char situacao)
        {
            string sql = @"UPDATE PEC_ORDEM_COMPRA 
                                    SET SITUACAO = :situacao
                                  WHERE EMPRESA = :empresa 
                                    AND REVENDA = :revenda 
                                    AND ORDEM_COMPRA = :ordemCompra";

            base.DbContext.Execute(sql, new { empresa, revenda, ordemCompra, situacao });
        }

        /// <summary>
        /// Writes one log entry keyed by "empresa-revenda-ordem" taken from the after image; for
        /// example 1, 2 and 345 give "1-2-345".
        /// </summary>
        public void PreparaLogAlteracao(PecOrdemCompraModel ordemCompraAnterior, PecOrdemCompraModel ordemCompraAtual, string tipoAlteracao, IDbTransaction transaction = null)
        {
            _funcoesGerais.GravaLogAlteracao(ordemCompraAtual.Empresa, ordemCompraAtual.Revenda, tipoAlteracao, "PEC_ORDEM_COMPRA",
                                             $"{ordemCompraAtual.Empresa}-{ordemCompraAtual.Revenda}-{ordemCompraAtual.OrdemCompra}",
                                              ordemCompraAnterior, ordemCompraAtual, transaction);
        }

        /// <summary>
        /// The include/exclude item and Comlink-quote buttons are enabled only when the order has
        /// no cotação. The value and days columns are hidden while the status text is "Não enviada"
        /// or "Aguardando cotação". For example, cotação 12 with "Finalizada" disables the buttons
        /// and shows both columns; a null status also shows them.
        /// </summary>
        public ControleTelaOrdemCompra VerificacaoComlimk(int? cotacao, string statusComlink)
        {
            ControleTelaOrdemCompra controle;
            var abilitaBotao = cotacao == null;
            controle = new ControleTelaOrdemCompra()
            {
                AbilitaBtnIncluirPeca = abilitaBotao,
                AbilitaBtnExcluirPeca = abilitaBotao,
                AbilitaBtnGerarCotacaoComlink = abilitaBotao,
                TblFornecedoresCotados = new tblFornecedoresCotados()
                {
                    ExibeColValor = true,
                    ExibeColValDias = true
                }
            };

            if (statusComlink == "Não enviada" || statusComlink == "Aguardando cotação")
            {
                controle.TblFornecedoresCotados.ExibeColValor = false;
                controle.TblFornecedoresCotados.ExibeColValDias = false;
            }

            return controle;
        }

        /// <summary>
        /// Applies only to the marca compared below; for every other marca it returns true at once.
        /// It never returns false: a positive sugestão or a demanda-criada flag of 'S' throws a 412
        /// instead.
        /// </summary>
        public bool ValidaSugestaoDemandaCriadaSelrozo(int empresa, int revenda, int? toySugestao, char? demandaCriada)
        {
            string marca = new GerRevendaModulo(empresa, revenda).Marca;

            if (marca == "TOYO")
            {
                if (toySugestao != null && toySugestao > 0)
                {
                    throw new BeltaroException("Ordem de Compra pertence a uma Sugestão de Compra. Para manutenção utilize o menu Sugestão de Compra", null, 412);
                }
                if (demandaCriada == 'S')
                {
                    throw new BeltaroException("Ordem de Compra pertence a uma Demanda Criada, não pode ser alterada.", null, 412);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes MAX over the whole table, across all empresas and revendas.
        /// </summary>
        public int ObterUltimaOrdemCompra()
        {
            string sql = @"SELECT MAX(ORDEM_COMPRA) 
                             FROM PEC_ORDEM_COMPRA ";
            return base.DbContext.ExecuteScalar<int>(sql);
        }

        #region SELROZO
        /// <summary>
        /// Puts the current order into exactly one category, in priority order: demanda criada,
        /// then sugestão, then origem 'B' (balcão), then origem 'O' (oficina). Flags are only ever
        /// set to true, so across calls they build up into the set of categories found in the
        /// selection. An order that is not found changes nothing.
        /// </summary>
        private void ValidaDemandaOrdemDemanda(ValidaDemandaModel validaDemandaModel)
        {
            DemandaOrdemCompraModel info = DbContext.Obter<DemandaOrdemCompraModel>(@"  SELECT  POC.ORIGEM Origem,
                                                                                COALESCE(POC.DEMANDA_CRIADA, 'N') AS DemandaCriada,
                                                                                COALESCE(POC.TOY_SUGESTAO, 0) AS ToySugestao,
                                                                                COALESCE(POC.CONTATO, 0) AS Contato
                                                                        FROM    PEC_ORDEM_COMPRA POC
                                                                        WHERE   POC.EMPRESA = :Empresa
                                                                        AND     POC.REVENDA = :Revenda
                                                                        AND     POC.ORDEM_COMPRA = :OrdemCompra", validaDemandaModel);

            if (info != null)
            {
                if (info.DemandaCriada.Equals('S'))
                {
                    validaDemandaModel.DemandaCriada = true;
                }
                else
                {
                    if (info.ToySugestao > 0)
                    {
                        validaDemandaModel.Sugestao = true;
                    }
                    else
                    {
                        if (info.Origem.Equals('B'))
                        {
                            validaDemandaModel.Balcao = true;
                        }
                        else
                        {
                            if (info.Origem.Equals('O'))
                            {
                                validaDemandaModel.Oficina = true;
                            }
                        }
                    }
                    
                }

                // The first order that brings a contato sets the reference Contato for the later
                // ones.
                if(validaDemandaModel.Contato.Equals(0L))
                {
                    validaDemandaModel.Contato = info.Contato;
                }

                // The OR keeps a difference found earlier. For example, orders with contato 7 and
                // then 9 leave Contato 7 and TemContatoDiferente true.
                validaDemandaModel.TemContatoDiferente = validaDemandaModel.TemContatoDiferente || !validaDemandaModel.Contato.Equals(info.Contato);
            }
        }

        /// <summary>
        /// After classifying the order, its items are checked for incorporated stock only while
        /// neither DemandaCriada nor Incorporados is set. Once either flag is true, later orders
        /// skip this item query.
        /// </summary>
        private void PopulaDadosDemanda(ValidaDemandaModel validaDemandaModel, IToyDemandaSemanaModulo toyDemandaSemanaModulo)
        {
            ValidaDemandaOrdemDemanda(validaDemandaModel);
            if (!validaDemandaModel.DemandaCriada && !validaDemandaModel.Incorporados)
            {
                List<int> itensOC = DbContext.ObterListaScalar<int>(@"  SELECT  PPOC.ITEM_ESTOQUE
                                                                        FROM    PEC_PECA_ORDEM_COMPRA PPOC
                                                                        WHERE   PPOC.EMPRESA = :Empresa
                                                                        AND     PPOC.REVENDA = :Revenda
                                                                        AND     PPOC.ORDEM_COMPRA = :OrdemCompra
                                                                        ORDER   BY PPOC.ITEM_ESTOQUE", validaDemandaModel);
                if (itensOC.IsAny())
                {
                    // The loop body only raises the flag, and it does not break, so every item is
                    // still passed to VerificaItemEstoqueIncorporado.
                    foreach (int itenOC in itensOC.Where(item => toyDemandaSemanaModulo.VerificaItemEstoqueIncorporado(item, false)))
                    {
                        validaDemandaModel.Incorporados = true;
                    }
                }
            }
        }

        /// <summary>
        /// Folds all selected orders into one model, then resolves it. A sugestão throws; demanda
        /// criada alone returns "F" and mixed with balcão or oficina throws; balcão with oficina
        /// throws; differing contatos throw; oficina returns "2"; balcão returns "4"; incorporated
        /// items throw; otherwise it returns empty. For example, two origin-'O' orders with the
        /// same contato and no incorporated items give "2". An empty list gives "".
        /// </summary>
        public string VerificaOrdemComprasTipoPedidoSelrozo(int empresa, int revenda, List<int> ordensCompraSelecionadas, IToyDemandaSemanaModulo toyDemandaSemanaModulo)
        {
            ValidaDemandaModel validaDemandaModel = new ValidaDemandaModel(empresa, revenda, 0);

            foreach (int item in ordensCompraSelecionadas)
            {
                // Only OrdemCompra changes from one iteration to the next; every flag and the
                // reference Contato carry over.
                validaDemandaModel.OrdemCompra = item;
                PopulaDadosDemanda(validaDemandaModel, toyDemandaSemanaModulo);
            }

            if (validaDemandaModel.Sugestao)
            {
                throw new BeltaroException("Foi selecionada uma Ordem de Compra gerada através da Sugestão de Compra.\r\nDeve-se utilizar a tela \"Projeção Sugestão de Compra em Pedido de Compra\"", "", null, 412);
            }

            // This is resolved before the contato check, so demanda-criada orders with different
            // contatos still return "F".
            if (validaDemandaModel.DemandaCriada)
            {
                if (!validaDemandaModel.Balcao && !validaDemandaModel.Oficina)
                {
                    return "F";
                }
                else
                {
                    throw new BeltaroException("Foi selecionada uma Ordem de Compra de Demanda Criada, juntamente com Balcão e Oficina.\r\nDeve-se selecionar apenas Demanda Criada.", "", null, 412);
                }
            }

            if (validaDemandaModel.Balcao && validaDemandaModel.Oficina)
            {
                throw new BeltaroException("Foi selecionada uma Ordem de Compra de Balcão e Oficina.\r\nDeve-se selecionar apenas Balcão ou Oficina.", "", null, 412);
            }

            if (validaDemandaModel.TemContatoDiferente)
            {
                throw new BeltaroException("Foram selecionadas Ordens de Compra com atendimentos diferentes (Contato).\r\nDeve-se selecionar Ondens de Compra apenas de um Contato.", "", null, 412);
            }

            if (validaDemandaModel.Oficina)
            {
                return "2";
            }
            if (validaDemandaModel.Balcao)
            {
                return "4";
            }

            // Reached only when no order was balcão or oficina, because those cases return earlier
            // without looking at Incorporados.
            if (validaDemandaModel.Incorporados)
            {
                throw new BeltaroException("Itens incorporados NÃO podem ser incluidos manualmente no pedido de compra.\r\nDeve-se utilizar a Sugestão de Compra.", "", null, 412);
            }

            return String.Empty;
        }
        #endregion
    }
}
