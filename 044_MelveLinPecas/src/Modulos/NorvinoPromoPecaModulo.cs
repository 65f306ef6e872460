using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroPromo;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.FENLEMEXComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos;
public class NorvinoPromoPecaModulo : BaseModulo
{
    /// <summary>
    /// Child-row module for NORVINO_PROMO_PEC_PROMOCAO, built in the constructor on this instance's
    /// DbContext, so benefit rows are read, written and deleted through the same context as the
    /// part rows.
    /// </summary>
    private readonly NorvinoPromoPecPromocaoModulo norvinoPromoPecPromocaoModulo;
    /// <summary>
    /// Passes a null context to the main constructor; the child module is then built on whatever
    /// DbContext the base exposes after that.
    /// </summary>
    public NorvinoPromoPecaModulo() : this(null)
    {
    }
    public NorvinoPromoPecaModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
        norvinoPromoPecPromocaoModulo = new NorvinoPromoPecPromocaoModulo(DbContext);
    }
    /// <summary>
    /// Returns every row of the table with no filter. Each column is aliased to the matching
    /// NorvinoPromoPecaModel property through nameof, so a property rename changes the alias with
    /// it.
    /// </summary>
    public List<NorvinoPromoPecaModel> ObterListaNorvinoPromoPeca(IDbTransaction transaction = null)
    {
        string sql = $@"SELECT 
						ID {nameof(NorvinoPromoPecaModel.Id)},
						EMPRESA {nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA {nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE {nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE {nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO {nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM {nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL {nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO {nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL {nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO {nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC {nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS {nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS {nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM {nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO {nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO {nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO {nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO {nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA {nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS {nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO {nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO {nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO {nameof(NorvinoPromoPecaModel.Transacao)}
					FROM NORVINO_PROMO_PECA";
        // The empty anonymous object is passed because this query has no placeholders.
        return this.DbContext.ObterLista<NorvinoPromoPecaModel>(sql, new { }, transaction);
    }
    /// <summary>
    /// Builds the WHERE predicates shared by ObterNorvinoPromoPeca and ObterIdNorvinoPromoPeca, and
    /// so by ManterRegistro and the multi-filter delete. A predicate is added only for a value
    /// above zero; a null nullable compares false with &gt; 0, so null and zero both mean no
    /// filter. Each predicate names a bind placeholder that the callers supply under the same name
    /// in an anonymous object.
    /// </summary>
    private List<string> MontaFiltros(int empresa, int revenda,
                int itemEstoque,
                long? id,
                long? contato = null,
                int? origem = null,
                int? ordemSel = null,
                int? ordem = null,
                int? nroSolicitacao = null,
                int? nroLancamentoSol = null,
                long? nroOrcamento = null,
                int? nroLancamentoOrc = null,
                int? nroOs = null,
                int? nroLancamentoOs = null,
                int? sequencia = null
    )
    {
        List<string> filtros = new List<string>();
        // A positive id wins outright: the list returns with the ID predicate alone and every
        // other argument is ignored, so a record that already has an Id is always looked up by it.
        if (id > 0)
        {
            filtros.Add($" ID = :id ");
            return filtros;
        }
        if (empresa > 0)
        {
            filtros.Add($" EMPRESA = :empresa ");
        }
        if (revenda > 0)
        {
            filtros.Add($" REVENDA = :revenda ");
        }
        if (itemEstoque > 0)
        {
            filtros.Add($" ITEM_ESTOQUE = :itemEstoque ");
        }
        if (contato > 0)
        {
            filtros.Add($" CONTATO = :contato ");
        }
        if (origem > 0)
        {
            filtros.Add($" ORIGEM = :origem ");
        }
        if (ordemSel > 0)
        {
            filtros.Add($" ORDEM_SEL = :ordemSel ");
        }
        // ORDEM is the one key never left open: a positive value matches it, anything else (null,
        // zero, negative) adds ORDEM IS NULL, so a caller that does not pass ordem only finds rows
        // without one. Because this branch always adds a predicate, the list is never empty once
        // the id shortcut is passed and the joined WHERE clause always has content.
        if (ordem > 0)
        {
            filtros.Add($" ORDEM = :ordem ");
        }
        else { filtros.Add($" ORDEM IS NULL "); }
        if (nroSolicitacao > 0)
        {
            filtros.Add($" NRO_SOLICITACAO = :nroSolicitacao ");
        }
        if (nroLancamentoSol > 0)
        {
            filtros.Add($" NRO_LANCAMENTO_SOL = :nroLancamentoSol ");
        }
        if (nroOrcamento > 0)
        {
            filtros.Add($" NRO_ORCAMENTO = :nroOrcamento ");
        }
        if (nroLancamentoOrc > 0)
        {
            filtros.Add($" NRO_LANCAMENTO_ORC = :nroLancamentoOrc ");
        }
        if (nroOs > 0)
        {
            filtros.Add($" NRO_OS = :nroOs ");
        }
        if (nroLancamentoOs > 0)
        {
            filtros.Add($" NRO_LANCAMENTO_OS = :nroLancamentoOs ");
        }
        if (sequencia > 0)
        {
            filtros.Add($" SEQUENCIA = :sequencia ");
        }
        return filtros;
    }
    /// <summary>
    /// Runs the SELECT with the MontaFiltros predicates and returns all matching rows. Example:
    /// empresa 1, revenda 2, itemEstoque 50, id null, contato 900 gives EMPRESA = :empresa AND
    /// REVENDA = :revenda AND ITEM_ESTOQUE = :itemEstoque AND CONTATO = :contato AND ORDEM IS NULL.
    /// </summary>
    public List<NorvinoPromoPecaModel> ObterNorvinoPromoPeca(int empresa, int revenda,
                int itemEstoque,
                long? id,
                long? contato = null,
                int? origem = null,
                int? ordemSel = null,
                int? ordem = null,
                int? nroSolicitacao = null,
                int? nroLancamentoSol = null,
                long? nroOrcamento = null,
                int? nroLancamentoOrc = null,
                int? nroOs = null,
                int? nroLancamentoOs = null,
                int? sequencia = null,
                IDbTransaction transaction = null)
    {
        List<string> filtros = MontaFiltros(empresa, revenda, itemEstoque, id, contato, origem, ordemSel, ordem, nroSolicitacao, nroLancamentoSol, nroOrcamento, nroLancamentoOrc, nroOs, nroLancamentoOs, sequencia);
        string sql = $@"SELECT 
						ID {nameof(NorvinoPromoPecaModel.Id)},
						EMPRESA {nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA {nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE {nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE {nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO {nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM {nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL {nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO {nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL {nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO {nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC {nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS {nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS {nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM {nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO {nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO {nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO {nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO {nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA {nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS {nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO {nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO {nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO {nameof(NorvinoPromoPecaModel.Transacao)}
					FROM NORVINO_PROMO_PECA
                    WHERE {string.Join(" AND ", filtros)} ";
        // All fifteen filter values are bound every time under the placeholder names MontaFiltros
        // uses, whether or not a given predicate was added.
        return this.DbContext.ObterLista<NorvinoPromoPecaModel>(sql, new { empresa, revenda, itemEstoque, id, contato, origem, ordemSel, ordem, nroSolicitacao, nroLancamentoSol, nroOrcamento, nroLancamentoOrc, nroOs, nroLancamentoOs, sequencia }, transaction);
    }
    /// <summary>
    /// Lists the rows of one contact within a company and revenda, optionally narrowed by the
    /// request's NroOs and DtaAplicacao. The request object itself is the bind source, so the
    /// placeholders are named after its properties.
    /// </summary>
    public List<NorvinoPromoPecaModel> ObterListaNorvinoPromoPeca(NorvinoPromoPecaRequest request, IDbTransaction transaction = null)
    {
        string sql = $@"SELECT 
						ID {nameof(NorvinoPromoPecaModel.Id)},
						EMPRESA {nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA {nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE {nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE {nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO {nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM {nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL {nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO {nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL {nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO {nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC {nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS {nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS {nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM {nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO {nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO {nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO {nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO {nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA {nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS {nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO {nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO {nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO {nameof(NorvinoPromoPecaModel.Transacao)}
					FROM NORVINO_PROMO_PECA
                   WHERE EMPRESA = :{nameof(NorvinoPromoPecaRequest.Empresa)}
                     AND REVENDA = :{nameof(NorvinoPromoPecaRequest.Revenda)}
                     AND CONTATO = :{nameof(NorvinoPromoPecaRequest.Contato)}
                     {MontaFiltros(request)}";
        return this.DbContext.ObterLista<NorvinoPromoPecaModel>(sql, request, transaction);
    }
    /// <summary>
    /// Returns the ID of the row matching the same filters as ObterNorvinoPromoPeca, read as a
    /// single scalar. ManterRegistro treats a result of zero or less as no stored row and inserts
    /// instead.
    /// </summary>
    public long ObterIdNorvinoPromoPeca(int empresa, int revenda,
                int itemEstoque,
                long? id,
                long? contato = null,
                int? origem = null,
                int? ordemSel = null,
                int? ordem = null,
                int? nroSolicitacao = null,
                int? nroLancamentoSol = null,
                long? nroOrcamento = null,
                int? nroLancamentoOrc = null,
                int? nroOs = null,
                int? nroLancamentoOs = null,
                int? sequencia = null,
                IDbTransaction transaction = null)
    {
        List<string> filtros = MontaFiltros(empresa, revenda, itemEstoque, id, contato, origem, ordemSel, ordem, nroSolicitacao, nroLancamentoSol, nroOrcamento, nroLancamentoOrc, nroOs, nroLancamentoOs, sequencia);
        string sql = $@"SELECT ID
					FROM NORVINO_PROMO_PECA
                    WHERE 
			{string.Join(" AND ", filtros)} ";
        return this.DbContext.ExecuteScalar<long>(sql, new { empresa, revenda, itemEstoque, id, contato, origem, ordemSel, ordem, nroSolicitacao, nroLancamentoSol, nroOrcamento, nroLancamentoOrc, nroOs, nroLancamentoOs, sequencia }, transaction);
    }
    /// <summary>
    /// Builds optional extra conditions for the request-based list query. Each piece starts with
    /// AND because it follows the fixed EMPRESA, REVENDA and CONTATO conditions; with neither field
    /// set nothing is appended and the query is unchanged.
    /// </summary>
    private string MontaFiltros(NorvinoPromoPecaRequest request)
    {
        string filtro = "";
        if (request.NroOs != null)
        {
            filtro += @$" AND NRO_OS = :{nameof(request.NroOs)} ";
        }
        if (request.DtaAplicacao != null)
        {
            // Unlike NroOs, the date goes into the SQL as a literal rather than a bind value;
            // FENLEMEXUtils.DataPSql receives the dialect name chosen by IsSqlServer, so the
            // literal is formatted for SQL Server or Oracle. The cast is only reached after the
            // null check.
            filtro += @$" AND DTA_APLICACAO = {FENLEMEXUtils.DataPSql((DateTime)request.DtaAplicacao, this.DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")} ";
        }
        return filtro;
    }
    /// <summary>
    /// Returns SQL text only; the caller runs it with Empresa, Revenda and Contato values. It joins
    /// each part row to its benefit rows and yields one line per MAP_VERSION and TRANSACAO pair,
    /// with the latest DTA_APLICACAO and DTA_ENVIO of that group.
    /// </summary>
    public string ObterListaNorvinoPromoPecaMapVersionEUltimaDataAplicacao()
    {
        return @$"SELECT UNIQUE LPPP.MAP_VERSION {nameof(NorvinoPromoPecaModel.MapVersion)},
                             LPP.TRANSACAO,
					 		 max(LPP.DTA_APLICACAO) {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
                             max(LPP.DTA_ENVIO) dtaEnvio
						FROM NORVINO_PROMO_PECA LPP
					   INNER JOIN NORVINO_PROMO_PEC_PROMOCAO LPPP ON (LPPP.ID_NORVINO_PROMO_PECA = LPP.ID)
					   WHERE EMPRESA = :{nameof(NorvinoPromoPecaRequest.Empresa)}
						 AND REVENDA = :{nameof(NorvinoPromoPecaRequest.Revenda)}
						 AND CONTATO = :{nameof(NorvinoPromoPecaRequest.Contato)}
					   GROUP BY LPPP.MAP_VERSION, LPP.TRANSACAO ";
    }
    /// <summary>
    /// Returns SQL text for the option chosen under one map version for a contact. COALESCE turns a
    /// missing OPCAO_SELECIONADA into -1, the same value RetornaOpcaoSelecionadaNoAtendimento
    /// returns when no parts are found; the MapVersion placeholder is named after the model
    /// property, so the bind object needs a MapVersion member.
    /// </summary>
    public string ObterOpcaoSelecionadaNorvinoPromoPeca()
    {
        return @$"SELECT UNIQUE COALESCE(LPPP.OPCAO_SELECIONADA,-1) opcaoSelecionada
						FROM NORVINO_PROMO_PECA LPP
					   INNER JOIN NORVINO_PROMO_PEC_PROMOCAO LPPP ON (LPPP.ID_NORVINO_PROMO_PECA = LPP.ID)
					   WHERE LPP.EMPRESA = :{nameof(NorvinoPromoPecaRequest.Empresa)}
						 AND LPP.REVENDA = :{nameof(NorvinoPromoPecaRequest.Revenda)}
						 AND LPP.CONTATO = :{nameof(NorvinoPromoPecaRequest.Contato)}
						 AND LPPP.MAP_VERSION  = :{nameof(NorvinoPromoPecaModel.MapVersion)} ";
    }
    /// <summary>
    /// Returns SQL text listing the part IDs of a contact whose benefit rows carry the given map
    /// version. There is one result line per joined benefit row, so a part with several benefits
    /// under that version appears several times.
    /// </summary>
    public string ObterIdsPecPromocaoSelecionadaNorvinoPromo()
    {
        return @$"SELECT LPP.ID
						FROM NORVINO_PROMO_PECA LPP
					   INNER JOIN NORVINO_PROMO_PEC_PROMOCAO LPPP ON (LPPP.ID_NORVINO_PROMO_PECA = LPP.ID)
					   WHERE LPP.EMPRESA = :{nameof(NorvinoPromoPecaRequest.Empresa)}
						 AND LPP.REVENDA = :{nameof(NorvinoPromoPecaRequest.Revenda)}
						 AND LPP.CONTATO = :{nameof(NorvinoPromoPecaRequest.Contato)}
						 AND LPPP.MAP_VERSION  = :{nameof(NorvinoPromoPecaModel.MapVersion)} ";
    }
    /// <summary>
    /// Loads one row by the Id of the given identifier, which is also the bind source for :Id; the
    /// merging update relies on this to read the stored values.
    /// </summary>
    public NorvinoPromoPecaModel ObterRegistroNorvinoPromoPeca(NorvinoPromoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        string sql = $@"SELECT 
						ID {nameof(NorvinoPromoPecaModel.Id)},
						EMPRESA {nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA {nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE {nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE {nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO {nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM {nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL {nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO {nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL {nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO {nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC {nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS {nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS {nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM {nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO {nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO {nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO {nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO {nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA {nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS {nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO {nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO {nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO {nameof(NorvinoPromoPecaModel.Transacao)}
					FROM NORVINO_PROMO_PECA
					WHERE 
						ID = :{nameof(NorvinoPromoPecaBaseModel.Id)}";
        return this.DbContext.Obter<NorvinoPromoPecaModel>(sql, identificadorRegistro, transaction);
    }

    /// <summary>
    /// Builds the inner query for the highest SEQUENCIA of this table within a company and revenda.
    /// A contact, when given, sets the scope and ordemSel is then ignored; with only ordemSel the
    /// scope is that selection; with neither, every row of the company and revenda counts. It only
    /// returns text, and BuscaBrirazoSequencia embeds it and supplies the bind values.
    /// </summary>
    public static string ObterSqlUltimaSequencia(
                long? contato,
                int? ordemSel = null
    )
    {
        var sql = @$"SELECT COALESCE(MAX(SEQUENCIA),0) sequencia FROM NORVINO_PROMO_PECA 
					WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda ";
        if (contato.HasValue)
        {
            sql += @$" AND CONTATO = :contato ";
        }
        else if (ordemSel.HasValue) 
        { 
            sql += @$" AND ORDEM_SEL = :ordemSel ";
        }
        return sql;
    }
    /// <summary>
    /// The service half of the union always filters CONTATO = :contato; with contato null that
    /// comparison matches no row in SQL, so the service maximum is 0 and only this table's maximum
    /// counts. Example: ordemSel 4, contato null and parts max 2 in that selection gives 3.
    /// </summary>
    public int BuscaBrirazoSequencia(int empresa, int revenda,
                long? contato,
				int? ordemSel = null,
                IDbTransaction transaction = null)
    {
        // The next sequence is one above the highest found in both this table and
        // NORVINO_PROMO_SERVICO, so parts and services of the same contact share one numbering.
        // Example: parts max 3, services max 5, result 6. With both empty the result is 1.
        var sql = @$"SELECT COALESCE(MAX(SEQUENCIA),0) + 1 sequencia
						FROM( {ObterSqlUltimaSequencia(contato, ordemSel)}
						      union
						      SELECT COALESCE(MAX(SEQUENCIA),0) sequencia FROM NORVINO_PROMO_SERVICO 
					           WHERE EMPRESA = :empresa
                                 AND REVENDA = :revenda 
                                 AND CONTATO = :contato) A ";
        return this.DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato, ordemSel }, transaction);
    }
    /// <summary>
    /// Tells whether promotion rows should be written for a company. Two checks in order: the
    /// product key ILP must be released for the company through ChaveMelveLinModulo, and
    /// GER_PARAMETRO_BELTARO_PROMO must hold at least one row for it with both URL_MOTOR and
    /// COMPANY_ID filled. Each Cria and Altera overload that maps business models writes nothing
    /// when this is false.
    /// </summary>
    private bool BeltaroPromoAtivo(int empresa, IDbTransaction transaction = null)
    {
        if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "ILP"))
        { return false; }
        // Coalescing to a single space and comparing with a single space treats a null column and
        // a column holding just one space alike as not filled.
        var sql = $@"SELECT count(0)
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA = :empresa 
                      and coalesce(URL_MOTOR, ' ') != ' '
                      and coalesce(COMPANY_ID, ' ') != ' '";
        if (this.DbContext.ExecuteScalar<int>(sql, new { empresa }, transaction) > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Maps a counter sale item and its discount details into a part row; the contact comes from
    /// AtendeBalcao and Ordem becomes the ORDEM condition of the lookup. PerDesconto is the unit
    /// promotion discount as a percentage of the unit price, passed through Trunca: a discount of
    /// 2.5 on a unit price of 10 gives 2.5 / 10 * 100 = 25, and it is 0 when dadosDoItem is null or
    /// the discount is not positive. The row goes through ManterRegistro, so an existing match is
    /// updated. The return value is always an empty string.
    /// </summary>
    public string CriaRegistroNorvinoPromoPeca(SelPecaPaiInsereNaSelecaoModel dadosDoItem, PecPecaBalcaoModel item, IDbTransaction transaction = null)
    {
        if (BeltaroPromoAtivo(item.Empresa, transaction))
        {
            var registro = new NorvinoPromoPecaModel()
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Contato = (long)item.AtendeBalcao,
                ItemEstoque = item.ItemEstoque,
                Ordem = item.Ordem,
                Quantidade = (double)item.Quantidade,
                ValDesconto = dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.DescontoTotal,
                PerDesconto = (dadosDoItem is not null && dadosDoItem.dadosDoItem.DescontoUnitarioBeltaroPromo > 0) ? ((double)(dadosDoItem.dadosDoItem.DescontoUnitarioBeltaroPromo / dadosDoItem.dadosDoItem.ValorUnitario * 100)).Trunca() : 0,
                IdLogInclusao = dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog,
            };

            // Benefits, option and map version all come from the same selected option; when the
            // null-conditional chain breaks, beneficios is null and no benefit rows are written.
            ManterRegistro(registro, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, transaction);
        }
        return "";
    }
    /// <summary>
    /// Upserts one part row and rewrites its benefit rows. The lookup uses every key field set on
    /// registro, so callers decide the match by what they fill in; a positive registro.Id makes the
    /// lookup go by Id alone.
    /// </summary>
    public void ManterRegistro(NorvinoPromoPecaModel registro, List<BeltaroPromoBeneficioItemModel> beneficios, int? opcao, string mapVersion, IDbTransaction transaction = null)
    {
        // NroOs is hidden during the lookup only: with it null MontaFiltros adds no NRO_OS
        // condition, so a row stored before the service order number was set is still found. It is
        // restored before the write so the insert or merge carries it.
        var nroOs = registro.NroOs;
        registro.NroOs = null;
        var idBeltaroPromoProcao = ObterRegistroIdNorvinoPromoPeca(registro, transaction);
        registro.NroOs = nroOs;
        // Zero or less from the lookup means no match and leads to an insert; anything above zero
        // is the stored ID to update.
        if (idBeltaroPromoProcao <= 0)
        {
            // The insert assigns registro.Id, which the benefit rows on the next line use as their
            // parent key, so these two calls must stay in this order.
            CriaRegistroNorvinoPromoPeca(registro, transaction);
            GravaRegistroNorvinoPromoPecPromocao(beneficios, opcao, mapVersion, registro.Id, transaction);
        }
        else
        {
            // The update resolves to the merging overload, because its second argument is a
            // transaction and not an identifier; it rereads the stored row by this Id and keeps
            // its existing links.
            registro.Id = idBeltaroPromoProcao;
            AlteraRegistroNorvinoPromoPeca(registro, transaction);
            //Precisa excluir antes pois o que ta vindo do motor é sempre a nova opção e o mapversion, dessa forma sempre vai inserir no registro antigo
            norvinoPromoPecPromocaoModulo.ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(registro.Id, transaction);
            GravaRegistroNorvinoPromoPecPromocao(beneficios, opcao, mapVersion, registro.Id, transaction);
        }
    }
    /// <summary>
    /// Passes every key field of the model to ObterIdNorvinoPromoPeca, Id included, so the
    /// MontaFiltros rules apply unchanged: a positive Id decides alone and a null Ordem means ORDEM
    /// IS NULL.
    /// </summary>
    public long ObterRegistroIdNorvinoPromoPeca(NorvinoPromoPecaModel registro, IDbTransaction transaction = null)
    {
        return ObterIdNorvinoPromoPeca(
            registro.Empresa, registro.Revenda, registro.ItemEstoque, registro.Id, registro.Contato,
            registro.Origem, registro.OrdemSel, registro.Ordem, registro.NroSolicitacao, registro.NroLancamentoSol, registro.NroOrcamento, registro.NroLancamentoOrc,
            registro.NroOs, registro.NroLancamentoOs, registro.Sequencia, transaction);
    }
    /// <summary>
    /// Writes one child row per benefit, each linked to idNorvinoPromoPeca and stamped with the
    /// same option and map version. A null list returns at once and an empty list writes nothing
    /// because the loop does not run.
    /// </summary>
    private void GravaRegistroNorvinoPromoPecPromocao(List<BeltaroPromoBeneficioItemModel> beneficios, int? opcao, string mapVersion, long idNorvinoPromoPeca, IDbTransaction transaction = null)
    {
        if (beneficios is null)
        { return; }
        foreach (var beneficio in beneficios)
        {
            norvinoPromoPecPromocaoModulo.CriaRegistroNorvinoPromoPecPromocao(new NorvinoPromoPecPromocaoModel
            {
                IdNorvinoPromoPeca = idNorvinoPromoPeca,
                ValDesconto = beneficio.Valor,
                PerDesconto = beneficio.Percentual,
                Beneficio = beneficio.Beneficio,
                TipoBeneficio = beneficio.TipoBeneficio,
                Promocao = beneficio.Promocao,
                OpcaoSelecionada = opcao,
                MapVersion = mapVersion,
                Mensagem = beneficio.Mensagem
            }, transaction);
        }
    }
    /// <summary>
    /// Workshop request variant: links the row to the solicitation number and its line, and to the
    /// service order number and line when given. Nothing is written without an active promotion
    /// setup or when selPecaPaiInsereNaSelecao is null. Ordem stays unset, so the lookup only
    /// matches rows with a null ORDEM. Always returns an empty string.
    /// </summary>
    public string CriaRegistroNorvinoPromoPeca(OfiPecaSolicitadaModel ofiPecaSolicitada,
            SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecao, int? nroOs, int? nroLancamentoOs, IDbTransaction transaction = null)
    {
        if (BeltaroPromoAtivo(ofiPecaSolicitada.Empresa, transaction))
        {
            if (selPecaPaiInsereNaSelecao is not null)
            {
                var registro = new NorvinoPromoPecaModel()
                {
                    Empresa = ofiPecaSolicitada.Empresa,
                    Revenda = ofiPecaSolicitada.Revenda,
                    Contato = (long)ofiPecaSolicitada.Contato,
                    NroSolicitacao = ofiPecaSolicitada.NroSolicitacao,
                    NroLancamentoSol = ofiPecaSolicitada.NroLancamento,
                    ItemEstoque = (int)ofiPecaSolicitada.ItemEstoque,
                    Quantidade = (double)(double)ofiPecaSolicitada.Quantidade,
                    ValDesconto = selPecaPaiInsereNaSelecao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.DescontoTotal,
                    PerDesconto = ((double)(selPecaPaiInsereNaSelecao.dadosDoItem.DescontoUnitarioBeltaroPromo > 0 ? selPecaPaiInsereNaSelecao.dadosDoItem.DescontoUnitarioBeltaroPromo / selPecaPaiInsereNaSelecao.dadosDoItem.ValorUnitario * 100 : 0)).Trunca(),
                    IdLogInclusao = selPecaPaiInsereNaSelecao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog,
                    NroOs = nroOs,
                    NroLancamentoOs = nroLancamentoOs,
                };
                ManterRegistro(registro, selPecaPaiInsereNaSelecao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, selPecaPaiInsereNaSelecao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, selPecaPaiInsereNaSelecao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, transaction);
            }
        }
        return "";
    }
    /// <summary>
    /// Inserts a prepared row after filling what the table needs first: a new ID, a sequence, the
    /// application date and the status. The model is changed in place, so afterwards registro.Id
    /// holds the new key. Returns a message telling whether a row was written.
    /// </summary>
    public string CriaRegistroNorvinoPromoPeca(NorvinoPromoPecaModel registro, IDbTransaction transaction = null, bool ignoraSequencia = true)
    {
        // The next ID comes from FuncoesGerais.BuscaProximoNumeroTran for table
        // NORVINO_PROMO_PECA, column ID, run inside the caller's transaction.
        registro.Id = (long)new FuncoesGerais(this.DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_PECA", "ID", 1, "", 0, transaction);
        // The condition reduces to no sequence yet or ignoraSequencia true, so with the default a
        // supplied sequence is always replaced by BuscaBrirazoSequencia's result. Example:
        // Sequencia 4 with ignoraSequencia false keeps 4; with true it becomes the shared maximum
        // plus one.
        if (!registro.Sequencia.HasValue || (registro.Sequencia.HasValue & ignoraSequencia))
        { registro.Sequencia = BuscaBrirazoSequencia(registro.Empresa, registro.Revenda, registro.Contato, registro.OrdemSel, transaction); }
        if (!registro.DtaAplicacao.HasValue)
        { registro.DtaAplicacao = DateTime.Now; }
        // A null or empty status becomes sales, the same value the Altera overloads set
        // explicitly.
        if (string.IsNullOrEmpty(registro.Status))
        { registro.Status = "sales"; }
        var sql = $@"INSERT INTO NORVINO_PROMO_PECA (
					ID,
					EMPRESA,
					REVENDA,
					ITEM_ESTOQUE,
					QUANTIDADE,
					CONTATO,
					ORIGEM,
					ORDEM_SEL,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO_SOL,
					NRO_ORCAMENTO,
					NRO_LANCAMENTO_ORC,
					NRO_OS,
					NRO_LANCAMENTO_OS,
					ORDEM,
					PER_DESCONTO,
					VAL_DESCONTO,
					DTA_APLICACAO,
					DTA_ATUALIZACAO,
					DTA_ENVIO,
					SEQUENCIA,
					STATUS,
					ID_LOG_INCLUSAO,
					ID_LOG_ENVIO,
					TRANSACAO)
					VALUES (
					:{nameof(NorvinoPromoPecaModel.Id)},
					:{nameof(NorvinoPromoPecaModel.Empresa)},
					:{nameof(NorvinoPromoPecaModel.Revenda)},
					:{nameof(NorvinoPromoPecaModel.ItemEstoque)},
					:{nameof(NorvinoPromoPecaModel.Quantidade)},
					:{nameof(NorvinoPromoPecaModel.Contato)},
					:{nameof(NorvinoPromoPecaModel.Origem)},
					:{nameof(NorvinoPromoPecaModel.OrdemSel)},
					:{nameof(NorvinoPromoPecaModel.NroSolicitacao)},
					:{nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
					:{nameof(NorvinoPromoPecaModel.NroOrcamento)},
					:{nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
					:{nameof(NorvinoPromoPecaModel.NroOs)},
					:{nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
					:{nameof(NorvinoPromoPecaModel.Ordem)},
					:{nameof(NorvinoPromoPecaModel.PerDesconto)},
					:{nameof(NorvinoPromoPecaModel.ValDesconto)},
					:{nameof(NorvinoPromoPecaModel.DtaAplicacao)},
					:{nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
					:{nameof(NorvinoPromoPecaModel.DtaEnvio)},
					:{nameof(NorvinoPromoPecaModel.Sequencia)},
					:{nameof(NorvinoPromoPecaModel.Status)},
					:{nameof(NorvinoPromoPecaModel.IdLogInclusao)},
					:{nameof(NorvinoPromoPecaModel.IdLogEnvio)},
                    :{nameof(NorvinoPromoPecaModel.Transacao)})";
        // The affected-row count from Execute decides the message; no exception is caught here,
        // unlike in the update and delete methods.
        if (this.DbContext.Execute(sql, registro, transaction) > 0)
        {
            return "Registro gravado com sucesso";
        }
        return "Nenhum registro foi gravado";
    }
    /// <summary>
    /// Counter sale update with the same mapping as the counter sale create overload plus Status
    /// sales; on the update path that status replaces the stored one, since the merge copies any
    /// non-empty status. PerDesconto is 0 when dadosDoItem or its inner dadosDoItem is null or the
    /// unit discount is not positive. It goes through ManterRegistro too, so it inserts when no row
    /// matches.
    /// </summary>
    public string AlteraRegistroNorvinoPromoPeca(SelPecaPaiInsereNaSelecaoModel dadosDoItem, PecPecaBalcaoModel item, IDbTransaction transaction = null)
    {
        if (BeltaroPromoAtivo(item.Empresa, transaction))
        {
            var registro = new NorvinoPromoPecaModel()
            {
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Contato = (long)item.AtendeBalcao,
                ItemEstoque = item.ItemEstoque,
                Ordem = item.Ordem,
                Status = "sales",
                Quantidade = (double)item.Quantidade,
                ValDesconto = dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.DescontoTotal,
                PerDesconto = (dadosDoItem?.dadosDoItem?.DescontoUnitarioBeltaroPromo > 0 ? ((double)(dadosDoItem.dadosDoItem.DescontoUnitarioBeltaroPromo / dadosDoItem.dadosDoItem.ValorUnitario * 100)).Trunca() : (double)0),
                IdLogInclusao = dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog
            };
            ManterRegistro(registro, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, dadosDoItem?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, transaction);
        }
        return "";
    }
    /// <summary>
    /// Workshop request update: nothing is written without an active promotion setup or without
    /// peca. A null ItemEstoque becomes 0, which MontaFiltros then leaves out of the lookup.
    /// DtaAplicacao is set to now but only reaches the table on insert, because the merge copies no
    /// dates. No service order number is set, so NRO_OS is neither filtered nor changed.
    /// </summary>
    public string AlteraRegistroNorvinoPromoPeca(OfiPecaSolicitadaModel ofiPecaSolicitada, SelPecaPaiInsereNaSelecaoModel peca, IDbTransaction transaction = null)
    {
        if (BeltaroPromoAtivo(ofiPecaSolicitada.Empresa, transaction))
        {
            if (peca is not null)
            {
                var registro = new NorvinoPromoPecaModel()
                {
                    Empresa = ofiPecaSolicitada.Empresa,
                    Revenda = ofiPecaSolicitada.Revenda,
                    Contato = (long)ofiPecaSolicitada.Contato,
                    ItemEstoque = (int)(ofiPecaSolicitada.ItemEstoque??0),
                    Quantidade = (double)(double)ofiPecaSolicitada.Quantidade,
                    ValDesconto = peca.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.DescontoTotal,
                    PerDesconto = ((double)(peca.dadosDoItem.DescontoUnitarioBeltaroPromo > 0 ? peca.dadosDoItem.DescontoUnitarioBeltaroPromo / peca.dadosDoItem.ValorUnitario * 100 : 0)).Trunca(),
                    DtaAplicacao = DateTime.Now,
                    Status = "sales",
                    IdLogInclusao = peca.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog,
                    NroSolicitacao = (int)ofiPecaSolicitada.NroSolicitacao,
                    NroLancamentoSol = (int)ofiPecaSolicitada.NroLancamento
                };
                ManterRegistro(registro, peca.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, peca.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, peca.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, transaction);
            }
        }
        return "";
    }
    /// <summary>
    /// Selection variant: keyed by selection order (OrdemSel), origin and item counter (Sequencia)
    /// rather than by contact. No contact is set, so the lookup has no CONTATO condition, and the
    /// positive Sequencia adds SEQUENCIA = :sequencia to it; Ordem is unset, so only rows with a
    /// null ORDEM match. Nothing is written without an active promotion setup or when dadosOperacao
    /// is null.
    /// </summary>
    public string AlteraRegistroNorvinoPromoPeca(SelPecaPaiSelectionModel registro, SelPecaPaiInsereNaSimulacaoModel dadosOperacao, bool ignoraSequencia = true, IDbTransaction transaction = null)
    {
        if (BeltaroPromoAtivo(registro.Empresa, transaction))
        {
            if (dadosOperacao is not null)
            {
                var registroNorvinoPromoPeca = new NorvinoPromoPecaModel()
                {
                    Empresa = registro.Empresa,
                    Revenda = registro.Revenda,
                    OrdemSel = registro.Ordem,
                    Origem = registro.Origem,
                    Status = "sales",
                    Sequencia = registro.ContadorItem,
                    ItemEstoque = registro.ItemEstoque,
                    Quantidade = (double)registro.Quantidade,
                    ValDesconto = dadosOperacao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.DescontoTotal,
                    PerDesconto = ((double)((double)(dadosOperacao.dadosDoItem.DescontoUnitarioBeltaroPromo > 0 ? dadosOperacao.dadosDoItem.DescontoUnitarioBeltaroPromo / dadosOperacao.dadosDoItem.ValorUnitario * 100 : 0)).Trunca()),
                    IdLogInclusao = dadosOperacao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog
                };
                ManterRegistro(registroNorvinoPromoPeca, dadosOperacao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, dadosOperacao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, dadosOperacao.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, transaction);
            }
        }
        return "";
    }
    /// <summary>
    /// Entry for callers that already hold a model and the option's benefits; it goes straight to
    /// ManterRegistro without the BeltaroPromoAtivo check the mapping overloads make.
    /// </summary>
    public void AlteraRegistroNorvinoPromoPeca(NorvinoPromoPecaModel promoPeca, List<BeltaroPromoBeneficioItemModel> beneficios, int opcao, string mapVersion, IDbTransaction transaction = null)
    {
        ManterRegistro(promoPeca, beneficios, opcao, mapVersion, transaction);
    }
    /// <summary>
    /// Merges incoming values into the row read by dados.Id and saves it. Link fields (contact,
    /// selection order, order, origin, solicitation, quote and service order numbers with their
    /// lines) are filled only when the stored value is null or not positive and the incoming one is
    /// positive, so this merge never changes a link already stored. Example: stored NroOs null and
    /// incoming 120 sets 120; stored 120 and incoming 130 keeps 120.
    /// </summary>
    public string AlteraRegistroNorvinoPromoPeca(NorvinoPromoPecaModel dados, IDbTransaction transaction = null, bool ignoraSequencia = true)
    {
        var registro = ObterRegistroNorvinoPromoPeca(new NorvinoPromoPecaBaseModel { Id = dados.Id }, transaction);
        if (dados.Contato > 0)
        {
            if ((registro.Contato ?? 0) <= 0)
                registro.Contato = dados.Contato;
        }
        // ItemEstoque works differently: any positive incoming item replaces the stored one as
        // long as the stored value is zero or more.
        if (dados.ItemEstoque > 0 && registro.ItemEstoque >= 0)
        {
            registro.ItemEstoque = dados.ItemEstoque;
        }
        if (dados.OrdemSel > 0)
        {
            if ((registro.OrdemSel ?? 0) <= 0)
                registro.OrdemSel = dados.OrdemSel;
        }
        if (dados.Ordem > 0)
        {
            if ((registro.Ordem ?? 0) <= 0)
                registro.Ordem = dados.Ordem;
        }
        if (dados.Origem > 0)
        {
            if ((registro.Origem ?? 0) <= 0)
                registro.Origem = dados.Origem;
        }
        if (dados.NroSolicitacao > 0)
        {
            if ((registro.NroSolicitacao ?? 0) <= 0)
                registro.NroSolicitacao = dados.NroSolicitacao;
        }
        if (dados.NroLancamentoSol > 0)
        {
            if ((registro.NroLancamentoSol ?? 0) <= 0)
                registro.NroLancamentoSol = dados.NroLancamentoSol;
        }
        if (dados.NroOrcamento > 0)
        {
            if ((registro.NroOrcamento ?? 0) <= 0)
                registro.NroOrcamento = dados.NroOrcamento;
        }
        if (dados.NroLancamentoOrc > 0)
        {
            if ((registro.NroLancamentoOrc ?? 0) <= 0)
                registro.NroLancamentoOrc = dados.NroLancamentoOrc;
        }
        if (dados.NroOs > 0)
        {
            if ((registro.NroOs ?? 0) <= 0)
                registro.NroOs = dados.NroOs;
        }
        if (dados.NroLancamentoOs > 0)
        {
            if ((registro.NroLancamentoOs ?? 0) <= 0)
                registro.NroLancamentoOs = dados.NroLancamentoOs;
        }
        // A status is copied only when non-empty, so callers that leave it blank keep the stored
        // one.
        if (!string.IsNullOrEmpty(dados.Status))
        { registro.Status = dados.Status; }
        // Quantity, discount value, discount percentage and inclusion log are always replaced,
        // even by nulls. Sequence, application date and the send fields DTA_ENVIO, ID_LOG_ENVIO
        // and TRANSACAO are not copied and keep their stored values.
        registro.Quantidade = dados.Quantidade;
        registro.ValDesconto = dados.ValDesconto;
        registro.PerDesconto = dados.PerDesconto;
        registro.IdLogInclusao = dados.IdLogInclusao;
        // The identifier carries the stored Id for the final UPDATE, which writes the merged model
        // back in full.
        return AlteraRegistroNorvinoPromoPeca(registro, new() { Id = registro.Id }, transaction);
    }
    /// <summary>
    /// Writes every column from registro, except ID, to the row located by the OriginalId member of
    /// NorvinoPromoPecaUpdateModel, which is built from registro and identificadorRegistro. A null
    /// field on registro becomes a null column, so callers that want to keep stored values must
    /// pass a merged model, as the merging overload does.
    /// </summary>
    public string AlteraRegistroNorvinoPromoPeca(NorvinoPromoPecaModel registro, NorvinoPromoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        // The update time is set on the model itself before binding, so the caller's object
        // carries it afterwards.
        registro.DtaAtualizacao = DateTime.Now;
        string sql = $@"UPDATE NORVINO_PROMO_PECA SET 
						EMPRESA = :{nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA = :{nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE = :{nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE = :{nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO = :{nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM = :{nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL = :{nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO = :{nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL = :{nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO = :{nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC = :{nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS = :{nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS = :{nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM = :{nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO = :{nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO = :{nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO = :{nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO = :{nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO = :{nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA = :{nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS = :{nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO = :{nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO = :{nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO = :{nameof(NorvinoPromoPecaModel.Transacao)}
					WHERE
						ID = :{nameof(NorvinoPromoPecaUpdateModel.OriginalId)}";
        try
        {
            if (this.DbContext.Execute(sql, new NorvinoPromoPecaUpdateModel(registro, identificadorRegistro), transaction) > 0)
            {
                return "Registro atualizado com sucesso";
            }
            return "Nenhum registro foi atualizado";
        }
        catch (Exception ex)
        {
            // Any database error is rethrown as BeltaroException with code 412 and the full text
            // of the original exception appended to the message.
            throw new BeltaroException($"Erro ao atualizar registro na tabela 'NORVINO_PROMO_PECA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
        }
    }
    /// <summary>
    /// Sets one status on every row of a contact within a company and revenda, whatever their item
    /// or line, and stamps the update time. The message tells only whether at least one row
    /// changed, not how many.
    /// </summary>
    public string AlteraStatusNorvinoPromoPeca(int empresa, int revenda, long contato, string status, IDbTransaction transaction = null)
    {
        string sql = $@"UPDATE NORVINO_PROMO_PECA SET 
						DTA_ATUALIZACAO = :dtaAtualizacao,
						STATUS = :status
					WHERE EMPRESA = :empresa
						AND REVENDA = :revenda
						AND CONTATO = :contato ";
        try
        {
            var result = this.DbContext.Execute(sql, new
            {
                dtaAtualizacao = DateTime.Now,
                empresa,
                revenda,
                contato,
                status
            }, transaction);
            if (result > 0)
            {
                return "Registro atualizado com sucesso";
            }
            return "Nenhum registro foi atualizado";
        }
        catch (Exception ex)
        {
            throw new BeltaroException($"Erro ao atualizar status na tabela 'NORVINO_PROMO_PECA'." + ex.ToString(), "", null, 412);
        }
    }
    /// <summary>
    /// Builds, but does not run, the UPDATE that records a send (date, status, send log ID and
    /// transaction) for a list of IDs. The caller binds DtaEnvio, Status, IdLogEnvio and Transacao
    /// by those names.
    /// </summary>
    public string AtualizaLogEnvio(string ids)
    {
        // The ID list goes into the SQL text rather than a bind value, so only entries that parse
        // as long survive: split on commas, trimmed, the rest dropped. Example: "10, 11,x" becomes
        // "10,11".
        var idsValidos = string.Join(",", (ids ?? "").Split(',').Select(x => x.Trim()).Where(x => long.TryParse(x, out _)));
        var sql = $@"UPDATE NORVINO_PROMO_PECA SET
						DTA_ENVIO = :{nameof(NorvinoPromoPecaModel.DtaEnvio)},
						STATUS = :{nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_ENVIO = :{nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO = :{nameof(NorvinoPromoPecaModel.Transacao)}
					WHERE
						ID in ({idsValidos})";
        return sql;
    }
    /// <summary>
    /// Deletes every row matching the filters and returns their IDs in the order they were read.
    /// The MontaFiltros rules apply: a positive id selects only that row, and a null ordem limits
    /// the match to rows with a null ORDEM.
    /// </summary>
    public List<long> ExcluiRegistroNorvinoPromoPeca(int empresa, int revenda,
                int itemEstoque,
                long? id = null,
                long? contato = null,
                int? origem = null,
                int? ordemSel = null,
                int? ordem = null,
                int? nroSolicitacao = null,
                int? nroLancamentoSol = null,
                long? nroOrcamento = null,
                int? nroLancamentoOrc = null,
                int? nroOs = null,
                int? nroLancamentoOs = null,
                int? sequencia = null,
                IDbTransaction transaction = null)
    {
        // With a contact the sequence is dropped from the filter, so all matching rows of that
        // contact are deleted whatever their sequence.
        if (contato != null)
        { sequencia = null; }
        List<NorvinoPromoPecaModel> registros = ObterNorvinoPromoPeca(empresa, revenda, itemEstoque, id, contato, origem, ordemSel, ordem, nroSolicitacao, nroLancamentoSol, nroOrcamento, nroLancamentoOrc, nroOs, nroLancamentoOs, sequencia, transaction);
        List<long> lista = new();
        foreach (var registro in registros)
        {
            lista.Add(registro.Id);
            // Each row is deleted through the single-ID overload, so its benefit rows are removed
            // before it.
            ExcluiRegistroNorvinoPromoPeca(registro.Id, transaction);
        }
        return lista;
    }
    /// <summary>
    /// Deletes one row by ID after its benefit rows. Returns a message with the affected count, and
    /// a not-deleted message rather than an error when no row had that ID.
    /// </summary>
    public string ExcluiRegistroNorvinoPromoPeca(long Id, IDbTransaction transaction = null)
    {
        string sql = $@"DELETE FROM NORVINO_PROMO_PECA WHERE ID = :{nameof(NorvinoPromoPecaModel.Id)}";
        try
        {
            //excluo o registro A(linha) antes do B(cabecalho) por causa da chave estrangeira
            norvinoPromoPecPromocaoModulo.ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(Id, transaction);
            var result = this.DbContext.Execute(sql, new NorvinoPromoPecaModel { Id = Id }, transaction);
            if (result > 0)
            {
                return $"{result} registro(s) excluído(s) com sucesso";
            }
            return "Nenhum registro foi excluído.";
        }
        catch (Exception ex)
        {
            // Failures, including those of the child deletion, come back as BeltaroException with
            // code 412 and the original exception text.
            throw new BeltaroException($"Erro ao excluir registro na tabela 'NORVINO_PROMO_PECA'." + ex.ToString(), null, 412);
        }
    }
    /// <summary>
    /// Returns a SELECT for the promotion row of one selected item, choosing the key columns by
    /// codigoOrigem. All values, company and revenda included, are written into the SQL text
    /// instead of being bound, so the caller runs it without parameters. Every branch starts from
    /// the same column list and company and revenda conditions.
    /// </summary>
    public string ItemSelecionadoBeltaroPromo(int codigoOrigem, ParametrosSelecaoPecasModel filtro, SelPecaPaiDadosOrigemParaSelecao item, int numeroDeOrdem, int contadorItem)
    {
        var filtroBasico = $@"SELECT 
						ID {nameof(NorvinoPromoPecaModel.Id)},
						EMPRESA {nameof(NorvinoPromoPecaModel.Empresa)},
						REVENDA {nameof(NorvinoPromoPecaModel.Revenda)},
						ITEM_ESTOQUE {nameof(NorvinoPromoPecaModel.ItemEstoque)},
						QUANTIDADE {nameof(NorvinoPromoPecaModel.Quantidade)},
						CONTATO {nameof(NorvinoPromoPecaModel.Contato)},
						ORIGEM {nameof(NorvinoPromoPecaModel.Origem)},
						ORDEM_SEL {nameof(NorvinoPromoPecaModel.OrdemSel)},
						NRO_SOLICITACAO {nameof(NorvinoPromoPecaModel.NroSolicitacao)},
						NRO_LANCAMENTO_SOL {nameof(NorvinoPromoPecaModel.NroLancamentoSol)},
						NRO_ORCAMENTO {nameof(NorvinoPromoPecaModel.NroOrcamento)},
						NRO_LANCAMENTO_ORC {nameof(NorvinoPromoPecaModel.NroLancamentoOrc)},
						NRO_OS {nameof(NorvinoPromoPecaModel.NroOs)},
						NRO_LANCAMENTO_OS {nameof(NorvinoPromoPecaModel.NroLancamentoOs)},
						ORDEM {nameof(NorvinoPromoPecaModel.Ordem)},
						PER_DESCONTO {nameof(NorvinoPromoPecaModel.PerDesconto)},
						VAL_DESCONTO {nameof(NorvinoPromoPecaModel.ValDesconto)},
						DTA_APLICACAO {nameof(NorvinoPromoPecaModel.DtaAplicacao)},
						DTA_ATUALIZACAO {nameof(NorvinoPromoPecaModel.DtaAtualizacao)},
						DTA_ENVIO {nameof(NorvinoPromoPecaModel.DtaEnvio)},
						SEQUENCIA {nameof(NorvinoPromoPecaModel.Sequencia)},
						STATUS {nameof(NorvinoPromoPecaModel.Status)},
						ID_LOG_INCLUSAO {nameof(NorvinoPromoPecaModel.IdLogInclusao)},
						ID_LOG_ENVIO {nameof(NorvinoPromoPecaModel.IdLogEnvio)},
						TRANSACAO {nameof(NorvinoPromoPecaModel.Transacao)}
					FROM NORVINO_PROMO_PECA 
                   WHERE EMPRESA = {filtro.Empresa}
                     AND REVENDA = {filtro.Revenda} ";

        switch (codigoOrigem)
        {
            // Origin 7 finds the row by selection order, stock item and item counter, the
            // ORDEM_SEL, ITEM_ESTOQUE and SEQUENCIA columns the selection overload of
            // AlteraRegistroNorvinoPromoPeca fills.
            case 7: return $@"{filtroBasico}
                            AND ORDEM_SEL = {numeroDeOrdem}
                            AND ITEM_ESTOQUE = {item.ItemEstoque}
                            AND SEQUENCIA = {contadorItem}
                        ";
            // These origins match by contact and solicitation, with the item's ContadorItem
            // compared to NRO_LANCAMENTO_SOL. filtro.Solicitacao must have a value, since .Value
            // on an empty nullable throws InvalidOperationException.
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 24:
            case 27:
            case 28:
                return $@"{filtroBasico}
                            AND CONTATO = {filtro.Contato}
                            AND NRO_LANCAMENTO_SOL = {item.ContadorItem}
                            AND NRO_SOLICITACAO = {filtro.Solicitacao.Value}
                        ";
            // These origins match by ORDEM, again taken from the item's ContadorItem, and by stock
            // item; the contact condition is added only when filtro.Contato has a value.
            case 32:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:
                return $@"{filtroBasico}
                            AND ORDEM = {item.ContadorItem}
                            AND ITEM_ESTOQUE = {item.ItemEstoque}
                            {(filtro.Contato.HasValue ? $"AND CONTATO = {filtro.Contato}" : "")}
                        ";
            // Other origins get a fixed ID comparison appended, so the caller still receives
            // runnable SQL for them.
            default:
                return $@"{filtroBasico}
                      AND ID = -999";
        }
    }

    /// <summary>
    /// Tells whether any benefit row of the contact's parts carries a map version other than
    /// mapVersion. Origin 7 filters ORIGEM = 7, any other origin passes 0, which MontaFiltros
    /// skips; itemEstoque and id are 0 so neither narrows the search, and ordem is not passed, so
    /// only rows with a null ORDEM are checked.
    /// </summary>
    public bool VerificaSeExisteMapVersionDifenrenteNoAtendimento(BeltaroPromoBaseRequest request, string mapVersion, IDbTransaction transaction = null)
    {
        // The ?? new() guards against a null list; with no rows the answer is false without
        // querying the benefit table.
        var registros = ObterNorvinoPromoPeca(request.Empresa, request.Revenda, 0, 0, request.Contato, request.CodigoOrigem == 7 ? 7 : 0, request.OrdemSel, transaction: transaction) ?? new();
        if (registros.Count <= 0)
        { return false; }
        // IDs are joined as a comma list, for example 5,8,13, for the benefit module, whose count
        // above zero means a different version exists.
        var ids = string.Join(",", registros.Select(x => x.Id));
        return norvinoPromoPecPromocaoModulo.ExisteMapVersionDifenrenteNoAtendimento(ids, mapVersion, transaction) > 0;
    }

    /// <summary>
    /// <para>Desconsidera a peça que esta sendo trocada no filtro aqui, pois irá o Ids que estão na sequencia dessa peça.</para>
    /// <para>Caso for realizar uma alteração/Troca de peças, deve atentar-se a desconsiderar a peça que requer a alteração/Troca
    /// e pegar os Id's da nova peça solicitada para alteração/Troca, pois ela deverá ser inserisa na exatamente na mesma sequencia da peça a qual esta 
    /// sendo substituida.</para>
    /// </summary>
    /// <param name="request">Dados da requisição</param>
    public List<long> ObterIdsAtendimentoNorvinoPromoPecaDesconsiderandoPecaSelecionada(BeltaroPromoBaseRequest request, IDbTransaction transaction = null)
    {
        // Conditions are added only for positive request values; their placeholders use the
        // request's property names because the request itself is the bind object.
        List<string> filtros = new List<string>();
        if (request.Empresa > 0)
        {
            filtros.Add($" EMPRESA = :Empresa ");
        }
        if (request.Revenda > 0)
        {
            filtros.Add($" REVENDA = :Revenda ");
        }
        if (request.Contato > 0)
        {
            filtros.Add($" CONTATO = :Contato ");
        }
        // The selection conditions apply only when CodigoOrigem is 7; any other origin adds
        // nothing here.
        if ((request.CodigoOrigem == 7 ? 7 : 0) > 0)
        {
            filtros.Add($" ORIGEM = :CodigoOrigem ");

            if (request.OrdemSel > 0 && request.ItemSel > 0)
            {
                // With both values present one combined condition drops every row whose ORDEM_SEL
                // or SEQUENCIA equals the request's values. Example: OrdemSel 3 and ItemSel 2
                // exclude a row with ORDEM_SEL 3 and SEQUENCIA 5 as well as one with ORDEM_SEL 4
                // and SEQUENCIA 2.
                filtros.Add($" (ORDEM_SEL != :OrdemSel AND SEQUENCIA != :ItemSel)");
            }
            else
            {
                if(request.OrdemSel > 0)
                {
                    filtros.Add($" ORDEM_SEL != :OrdemSel ");
                }
                
                if(request.ItemSel > 0)
                {
                    // With only ItemSel the entries with the same sequence are excluded,
                    // as in the combined case above.
                    filtros.Add($" SEQUENCIA != :ItemSel ");
                }
            }
        }
        // For origin 32 the rows of the request's Ordem line are left out.
        if (request.CodigoOrigem == 32 && request.Ordem > 0)
        {
            filtros.Add($" ORDEM != :Ordem ");
        }
        // With a part and both solicitation values, rows matching that solicitation number or that
        // line number are left out, in the same combined form as the selection condition.
        if(request.Peca != null && request.NroSolicitacao > 0 && request.NroLancamentoSol > 0)
        {
            filtros.Add($" (NRO_SOLICITACAO != :NroSolicitacao AND NRO_LANCAMENTO_SOL != :NroLancamentoSol) ");
        }
        // The same combined form for service order number and line, applied whenever both are
        // positive, with or without a part.
        if (request.NroOs > 0 && request.NroLancamentoOs > 0)
        {
            filtros.Add($" (NRO_OS != :NroOs AND NRO_LANCAMENTO_OS != :NroLancamentoOs) ");
        }

        string sql = $@"SELECT ID
					FROM NORVINO_PROMO_PECA
                    WHERE 
			{string.Join(" AND ", filtros)} ";

        // Returns one ID per remaining row, the contact's other parts that
        // RetornaOpcaoSelecionadaNoAtendimento inspects.
        return this.DbContext.ObterListaScalar<long>(sql, request, transaction);
    }

    /// <summary>
    /// Returns the option already chosen under mapVersion for the contact's other parts, or -1 when
    /// none remain; -1 is also what the SQL of ObterOpcaoSelecionadaNorvinoPromoPeca yields for no
    /// option.
    /// </summary>
    public int RetornaOpcaoSelecionadaNoAtendimento(BeltaroPromoBaseRequest request, string mapVersion, IDbTransaction transaction = null)
    {
        var idPecasAtendimento = ObterIdsAtendimentoNorvinoPromoPecaDesconsiderandoPecaSelecionada(request, transaction) ?? new();

        if (idPecasAtendimento.Count <= 0)
        { return -1; }

        // The IDs reach the benefit module as one comma-separated string, for example 21,22,30.
        var ids = string.Join(",", idPecasAtendimento);
        return norvinoPromoPecPromocaoModulo.RetornaOpcaoSelecionada(ids, mapVersion, transaction);
    }
}
