/*
 * Reads and writes rows of OFI_PECA_PENDENTE, the pending-part records of a workshop contact,
 * through the DbContext inherited from BaseModulo. Each method builds an SQL string with
 * colon-prefixed named parameters and passes it to DbContext together with a parameter object
 * whose member names match those parameters. Most methods take an optional transaction and hand it
 * straight through, so several calls can share one unit of work. Rows are keyed by EMPRESA,
 * REVENDA, CONTATO, ITEM_ESTOQUE and CONTADOR, and many updates and deletes filter on only part of
 * that key, so they touch every counter of an item. Writes that take OfiPecaPendenteModel go
 * through ExecutaSql, which turns zero and empty values into NULL; the higher-level helpers first
 * read matching rows with ObterOfiPecaPendente and then update or delete each row in turn.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every query runs through the DbContext provided by BaseModulo, and both constructors hand it
    /// the context they receive.
    /// </summary>
    public class OfiPecaPendenteModulo: BaseModulo
    {
        /// <summary>
        /// Shared column list used by the first ObterListaOfiPecaPendente overload. Each column is
        /// aliased to the PascalCase property name of OfiPecaPendenteDadosModel so the mapper can
        /// fill the model by name. The string ends with a space after the table name, which lets
        /// callers append a WHERE clause directly.
        /// </summary>
        private const string SELECT_OFI_PECA_PENDENTE = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
					CONTATO Contato,
                    ITEM_ESTOQUE ItemEstoque,
					CONTADOR Contador,
                    QUANTIDADE Quantidade,
					PROVIDENCIA Providencia,
                    TIPO_PROVIDENCIA TipoProvidencia,
					DTA_INCLUSAO DtaInclusao,
                    DTA_ULT_ALT DtaUltAlt,
					DTA_CONCLUSAO DtaConclusao,
                    STATUS_PROVIDENCIA StatusProvidencia,
					PEDIDO Pedido,
                    NRO_SOLICITACAO NroSolicitacao,
					NRO_LANCAMENTO NroLancamento,
                    NRO_OS NroOs,
					OBSERVACAO Observacao,
                    FONTE Fonte,
					USUARIO_SOLICITANTE UsuarioSolicitante,
                    REVENDA_PEDIDO RevendaPedido,
					DISPONIVEL Disponivel,
                    TOY_SUGESTAO ToySugestao,
					DEMANDA_CRIADA DemandaCriada,
                    MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva,
                    ITEM_RECON ItemRecon,
					EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
                    REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
					NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
                    SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
					TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
                    CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz
                FROM OFI_PECA_PENDENTE ";

        /// <summary>
        /// Helper instance used for two things: building the dynamic query in
        /// RetornaOfiPecaPendente and writing the change log in AtualizaOfiPecaPendentePedido.
        /// </summary>
        MelveLin.Geral.FuncoesGerais _funcoesGerais = new Geral.FuncoesGerais();

        /// <summary>
        /// Chains to the other constructor with a null context, so the module relies on whatever
        /// BaseModulo does when it receives null.
        /// </summary>
        public OfiPecaPendenteModulo() : this(null)
        {
        }

        /// <summary>
        /// Passes the given context to BaseModulo, which exposes it here as DbContext.
        /// </summary>
        public OfiPecaPendenteModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }

        /// <summary>
        /// Returns every pending-part row of one contact, across all items and counters; an empty
        /// list means the contact has none.
        /// </summary>
        public List<OfiPecaPendenteDadosModel> ObterListaOfiPecaPendente(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The filter is appended to the shared SELECT constant. The leading newline and spaces
            // keep FROM OFI_PECA_PENDENTE and WHERE apart.
            var sql = SELECT_OFI_PECA_PENDENTE + @" 
                WHERE EMPRESA = :empresa 
                AND REVENDA = :revenda 
                AND CONTATO = :contato ";

            // The anonymous object's member names empresa, revenda and contato must match the
            // :empresa, :revenda and :contato placeholders.
            return DbContext.ObterLista<OfiPecaPendenteDadosModel>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Returns the pending rows of one service order whose request launch is tied, through
        /// OFI_PECA_OS, to one of the given launch numbers. For example, lancamentos [3, 5] keeps
        /// PP rows joined to OFI_PECA_OS rows whose NRO_LANCAMENTO is 3 or 5.
        /// </summary>
        public List<OfiPecaPendenteDadosModel> ObterListaOfiPecaPendente(int empresa, int revenda, int nroOs, List<int> lancamentos, IDbTransaction transaction = null)
        {
            // This local string shadows the class constant of the same name and prefixes every
            // column with PP, because the join brings in OFI_PECA_OS columns with the same names.
            // The join links PP.NRO_LANCAMENTO to PO.NRO_LANCAMENTO_SOL, while the IN filter tests
            // PO.NRO_LANCAMENTO. Because of this, the launch numbers the caller passes belong to
            // OFI_PECA_OS and are not the pending row's own launch number.
            var SELECT_OFI_PECA_PENDENTE = @"SELECT PP.EMPRESA Empresa,
                    PP.REVENDA Revenda,
					PP.CONTATO Contato,
                    PP.ITEM_ESTOQUE ItemEstoque,
					PP.CONTADOR Contador,
                    PP.QUANTIDADE Quantidade,
					PP.PROVIDENCIA Providencia,
                    PP.TIPO_PROVIDENCIA TipoProvidencia,
					PP.DTA_INCLUSAO DtaInclusao,
                    PP.DTA_ULT_ALT DtaUltAlt,
					PP.DTA_CONCLUSAO DtaConclusao,
                    PP.STATUS_PROVIDENCIA StatusProvidencia,
					PP.PEDIDO Pedido,
                    PP.NRO_SOLICITACAO NroSolicitacao,
					PP.NRO_LANCAMENTO NroLancamento,
                    PP.NRO_OS NroOs,
					PP.OBSERVACAO Observacao,
                    PP.FONTE Fonte,
					PP.USUARIO_SOLICITANTE UsuarioSolicitante,
                    PP.REVENDA_PEDIDO RevendaPedido,
					PP.DISPONIVEL Disponivel,
                    PP.TOY_SUGESTAO ToySugestao,
					PP.DEMANDA_CRIADA DemandaCriada,
                    PP.MOTIVO_FALTA MotivoFalta,
					PP.ACAO_CORRETIVA AcaoCorretiva,
                    PP.ITEM_RECON ItemRecon,
					PP.EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
                    PP.REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
					PP.NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
                    PP.SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
					PP.TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
                    PP.CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz
                FROM OFI_PECA_PENDENTE PP
				INNER JOIN OFI_PECA_OS PO
                      ON(PP.EMPRESA = PO.EMPRESA
                      AND PP.REVENDA = PO.REVENDA
                      AND PP.NRO_OS = PO.NRO_OS
                      AND PP.CONTATO = PO.CONTATO
                      AND PP.NRO_LANCAMENTO  = PO.NRO_LANCAMENTO_SOL
                      )
                      where   PP.EMPRESA = :empresa
                      and     PP.REVENDA = :revenda
                      and     PP.NRO_OS = :nroOs
                      and     PO.NRO_LANCAMENTO in :lancamentos ";

            // The list lancamentos is bound to the single :lancamentos placeholder after IN, so
            // the data layer must expand it into a list of values.
            return DbContext.ObterLista<OfiPecaPendenteDadosModel>(SELECT_OFI_PECA_PENDENTE, new { empresa, revenda, nroOs, lancamentos }, transaction);
        }
        /// <summary>
        /// Inserts a full row, including the demand, shortage-reason and reference-warehouse
        /// columns, straight from OfiPecaPendenteDadosModel. Unlike GravarOfiPecaPendente, it does
        /// not pass through ExecutaSql, so zeros and empty strings are stored as they are and not
        /// turned into NULL.
        /// </summary>
        public void CriaRegistroOfiPecaPendente(OfiPecaPendenteDadosModel registro, IDbTransaction transaction = null)
        {
            // Each :Name placeholder must match a property of OfiPecaPendenteDadosModel, and the
            // 32 values must stay in the same order as the 32 columns listed above them.
            var sql = @"INSERT INTO OFI_PECA_PENDENTE (
					EMPRESA,
					REVENDA,
					CONTATO,
					ITEM_ESTOQUE,
					CONTADOR,
					QUANTIDADE,
					PROVIDENCIA,
					TIPO_PROVIDENCIA,
					DTA_INCLUSAO,
					DTA_ULT_ALT,
					DTA_CONCLUSAO,
					STATUS_PROVIDENCIA,
					PEDIDO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					NRO_OS,
					OBSERVACAO,
					FONTE,
					USUARIO_SOLICITANTE,
					REVENDA_PEDIDO,
					DISPONIVEL,
					TOY_SUGESTAO,
					DEMANDA_CRIADA,
					MOTIVO_FALTA,
					ACAO_CORRETIVA,
					ITEM_RECON,
					EMPRESA_REFERENCIAL_ARMAZ,
					REVENDA_REFERENCIAL_ARMAZ,
					NOTA_FISCAL_REFERENCIAL_ARMAZ,
					SERIE_REFERENCIAL_ARMAZ,
					TRANSACAO_REFERENCIAL_ARMAZ,
					CONTADOR_REFERENCIAL_ARMAZ)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:ItemEstoque,
					:Contador,
					:Quantidade,
					:Providencia,
					:TipoProvidencia,
					:DtaInclusao,
					:DtaUltAlt,
					:DtaConclusao,
					:StatusProvidencia,
					:Pedido,
					:NroSolicitacao,
					:NroLancamento,
					:NroOs,
					:Observacao,
					:Fonte,
					:UsuarioSolicitante,
					:RevendaPedido,
					:Disponivel,
					:ToySugestao,
					:DemandaCriada,
					:MotivoFalta,
					:AcaoCorretiva,
					:ItemRecon,
					:EmpresaReferencialArmaz,
					:RevendaReferencialArmaz,
					:NotaFiscalReferencialArmaz,
					:SerieReferencialArmaz,
					:TransacaoReferencialArmaz,
					:ContadorReferencialArmaz)";

            // The model itself serves as the parameter object, so its property values are bound to
            // the placeholders by name.
            DbContext.Execute(sql, registro, transaction);

        }

        /// <summary>
        /// Runs a query assembled by MontaSQLConsulta from a fixed list of 22 columns and the
        /// caller's where fragments, and returns the rows as an array of OfiPecaPendenteModel. The
        /// fragments are passed on to MontaSQLConsulta as they are.
        /// </summary>
        public OfiPecaPendenteModel[] RetornaOfiPecaPendente(string[] where, IDbTransaction transaction = null)
        {
            // Columns with underscores are aliased to the camelCase member names of
            // OfiPecaPendenteModel, such as itemEstoque and nroOS. Single-word columns like
            // EMPRESA are left without an alias and rely on the mapper matching names regardless
            // of case. The demand and reference-warehouse columns are not selected.
            var sql = _funcoesGerais.MontaSQLConsulta(new[]
            {             "EMPRESA",
                          "REVENDA",
                          "CONTATO",
                          "ITEM_ESTOQUE as itemEstoque",
                          "CONTADOR",
                          "QUANTIDADE",
                          "PROVIDENCIA",
                          "TIPO_PROVIDENCIA as tipoProvidencia",
                          "DTA_INCLUSAO as dtaInclusao",
                          "DTA_ULT_ALT as dtaUltAlt",
                          "DTA_CONCLUSAO as dtaConclusao",
                          "STATUS_PROVIDENCIA as statusProvidencia",
                          "PEDIDO",
                          "NRO_SOLICITACAO as nroSolicitacao",
                          "NRO_LANCAMENTO as nroLancamento",
                          "NRO_OS as nroOS",
                          "OBSERVACAO",
                          "FONTE",
                          "USUARIO_SOLICITANTE as usuarioSolicitante",
                          "REVENDA_PEDIDO as revendaPedido",
                          "DISPONIVEL",
                          "TOY_SUGESTAO as toySugestao" }, "OFI_PECA_PENDENTE", where);

            // Without a transaction, the query runs on the connection returned by
            // Conexao.GetInstance() and not on this module's DbContext. With a transaction, it
            // uses DbContext so that it reads within the caller's unit of work.
            if (transaction == null)
            {
                // No parameter object is passed on this path, so any values the where fragments
                // need must already be written into the SQL text.
                return Conexao.GetInstance().ObterLista<OfiPecaPendenteModel>(sql).ToArray();
            }
            else
            {
                return DbContext.ObterLista<OfiPecaPendenteModel>(sql, null, transaction).ToArray();
            }
        }

        /// <summary>
        /// Inserts a row with the 22 core columns only. The demand, reason and reference-warehouse
        /// columns are left to their database defaults.
        /// </summary>
        public void GravarOfiPecaPendente(OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The placeholders use the model's camelCase names, for example :nroOS and
            // :toySugestao, to match OfiPecaPendenteModel.
            var insert = @"insert into OFI_PECA_PENDENTE ( EMPRESA,  REVENDA, CONTATO, ITEM_ESTOQUE, CONTADOR, QUANTIDADE, PROVIDENCIA, TIPO_PROVIDENCIA, DTA_INCLUSAO, DTA_ULT_ALT, DTA_CONCLUSAO,  STATUS_PROVIDENCIA, PEDIDO, NRO_SOLICITACAO, NRO_LANCAMENTO, NRO_OS, OBSERVACAO, FONTE,   USUARIO_SOLICITANTE,  REVENDA_PEDIDO, DISPONIVEL, TOY_SUGESTAO ) 
                                                 values ( :empresa, :revenda, :contato, :itemEstoque,  :contador, :quantidade, :providencia, :tipoProvidencia,  :dtaInclusao,  :dtaUltAlt,   :dtaConclusao,   :statusProvidencia,  :pedido, :nroSolicitacao,  :nroLancamento,  :nroOS,  :observacao, :fonte,   :usuarioSolicitante,   :revendaPedido,  :disponivel, :toySugestao )";
            // Going through ExecutaSql means that an nroOS, nroSolicitacao, nroLancamento,
            // revendaPedido or toySugestao of 0, or an empty pedido, is stored as NULL.
            ExecutaSql(insert, ofiPecaPendente, transaction);
        }
        /// <summary>
        /// Overwrites every non-key column of one row identified by the full five-part key, so the
        /// caller has to supply the values it wants to keep as well as the ones it changes.
        /// </summary>
        public void AtualizaOfiPecaPendente(OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The key columns EMPRESA, REVENDA, CONTATO, ITEM_ESTOQUE and CONTADOR appear only in
            // the WHERE clause, so this statement cannot move a row to another key.
            var Update = @"update OFI_PECA_PENDENTE 
                              set QUANTIDADE = :quantidade,
                                  PROVIDENCIA = :providencia,
                                  TIPO_PROVIDENCIA = :tipoProvidencia,
                                  DTA_INCLUSAO = :dtaInclusao,
                                  DTA_ULT_ALT = :dtaUltAlt,
                                  DTA_CONCLUSAO = :dtaConclusao,
                                  STATUS_PROVIDENCIA = :statusProvidencia,
                                  PEDIDO = :pedido,
                                  NRO_SOLICITACAO = :nroSolicitacao,
                                  NRO_LANCAMENTO = :nroLancamento,
                                  NRO_OS = :nroOS,
                                  OBSERVACAO = :observacao,
                                  FONTE = :fonte,
                                  USUARIO_SOLICITANTE = :usuarioSolicitante,
                                  REVENDA_PEDIDO = :revendaPedido,
                                  DISPONIVEL = :disponivel,
                                  TOY_SUGESTAO = :toySugestao
                            where EMPRESA = :empresa
                              and REVENDA = :revenda
                              and CONTATO = :contato
                              and ITEM_ESTOQUE = :itemEstoque
                              and CONTADOR = :contador";
            // ExecutaSql's zero-to-NULL rewrite applies to the SET values here. For example, an
            // nroOS of 0 clears NRO_OS instead of writing 0 to it.
            ExecutaSql(Update, ofiPecaPendente, transaction);
        }

        /// <summary>
        /// Sets the three provision fields of one row identified by the full key, taking the key
        /// from the request and the new values from the separate char arguments.
        /// </summary>
        public void AtualizaOfiPecaPendenteOrcamento(OfiPecaPendenteBaseModel request, char providencia, char tipoProvidencia, char statusProvidencia, IDbTransaction transaction = null)
        {
            // The key placeholders are PascalCase (:Empresa) because the anonymous object's
            // members take the request's property names, while the new values keep the lowercase
            // argument names (:providencia).
            DbContext.Execute(@"update OFI_PECA_PENDENTE 
                                   set PROVIDENCIA = :providencia,
                                       TIPO_PROVIDENCIA = :tipoProvidencia,
                                       STATUS_PROVIDENCIA = :statusProvidencia
                                 where EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and CONTATO = :Contato
                                   and ITEM_ESTOQUE = :ItemEstoque
                                   and CONTADOR = :Contador", new
            {
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.ItemEstoque,
                request.Contador,
                providencia,
                tipoProvidencia,
                statusProvidencia
            }, transaction);
        }

        /// <summary>
        /// Looks up rows by company, dealer, contact and item, and narrows further by launch and
        /// request number only when those values are set on the model. This method is the lookup
        /// used by ItemDeProvidenciaCompra, AtualizaItemProvidencia and
        /// DeletaOfiPecaPendentePorLancamento.
        /// </summary>
        public List<OfiPecaPendenteDadosModel> ObterOfiPecaPendente(OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The columns are aliased to the OfiPecaPendenteDadosModel names, although the
            // parameters are read from an OfiPecaPendenteModel.
            var sql = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
					CONTATO Contato,
                    ITEM_ESTOQUE ItemEstoque,
					CONTADOR Contador,
                    QUANTIDADE Quantidade,
					PROVIDENCIA Providencia,
                    TIPO_PROVIDENCIA TipoProvidencia,
					DTA_INCLUSAO DtaInclusao,
                    DTA_ULT_ALT DtaUltAlt,
					DTA_CONCLUSAO DtaConclusao,
                    STATUS_PROVIDENCIA StatusProvidencia,
					PEDIDO Pedido,
                    NRO_SOLICITACAO NroSolicitacao,
					NRO_LANCAMENTO NroLancamento,
                    NRO_OS NroOs,
					OBSERVACAO Observacao,
                    FONTE Fonte,
					USUARIO_SOLICITANTE UsuarioSolicitante,
                    REVENDA_PEDIDO RevendaPedido,
					DISPONIVEL Disponivel,
                    TOY_SUGESTAO ToySugestao,
					DEMANDA_CRIADA DemandaCriada,
                    MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva,
                    ITEM_RECON ItemRecon,
					EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
                    REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
					NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
                    SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
					TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
                    CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz
                FROM OFI_PECA_PENDENTE  
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND CONTATO = :contato
                      AND ITEM_ESTOQUE = :itemEstoque ";

            // A null nroLancamento adds no filter, so rows of every launch are returned. A value
            // of 0 is not null, so it does add the filter and then matches only rows whose
            // NRO_LANCAMENTO is 0.
            if (ofiPecaPendente.nroLancamento != null)
            {
                sql += " AND NRO_LANCAMENTO = :nroLancamento ";
            }

            // Follows the same rule for the request number: null widens the search, while any
            // value, including 0, adds an exact-match filter.
            if (ofiPecaPendente.nroSolicitacao != null)
            {
                sql += " AND NRO_SOLICITACAO = :nroSolicitacao ";
            }

            // The model is passed whole as the parameter object. Placeholders that were not
            // appended to the SQL are simply left unused.
            return DbContext.ObterLista<OfiPecaPendenteDadosModel>(sql, ofiPecaPendente, transaction);
        }
        /// <summary>
        /// Tells whether the pending row matching a requested part still has a positive quantity.
        /// The method returns false when no row matches.
        /// </summary>
        public bool ItemDeProvidenciaCompra(OfiPecaSolicitadaModel ofiPecaSolicitada, DbTransaction dbTransaction)
        {
            // Copies the key and filters from the requested part. The (int) cast on ItemEstoque
            // throws InvalidOperationException when that nullable value is empty.
            var OfiPecaPendente = new OfiPecaPendenteModel()
            {
                empresa = ofiPecaSolicitada.Empresa,
                revenda = ofiPecaSolicitada.Revenda,
                contato = (long)ofiPecaSolicitada.Contato,
                itemEstoque = (int)ofiPecaSolicitada.ItemEstoque,
                nroLancamento = ofiPecaSolicitada.NroLancamento,
                nroSolicitacao = ofiPecaSolicitada.NroSolicitacao
            };

            // The query has no ORDER BY, so when several rows match, FirstOrDefault takes
            // whichever row the database returns first.
            var ofiPecaPendenteModel = ObterOfiPecaPendente(OfiPecaPendente, dbTransaction)
                .FirstOrDefault();

            // For example, a first row with Quantidade 2 gives true, while a first row with
            // Quantidade 0, or no row at all, gives false.
            return ofiPecaPendenteModel != null && ofiPecaPendenteModel.Quantidade > 0;
        }

        /// <summary>
        /// Marks every pending row that matches a requested part with status 7 and sets its
        /// last-change and completion dates to the current time.
        /// </summary>
        public void AtualizaItemProvidencia(OfiPecaSolicitadaModel ofiPecaSolicitada, DbTransaction dbTransaction)
        {
            // Unlike ItemDeProvidenciaCompra, a missing ItemEstoque becomes 0 here through
            // GetValueOrDefault instead of throwing, and the lookup then searches for item 0.
            var OfiPecaPendente = new OfiPecaPendenteModel()
            {
                empresa = ofiPecaSolicitada.Empresa,
                revenda = ofiPecaSolicitada.Revenda,
                contato = (long)ofiPecaSolicitada.Contato,
                itemEstoque = ofiPecaSolicitada.ItemEstoque.GetValueOrDefault(),
                nroLancamento = ofiPecaSolicitada.NroLancamento,
                nroSolicitacao = ofiPecaSolicitada.NroSolicitacao
            };

            // The list is read first and the rows are updated afterwards, one by one using each
            // row's full key, including its CONTADOR.
            var ofiPecaPendenteList = ObterOfiPecaPendente(OfiPecaPendente, dbTransaction);

            // An empty list leaves the table untouched.
            foreach (var item in ofiPecaPendenteList)
            {
                // Each row gets its own request object. DateTime.Now is read separately for each
                // date, so the two timestamps can differ by a few ticks.
                var AtualizaDataProvidenciaQuantidade = new AtualizaDataProvidenciaQuantidade()
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Contato = item.Contato,
                    ItemEstoque = item.ItemEstoque,
                    Contador = item.Contador,
                    DtaConclusao = DateTime.Now,
                    DtaUltAlt = DateTime.Now,
                    StatusProvidencia = 7
                };

                // Passing false keeps QUANTIDADE out of the UPDATE, so the row's quantity stays as
                // it is.
                AtualizaDataEProvidencia(AtualizaDataProvidenciaQuantidade, false, dbTransaction);
            }
        }

        /// <summary>
        /// Deletes each row that ObterOfiPecaPendente finds for the model's key and optional launch
        /// and request numbers. Each deletion uses the row's own CONTADOR, so only the rows that
        /// were found are removed.
        /// </summary>
        public void DeletaOfiPecaPendentePorLancamento(OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The null check lets the loop run over an empty list when the lookup returns null.
            var listOfiPecaPendente = ObterOfiPecaPendente(ofiPecaPendente, transaction) ?? new List<OfiPecaPendenteDadosModel>();

            // Each row is deleted with its own contador. Because that value is normally positive,
            // DeletaOfiPecaPendente adds the CONTADOR filter for it.
            foreach (var item in listOfiPecaPendente)
            {
                DeletaOfiPecaPendente(new OfiPecaPendenteModel()
                {
                    empresa = item.Empresa,
                    revenda = item.Revenda,
                    contato = item.Contato,
                    itemEstoque = item.ItemEstoque,
                    contador = item.Contador
                }, transaction);
            }
        }
        /// <summary>
        /// Deletes a single row when contador is positive. When contador is 0 or negative, it
        /// deletes every counter of the item for that contact.
        /// </summary>
        public void DeletaOfiPecaPendente(OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The CONTADOR condition is appended only when contador > 0. For example, contador 0
            // for item 10 of contact 5 removes all of that item's rows for contact 5.
            var delete = @"DELETE FROM OFI_PECA_PENDENTE
                             WHERE EMPRESA = :empresa
                               AND REVENDA = :revenda
                               AND CONTATO = :contato
                               AND ITEM_ESTOQUE = :itemEstoque
                               " + (ofiPecaPendente.contador > 0 ? "and CONTADOR = :contador" : "");

            // Goes through ExecutaSql, so the model's optional fields are rewritten before
            // execution, although the DELETE does not use them.
            ExecutaSql(delete, ofiPecaPendente, transaction);
        }

        /// <summary>
        /// Normalises an OfiPecaPendenteModel before running an insert, update or delete. Optional
        /// numeric fields that hold 0 and an empty pedido string are set to null so that the
        /// database stores NULL instead.
        /// </summary>
        void ExecutaSql(string sql, OfiPecaPendenteModel ofiPecaPendente, IDbTransaction transaction = null)
        {
            // The null check comes before reading Length, because calling Length on a null pedido
            // would throw.
            if (ofiPecaPendente.pedido != null)
            {
                ofiPecaPendente.pedido = ofiPecaPendente.pedido.Length == 0 ? null : ofiPecaPendente.pedido;
            }
            // For example, nroOS 0 becomes null and is stored as NULL, while nroOS 12 is left
            // unchanged.
            ofiPecaPendente.nroOS = ofiPecaPendente.nroOS == 0 ? null : ofiPecaPendente.nroOS;
            ofiPecaPendente.nroSolicitacao = ofiPecaPendente.nroSolicitacao == 0 ? null : ofiPecaPendente.nroSolicitacao;
            ofiPecaPendente.nroLancamento = ofiPecaPendente.nroLancamento == 0 ? null : ofiPecaPendente.nroLancamento;
            ofiPecaPendente.revendaPedido = ofiPecaPendente.revendaPedido == 0 ? null : ofiPecaPendente.revendaPedido;
            ofiPecaPendente.toySugestao = ofiPecaPendente.toySugestao == 0 ? null : ofiPecaPendente.toySugestao;

            // Runs the statement with the rewritten model as the parameter object.
            DbContext.Execute(sql, ofiPecaPendente, transaction);
        }

        /// <summary>
        /// Detaches one item from an order. It looks the row up first, and only when a row exists
        /// does it reset the provision fields, clear PEDIDO and log the change.
        /// </summary>
        public void AtualizaOfiPecaPendentePedido(int empresa, int revenda, string pedido, int itemEstoque, int sugestao, IDbTransaction transaction = null)
        {
            // The lookup ignores TOY_SUGESTAO when sugestao is 0. This lookup is the only step
            // that decides whether the update and the log take place.
            var ofiPecaPendenteOld = ObterOfiPecaPendentePedido(empresa, revenda, pedido, itemEstoque, sugestao, transaction);
            var ofiPecaPendenteDados = ofiPecaPendenteOld;
            if (ofiPecaPendenteDados != null)
            {
                // The in-memory record is given the same values that the UPDATE below writes,
                // before it is handed to the change log.
                ofiPecaPendenteDados.StatusProvidencia = '0';
                ofiPecaPendenteDados.Providencia = 'V';
                ofiPecaPendenteDados.TipoProvidencia = '1';
                ofiPecaPendenteDados.Pedido = null;

                // This UPDATE matches by order, item and suggestion without CONTATO or CONTADOR,
                // so it can change more than one row.
                var Update = @" UPDATE OFI_PECA_PENDENTE SET STATUS_PROVIDENCIA = '0',
                                                        PROVIDENCIA  = 'V',
                                                        TIPO_PROVIDENCIA = '1',
                                                        PEDIDO = NULL
                                    WHERE EMPRESA = :empresa
                                      AND REVENDA = :revenda
                                      AND PEDIDO = :pedido
                                      AND ITEM_ESTOQUE = :itemEstoque
                                      AND TOY_SUGESTAO = :sugestao ";

                DbContext.Execute(Update, new
                {
                    empresa,
                    revenda,
                    itemEstoque,
                    pedido,
                    sugestao
                }, transaction);

                // The log key joins company, dealer, order and item with hyphens. For example, 1,
                // 2, "P9" and 44 give "1-2-P9-44".
                _funcoesGerais.GravaLogAlteracao(empresa, revenda, "A", "OFI_PECA_PENDENTE", $"{empresa}-{revenda}-{pedido}-{itemEstoque}", ofiPecaPendenteOld, ofiPecaPendenteDados);
            }
        }

        /// <summary>
        /// Clears the order reference on every pending row that points to the given order. Despite
        /// the method's name, the rows themselves are kept.
        /// </summary>
        public void DeletaPedidosTabelaOfiPecaPendente(int Empresa, int Revenda, string Pedido, IDbTransaction transaction = null)
        {
            // COALESCE compares the order's dealer when REVENDA_PEDIDO is set and falls back to
            // the row's own REVENDA when it is NULL. For example, a row with REVENDA 1 and
            // REVENDA_PEDIDO 3 matches Revenda 3 but not Revenda 1.
            var Update = @" update OFI_PECA_PENDENTE set PEDIDO = NULL
                            where EMPRESA = :Empresa
                              and COALESCE(REVENDA_PEDIDO,REVENDA) = :Revenda 
                              and PEDIDO  = :Pedido ";

            DbContext.Execute(Update, new
            {
                Empresa,
                Revenda,
                Pedido
            }, transaction);
        }

        /// <summary>
        /// Reports whether the contact has any pending part whose status is not 7, 8 or 9.
        /// </summary>
        public bool VerificaTemProvidencia(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // The join to PEC_ITEM_ESTOQUE only supplies a value to test. A row whose public item
            // code is null or empty is not counted.
            var providenciaItem = @"select PIE.ITEM_ESTOQUE_PUB
                           from PEC_ITEM_ESTOQUE PIE,
                                OFI_PECA_PENDENTE OPP
                           where PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE
                             and PIE.EMPRESA = OPP.EMPRESA
                             and OPP.EMPRESA = :empresa
                             and OPP.REVENDA = :revenda
                             and OPP.CONTATO = :contato
                             and OPP.STATUS_PROVIDENCIA not in (7, 8, 9)";

            // Obter<string> returns a single value, and the result depends only on whether that
            // value is empty.
            var itemPub = DbContext.Obter<string>(providenciaItem, new { empresa, revenda, contato }, transaction);
            // Any non-empty public code counts as an open provision, whatever the code is.
            return !string.IsNullOrEmpty(itemPub);
        }

        /// <summary>
        /// Returns the rows linked to an order that have status 5, 7 or 8. It runs outside any
        /// transaction because no transaction parameter is passed.
        /// </summary>
        public List<OfiPecaPendenteDadosModel> ObterListaOfiPecaPendentePedido(int empresa, int revenda, string pedido)
        {
            // Only four columns are selected, so the other properties of the returned models keep
            // their default values.
            var select = @"SELECT EMPRESA AS Empresa,  
                                       REVENDA AS Revenda,  
                                       STATUS_PROVIDENCIA AS StatusProvidencia, 
                                       ITEM_ESTOQUE AS ItemEstoque 
                                FROM OFI_PECA_PENDENTE 
                                WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND PEDIDO = :pedido
                                AND STATUS_PROVIDENCIA IN (5, 7, 8)";
            var ofiPecaPendenteList = DbContext.ObterLista<OfiPecaPendenteDadosModel>(select, new
            {
                empresa,
                revenda,
                pedido
            });
            return ofiPecaPendenteList;
        }

        /// <summary>
        /// Returns a single row for an order and item, optionally narrowed by suggestion number. It
        /// is also the lookup that AtualizaOfiPecaPendentePedido uses before changing anything.
        /// </summary>
        public OfiPecaPendenteDadosModel ObterOfiPecaPendentePedido(int empresa, int revenda, string pedido, int itemEstoque, int sugestao = 0, IDbTransaction transaction = null)
        {
            // Selects the same full column set as the shared constant, with the filters written
            // directly below it.
            var select = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
					CONTATO Contato,
                    ITEM_ESTOQUE ItemEstoque,
					CONTADOR Contador,
                    QUANTIDADE Quantidade,
					PROVIDENCIA Providencia,
                    TIPO_PROVIDENCIA TipoProvidencia,
					DTA_INCLUSAO DtaInclusao,
                    DTA_ULT_ALT DtaUltAlt,
					DTA_CONCLUSAO DtaConclusao,
                    STATUS_PROVIDENCIA StatusProvidencia,
					PEDIDO Pedido,
                    NRO_SOLICITACAO NroSolicitacao,
					NRO_LANCAMENTO NroLancamento,
                    NRO_OS NroOs,
					OBSERVACAO Observacao,
                    FONTE Fonte,
					USUARIO_SOLICITANTE UsuarioSolicitante,
                    REVENDA_PEDIDO RevendaPedido,
					DISPONIVEL Disponivel,
                    TOY_SUGESTAO ToySugestao,
					DEMANDA_CRIADA DemandaCriada,
                    MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva,
                    ITEM_RECON ItemRecon,
					EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
                    REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
					NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
                    SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
					TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
                    CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz
                FROM OFI_PECA_PENDENTE  
                            WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda 
                            AND PEDIDO = :pedido
                            AND ITEM_ESTOQUE = :itemEstoque";

            // The filter is added only for a positive sugestao. With 0, the row's TOY_SUGESTAO
            // value does not matter.
            if (sugestao > 0)
            {
                select += " AND TOY_SUGESTAO = :sugestao";
            }
            // sugestao is always included in the parameter object, even when the SQL does not
            // reference it.
            var listReturn = DbContext.Obter<OfiPecaPendenteDadosModel>(select, new { empresa, revenda, pedido, itemEstoque, sugestao }, transaction);
            return listReturn;
        }
        /// <summary>
        /// Returns the public code of the item when the contact has a pending row for that item
        /// with the given status, which defaults to "0".
        /// </summary>
        public string ObterItemPorStatusProvidencia(int empresa, int revenda, long contato, int itemEstoque, string statusProvidencia = "0", IDbTransaction dbTransaction = null)
        {
            // The status is compared with a string parameter, so the caller's text must match the
            // stored value, for example "0".
            var select = @"Select PIE.ITEM_ESTOQUE_PUB
                          from PEC_ITEM_ESTOQUE PIE,
                               OFI_PECA_PENDENTE OPP
                         where PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE
                           and PIE.EMPRESA      = OPP.EMPRESA
                           and OPP.EMPRESA      = :empresa
                           and OPP.REVENDA      = :revenda
                           and OPP.CONTATO      = :contato
                           and OPP.ITEM_ESTOQUE = :itemEstoque
                           and OPP.STATUS_PROVIDENCIA = :statusProvidencia";

            // ExecuteScalar reads the first column of the first row, which is the public item
            // code.
            var resultado = DbContext.ExecuteScalar<string>(select, new { empresa, revenda, contato, itemEstoque = itemEstoque, statusProvidencia }, dbTransaction);

            return resultado;
        }
        /// <summary>
        /// Marks every counter of an item for a contact as placed on an order. It sets the status,
        /// provision and type fields, stores the order number, and writes the same dealer into
        /// REVENDA_PEDIDO.
        /// </summary>
        public void AtualizaProvidencia(int empresa, int revenda, int contato, int itemEstoque, string pedido, IDbTransaction transaction = null)
        {
            // REVENDA_PEDIDO is bound to :revenda, so the order's dealer is recorded as the row's
            // own dealer.
            var Update = @"UPDATE OFI_PECA_PENDENTE 
                             SET STATUS_PROVIDENCIA = '3',
                                        PROVIDENCIA = 'C',
                                   TIPO_PROVIDENCIA = '2',
                                          PEDIDO = :pedido,
                                  REVENDA_PEDIDO = :revenda
                             WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND ITEM_ESTOQUE = :itemEstoque 
                             AND CONTATO = :contato";

            DbContext.Execute(Update, new { empresa, revenda, itemEstoque, contato, pedido }, transaction);

        }
        /// <summary>
        /// Sets the status, provision and provision type for one item of a contact. When Contador
        /// is not zero, only that single row is changed.
        /// </summary>
        public void AtualizaStatus(OfiPecaPendenteStatus ofiPecaPendenteStatus, IDbTransaction transaction = null)
        {
            // The placeholders are PascalCase because the OfiPecaPendenteStatus object is bound
            // directly as the parameter object.
            var Update = @"UPDATE OFI_PECA_PENDENTE 
                             SET STATUS_PROVIDENCIA = :StatusProvidencia,
                                        PROVIDENCIA = :Providencia,
                                   TIPO_PROVIDENCIA = :TipoProvidencia
                             WHERE EMPRESA = :Empresa
                             AND REVENDA = :Revenda
                             AND ITEM_ESTOQUE = :ItemEstoque 
                             AND CONTATO = :Contato";

            // With Contador 0, every counter of the item is updated. For example, counters 1, 2
            // and 3 all receive the new status.
            if (ofiPecaPendenteStatus.Contador != 0)
            {
                Update += " AND CONTADOR = :Contador";
            }


            DbContext.Execute(Update, ofiPecaPendenteStatus, transaction);
        }
        /// <summary>
        /// Sets the supplying source on every counter of one item for a contact, because CONTADOR
        /// is not part of the filter.
        /// </summary>
        public void AtualizaFonteFornecedora(OfiPecaPendenteFonteRequest request, IDbTransaction transaction = null)
        {
            // The request object binds :Fonte and the key placeholders by their property names.
            var Update = @"UPDATE OFI_PECA_PENDENTE 
                                SET FONTE = :Fonte
                              WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND ITEM_ESTOQUE = :ItemEstoque 
                                AND CONTATO = :Contato";

            DbContext.Execute(Update, request, transaction);
        }
        /// <summary>
        /// Removes every pending row of a contact that belongs to one request number, across all
        /// items and counters.
        /// </summary>
        public void Deleta(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            // The parameter names drop the p prefix of the arguments, so the anonymous object
            // below maps pEmpresa to :Empresa and so on.
            var Delete = @"Delete from OFI_PECA_PENDENTE
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and CONTATO = :Contato
                                and NRO_SOLICITACAO = :NroSolicitacao";

            DbContext.Execute(Delete, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao
            }, transaction);
        }
        /// <summary>
        /// Deletes all pending rows of a contact, whatever their item, counter or status.
        /// </summary>
        public void ExcluirPorContato(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            var updatePendencia = @"Delete from OFI_PECA_PENDENTE
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato";

            // DbTransaction implements IDbTransaction, so the cast only changes the static type,
            // and a null transaction stays null.
            DbContext.Execute(updatePendencia, new { empresa, revenda, contato }, (IDbTransaction)dbTransaction);
        }

        /// <summary>
        /// On one service order, gives the new status only to the rows whose status is still '0'.
        /// Rows in any other status keep their current value.
        /// </summary>
        public void AlteraStatusProvidenciaItemNaoCancelado(int empresa, int revenda, int nroOs, char statusProvidencia, IDbTransaction transaction = null)
        {
            // Filtering on STATUS_PROVIDENCIA = '0' makes a repeated call harmless, because the
            // rows it changed no longer match.
            var Update = @"UPDATE OFI_PECA_PENDENTE set STATUS_PROVIDENCIA = :statusProvidencia
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NRO_OS = :nroOs 
                            and STATUS_PROVIDENCIA = '0' ";
            DbContext.Execute(Update, new
            {
                empresa,
                revenda,
                nroOs,
                statusProvidencia
            }, transaction);
        }

        /// <summary>
        /// Deletes the rows of a contact for one request and one launch, across every item and
        /// counter.
        /// </summary>
        public void ExcluirPorSolicitacaoLancamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction dbTransaction = null)
        {
            // Both NRO_SOLICITACAO and NRO_LANCAMENTO must match. A row stored with NULL in either
            // column does not match an equality test, so it is never deleted here.
            var updatePendencia = @"Delete from OFI_PECA_PENDENTE
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao
                            and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(updatePendencia, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, dbTransaction);
        }

        /// <summary>
        /// Builds the pending-part listing used for a quote. The FROM and WHERE parts are chosen by
        /// which request fields are set, more filters are appended, and the amounts received on
        /// invoices are summed per pending row.
        /// </summary>
        public List<PecasPendentesOrcamentoRetornoModel> RetornaPecasPendentesParaOrcamento(ProcurarPecasPendentesOrcamentoRequest request)
        {
            // Default source: pending rows joined to their item and, optionally, to the requesting
            // user and the dealer's item data, filtered by company and dealer.
            var select = @" from OFI_PECA_PENDENTE PEND
							inner join PEC_ITEM_ESTOQUE IE on
								  (IE.EMPRESA = PEND.EMPRESA and
								   IE.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE)
							 left outer join GER_USUARIO GEU
							   on (GEU.USUARIO = PEND.USUARIO_SOLICITANTE)
							 left outer join PEC_ITEM_REVENDA PIR on
								  (PIR.EMPRESA = PEND.EMPRESA and
								   PIR.REVENDA = PEND.REVENDA and 
								   PIR.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE) ";

            // The default filter is by company and dealer only, so every contact of that dealer is
            // included.
            var where = @" where PEND.EMPRESA = :Empresa
								  and PEND.REVENDA = :Revenda ";

            // Lists the same joins in a different order and adds a contact filter to the WHERE
            // clause. Reordering inner and left joins here does not change the rows returned.
            if (request.Contato.HasValue)
            {
                select = @" from OFI_PECA_PENDENTE PEND
						  left outer join GER_USUARIO GEU
						    on (GEU.USUARIO = PEND.USUARIO_SOLICITANTE)
						 inner join PEC_ITEM_ESTOQUE IE on
							   (IE.EMPRESA = PEND.EMPRESA and
								IE.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE)
						  left outer join PEC_ITEM_REVENDA PIR on
							   (PIR.EMPRESA = PEND.EMPRESA and
								PIR.REVENDA = PEND.REVENDA and
								PIR.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE) ";

                where += " and PEND.CONTATO = :Contato ";
            }

            // A service order replaces both FROM and WHERE. Rows are joined through the order's
            // contact, so the result lists every pending part of that contact, not only the ones
            // recorded with this NRO_OS. Any contact filter added above is discarded.
            if (request.NroOs != null)
            {
                // OS is the driving table here, which is why the filter below uses OS.EMPRESA and
                // OS.REVENDA and not PEND.
                select = @" from OFI_ORDEM_SERVICO OS
						 inner join OFI_PECA_PENDENTE PEND on
						       (PEND.EMPRESA = OS.EMPRESA and
							    PEND.REVENDA = OS.REVENDA and
								PEND.CONTATO = OS.CONTATO)
						  left outer join GER_USUARIO GEU
						    on (GEU.USUARIO = PEND.USUARIO_SOLICITANTE)
						 inner join PEC_ITEM_ESTOQUE IE on
							   (IE.EMPRESA = PEND.EMPRESA and
								IE.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE)
						  left outer join PEC_ITEM_REVENDA PIR on
							   (PIR.EMPRESA = PEND.EMPRESA and
								PIR.REVENDA = PEND.REVENDA and
								PIR.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE) ";

                where = @" where OS.EMPRESA = :Empresa
							   and OS.REVENDA = :Revenda
							   and OS.NRO_OS = :NroOs ";
            }

            // A customer number takes precedence over both earlier branches. For example, a
            // request with Contato, NroOs and Cliente set ends up with only the CAC_CONTATO source
            // and the customer filter.
            if (request.Cliente != null)
            {
                // Pending rows are joined through the contact record, so every contact that
                // belongs to the customer contributes its rows.
                select = @" from CAC_CONTATO CONT
						 inner join OFI_PECA_PENDENTE PEND on
							   (PEND.EMPRESA = CONT.EMPRESA and
								PEND.REVENDA = CONT.REVENDA and
								PEND.CONTATO = CONT.CONTATO)
						  left outer join GER_USUARIO GEU
						    on (GEU.USUARIO = PEND.USUARIO_SOLICITANTE)
						 inner join PEC_ITEM_ESTOQUE IE on
							   (IE.EMPRESA = PEND.EMPRESA and
								IE.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE)
					      left outer join PEC_ITEM_REVENDA PIR on
							   (PIR.EMPRESA = PEND.EMPRESA and
								PIR.REVENDA = PEND.REVENDA and
								PIR.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE) ";

                where = @" where CONT.EMPRESA = :Empresa
							   and CONT.REVENDA = :Revenda
							   and CONT.CLIENTE = :Cliente ";
            }

            // The invoice-item join is appended to whichever source was chosen. It matches on the
            // row's order, so rows without PEDIDO get no invoice items, and their QtdRecebida sum
            // is NULL.
            select = select + @" left outer join FAT_MOVIMENTO_ITEM MI
						 on (MI.EMPRESA = PEND.EMPRESA and
						     MI.REVENDA = PEND.REVENDA and
							 MI.ITEM_ESTOQUE = PEND.ITEM_ESTOQUE and
							 MI.PEDIDO = PEND.PEDIDO) ";

            // The status and period filters are appended after the branch choice, so they add to
            // whichever WHERE clause was kept.
            if (request.StatusPeca != null)
            {
                where += " and PEND.STATUS_PROVIDENCIA = :StatusPeca ";
            }

            // The period applies only when both ends are set, and BETWEEN includes both the start
            // and end values of DTA_ULT_ALT.
            if (request.PeriodoInicial != null && request.PeriodoFinal != null)
            {
                where +=
                          @" and PEND.DTA_ULT_ALT between :PeriodoInicial
							  and :PeriodoFinal ";
            }

            // Kept apart from where so that it can be appended after the other filters.
            var whereAdicional = "";

            if (!string.IsNullOrEmpty(request.ItemEstoque))
            {
                whereAdicional = " and IE.ITEM_ESTOQUE_PUB LIKE :ItemEstoque% ";
            }

            // Every non-aggregated column listed here must also appear in the group by below.
            // SUM(MI.QUANTIDADE) then totals the invoice lines for each pending row.
            var sql = @"select PEND.EMPRESA Empresa,
									     PEND.REVENDA Revenda,
										 PEND.CONTATO Contato,
										 PEND.ITEM_ESTOQUE ItemEstoque,
										 PEND.CONTADOR Contador,
										 PEND.QUANTIDADE Quantidade,
										 PEND.PROVIDENCIA Providencia,
										 PEND.TIPO_PROVIDENCIA TipoProvidencia,
									     PEND.DTA_INCLUSAO DtaInclusao,
										 PEND.DTA_ULT_ALT DtaUltAlt,
										 PEND.DTA_CONCLUSAO DtaConclusao,
										 PEND.STATUS_PROVIDENCIA StatusProvidencia,
										 PEND.PEDIDO Pedido,
										 PEND.NRO_SOLICITACAO NroSolicitacao,
										 PEND.NRO_LANCAMENTO NroLancamento,
										 PEND.NRO_OS NroOs,
										 PEND.OBSERVACAO Observacao,
										 PEND.FONTE Fonte,
										 IE.ITEM_ESTOQUE_PUB ItemEstoquePub,
										 IE.DES_ITEM_ESTOQUE DesItemEstoque,
										 PIR.QTD_COMPROMETIDA QtdComprometida,
										 GEU.USUARIO Usuario,
										 GEU.NOME Nome,
										 SUM(MI.QUANTIDADE) QtdRecebida ";

            // The order matters: the column list, then the FROM and joins, then the WHERE filters,
            // then the item filter.
            sql = sql + select + where + whereAdicional;

            // Grouping on every selected PEND, IE, PIR and GEU column gives one result row per
            // pending row, even when several invoice lines match it.
            sql = sql + @" group by PEND.EMPRESA,
										 PEND.REVENDA,
										 PEND.CONTATO,
									     PEND.ITEM_ESTOQUE,
										 PEND.CONTADOR,
										 PEND.QUANTIDADE,
										 PEND.PROVIDENCIA,
										 PEND.TIPO_PROVIDENCIA,
										 PEND.DTA_INCLUSAO,
										 PEND.DTA_ULT_ALT,
										 PEND.DTA_CONCLUSAO,
										 PEND.STATUS_PROVIDENCIA,
										 PEND.PEDIDO,
										 PEND.NRO_SOLICITACAO,
										 PEND.NRO_LANCAMENTO,
										 PEND.NRO_OS,
										 PEND.OBSERVACAO,
										 PEND.FONTE,
										 IE.ITEM_ESTOQUE_PUB,
										 IE.DES_ITEM_ESTOQUE,
										 PIR.QTD_COMPROMETIDA,
										 GEU.USUARIO,
										 GEU.NOME
										order by PEND.EMPRESA,
										 PEND.REVENDA,
										 PEND.CONTATO,
										 PEND.ITEM_ESTOQUE";

            // The request object supplies all the placeholders by name, including those that the
            // chosen branches do not use.
            return DbContext.ObterLista<PecasPendentesOrcamentoRetornoModel>(sql, request);
        }

        /// <summary>
        /// Replaces the observation text of one row identified by the full key. The text comes from
        /// the request's Descricao.
        /// </summary>
        public void AlteraObservacaoPecaPendente(AlterarObservacaoRequest request, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"update OFI_PECA_PENDENTE set OBSERVACAO = :Descricao
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and CONTATO = :Contato 
                                    and ITEM_ESTOQUE = :ItemEstoque
                                    and CONTADOR = :Contador", request, transaction);
        }

        /// <summary>
        /// Updates the dates and status of one row and, when usaQuantidade is true, its quantity as
        /// well.
        /// </summary>
        public void AtualizaDataEProvidencia(AtualizaDataProvidenciaQuantidade request, bool usaQuantidade = false, IDbTransaction transaction = null)
        {
            // The trailing space before the optional quantity clause and before the WHERE keeps
            // the appended pieces apart.
            var sql = @"UPDATE OFI_PECA_PENDENTE set DTA_ULT_ALT = :DtaUltAlt,
                                                              DTA_CONCLUSAO = :DtaConclusao,
                                                              STATUS_PROVIDENCIA = :StatusProvidencia ";

            // The leading comma continues the SET list. Without the flag, QUANTIDADE keeps its
            // stored value.
            if (usaQuantidade)
            {
                sql += ", QUANTIDADE = :Quantidade";
            }

            // Filters on the full five-part key, so the call changes at most the row with that
            // CONTADOR.
            sql += @" where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and CONTATO = :Contato
                        and ITEM_ESTOQUE = :ItemEstoque
                        and CONTADOR = :Contador";

            DbContext.Execute(sql, request, transaction);
        }

        /// <summary>
        /// Copies the three provision fields from a full row model onto the row with the same key.
        /// </summary>
        public void AtualizaProvidenciaPecaPendente(OfiPecaPendenteDadosModel request, IDbTransaction transaction = null)
        {
            // Only the eight properties taken from the request are bound, so the model's other
            // fields have no effect on this statement.
            DbContext.Execute(@"UPDATE OFI_PECA_PENDENTE set PROVIDENCIA = :providencia,
                                                              TIPO_PROVIDENCIA = :tipoProvidencia,
                                                              STATUS_PROVIDENCIA = :statusProvidencia
                                                        where EMPRESA = :empresa
                                                          and REVENDA = :revenda
                                                          and CONTATO = :contato
                                                          and ITEM_ESTOQUE = :itemEstoque
                                                          and CONTADOR = :contador", new
            {
                request.Providencia,
                request.TipoProvidencia,
                request.StatusProvidencia,
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.ItemEstoque,
                request.Contador
            }, transaction);
        }

        /// <summary>
        /// Moves the item's pending rows from one request and launch to another, leaving every
        /// other column unchanged.
        /// </summary>
        public void TrocarDeSolicitacao(int empresa, int revenda, long contato, int itemEstoque, int nroSolicitacao, int nroLancamento, int nroSolicitacaoNovo, int nroLancamentoNovo, IDbTransaction dbTransaction = null)
        {
            // Both the old request number and the old launch number must match. For example, rows
            // on request 4 and launch 2 move to the new pair, while rows on request 4 and launch 3
            // stay where they are.
            var sql = @"Update OFI_PECA_PENDENTE
                           set NRO_SOLICITACAO = :nroSolicitacaoNovo
                             , NRO_LANCAMENTO = :nroLancamentoNovo
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and ITEM_ESTOQUE = :itemEstoque
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                itemEstoque,
                nroSolicitacao,
                nroLancamento,
                nroSolicitacaoNovo,
                nroLancamentoNovo
            }, dbTransaction);
        }

        /// <summary>
        /// Reads the rows with exactly the given full key and returns them as a list, which is
        /// empty when nothing matches.
        /// </summary>
        public List<OfiPecaPendenteDadosModel> SelecionaPecaPendente(int empresa, int revenda, long contato, int itemEstoque,
            int contador, IDbTransaction transaction = null)
        {
            // Reuses the full column list with a WHERE clause on all five key columns.
            var SELECT_OFI_PECA_PENDENTE = @"SELECT EMPRESA Empresa,
                    REVENDA Revenda,
					CONTATO Contato,
                    ITEM_ESTOQUE ItemEstoque,
					CONTADOR Contador,
                    QUANTIDADE Quantidade,
					PROVIDENCIA Providencia,
                    TIPO_PROVIDENCIA TipoProvidencia,
					DTA_INCLUSAO DtaInclusao,
                    DTA_ULT_ALT DtaUltAlt,
					DTA_CONCLUSAO DtaConclusao,
                    STATUS_PROVIDENCIA StatusProvidencia,
					PEDIDO Pedido,
                    NRO_SOLICITACAO NroSolicitacao,
					NRO_LANCAMENTO NroLancamento,
                    NRO_OS NroOs,
					OBSERVACAO Observacao,
                    FONTE Fonte,
					USUARIO_SOLICITANTE UsuarioSolicitante,
                    REVENDA_PEDIDO RevendaPedido,
					DISPONIVEL Disponivel,
                    TOY_SUGESTAO ToySugestao,
					DEMANDA_CRIADA DemandaCriada,
                    MOTIVO_FALTA MotivoFalta,
					ACAO_CORRETIVA AcaoCorretiva,
                    ITEM_RECON ItemRecon,
					EMPRESA_REFERENCIAL_ARMAZ EmpresaReferencialArmaz,
                    REVENDA_REFERENCIAL_ARMAZ RevendaReferencialArmaz,
					NOTA_FISCAL_REFERENCIAL_ARMAZ NotaFiscalReferencialArmaz,
                    SERIE_REFERENCIAL_ARMAZ SerieReferencialArmaz,
					TRANSACAO_REFERENCIAL_ARMAZ TransacaoReferencialArmaz,
                    CONTADOR_REFERENCIAL_ARMAZ ContadorReferencialArmaz
                FROM OFI_PECA_PENDENTE  
                            WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda 
                            AND CONTATO = :contato
                            AND ITEM_ESTOQUE = :itemEstoque
                            AND CONTADOR = :contador";

            return DbContext.ObterLista<OfiPecaPendenteDadosModel>(SELECT_OFI_PECA_PENDENTE, new { empresa, revenda, contato, itemEstoque, contador }, transaction);
        }
        /// <summary>
        /// Returns one more than the highest CONTADOR stored for the item of a contact. Gaps are
        /// not filled: counters 1, 2 and 4 give 5.
        /// </summary>
        public int SelecionaContadorMaisUm(int empresa, int revenda, long contato, int itemEstoque, IDbTransaction transaction = null)
        {
            // The + 1 is computed inside the query, so the value comes back already incremented.
            return DbContext.ObterScalar<int>(@"Select MAX(CONTADOR) +1
													   from OFI_PECA_PENDENTE
													  where EMPRESA = :empresa
														and REVENDA = :revenda
														and CONTATO = :contato
														and ITEM_ESTOQUE = :itemEstoque", new { empresa, revenda, contato, itemEstoque }, transaction);
        }
        /// <summary>
        /// Inserts a row with only eight columns set. The rest, CONTADOR included, are not listed,
        /// so the statement supplies no value for them.
        /// </summary>
        public void InsereContadorPecaPendente(InserePecaPendenteContador request, IDbTransaction transaction = null)
        {
            // The lowercase placeholders are bound by name from the InserePecaPendenteContador
            // request.
            DbContext.Execute(@"insert into OFI_PECA_PENDENTE
														(EMPRESA, REVENDA, CONTATO, ITEM_ESTOQUE, NRO_LANCAMENTO, QUANTIDADE, STATUS_PROVIDENCIA, DTA_INCLUSAO)
								 values (:empresa, :revenda, :contato, :itemEstoque, :nroLancamento, :quantidade, :statusProvidencia, :dtaInclusao)", request, transaction);
        }
        /// <summary>
        /// Deletes the single row identified by all five key values.
        /// </summary>
        public void ExcluiRegistroOfiPecaPendente(int empresa, int revenda, long contato, int itemEstoque, int contador, IDbTransaction transaction = null)
        {
            // The PascalCase placeholders are filled by the anonymous object below, which renames
            // the lowercase arguments.
            var delete = @"DELETE FROM OFI_PECA_PENDENTE WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND ITEM_ESTOQUE = :ItemEstoque
					AND CONTADOR = :Contador";

            DbContext.Execute(delete, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                ItemEstoque = itemEstoque,
                Contador = contador
            }, transaction);
        }
    }
}
