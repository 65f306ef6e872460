/*
 * Reads and writes rows of OFI_SERVICO_SOLICITADO through the DbContext inherited from BaseModulo.
 * Each row is a requested-service line keyed by empresa, revenda, contato, solicitation number and
 * launch number. Queries map aliased columns onto model properties, and some add filter fragments
 * built from optional arguments to the SQL text; writes bind model properties or anonymous objects
 * by parameter name. Most methods take an optional transaction and hand it straight to DbContext,
 * so the caller decides how writes are grouped; TrocarServicoAtendimento opens its own when none
 * is given. The insert and the full update write a change log through FuncoesGerais, and the full
 * update reads the old row first so the log has it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data-access module for requested-service lines; besides its two SQL constants it keeps no
    /// state of its own, and every method works through the DbContext from BaseModulo.
    /// </summary>
    public class OfiServicoSolicitadoModulo : BaseModulo
    {
		/// <summary>
		/// Column list with no FROM clause, each column aliased to the property it fills.
		/// ObterOfiServicoSolicitadoPorContato can therefore add extra columns after it before
		/// writing its own FROM and joins. Whoever appends the FROM must declare the OSS alias.
		/// </summary>
		public const string SELECT_OFI_SERVICO_SOLICITACO =
@"SELECT	  OSS.EMPRESA Empresa,
					      OSS.REVENDA Revenda,
					      OSS.CONTATO Contato,
					      OSS.NRO_SOLICITACAO NroSolicitacao,
					      OSS.NRO_LANCAMENTO NroLancamento,
					      OSS.SITUACAO Situacao,
					      OSS.ESPECIALIDADE Especialidade,
					      OSS.MECANICO Mecanico,
					      OSS.KIT Kit,
					      OSS.SERVICO Servico,
					      OSS.QUANTIDADE Quantidade,
					      OSS.VAL_UNITARIO ValUnitario,
					      OSS.VAL_DESCONTO ValDesconto,
					      OSS.PER_DESCONTO PerDesconto,
					      OSS.VAL_AJUSTADO ValAjustado,
					      OSS.TIPO_DESCONTO TipoDesconto,
					      OSS.AGENDADO Agendado,
					      OSS.DESCRICAO Descricao,
					      OSS.MAODEOBRA_PAF MaodeobraPaf,
					      OSS.OIID_ILS OiidIls,
					      OSS.SERVICO_FABRICA ServicoFabrica";

        /// <summary>
        /// Same column list followed by FROM with the OSS alias, so callers only append a WHERE
        /// clause. Callers that filter on bare names such as EMPRESA rely on only one table being
        /// in this FROM; adding a join here would make those names ambiguous.
        /// </summary>
        public const string SELECT_FROM_OFI_SERVICO_SOLICITADO =
@"SELECT	  OSS.EMPRESA Empresa,
					      OSS.REVENDA Revenda,
					      OSS.CONTATO Contato,
					      OSS.NRO_SOLICITACAO NroSolicitacao,
					      OSS.NRO_LANCAMENTO NroLancamento,
					      OSS.SITUACAO Situacao,
					      OSS.ESPECIALIDADE Especialidade,
					      OSS.MECANICO Mecanico,
					      OSS.KIT Kit,
					      OSS.SERVICO Servico,
					      OSS.QUANTIDADE Quantidade,
					      OSS.VAL_UNITARIO ValUnitario,
					      OSS.VAL_DESCONTO ValDesconto,
					      OSS.PER_DESCONTO PerDesconto,
					      OSS.VAL_AJUSTADO ValAjustado,
					      OSS.TIPO_DESCONTO TipoDesconto,
					      OSS.AGENDADO Agendado,
					      OSS.DESCRICAO Descricao,
					      OSS.MAODEOBRA_PAF MaodeobraPaf,
					      OSS.OIID_ILS OiidIls,
					      OSS.SERVICO_FABRICA ServicoFabrica FROM OFI_SERVICO_SOLICITADO OSS ";


        /// <summary>
        /// Delegates to the other constructor with a null context; what BaseModulo does with null
        /// decides which context DbContext then returns.
        /// </summary>
        public OfiServicoSolicitadoModulo()
            : this(null)
        {
        }

        /// <summary>
        /// Hands the context to BaseModulo; every query below runs through the DbContext it
        /// exposes.
        /// </summary>
        public OfiServicoSolicitadoModulo(IMelveLinDbContext dbContext)
           : base(dbContext)
        {

        }

        /// <summary>
        /// Returns all lines of one contact, optionally narrowed to one solicitation and optionally
        /// enriched with service columns. Only empresa, revenda and contato are bound as
        /// parameters; the solicitation filter is written into the SQL text.
        /// </summary>
        public List<OfiServicoSolicitadoModel> ObterOfiServicoSolicitadoPorContato(int empresa, int revenda,
                long contato, int? nroSolicitacao = null, bool? consultaServico = null, IDbTransaction dbTransaction = null)
        {
            // Each optional fragment starts empty, so an option that is not used adds nothing to
            // the SQL.
            var strNroSolicitacao = string.Empty;
            var strCampos = string.Empty;
            var strJoins = string.Empty;            

            // A null or non-positive nroSolicitacao leaves the filter empty, since a lifted
            // comparison with null is false. For example, 7 gives ' AND OSS.NRO_SOLICITACAO = 7',
            // while null or 0 returns every solicitation of the contact.
            if (nroSolicitacao > 0)
            {
                strNroSolicitacao = $" AND OSS.NRO_SOLICITACAO = {nroSolicitacao.Value}";
            }

            // Only an explicit true adds the OFI_SERVICO columns and join; null and false keep the
            // plain column list.
            if (consultaServico == true)
            {
                strCampos = @", OS.MAODEOBRA MaoDeObra,
						OS.MODELO_SERVICO ModeloServico,
						OS.CATEGORIA_SERVICO CategoriaServico";

                // This is an inner join: with consultaServico true, a line whose SERVICO has no
                // OFI_SERVICO row for the same empresa is dropped from the result rather than
                // returned with empty columns.
                strJoins = @" inner join OFI_SERVICO OS on (OSS.EMPRESA = OS.EMPRESA and OSS.SERVICO = OS.SERVICO)";
            }

            // The order of the pieces matters. The base list has no FROM, so the extra columns
            // must follow it directly, then the FROM, the join and finally the WHERE with the
            // optional solicitation filter.
            var query = $@"{SELECT_OFI_SERVICO_SOLICITACO}
		{strCampos}
						FROM OFI_SERVICO_SOLICITADO OSS
						{strJoins}
						WHERE OSS.EMPRESA = :empresa 
							AND OSS.REVENDA = :revenda
							AND OSS.CONTATO = :contato
							{strNroSolicitacao}";


            // The anonymous object carries only the three names bound in the WHERE.
            return DbContext.ObterLista<OfiServicoSolicitadoModel>(query,
                new
                {
                    empresa,
                    revenda,
                    contato,                

                }, transaction: dbTransaction);
        }

        /// <summary>
        /// Lists each line of one solicitation with its OS link, mechanic and third-party
        /// requisition, ordered by launch number. All joins are left joins, so a line with no OS
        /// line still appears with those columns null. A line linked to several OS lines appears
        /// once per link.
        /// </summary>
        public List<OfiServicoSolicitacoAtendimentoModel> ObterOfiServicoSolicitadoPorSolicitacao(int empresa, int revenda,
                long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // DesSituacao turns requisition codes P, D, A, F and N into labels and gives an empty
            // string for any other code or when no requisition exists. ServicoTerceiro is 'SIM'
            // only when the OS line's TIPO_REQUISICAO is 2. ConcatDes uses the labor short
            // description only when SOLICITACAO_SERV_PADRAO is 'S', falling back to the line
            // description when that is null. SERV, MO and SL are reached through SOS, so a line
            // with no OS link always gets SOL.DESCRICAO.
            var query = @"   select SOL.NRO_LANCAMENTO as NroLancamento,
							   SOL.KIT as Kit,
							   SOL.DESCRICAO as Descricao,
							   SOL.SERVICO Servico,			      
							   round(SOL.QUANTIDADE, 2) as Quantidade,
							   SOL.VAL_UNITARIO as ValUnitario,
							   SERVSOL.MODELO_SERVICO as ModeloServico,
							   SERVSOL.MAODEOBRA as MaoDeObra,
							   SERVSOL.DETALHAMENTO_ENGENHARIA as Engenharia,
							   SERVSOL.ADICIONAL_SERVICO as Adicional,
							   MEC.MECANICO as CodMecanico,
							   MEC.NOME as NomeMecanico,
							   REQ.NRO_REQUISICAO_SERV as NroRequisicaoServ,
							   REQ.VALOR_CUSTO as ValorCusto,
							   case REQ.SITUACAO
								 when 'P' then
								  'Pendente'
								 when 'D' then
								  'Serviço Deletado'
								 when 'A' then
								  'Aprovada'
								 when 'F' then
								  'Nota Faturada'
								 when 'N' then
								  'Reprovada'
								 else
								  ''
							   end as DesSituacao,
							   case SOS.TIPO_REQUISICAO
								 when 2 then
								  'SIM'
								 else
								  'NÃO'
							   end as ServicoTerceiro,
							   SOS.NRO_LANCAMENTO as NroLancamentoServOs,
							   case
								 when SL.SOLICITACAO_SERV_PADRAO = 'S' then
								  coalesce(MO.DES_RESUMIDA, SOL.DESCRICAO)
								 else
								  SOL.DESCRICAO
							   END as ConcatDes
						  from OFI_SERVICO_SOLICITADO SOL
						  left outer join OFI_SERVICO_OS SOS ON (SOS.EMPRESA = SOL.EMPRESA AND
															SOS.REVENDA = SOL.REVENDA AND
															SOS.CONTATO = SOL.CONTATO AND
															SOS.NRO_SOLICITACAO =
															SOL.NRO_SOLICITACAO AND
															SOS.NRO_LANCAMENTO_SOL =
															SOL.NRO_LANCAMENTO)
						  left outer join OFI_MECANICO MEC ON (MEC.EMPRESA = SOS.EMPRESA AND
														  MEC.REVENDA = SOS.REVENDA AND
														  MEC.MECANICO = SOS.MECANICO)
						  left outer join OFI_REQUISICAO_SERVTERC REQ ON (REQ.EMPRESA = SOS.EMPRESA AND
																 REQ.REVENDA = SOS.REVENDA AND
																 REQ.NRO_OS = SOS.NRO_OS AND
																 REQ.NRO_LANCAMENTO =
																 SOS.NRO_LANCAMENTO)
						  left join OFI_SERVICO SERVSOL ON (SERVSOL.EMPRESA = SOL.EMPRESA AND
															SERVSOL.SERVICO = SOL.SERVICO)
						  left join OFI_SERVICO SERV ON (SERV.EMPRESA = SOS.EMPRESA AND
														 SERV.SERVICO = SOS.SERVICO)
						  left join OFI_MAODEOBRA MO ON (MO.EMPRESA = SERV.EMPRESA AND
														 MO.MAODEOBRA = SERV.MAODEOBRA)
						  left join OFI_SOLICITACAO SL ON (SL.EMPRESA = SOS.EMPRESA AND
														  SL.REVENDA = SOS.REVENDA AND
														  SL.CONTATO = SOS.CONTATO AND
														  SL.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
						 where SOL.EMPRESA = :empresa
						   and SOL.REVENDA = :revenda
						   and SOL.CONTATO = :contato
						   and SOL.NRO_SOLICITACAO = :nroSolicitacao
						 order by SOL.NRO_LANCAMENTO ";

            // All four key parts are bound by name; the query itself rounds the quantity to two
            // places.
            return DbContext.ObterLista<OfiServicoSolicitacoAtendimentoModel>(query, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao

            }, transaction: transaction);
        }

        /// <summary>
        /// Fetches one line by its full five-part key.
        /// </summary>
        public OfiServicoSolicitadoModel ObterOfiServicoSolicitadoPorId(int empresa, int revenda,
                long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // Bare column names are enough here because the base query reads from one table only.
            var query = $@"{SELECT_FROM_OFI_SERVICO_SOLICITADO} WHERE EMPRESA = :empresa 
					 AND REVENDA = :revenda
					 AND CONTATO = :contato
					 AND NRO_SOLICITACAO = :nroSolicitacao
					 AND NRO_LANCAMENTO = :nroLancamento";

            return DbContext.Obter<OfiServicoSolicitadoModel>(query, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                nroLancamento
            }, transaction: transaction);
        }

        /// <summary>
        /// Same query as ObterOfiServicoSolicitadoPorId, but the key parts are nullable. In SQL an
        /// equality test against a null bound value is never true, so a null contato, solicitation
        /// or launch number matches no row. AtualizaOfiServicoSolicitado calls this to read the row
        /// before changing it.
        /// </summary>
        public OfiServicoSolicitadoModel ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(
            int empresa, int revenda,long? contato, int? nroSolicitacao, int? nroLancamento,
             IDbTransaction transaction = null)
        {
            var query = $@"{SELECT_FROM_OFI_SERVICO_SOLICITADO} WHERE EMPRESA = :empresa 
					 AND REVENDA = :revenda
					 AND CONTATO = :contato
					 AND NRO_SOLICITACAO = :nroSolicitacao
					 AND NRO_LANCAMENTO = :nroLancamento";

            return DbContext.Obter<OfiServicoSolicitadoModel>(query, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                nroLancamento

            }, transaction: transaction);
        }

        /// <summary>
        /// Lists lines with their service and solicitation data, filtered by quote, service type,
        /// solicitation and launch through a text fragment built below. Only empresa, revenda and
        /// contato are bound.
        /// </summary>
        public List<ServicosOrcamentoModel> ObterOfiServicoSolicitadoPorOrcamento(int empresa, int revenda,
                long contato, int? nroOrcamento, TipoServicoOficinaEnum? tipoServico, int? nroSolicitacao = null, int? nroLancamento = null, IDbTransaction transaction = null, bool usaMelveLinOrcamento = false)
        {
            // Collects every optional filter; each piece starts with AND, so the pieces can be
            // appended in any combination after the fixed WHERE.
            var strNroOrcamento = string.Empty;

            // When a quote number is given, lines are filtered by it. With usaMelveLinOrcamento and a
            // positive quote, requests in situation 8 are also left out.
            if (nroOrcamento.HasValue)
            {
                strNroOrcamento = $" AND OS.NRO_ORCAMENTO = {nroOrcamento}";
                // Example: nroOrcamento 0 with usaMelveLinOrcamento gives only ' AND
                // OS.NRO_ORCAMENTO = 0', because the situation exclusion needs a positive quote.
                if (nroOrcamento > 0 && usaMelveLinOrcamento)
                {
                    strNroOrcamento += " and OS.SITUACAO <> 8 ";
                }
            }
            else if (usaMelveLinOrcamento)
            {
                //somente quando for no dms os atendimentos ABEERTOS
                strNroOrcamento = " AND OS.SITUACAO = 1";
            }

            // The service type is compared as the text ObterDescricao returns for the enum value,
            // quoted inside the SQL.
            if (tipoServico != null)
                strNroOrcamento += " AND OS.TIPO_SERVICO_OS = '" + tipoServico.Value.ObterDescricao() + "'";

            // With no quote but a service type, only requests not linked to any quote are kept.
            // With no quote, no type and no usaMelveLinOrcamento, the quote is not filtered at all.
            if (nroOrcamento == null && tipoServico != null)
                strNroOrcamento += " AND OS.NRO_ORCAMENTO is null";

            // Solicitation and launch filters apply to the line table and combine with the quote
            // filters; nroSolicitacao 3 and nroLancamento 2 add ' AND OSS.NRO_SOLICITACAO = 3 AND
            // OSS.NRO_LANCAMENTO = 2'.
            if (nroSolicitacao.HasValue)
                strNroOrcamento += $" AND OSS.NRO_SOLICITACAO = {nroSolicitacao}";

            if (nroLancamento.HasValue)
                strNroOrcamento += $" AND OSS.NRO_LANCAMENTO = {nroLancamento}";

            // Both joins are inner joins, so a line is returned only when its solicitation header
            // and its OFI_SERVICO row both exist. SituacaoDescricao shows 'Sol.' for line
            // situation 1, 'Orc.' for 2 and an empty string otherwise. APROVADO is the constant
            // 'S' on every row. Rows are ordered by the full line key.
            var query =
$@"SELECT	  OSS.EMPRESA Empresa,
					      OSS.REVENDA Revenda,
					      OSS.CONTATO Contato,
					      OSS.NRO_SOLICITACAO NroSolicitacao,
					      OSS.NRO_LANCAMENTO NroLancamento,
					      OSS.SITUACAO Situacao,
					      OSS.ESPECIALIDADE Especialidade,
					      OSS.MECANICO Mecanico,
					      OSS.KIT Kit,
					      OSS.SERVICO Servico,
					      OSS.QUANTIDADE Quantidade,
					      OSS.VAL_UNITARIO ValUnitario,
					      OSS.VAL_DESCONTO ValDesconto,
					      OSS.PER_DESCONTO PerDesconto,
					      OSS.VAL_AJUSTADO ValAjustado,
					      OSS.TIPO_DESCONTO TipoDesconto,
					      OSS.AGENDADO Agendado,
					      OSS.DESCRICAO Descricao,
					      OSS.MAODEOBRA_PAF MaodeobraPaf,
					      OSS.OIID_ILS OiidIls,
					      OSS.SERVICO_FABRICA ServicoFabrica,	SERV.MAODEOBRA MaoDeObra,
			SERV.MODELO_SERVICO ModeloServico,
			OSS.DESCRICAO Descricao,
			OS.TIPO_SERVICO_OS TipoServicoSolicitacao,
			SERV.ACRESCIMO_DESCONTO,
			CASE 
				WHEN OSS.SITUACAO = 1 THEN 'Sol.'
				WHEN OSS.SITUACAO = 2 THEN 'Orc.'
				ELSE ''
			END SituacaoDescricao,
			'S' APROVADO
		FROM OFI_SERVICO_SOLICITADO OSS
			INNER JOIN OFI_SOLICITACAO OS ON
				(OSS.EMPRESA = OS.EMPRESA 
					AND OSS.REVENDA = OS.REVENDA 
					AND OSS.CONTATO = OS.CONTATO 
					AND OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
			INNER JOIN OFI_SERVICO SERV ON
				(OSS.EMPRESA = SERV.EMPRESA
					AND OSS.SERVICO = SERV.SERVICO)
		WHERE OSS.EMPRESA = :empresa 
			AND OSS.REVENDA = :revenda
			AND OSS.CONTATO = :contato
			{strNroOrcamento}
		ORDER BY OSS.EMPRESA, OSS.REVENDA, OSS.CONTATO, OSS.NRO_SOLICITACAO, OSS.NRO_LANCAMENTO";


            // Quote, type, solicitation and launch values are already in the SQL text, so only the
            // three fixed WHERE values are passed.
            return DbContext.ObterLista<ServicosOrcamentoModel>(query,
                new
                {
                    empresa,
                    revenda,
                    contato,
                }, transaction: transaction);
        }

        /// <summary>
        /// Inserts one line, taking all twenty-one columns from the model by property name, then
        /// writes an insertion log.
        /// </summary>
        public void InsereOfiServicoSolicitado(OfiServicoSolicitadoModel registro, IDbTransaction transaction = null)
        {
            var query = @"INSERT INTO OFI_SERVICO_SOLICITADO 
							       (EMPRESA,
					                REVENDA,
					                CONTATO,
					                NRO_SOLICITACAO,
					                NRO_LANCAMENTO,
					                SITUACAO,
					                ESPECIALIDADE,
					                MECANICO,
					                KIT,
					                SERVICO,
					                QUANTIDADE,
					                VAL_UNITARIO,
					                VAL_DESCONTO,
					                PER_DESCONTO,
					                VAL_AJUSTADO,
					                TIPO_DESCONTO,
					                AGENDADO,
					                DESCRICAO,
					                MAODEOBRA_PAF,
					                OIID_ILS,
					                SERVICO_FABRICA) 
								    VALUES 
								   (:Empresa,
					                :Revenda,
					                :Contato,
					                :NroSolicitacao,
					                :NroLancamento,
					                :Situacao,
					                :Especialidade,
					                :Mecanico,
					                :Kit,
					                :Servico,
					                :Quantidade,
					                :ValUnitario,
					                :ValDesconto,
					                :PerDesconto,
					                :ValAjustado,
					                :TipoDesconto,
					                :Agendado,
					                :Descricao,
					                :MaodeobraPaf,
					                :OiidIls,
					                :ServicoFabrica)";

            DbContext.Execute(query, registro, transaction);

            // The log runs after the insert and receives the same transaction. Its key text joins
            // the five key parts with hyphens: empresa 1, revenda 2, contato 300, solicitation 4
            // and launch 5 give '1-2-300-4-5'. There is no prior row, so the same record fills
            // both value positions.
            var funcoes = new FuncoesGerais();
            funcoes.GravaLogAlteracao(registro.Empresa, registro.Revenda, "I", "OFI_SERVICO_SOLICITADO",
                        $"{registro.Empresa}-{registro.Revenda}-{registro.Contato}-{registro.NroSolicitacao}-{registro.NroLancamento}", registro, registro, transaction);
        }

        /// <summary>
        /// Rewrites every column, the five key columns included, of the row found by the original
        /// key; this is how a line's key can change. No change log is written here.
        /// </summary>
        public void AlteraRegistroOfiServicoSolicitado(OfiServicoSolicitadoModel registro, OfiServicoSolicitadoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						NRO_SOLICITACAO = :NroSolicitacao,
						NRO_LANCAMENTO = :NroLancamento,
						SITUACAO = :Situacao,
						ESPECIALIDADE = :Especialidade,
						MECANICO = :Mecanico,
						KIT = :Kit,
						SERVICO = :Servico,
						QUANTIDADE = :Quantidade,
						VAL_UNITARIO = :ValUnitario,
						VAL_DESCONTO = :ValDesconto,
						PER_DESCONTO = :PerDesconto,
						VAL_AJUSTADO = :ValAjustado,
						TIPO_DESCONTO = :TipoDesconto,
						AGENDADO = :Agendado,
						DESCRICAO = :Descricao,
						MAODEOBRA_PAF = :MaodeobraPaf,
						OIID_ILS = :OiidIls,
						SERVICO_FABRICA = :ServicoFabrica
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato
					AND NRO_SOLICITACAO = :OriginalNroSolicitacao
					AND NRO_LANCAMENTO = :OriginalNroLancamento";

            // OfiServicoSolicitadoUpdateModel is built from the new record and the identifier. One
            // parameter object then supplies both the new values and the Original-prefixed names
            // the WHERE uses.
            DbContext.Execute(query, new OfiServicoSolicitadoUpdateModel(registro, identificadorRegistro), transaction);
        }

        /// <summary>
        /// Updates all non-key columns of one line and logs the change with its before and after
        /// values.
        /// </summary>
        public void AtualizaOfiServicoSolicitado(OfiServicoSolicitadoModel registro, IDbTransaction transaction = null)
        {
            // The old row is read inside the same transaction and must be read before the UPDATE
            // runs; reading it afterwards would log the new values as the old ones.
            var registroAntigo = ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(registro.Empresa, registro.Revenda,
                registro.Contato, registro.NroSolicitacao, registro.NroLancamento, transaction);

            // The key columns only locate the row and cannot change through this method;
            // AlteraRegistroOfiServicoSolicitado covers key changes.
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   SITUACAO = :Situacao,
							   ESPECIALIDADE = :Especialidade,
							   MECANICO = :Mecanico,
							   KIT = :Kit,
							   SERVICO = :Servico,
							   QUANTIDADE = :Quantidade,
							   VAL_UNITARIO = :ValUnitario,
							   VAL_DESCONTO = :ValDesconto,
							   PER_DESCONTO = :PerDesconto,
							   VAL_AJUSTADO = :ValAjustado,
							   TIPO_DESCONTO = :TipoDesconto,
							   AGENDADO = :Agendado,
							   DESCRICAO = :Descricao,
							   MAODEOBRA_PAF = :MaodeobraPaf,
							   OIID_ILS = :OiidIls,
							   SERVICO_FABRICA = :ServicoFabrica 
					     WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            // Execute returns the affected row count. When no row matches the key nothing is
            // logged, so a missing line is skipped without an error.
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                var funcoes = new FuncoesGerais();
                // Logs with action code 'A', the hyphen-joined key, the row read before the update
                // and the new record.
                funcoes.GravaLogAlteracao(registro.Empresa, registro.Revenda, "A", "OFI_SERVICO_SOLICITADO",
                            $"{registro.Empresa}-{registro.Revenda}-{registro.Contato}-{registro.NroSolicitacao}-{registro.NroLancamento}", registroAntigo, registro, transaction);
            }
        }

        /// <summary>
        /// Deletes one line by the full key in the model. Unlike the insert and the full update it
        /// writes no log; DeletaOfiServicoSolicitadoSimplificado does the same delete from separate
        /// key values.
        /// </summary>
        public void DeletaOfiServicoSolicitado(OfiServicoSolicitadoModel registro, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM OFI_SERVICO_SOLICITADO
					     WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, registro, transaction);
        }

        /// <summary>
        /// Changes only MECANICO of one line, reading the key and the mechanic from the model.
        /// </summary>
        public void AtualizaOfiMecanicoServicoSolicitado(OfiServicoSolicitadoModel registro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   MECANICO = :Mecanico
					     WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, registro, transaction);
        }

        /// <summary>
        /// Returns every column of each line of one solicitation as a column-name-to-value
        /// dictionary, in launch-number order, so the result follows the table's columns rather
        /// than any model.
        /// </summary>
        public List<IDictionary<string, object>> ListDictionaryOfiServicoSolicitado(int Empresa, int Revenda, long Contato, int NroSolicitacao, IDbTransaction conexao = null)
        {
            var sql = @"Select * from OFI_SERVICO_SOLICITADO where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao order by NRO_LANCAMENTO ";
            return DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato, NroSolicitacao }, conexao);
        }

        /// <summary>
        /// Same update as AtualizaOfiMecanicoServicoSolicitado, with the key and mechanic passed as
        /// plain values.
        /// </summary>
        public void GravaMecanicoEmLancamentoDaSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, int mecanico, IDbTransaction dbTransaction = null)
        {
            var sql = @"update OFI_SERVICO_SOLICITADO
                           set MECANICO = :mecanico
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato
                           and NRO_SOLICITACAO = :nroSolicitacao
                           and NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, mecanico }, dbTransaction);
        }

        /// <summary>
        /// Sets only QUANTIDADE of one line, leaving the unit value and discounts as stored.
        /// </summary>
        public void AtualizaQuantidadeOfiServicoSolicitado(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, double quantidade, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   QUANTIDADE = :quantidade
					     WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(query, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, quantidade }, transaction);
        }

        /// <summary>
        /// Sums quantity times unit value over the contact's lines as the base for a discount,
        /// leaving out lines whose TIPO_DESCONTO is 'I'. Every value, empresa, revenda and contato
        /// included, is written into the SQL text, and no transaction is passed.
        /// </summary>
        public decimal ObterTotalServicosParaDesconto(int pEmpresa, int pRevenda,
                long pContato, int? pNroOrcamento, TipoServicoOficinaEnum? pTipoServico)
        {
            var strNroOrcamento = string.Empty;

            // A positive quote filters by that quote; pNroOrcamento 12 with no type gives ' AND
            // OS.NRO_ORCAMENTO = 12'. Null or 0 skips this, and the check below adds the open,
            // quote-free filter instead. A negative value passes neither check and leaves the
            // quote unfiltered.
            if (pNroOrcamento > 0)
                {
                strNroOrcamento = $" AND OS.NRO_ORCAMENTO = {pNroOrcamento}";
            }

            // The type filter is added the same way as in ObterOfiServicoSolicitadoPorOrcamento,
            // as the enum's description text.
            if (pTipoServico != null)
                strNroOrcamento += " AND OS.TIPO_SERVICO_OS = '" + pTipoServico.Value.ObterDescricao() + "'";

            if (pNroOrcamento == null || pNroOrcamento == 0)
                strNroOrcamento += " AND OS.NRO_ORCAMENTO is null and OS.SITUACAO = 1";

            // The inner join with OFI_SOLICITACAO is needed because the quote, type and situation
            // filters test header columns, not line columns.
            var sql = $@"Select SUM(OSS.QUANTIDADE * OSS.VAL_UNITARIO)
								   From OFI_SERVICO_SOLICITADO OSS
									Inner Join OFI_SOLICITACAO OS on
										(OSS.EMPRESA = OS.EMPRESA and OSS.REVENDA = OS.REVENDA and OSS.CONTATO = OS.CONTATO and OSS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
								   Where OSS.EMPRESA = {pEmpresa}
									and OSS.REVENDA = {pRevenda}
									and OSS.CONTATO = {pContato}
									and OSS.TIPO_DESCONTO <> 'I'
									{strNroOrcamento}";

            return DbContext.ObterScalar<decimal>(sql);
        }

        /// <summary>
        /// Sets SITUACAO of one line; here the transaction is a required argument rather than an
        /// optional one.
        /// </summary>
        public void AtualizaSituacao(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, int situacao,
            IDbTransaction transaction)
        {
            var sql = @"UPDATE 
								OFI_SERVICO_SOLICITADO
							SET 
								SITUACAO = :Situacao
							WHERE 
								EMPRESA = :Empresa 
							AND REVENDA = :Revenda 
							AND CONTATO = :Contato
							AND NRO_SOLICITACAO = :NroSolicitacao
							AND NRO_LANCAMENTO = :NroLancamento
							";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, situacao }, transaction);
        }

        /// <summary>
        /// Writes only the three discount columns of one line from the model. It takes a
        /// DbTransaction instead of IDbTransaction, so callers must hold that concrete type.
        /// </summary>
        public void AlteraValoresDesconto(OfiServicoSolicitadoModel registro, System.Data.Common.DbTransaction dbTransaction = null)
        {
            var sql = @"Update OFI_SERVICO_SOLICITADO Set VAL_DESCONTO = :ValDesconto, PER_DESCONTO = :PerDesconto, TIPO_DESCONTO = :TipoDesconto
								   Where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(sql, registro, dbTransaction);
        }

        /// <summary>
        /// Sets VAL_UNITARIO of one line; AtualizarValorOfiServicoSolicitadoSemLancamento applies a
        /// value to a whole solicitation instead.
        /// </summary>
        public void AtualizarValorOfiServicoSolicitado(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, double valor, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   VAL_UNITARIO = :valor
					     WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(query, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, valor }, transaction);
        }

        /// <summary>
        /// Sets only DESCRICAO of one line.
        /// </summary>
        public void AtualizarDescricaoOfiServicoSolicitado(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, string descricao, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   DESCRICAO = :descricao
					     WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(query, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, descricao }, transaction);
        }

        /// <summary>
        /// The launch number is not in the WHERE, so every line of the solicitation receives the
        /// same unit value; a solicitation with three lines ends with the same VAL_UNITARIO on all
        /// three.
        /// </summary>
        public void AtualizarValorOfiServicoSolicitadoSemLancamento(int empresa, int revenda, long contato, int nroSolicitacao, decimal valor, IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO SET 
							   VAL_UNITARIO = :valor
					     WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";

            DbContext.Execute(query, new { empresa, revenda, contato, nroSolicitacao, valor }, transaction);
        }

        /// <summary>
        /// Deletes every line of one solicitation, whatever its launch number.
        /// </summary>
        public void ExcluirOfiServicoSolicitado(
					int empresa,
					int revenda,
					long contato,
					int nroSolicitacao,
		System.Data.Common.DbTransaction transaction = null)
        {
            var sql = @"Delete from OFI_SERVICO_SOLICITADO
					     where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato
					       and NRO_SOLICITACAO = :nroSolicitacao";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao }, transaction);
        }

        /// <summary>
        /// Removes only the lines of one solicitation that belong to the given kit. Lines whose KIT
        /// is null never pass an equality test and stay.
        /// </summary>
        public void ExcluirOfiServicoSolicitadoPorKit(
					int empresa,
					int revenda,
					long contato,
					int nroSolicitacao,
					int kit,
		System.Data.Common.DbTransaction transaction = null)
        {
            var sql = @"Delete from OFI_SERVICO_SOLICITADO
					     where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato
					       and NRO_SOLICITACAO = :nroSolicitacao
					       and KIT = :kit";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, kit }, transaction);
        }

        /// <summary>
        /// Deletes every line of the contact across all of its solicitations.
        /// </summary>
        public void ExcluirServicoSolicitadaPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var sql = @"Delete from OFI_SERVICO_SOLICITADO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

            DbContext.Execute(sql,
                new
                {
                    empresa,
                    revenda,
                    contato
                }, dbTransaction);
        }

        /// <summary>
        /// Moves one line to another solicitation and launch number and, in the same UPDATE,
        /// replaces its unit value and discount. Because it is one statement, the move and the
        /// value changes succeed or fail together.
        /// </summary>
        public void TrocarDeSolicitacao(OfiServicoSolicitadoTrocarModel request, System.Data.Common.DbTransaction dbTransaction = null)
        {
            var sql = @"Update OFI_SERVICO_SOLICITADO
                               set NRO_SOLICITACAO = :NroNovaSolicitacao,
                                   NRO_LANCAMENTO  = :NroNovoLancamento,
                                   VAL_UNITARIO = :NovoVlrUnitario,
                                   VAL_DESCONTO = :NovoVlrDesconto
							 where EMPRESA = :Empresa
							   and REVENDA = :Revenda
							   and CONTATO = :Contato
							   and NRO_SOLICITACAO = :NroSolicitacao
                               and NRO_LANCAMENTO = :NroLancamento";

            // Old and new numbers are separate names in the parameter object, so the WHERE still
            // sees the old key while the SET writes the new one.
            DbContext.Execute(sql, new 
            {
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.NroSolicitacao,
                request.NroLancamento,
                request.NroNovaSolicitacao,
                request.NroNovoLancamento,
                request.NovoVlrUnitario,
                request.NovoVlrDesconto
            }, dbTransaction);                       
        }

        /// <summary>
        /// Moves every line of one solicitation to a new contact and solicitation number, keeping
        /// their launch numbers.
        /// </summary>
        public void TrocarServicoAtendimento(OfiSolicitacaoPadraoModel ofiSolicitacao,
                                        long novoContato,
                                         int novoNroSolicitacao, System.Data.Common.DbTransaction dbTransaction)
        {
            // Records whether this method began the transaction, so it commits or rolls back only
            // a transaction it owns; a caller's transaction is left for the caller to finish.
            bool abriuTran = false;

            if (dbTransaction == null)
            {
                // The returned transaction is used for the UPDATE, while commit and rollback below
                // are called on DbContext without an argument.
                dbTransaction = DbContext.BeginTrasaction();
                abriuTran = true;
            }

            try
            {
                var sql = @"Update OFI_SERVICO_SOLICITADO
                                set CONTATO = :novoContato,
                                    NRO_SOLICITACAO = :novoNroSolicitacao
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and CONTATO = :contato
                                and NRO_SOLICITACAO = :nroSolicitacao";

                // Empresa and revenda both locate the lines and stay unchanged; only contato and
                // solicitation number are rewritten.
                DbContext.Execute(sql, new
                {
                    empresa = ofiSolicitacao.Empresa,
                    revenda = ofiSolicitacao.Revenda,
                    contato = ofiSolicitacao.Contato,
                    nroSolicitacao = ofiSolicitacao.NroSolicitacao,
                    novoContato,
                    novoNroSolicitacao
                }, dbTransaction);

                // Commits only after the UPDATE succeeded, and only a transaction begun here.
                if (abriuTran) DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // Any failure rolls back a transaction begun here and rethrows the original
                // exception unchanged; with a caller's transaction nothing is rolled back here.
                if (abriuTran) DbContext.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Lists the contact's requested services, one row per line, with labor code, labor
        /// description and value as quantity times unit value, excluding labor code 'LQS'. Inner
        /// joins drop lines that lack a service, labor or solicitation row.
        /// </summary>
        public List<ToyPreOSServicoModel> ObterServicosPreOSSelrozo(int pEmpresa, int pRevenda, long pContato, IDbTransaction pTransaction = null)
        {
            // CodItem is the solicitation number, so lines of one solicitation share it; 'order by
            // 1' sorts by that first column only.
            var sql = @"
						select OSO.NRO_SOLICITACAO CodItem, 
							   OM.MAODEOBRA CodigoOperacao, 
							   OM.DES_MAODEOBRA Descricao, 
							   (OSO.VAL_UNITARIO * OSO.QUANTIDADE) Valor, 
							   SOL.TIPO_SERVICO TipoOS
						  from OFI_SERVICO_SOLICITADO OSO 
						  inner join OFI_SERVICO OS on (OS.EMPRESA = OSO.EMPRESA 
													and OS.SERVICO = OSO.SERVICO) 
						  inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OS.EMPRESA 
													  and OM.MAODEOBRA = OS.MAODEOBRA)
						  inner join OFI_SOLICITACAO SOL on
						  SOL.EMPRESA = OSO.EMPRESA
						  AND SOL.REVENDA = OSO.REVENDA
						  AND SOL.CONTATO = OSO.CONTATO
						  AND SOL.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
						 where OSO.EMPRESA = :Empresa
						   and OSO.REVENDA = :Revenda
						   and OSO.CONTATO = :Contato
						   and OM.MAODEOBRA <> 'LQS' 
						 order by 1 
						";

            return DbContext.ObterLista<ToyPreOSServicoModel>(sql, new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
            }, transaction: pTransaction);
        }

        /// <summary>
        /// Tells whether a given service is already on a solicitation, whatever its launch number.
        /// It passes the table name, a WHERE fragment and the values to the BaseModulo overload of
        /// ExisteRegistro.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pServico, IDbTransaction transaction = null)
        {
            return ExisteRegistro("OFI_SERVICO_SOLICITADO",
                        @"EMPRESA = :Empresa
																and REVENDA = :Revenda
																and CONTATO = :Contato
																and NRO_SOLICITACAO = :NroSolicitacao
																and SERVICO = :Servico",
                        new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao, Servico = pServico }, transaction);
        }

        /// <summary>
        /// Sets the unit value to zero on lines of the listed contacts whose service has
        /// TIPO_REQUISICAO 4. contatosSelec is a comma-separated list such as '101, 205', parsed
        /// into [101, 205] before the statement runs and bound as one array for the IN list. An
        /// empty or non-numeric element throws before any row changes.
        /// </summary>
        public void AlteraValUnitaroZero(int empresa, int revenda, string contatosSelec, IDbTransaction transaction = null)
        {
            // The correlated EXISTS matches the empresa and service of each line being updated, so
            // lines of other services keep their value.
            DbContext.Execute(@"UPDATE OFI_SERVICO_SOLICITADO set VAL_UNITARIO = 0 
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and CONTATO in :contatosSelec
                                                and exists (select servico from ofi_servico
                                                             where EMPRESA = OFI_SERVICO_SOLICITADO.EMPRESA
                                                               and SERVICO = OFI_SERVICO_SOLICITADO.SERVICO
                                                               and TIPO_REQUISICAO = 4)",
                                                new
                                                {
                                                    empresa,
                                                    revenda,
                                                    contatosSelec = contatosSelec.Split(',').Select(c => long.Parse(c.Trim())).ToArray()
                                                }, transaction);
        }

        /// <summary>
        /// Sets the quantity from HoraServCdt and the unit value from ValUnitario for one line; the
        /// request's property names supply the bound values.
        /// </summary>
        public void AlteraQuantidadeValor(AlteraOfiServicoSolicitado request, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_SERVICO_SOLICITADO set QUANTIDADE = :horaServCdt,
																   VAL_UNITARIO = :valUnitario
														     where EMPRESA = :empresa
															   and REVENDA = :revenda
															   and CONTATO = :contato
															   and NRO_SOLICITACAO = :nroSolicitacao
															   and NRO_LANCAMENTO = :nroLancamento",
                                                                new
                                                                {
                                                                    request.Empresa,
                                                                    request.Revenda,
                                                                    request.Contato,
                                                                    request.NroSolicitacao,
                                                                    request.NroLancamento,
                                                                    request.HoraServCdt,
                                                                    request.ValUnitario
                                                                }, transaction);
        }

        /// <summary>
        /// Deletes one line by its key given as separate values, matching
        /// DeletaOfiServicoSolicitado without needing a model.
        /// </summary>
        public void DeletaOfiServicoSolicitadoSimplificado(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"DELETE from OFI_SERVICO_SOLICITADO
								  where EMPRESA = :empresa
							        and REVENDA = :revenda
									and CONTATO = :contato
									and NRO_SOLICITACAO = :nroSolicitacao
									and NRO_LANCAMENTO = :nroLancamento",
                                            new
                                            {
                                                empresa,
                                                revenda,
                                                contato,
                                                nroSolicitacao,
                                                nroLancamento
                                            },
                                            transaction);
        }

        #region Seleção Servico

        /// <summary>
        /// Método responsavel por inicializar o método de Seleção Servico
        /// </summary>
        /// <param name="request">InicializaSelServicoRequest</param>
        /// <returns>InicializaSelServicoModel</returns>
        public InicializaSelServicoModel InicializaSelServico(InicializaSelServicoRequest request)
        {
            // Starts with an empty model; only the branches below that apply fill its fields.
            var model = new InicializaSelServicoModel();

            // The revenda's marca data decides both the chassis check and the factory-model
            // search; this instance is created without the current context or a transaction.
            var model1 = new GerRevendaModulo().ObterDadosMarca(request.Empresa, request.Revenda);

            // Under this marca the chassis is mandatory. A null chassis gives a null length, which
            // is not 17, so it throws with status 412, just as a 16- or 18-character chassis does.
            if (model1.Marca == "GM")
            {
                if (request.Chassi?.Length != 17)
                    throw new BeltaroException("Número do Chassi incorreto.", statusCode: 412);
            }

            // Default title, replaced only when a factory-model choice is applied below.
            model.Titulo = "Seleção de Serviços";

            // Vehicle data and its service model are looked up only for a non-empty chassis.
            // ModeloServico becomes an empty string when no vehicle or vehicle model is found.
            if (!string.IsNullOrEmpty(request.Chassi))
            {
                model.DadosVeiculo = new OfiFichaSeguimentoModulo().ObtemDadosVeiculoBaumusterRENNOTIA(request.Chassi);

                string ModServ = model.DadosVeiculo is not null && !string.IsNullOrEmpty(model.DadosVeiculo.Modelo) ?
                new VeiModeloModulo().ObterModeloServico(request.Empresa, model.DadosVeiculo.Modelo) : "";

                model.ModeloServico = ModServ;
            }


            // For RENNOTIA revendas of type C, the factory service models are searched by Baumuster.
            // The chassis is sliced inside that search, so the search runs only when it has at
            // least 9 characters.
            if (model1.Marca == "RENNOTIA" && model1.TipoMarca == "C" && request.Chassi?.Length >= 9)
            {
                // Fetches the factory-model list and reads the vehicle data again, replacing
                // whatever the earlier lookup stored.
                var responseBaumuster = BuscaModeloServicoBaumuster(request.Chassi);
                model.DadosVeiculo = new OfiFichaSeguimentoModulo().ObtemDadosVeiculoBaumusterRENNOTIA(request.Chassi);
                // Results open the selection modal. When the request already carries the user's
                // choice, that choice fills the service model, type and family, and the modal is
                // closed again.
                if (responseBaumuster.Count > 0)
                {
                    model.AbrirModalBaumuster = true;
                    model.ModeloServicoBaumuster = responseBaumuster;

                    if (request.RegistroBaumusterSelecionado is not null)
                    {
                        // Shows the same six-character slice the search used, characters 3 through
                        // 8; for a chassis 'ABCDEFGHIJKLMNOPQ' that is 'DEFGHI'.
                        model.Titulo = $"Seleção de Serviços com base no Baumuster: {request.Chassi[3..9]}";
                        // Overrides the ModeloServico set from the vehicle lookup with the chosen
                        // factory model.
                        model.ModeloServico = request.RegistroBaumusterSelecionado.ModeloServico;
                        model.Tipo = request.RegistroBaumusterSelecionado.Tipo;
                        model.Familia = request.RegistroBaumusterSelecionado.FamiliaAsra;
                        model.AbrirModalBaumuster = false;
                    }
                }
                else
                {
                    // With no factory models only a message is set, and ModeloServico keeps the
                    // value from the vehicle lookup.
                    model.Mensagem = "Nenhum modelo de serviço baseado no número do Baumuster encontrado para este veículo.";
                }

            }


            return model;
        }

        /// <summary>
        /// Método para pesquisar os Modelo de serviço Baumuster
        /// </summary>
        /// <param name="chassi">string</param>
        /// <returns>List ModeloServicoBaumusterModel</returns>
        public List<ModeloServicoBaumusterModel> BuscaModeloServicoBaumuster(string? chassi)
        {
            // Chooses the string concatenation syntax by database, '||' for Oracle and concat()
            // otherwise. Either way LIVRO, CAPITULO and MODELO are joined into one ModeloServico
            // value.
            string tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // DISTINCT removes repeated rows that appear when several operation lines lead to the
            // same family and model.
            string query = @"SELECT DISTINCT T406.TIPO Tipo, ";

            if (tipoBanco == "ORACLE")
            {
                query += @"T404.LIVRO || T404.CAPITULO || T406.MODELO ModeloServico , ";
            }
            else
            {
                query += @"concat(T404.LIVRO, T404.CAPITULO, T406.MODELO) ModeloServico, ";

            }

            // The joins link operation lines to families and families to models for the same
            // PKWNFZ value. Only models whose BAUMUSTER equals the chassis slice are kept, ordered
            // by type.
            query += @"
				T404.LIVRO Livro,
				T404.CAPITULO Capitulo,
				T406.MODELO Modelo,
				T406.FAMILIA_ASRA FamiliaAsra
		FROM OFI_RENNOTIA_TTR_VZ402A10 T40210
		INNER JOIN OFI_RENNOTIA_TTR_VZ402A30 T40230 on(T40210.PKWNFZ = T40230.PKWNFZ
												  AND T40210.GRUPO = T40230.GRUPO
												  AND T40210.NRO_OPERACAO = T40230.NRO_OPERACAO
												  AND T40210.LINHA = T40230.LINHA)
		INNER JOIN OFI_RENNOTIA_TTR_VZ404A T404 on(T404.FAMILIA_ASRA = T40230.FAMILIA_ASRA
											  AND T404.PKWNFZ = T40210.PKWNFZ)
		INNER JOIN OFI_RENNOTIA_TTR_VZ406A T406 ON (T406.FAMILIA_ASRA = T40230.FAMILIA_ASRA
											   AND T406.PKWNFZ = T40230.PKWNFZ)
		WHERE T406.BAUMUSTER = :chassi
		ORDER BY TIPO";

            // The chassis must have at least 9 characters. The range is taken without a check, so
            // a shorter chassis throws ArgumentOutOfRangeException and null also throws.
            // InicializaSelServico checks the length before calling.
            chassi = chassi![3..9]; //pega somente os 6 principais numeros do chassi
            return DbContext.ObterLista<ModeloServicoBaumusterModel>(query, new { chassi = chassi });

        }

        /// <summary>
        /// Método para criar o model de OfiServicoSolicitado
        /// </summary>
        /// <param name="request">SelecionaServicoRequest</param>
        /// <returns>OfiServicoSolicitadoModel</returns>
        public OfiServicoSolicitadoModel CriaModelServicoSolicitado(SelecionaServicoRequest request)
        {

            // Builds a new line for the selected service without saving it. A null contato or
            // solicitation becomes 0, and the launch number comes from BuscaProximoNumero keyed by
            // contato and solicitation joined with '|': contato 55 and solicitation 3 give '55|3'.
            // Discount fields start at zero and TipoDesconto and Agendado at 'N'; service,
            // quantity and value are left for the caller to fill.
            var model = new OfiServicoSolicitadoModel()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato ?? 0,
                NroSolicitacao = request.Solicitacao ?? 0,
                NroLancamento = new FuncoesGerais().BuscaProximoNumero(request.Empresa, request.Revenda, "OFI_SERVICO_SOLICITADO",
                                    $"{request.Contato ?? 0}|{request.Solicitacao ?? 0}", 1, "", 0),
                ValDesconto = 0,
                PerDesconto = 0,
                ValAjustado = 0,
                TipoDesconto = 'N',
                Agendado = 'N'

            };

            return model;

        }

        /// <summary>
        /// Método para consultar os serviço solicitado pelo numero da solicitação
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="nroSolicitacao"></param>
        /// <param name="transaction"></param>
        /// <returns>List ServicoSelecionadoModel</returns>
        public List<ServicoSelecionadoModel> ObterServicoSolicitadoPorSolicitacao(int empresa, int revenda,
                long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // There is no ORDER BY, so lines come back in whatever order the database returns
            // them.
            var query = $@"{SELECT_FROM_OFI_SERVICO_SOLICITADO} WHERE EMPRESA = :empresa 
					 AND REVENDA = :revenda
					 AND CONTATO = :contato
					 AND NRO_SOLICITACAO = :nroSolicitacao";

            // Rows map into ServicoSelecionadoModel through the same column aliases used for
            // OfiServicoSolicitadoModel.
            return DbContext.ObterLista<ServicoSelecionadoModel>(query, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao

            }, transaction: transaction);
        }
        #endregion
        /// <summary>
        /// Moves all lines of a cancelled contact and solicitation onto the given contact and
        /// solicitation, keeping launch numbers. Unlike TrocarServicoAtendimento it does not open a
        /// transaction of its own and runs only in the one the caller passes.
        /// </summary>
        public void AtualizaOfiServicoSolicitadoSolCanceladas(int empresa, int revenda, long contato,
                                                                   int nroSolicitacao, long contatoCancelado, int nroSolicitacaoCancelado,
                                                                   System.Data.IDbTransaction transaction = null)
        {
            var query = @"UPDATE OFI_SERVICO_SOLICITADO set CONTATO = :contato,
																			   NRO_SOLICITACAO = :nroSolicitacao
															 where EMPRESA = :empresa
															   and REVENDA = :revenda   
															   and CONTATO = :contatoCancelado
															   and NRO_SOLICITACAO = :nroSolicitacaoCancelado";

            DbContext.Execute(query,
                 new
                 {
                     empresa,
                     revenda,
                     contato,
                     nroSolicitacao,
                     contatoCancelado,
                     nroSolicitacaoCancelado
                 }, transaction);

        }

        /// <summary>
        /// Writes the char argument into the AGENDADO column of one line, not into SITUACAO. The
        /// key parts are nullable, and a null solicitation or launch number matches no row.
        /// </summary>
        public void AtualizaSituacaoServicoSolicitado(int empresa, int revenda, long contato,
                                                                   int? nroSolicitacao, int? nroLancamento, char situacao,
                                                                                      IDbTransaction transaction = null)
        {
            var query = @"update OFI_SERVICO_SOLICITADO
                            set AGENDADO = :situacao
                         where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao
                            and NRO_LANCAMENTO = :nroLancamento ";
            DbContext.Execute(query,
                 new
                 {
                     empresa,
                     revenda,
                     contato,
                     nroSolicitacao,
                     nroLancamento,
                     situacao
                 }, transaction);

        }

        /// <summary>
        /// Applies only to the marca code tested below. It finds the kit service unit value for the
        /// solicitation and, when that value is positive, copies it onto one line that has no kit.
        /// For any other marca nothing changes.
        /// </summary>
        public void AtualizaServicoSolicitadoAgendaScania(int empresa, int revenda, long contato,
                                                                     int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // Unlike InicializaSelServico, this reads the marca through the current DbContext and
            // transaction.
            var marca = new GerRevendaModulo(DbContext).ObterDadosMarca(empresa, revenda, transaction);

            if (marca.Marca == "RENA") //RENAULT
            {
                // Only kits with a TIPO_REGISTRO and TIPO_CONTRATO '2000', on solicitations of
                // TIPO_SERVICO_OS 'G', count. The launch number is not in this WHERE, so any kit
                // line of the solicitation can supply the value.
                string sqlValMaoObraKitRenault = @"  select PKS.VAL_UNITARIO   
                                     from OFI_SERVICO_SOLICITADO OSS                              
                                    inner join PEC_KIT PK on (PK.EMPRESA = OSS.EMPRESA            
                                                         and PK.KIT = OSS.KIT                     
                                                         and PK.TIPO_REGISTRO is not null         
                                                         and PK.TIPO_CONTRATO = '2000')         
                                    inner join PEC_KIT_SERVICO PKS on (PKS.EMPRESA = PK.EMPRESA   
                                                                   and PKS.KIT = PK.KIT)          
                                    inner join OFI_SOLICITACAO OS on (OS.EMPRESA = OSS.EMPRESA    
                                                                  and OS.REVENDA = OSS.REVENDA    
                                                                  and OS.CONTATO = OSS.CONTATO    
                                                                  and OS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO 
                                                                  and OS.TIPO_SERVICO_OS = 'G') 
                                    where OSS.EMPRESA = :empresa
                                      and OSS.REVENDA = :revenda
                                      and OSS.CONTATO = :contato
                                      and OSS.NRO_SOLICITACAO = :nroSolicitacao ";

                // The scalar read takes the first value returned; no row or a null value becomes
                // 0, which skips the update.
                double valMaoObraKitRenault = DbContext.ExecuteScalar<double?>(sqlValMaoObraKitRenault,
                new
                {
                    empresa,
                    revenda,
                    contato,
                    nroSolicitacao,

                }, transaction).GetValueOrDefault(0);

                // Example: a kit service unit value of 150 sets VAL_UNITARIO of line nroLancamento
                // to 150, but only if that line's KIT is null; a line with a kit is left as it is.
                if (valMaoObraKitRenault > 0)
                {
                    var sql = @"update OFI_SERVICO_SOLICITADO 
                                 set VAL_UNITARIO = :valMaoObraKitRenault
                               where EMPRESA = :empresa
                                 and REVENDA = :revenda
                                 and CONTATO = :contato
                                 and NRO_SOLICITACAO = :nroSolicitacao
                                 and NRO_LANCAMENTO  = :nroLancamento
                                 and KIT is null ";

                    DbContext.Execute(sql,
                        new
                        {
                            empresa,
                            revenda,
                            contato,
                            nroSolicitacao,
                            nroLancamento,
                            valMaoObraKitRenault
                        }, transaction);
                }
            }
        }

        /// <summary>
        /// Lists the lines of every solicitation tied to one quote, with the quote number and the
        /// labor short description. The filter is on the solicitation header, not the line, and the
        /// inner joins leave out lines without a service or labor row.
        /// </summary>
        public List<DadosOfiServicoSolicitadoModel> ListaDadosServicoSolicitadoOrcamento(int empresa, int revenda, long contato,
                                            long nroOrcamento, System.Data.IDbTransaction dbTransaction = null)
        {
            var sql = @" SELECT OSS.EMPRESA Empresa,
								OSS.REVENDA Revenda,
								OSS.CONTATO Contato,
								OSO.NRO_ORCAMENTO NroOrcamento,
								OSS.NRO_SOLICITACAO NroSolicitacao,
								OSS.NRO_LANCAMENTO NroLancamento,
								OSS.SITUACAO Situacao,
								OSS.ESPECIALIDADE Especialidade,
								OSS.MECANICO Mecanico,
								OSS.KIT Kit,
								OSS.SERVICO Servico,
								OSS.QUANTIDADE Quantidade,
								OSS.VAL_UNITARIO ValUnitario,
								OSS.VAL_DESCONTO ValDesconto,
								OSS.PER_DESCONTO PerDesconto,
								OSS.VAL_AJUSTADO ValAjustado,
								OSS.TIPO_DESCONTO TipoDesconto,
								OSS.AGENDADO Agendado,
								OMO.DES_RESUMIDA DesResumida
						  FROM OFI_SERVICO_SOLICITADO OSS 
						  INNER JOIN OFI_SOLICITACAO OSO ON (OSS.EMPRESA = OSO.EMPRESA 
														AND OSS.REVENDA = OSO.REVENDA 
														AND OSS.CONTATO = OSO.CONTATO 
														AND OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
						  INNER JOIN OFI_SERVICO OSE ON (OSE.EMPRESA = OSS.EMPRESA 
													AND OSE.SERVICO = OSS.SERVICO)
						  INNER JOIN OFI_MAODEOBRA OMO ON (OMO.EMPRESA   = OSE.EMPRESA 
														AND OMO.MAODEOBRA = OSE.MAODEOBRA)
                          WHERE OSO.EMPRESA = :empresa
                            AND OSO.REVENDA = :revenda
                            AND OSO.CONTATO = :contato
                            AND OSO.NRO_ORCAMENTO = :nroOrcamento ";

            return DbContext.ObterLista<DadosOfiServicoSolicitadoModel>(sql,
                new
                {
                    empresa,
                    revenda,
                    contato,
                    nroOrcamento
                }, transaction: dbTransaction);
        }

        /// <summary>
        /// Método para inseri um novo item no OFI_SERCICO_SOLICITADO
        /// </summary>
        /// <param name="request">OfiServicoSolicitadoAberturaOsRequest</param>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>void (Nada)</returns>
        public void InsereOfiServicoSolicitadoAberturaOs(OfiServicoSolicitadoAberturaOsRequest request, IDbTransaction transaction = null)
        {
            // Inserts a line with fixed situation 2, quantity 1, AGENDADO 'N' and TIPO_DESCONTO
            // 'N', taking the launch number from ProximoServico and the description from
            // DescSolicitacao. Columns not listed, such as discounts, kit and specialty, are left
            // to the table. Situation 2 is what ObterOfiServicoSolicitadoPorOrcamento labels
            // 'Orc.'. Unlike InsereOfiServicoSolicitado, no change log is written.
            DbContext.Execute(@" INSERT INTO OFI_SERVICO_SOLICITADO 
                                             (EMPRESA,
                                              REVENDA, 
                                              CONTATO, 
                                              NRO_SOLICITACAO, 
                                              NRO_LANCAMENTO, 
                                              SITUACAO,
                                              SERVICO,
                                              QUANTIDADE,
                                              VAL_UNITARIO,
                                              AGENDADO, 
                                              MECANICO,
											  DESCRICAO,
										      TIPO_DESCONTO) 
                                       values
                                              (:Empresa,
                                              :Revenda, 
                                              :Contato, 
                                              :NroSolicitacao, 
                                              :ProximoServico,
                                              2, 
                                              :Servico, 
                                              1,
                                              :Valor,
                                              'N',
                                              :Mecanico,
                                              :DescSolicitacao, 
                                              'N')", request, transaction: transaction);
        }
    }
}
