/*
 * Records promotion discounts applied to workshop services in NORVINO_PROMO_SERVICO, with one
 * NORVINO_PROMO_SER_PROMOCAO child row per benefit written through NorvinoPromoSerPromocaoModulo.
 * The public create, update and delete entry points first check that the promotion feature is
 * enabled for the company and quietly return "" when it is not. Updates read the full row, change
 * a few fields and rewrite every column. The child rows are then deleted and written again from
 * the current benefit list. The parent must be inserted before its children, because the insert
 * assigns the Id they reference. Several methods return SQL text instead of running it, so callers
 * bind the parameters and execute it themselves.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.BeltaroPromo;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Results.Oficina.Atendimento;
using System.Linq;
using MelveLin.Seguranca.Modulo;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every method takes an optional IDbTransaction and passes it on to each query and to the
    /// child module, so a caller can group parent and child writes into one unit.
    /// </summary>
    public class NorvinoPromoServicoModulo : BaseModulo
    {
        /// <summary>
        /// Built in the constructor over the same DbContext, so child-row reads and writes go
        /// through the same context as this class.
        /// </summary>
        private readonly NorvinoPromoSerPromocaoModulo norvinoPromoSerPromocaoModulo;

        public NorvinoPromoServicoModulo() : this(null)
        {
        }

        public NorvinoPromoServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Uses the DbContext property after the base constructor has run. The child module
            // therefore sees whatever context the base class set up from the argument.
            this.norvinoPromoSerPromocaoModulo = new(DbContext);
        }

        /// <summary>
        /// Unfiltered read of the whole table. Each column alias matches a NorvinoPromoServicoModel
        /// property name, which is how rows map onto the model.
        /// </summary>
        public List<NorvinoPromoServicoModel> ObterListaNorvinoPromoServico(IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SERVICO Servico,
						QUANTIDADE Quantidade,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO_SOL NroLancamentoSol,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO_ORC NroLancamentoOrc,
						NRO_OS NroOs,
						NRO_LANCAMENTO_OS NroLancamentoOs,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						SEQUENCIA Sequencia,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_SERVICO";
            return DbContext.ObterLista<NorvinoPromoServicoModel>(sql, new { }, transaction);
        }
        public List<NorvinoPromoServicoModel> ObterListaNorvinoPromoServico(NorvinoPromoServicoRequest request, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SERVICO Servico,
						QUANTIDADE Quantidade,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO_SOL NroLancamentoSol,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO_ORC NroLancamentoOrc,
						NRO_OS NroOs,
						NRO_LANCAMENTO_OS NroLancamentoOs,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						SEQUENCIA Sequencia,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_SERVICO 
                   WHERE EMPRESA = :Empresa
                     AND REVENDA = :Revenda
                     AND CONTATO = :Contato
                     {MontaFiltros(request)} ";
            return DbContext.ObterLista<NorvinoPromoServicoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Returns SQL only. The caller binds :Empresa, :Revenda and :Contato. Grouping by map
        /// version and TRANSACAO gives the latest application and send dates for each pair. Because
        /// of the INNER JOIN, service rows without child rows do not appear.
        /// </summary>
        public string ObterListaNorvinoPromoServicoMapVersionEUltimaDataAplicacao()
        {
            return @"SELECT UNIQUE LPSP.MAP_VERSION MapVersion,
                             LPS.TRANSACAO,
						 	 max(LPS.DTA_APLICACAO) DtaAplicacao,
                             max(LPS.DTA_ENVIO) dtaEnvio
						FROM NORVINO_PROMO_SERVICO LPS
					   INNER JOIN NORVINO_PROMO_SER_PROMOCAO LPSP ON (LPSP.ID_NORVINO_PROMO_SERVICO = LPS.ID)
					   WHERE EMPRESA = :Empresa
						 AND REVENDA = :Revenda
						 AND CONTATO = :Contato
					   GROUP BY LPSP.MAP_VERSION, LPS.TRANSACAO ";
        }
        /// <summary>
        /// Returns SQL only. COALESCE turns a null selected option into -1, the same value
        /// RetornaOpcaoSelecionadaNoAtendimento returns when it finds no rows.
        /// </summary>
        public string ObterOpcaoSelecionadaNorvinoPromoServico()
        {
            return @"SELECT UNIQUE COALESCE(LPSP.OPCAO_SELECIONADA,-1) opcaoSelecionada
						FROM NORVINO_PROMO_SERVICO LPS
					   INNER JOIN NORVINO_PROMO_SER_PROMOCAO LPSP ON (LPSP.ID_NORVINO_PROMO_SERVICO = LPS.ID)
					   WHERE LPS.EMPRESA = :Empresa
						 AND LPS.REVENDA = :Revenda
						 AND LPS.CONTATO = :Contato
						 AND LPSP.MAP_VERSION  = :MapVersion";
        }
        /// <summary>
        /// Returns SQL only. There is no UNIQUE here, so a service ID appears once for each
        /// matching child row at the given :MapVersion.
        /// </summary>
        public string ObterIdsSerPromocaoSelecionadaNorvinoPromo()
        {
            return @"SELECT LPS.ID
						FROM NORVINO_PROMO_SERVICO LPS
					   INNER JOIN NORVINO_PROMO_SER_PROMOCAO LPSP ON (LPSP.ID_NORVINO_PROMO_SERVICO = LPS.ID)
					   WHERE LPS.EMPRESA = :Empresa
						 AND LPS.REVENDA = :Revenda
						 AND LPS.CONTATO = :Contato
						 AND LPSP.MAP_VERSION  = :MapVersion";
        }
        /// <summary>
        /// Only the Id of identificadorRegistro is bound, through :Id. The other properties of the
        /// argument are ignored by this query.
        /// </summary>
        public NorvinoPromoServicoModel ObterRegistroNorvinoPromoServico(NorvinoPromoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SERVICO Servico,
						QUANTIDADE Quantidade,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO_SOL NroLancamentoSol,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO_ORC NroLancamentoOrc,
						NRO_OS NroOs,
						NRO_LANCAMENTO_OS NroLancamentoOs,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						SEQUENCIA Sequencia,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_SERVICO 
					WHERE 
						ID = :Id";
            return DbContext.Obter<NorvinoPromoServicoModel>(sql, identificadorRegistro, transaction);
        }
        /// <summary>
        /// Creates the service record plus one NORVINO_PROMO_SER_PROMOCAO row per benefit of the
        /// selected option. Returns "" in every case, including when the promotion is inactive.
        /// </summary>
        public string CriaRegistroNorvinoPromoServico(OfiServicoSolicitadoModel servicoSolicitado, ManutencaoAtendimentoServicosItem servico, IDbTransaction transaction = null)
        {
            if (BeltaroPromoAtivo(servicoSolicitado.Empresa, transaction))
            {
                // Id, Sequencia, DtaAplicacao and Status are left unset here. The model-based
                // CriaRegistroNorvinoPromoServico overload fills them in just before the INSERT.
                var registro = new NorvinoPromoServicoModel
                {
                    Empresa = servicoSolicitado.Empresa,
                    Revenda = servicoSolicitado.Revenda,
                    Contato = servicoSolicitado.Contato,
                    NroSolicitacao = servicoSolicitado.NroSolicitacao,
                    NroLancamentoSol = servicoSolicitado.NroLancamento,
                    Servico = servicoSolicitado.Servico,
                    Quantidade = (double)servicoSolicitado.Quantidade,
                    ValDesconto = servico.ValDescontoBeltaroPromo,
                    PerDesconto = servico.PerDescontoBeltaroPromo,
                    IdLogInclusao = servico.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog
                };

                // Must run before the benefits are written: it sets registro.Id, which becomes the
                // foreign key of each child row. It checks BeltaroPromoAtivo again, which is
                // redundant here but harmless.
                CriaRegistroNorvinoPromoServico(registro, transaction);

                // When the option, the selected option or its benefit list is null, a null list is
                // passed on and no child rows are written.
                GravaRegistroNorvinoPromoPecPromocao(servico.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, servico.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, servico.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, registro.Id, transaction);
            }
            return "";
        }

        /// <summary>
        /// Each child row gets the benefit's own value, percentage, type, promotion and message.
        /// Every row also receives the same option and map version. A null list returns at once,
        /// and an empty list writes nothing.
        /// </summary>
        private void GravaRegistroNorvinoPromoPecPromocao(List<BeltaroPromoBeneficioItemModel> beneficios, int? opcao, string mapVersion, long idNorvinoPromoServico, IDbTransaction transaction = null)
        {
            if (beneficios == null)
            {
                return;
            }
            foreach (var beneficio in beneficios)
            {
                var norvinoPromoSerPromocao = new NorvinoPromoSerPromocaoModel
                {
                    IdNorvinoPromoServico = idNorvinoPromoServico,
                    ValDesconto = beneficio.Valor,
                    PerDesconto = beneficio.Percentual,
                    Beneficio = beneficio.Beneficio,
                    TipoBeneficio = beneficio.TipoBeneficio,
                    Promocao = beneficio.Promocao,
                    OpcaoSelecionada = opcao,
                    MapVersion = mapVersion,
                    Mensagem = beneficio.Mensagem
                };
                norvinoPromoSerPromocaoModulo.CriaRegistroNorvinoPromoSerPromocao(norvinoPromoSerPromocao, transaction);
            }
        }

        /// <summary>
        /// Inserts one service row. It returns "" when the promotion is inactive and otherwise a
        /// message based on the affected-row count. It mutates registro, so after the call the
        /// caller can read the generated Id and Sequencia.
        /// </summary>
        public string CriaRegistroNorvinoPromoServico(NorvinoPromoServicoModel registro, IDbTransaction transaction = null)
        {

            if (!BeltaroPromoAtivo(registro.Empresa, transaction))
            {
                return "";
            }
            // The next ID comes from FuncoesGerais.BuscaProximoNumeroTran for table
            // NORVINO_PROMO_SERVICO, column ID. The result is cast to long and written back into
            // the model, which callers then rely on.
            registro.Id = (long)new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_SERVICO", "ID", 1, "", 0, transaction);
            // Sequencia continues from the highest value in both NORVINO_PROMO_PECA and
            // NORVINO_PROMO_SERVICO for the same company, dealer and contact, so part and service
            // records share one numbering per visit. Example: part maximum 3 and service maximum 5
            // give 6; with no rows in either table the result is 1.
            registro.Sequencia = BuscaBrirazoSequencia(registro.Empresa, registro.Revenda, registro.Contato, transaction);
            // A caller-supplied application date is kept. Only a missing one is replaced with the
            // local current time.
            if (!registro.DtaAplicacao.HasValue)
            {
                registro.DtaAplicacao = System.DateTime.Now;
            }
            if (string.IsNullOrEmpty(registro.Status))
            {
                // Status defaults to the literal "sales" only when the caller left it null or
                // empty.
                registro.Status = "sales";
            }

            string sql = @"INSERT INTO NORVINO_PROMO_SERVICO (
					ID,
					EMPRESA,
					REVENDA,
					CONTATO,
					SERVICO,
					QUANTIDADE,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO_SOL,
					NRO_ORCAMENTO,
					NRO_LANCAMENTO_ORC,
					NRO_OS,
					NRO_LANCAMENTO_OS,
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
					:Id,
					:Empresa,
					:Revenda,
					:Contato,
					:Servico,
					:Quantidade,
					:NroSolicitacao,
					:NroLancamentoSol,
					:NroOrcamento,
					:NroLancamentoOrc,
					:NroOs,
					:NroLancamentoOs,
					:PerDesconto,
					:ValDesconto,
					:DtaAplicacao,
					:DtaAtualizacao,
					:DtaEnvio,
					:Sequencia,
					:Status,
					:IdLogInclusao,
					:IdLogEnvio,
                    :Transacao)";
            // The returned text reflects whether the database reported at least one inserted row.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }
        /// <summary>
        /// UNION removes duplicate rows, but that never changes the maximum. Example: if both
        /// tables peak at 4, the subquery yields a single row 4 and the result is 5. COALESCE
        /// inside each branch keeps a table with no rows from contributing null.
        /// </summary>
        public int BuscaBrirazoSequencia(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COALESCE(MAX(SEQUENCIA),0) + 1 sequencia
						FROM( SELECT COALESCE(MAX(SEQUENCIA),0) sequencia FROM NORVINO_PROMO_PECA 
					           WHERE EMPRESA = :empresa
                                 AND REVENDA = :revenda 
                                 AND CONTATO = :contato
						      union
						      SELECT COALESCE(MAX(SEQUENCIA),0) sequencia FROM NORVINO_PROMO_SERVICO 
					           WHERE EMPRESA = :empresa
                                 AND REVENDA = :revenda 
                                 AND CONTATO = :contato) A ";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato }, transaction);
        }

        /// <summary>
        /// Links an existing service record to a service order (NroOs and NroLancamentoOs). Unlike
        /// the requested-service overload, it never creates a record; a missing one yields "".
        /// </summary>
        public string AlteraRegistroNorvinoPromoServico(OfiServicoOSModel itemOs, IDbTransaction transaction = null)
        {
            if (!BeltaroPromoAtivo(itemOs.Empresa, transaction))
            {
                return "";
            }
            // The lookup uses the order item's company, dealer, contact, service, request number
            // and request launch. Any value that is zero or less is left out of the filter.
            long idNorvinoPromo = ObterIdNorvinoPromoServico(itemOs.Empresa, itemOs.Revenda, itemOs.Contato, itemOs.Servico, itemOs.NroSolicitacao, itemOs.NroLancamentoSOL, transaction);
            if (idNorvinoPromo <= 0)
            {
                return "";
            }
            // The full row is loaded first, because the UPDATE overload writes every column.
            // Changing only the two order fields on the loaded model keeps the rest of the row as
            // it was.
            var registro = ObterRegistroNorvinoPromoServico(new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);
            registro.NroOs = itemOs.NroOS;
            registro.NroLancamentoOs = itemOs.NroLancamento;
            return AlteraRegistroNorvinoPromoServico(registro, new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);
        }
        /// <summary>
        /// Upsert for a requested service. It creates the record and its benefits when none
        /// matches, and otherwise updates the row and replaces its child rows. It returns "" in
        /// both paths when the row already exists, ignoring the update message.
        /// </summary>
        public string AlteraRegistroNorvinoPromoServico(OfiServicoSolicitadoModel servicoSolicitado, ManutencaoAtendimentoServicosItem servico, IDbTransaction transaction = null)
        {
            if (!BeltaroPromoAtivo(servicoSolicitado.Empresa, transaction))
            {
                return "";
            }
            long idNorvinoPromo = ObterIdNorvinoPromoServico(servicoSolicitado.Empresa, servicoSolicitado.Revenda, servicoSolicitado.Contato, servicoSolicitado.Servico, servicoSolicitado.NroSolicitacao, servicoSolicitado.NroLancamento, transaction);
            if (idNorvinoPromo <= 0)
            {
                return CriaRegistroNorvinoPromoServico(servicoSolicitado, servico, transaction);
            }
            var registro = ObterRegistroNorvinoPromoServico(new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);
            // Service, quantity, discounts and log ID are refreshed from the request. Order,
            // budget, sequence and status fields keep their stored values.
            registro.Servico = servicoSolicitado.Servico;
            registro.Quantidade = (double)servicoSolicitado.Quantidade;
            registro.ValDesconto = servico.ValDescontoBeltaroPromo;
            registro.PerDesconto = servico.PerDescontoBeltaroPromo;
            registro.IdLogInclusao = servico.BeltaroPromoOpcao?.OpcaoSelecionada?.IdLog;
            AlteraRegistroNorvinoPromoServico(registro, new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);

            // The old benefit rows are deleted before the current selection is written. Without
            // this step, re-saving would add duplicate benefits next to the stale ones.
            norvinoPromoSerPromocaoModulo.ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(registro.Id, transaction);

            GravaRegistroNorvinoPromoPecPromocao(servico.BeltaroPromoOpcao?.OpcaoSelecionada?.Beneficios, servico.BeltaroPromoOpcao?.OpcaoSelecionada?.Opcao, servico.BeltaroPromoOpcao?.OpcaoSelecionada?.MapVersion, registro.Id, transaction);
            return "";
        }

        /// <summary>
        /// Upsert driven by a model and an explicit benefit list. When dados.Id is positive the
        /// lookup matches on ID alone. Null request and launch numbers become 0 through
        /// GetValueOrDefault, which removes those filters.
        /// </summary>
        public string AlteraRegistroNorvinoPromoServico(NorvinoPromoServicoModel dados, List<BeltaroPromoBeneficioItemModel> beneficios, int opcao, string mapVersion, IDbTransaction transaction = null)
        {
            if (!BeltaroPromoAtivo(dados.Empresa, transaction))
            {
                return "";
            }
            long idNorvinoPromo = ObterIdNorvinoPromoServico(dados.Empresa, dados.Revenda, dados.Contato, dados.Servico, dados.NroSolicitacao.GetValueOrDefault(), dados.NroLancamentoSol.GetValueOrDefault(), transaction, dados.Id);
            if (idNorvinoPromo <= 0)
            {
                // Not found: the insert assigns dados.Id, and that new Id becomes the parent of
                // the benefit rows. Only in this path does the insert message reach the caller.
                string retorno = CriaRegistroNorvinoPromoServico(dados, transaction);
                GravaRegistroNorvinoPromoPecPromocao(beneficios, opcao, mapVersion, dados.Id, transaction);
                return retorno;
            }
            var registro = ObterRegistroNorvinoPromoServico(new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);
            // Only quantity, discounts and log ID are copied from dados. Service, request numbers,
            // order fields, sequence and status stay as stored.
            registro.Quantidade = dados.Quantidade;
            registro.ValDesconto = dados.ValDesconto;
            registro.PerDesconto = dados.PerDesconto;
            registro.IdLogInclusao = dados.IdLogInclusao;
            AlteraRegistroNorvinoPromoServico(registro, new NorvinoPromoServicoBaseModel() { Id = idNorvinoPromo }, transaction);

            norvinoPromoSerPromocaoModulo.ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(registro.Id, transaction);

            GravaRegistroNorvinoPromoPecPromocao(beneficios, opcao, mapVersion, registro.Id, transaction);
            return "";
        }

        /// <summary>
        /// Builds the WHERE clause from the arguments. A positive id takes precedence and all other
        /// filters are skipped; a null id compares as not greater than 0. Otherwise each argument
        /// adds its equality filter only when it is positive. Example: empresa 1, revenda 2,
        /// servico 0, contato 55 filters on EMPRESA, REVENDA and CONTATO. Callers treat a result of
        /// 0 or less as "not found".
        /// </summary>
        public long ObterIdNorvinoPromoServico(int empresa, int revenda, long contato, int servico, int nroSolicitacao, int nroLancamentoSol, IDbTransaction transaction = null, long? id = null)
        {
            List<string> filtros = new List<string>();
            if (id > 0)
            {
                filtros.Add(" ID = :id ");
            }
            else
            {
                if (empresa > 0)
                {
                    filtros.Add(" EMPRESA = :empresa ");
                }
                if (revenda > 0)
                {
                    filtros.Add(" REVENDA = :revenda ");
                }
                if (servico > 0)
                {
                    filtros.Add(" SERVICO = :servico ");
                }
                if (contato > 0)
                {
                    filtros.Add(" CONTATO = :contato ");
                }
                if (nroSolicitacao > 0)
                {
                    filtros.Add(" NRO_SOLICITACAO = :nroSolicitacao ");
                }
                if (nroLancamentoSol > 0)
                {
                    filtros.Add(" NRO_LANCAMENTO_SOL = :nroLancamentoSol ");
                }
            }

            string sql = $@"SELECT ID
					FROM NORVINO_PROMO_SERVICO
                    WHERE 
			{string.Join(" AND ", filtros)} ";

            // The anonymous object always carries all seven values. Each parameter the built WHERE
            // clause names (:empresa, :id and so on) is bound from it.
            return DbContext.ExecuteScalar<long>(sql, new { empresa, revenda, servico, contato, nroSolicitacao, nroLancamentoSol, id }, transaction);
        }

        /// <summary>
        /// Despite the name, this reads NORVINO_PROMO_SERVICO. When both numbers are positive, it
        /// excludes rows whose NRO_LANCAMENTO_SOL equals the given launch. Example: request 10 and
        /// launch 3 returns every ID of the contact except those with launch 3. nroSolicitacao only
        /// enables this filter and is not compared itself. Null values compare as not greater than
        /// 0, so they disable the exclusion.
        /// </summary>
        public List<long> ObterIdsAtendimentoNorvinoPromoPecaDesconsiderandoPecaSelecionada(int empresa, int revenda, long contato, int? nroSolicitacao, int? nroLancamentoSol, IDbTransaction transaction = null)
        {
            List<string> filtros = new List<string>();
            if (empresa > 0)
            {
                filtros.Add(" EMPRESA = :empresa ");
            }
            if (revenda > 0)
            {
                filtros.Add(" REVENDA = :revenda ");
            }
            if (contato > 0)
            {
                filtros.Add(" CONTATO = :contato ");
            }
            if (nroSolicitacao > 0 && nroLancamentoSol > 0)
            {
                filtros.Add(" (NRO_LANCAMENTO_SOL != :nroLancamentoSol) ");
            }

            string sql = $@"SELECT ID
					FROM NORVINO_PROMO_SERVICO
                    WHERE 
			{string.Join(" AND ", filtros)} ";

            return DbContext.ObterListaScalar<long>(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamentoSol }, transaction);
        }
        /// <summary>
        /// A contact of zero or less returns an empty list without querying. After this guard the
        /// CONTATO filter is therefore always present.
        /// </summary>
        public List<long> ObterIdsAtendimentoNorvinoPromoServico(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            if (contato <= 0)
            {
                return new List<long>();
            }
            List<string> filtros = new List<string>();
            if (empresa > 0)
            {
                filtros.Add(" EMPRESA = :empresa ");
            }
            if (revenda > 0)
            {
                filtros.Add(" REVENDA = :revenda ");
            }
            if (contato > 0)
            {
                filtros.Add(" CONTATO = :contato ");
            }

            string sql = $@"SELECT ID
					FROM NORVINO_PROMO_SERVICO
                    WHERE 
			{string.Join(" AND ", filtros)} ";

            return DbContext.ObterListaScalar<long>(sql, new { empresa, revenda, contato }, transaction);

        }

        /// <summary>
        /// Stamps DtaAtualizacao with the current local time, then overwrites every column of the
        /// row. :OriginalId comes from the parameter object built from both arguments, so the ID of
        /// the row being updated is given separately from the model's own values. Any failure is
        /// rethrown as BeltaroException, with the original exception text appended.
        /// </summary>
        public string AlteraRegistroNorvinoPromoServico(NorvinoPromoServicoModel registro, NorvinoPromoServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            registro.DtaAtualizacao = System.DateTime.Now;

            string sql = @"UPDATE NORVINO_PROMO_SERVICO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						SERVICO = :Servico,
						QUANTIDADE = :Quantidade,
						NRO_SOLICITACAO = :NroSolicitacao,
						NRO_LANCAMENTO_SOL = :NroLancamentoSol,
						NRO_ORCAMENTO = :NroOrcamento,
						NRO_LANCAMENTO_ORC = :NroLancamentoOrc,
						NRO_OS = :NroOs,
						NRO_LANCAMENTO_OS = :NroLancamentoOs,
						PER_DESCONTO = :PerDesconto,
						VAL_DESCONTO = :ValDesconto,
						DTA_APLICACAO = :DtaAplicacao,
						DTA_ATUALIZACAO = :DtaAtualizacao,
						DTA_ENVIO = :DtaEnvio,
						SEQUENCIA = :Sequencia,
						STATUS = :Status,
						ID_LOG_INCLUSAO = :IdLogInclusao,
						ID_LOG_ENVIO = :IdLogEnvio,
						TRANSACAO = :Transacao
					WHERE
						ID = :OriginalId";

            try
            {
                NorvinoPromoServicoUpdateModel parametro = new(registro, identificadorRegistro);

                if (DbContext.Execute(sql, parametro, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException($"Erro ao atualizar registro na tabela 'NORVINO_PROMO_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }
        /// <summary>
        /// Bulk status change for every service row of one company, dealer and contact. All matched
        /// rows also receive the same update timestamp.
        /// </summary>
        public string AlteraStatusNorvinoPromoServico(int empresa, int revenda, long contato, string status, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE NORVINO_PROMO_SERVICO SET 
						DTA_ATUALIZACAO = :dtaAtualizacao,
						STATUS = :status
					WHERE EMPRESA = :empresa
						AND REVENDA = :revenda
						AND CONTATO = :contato ";

            try
            {
                if (DbContext.Execute(sql, new { dtaAtualizacao = System.DateTime.Now, empresa, revenda, contato, status }, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception ex)
            {
                throw new MelveLin.ExceptionManager.BeltaroException($"Erro ao atualizar status na tabela 'NORVINO_PROMO_SERVICO'." + ex.ToString(), "");
            }
        }
        /// <summary>
        /// Returns SQL only. ids is placed verbatim inside the IN list, so it must already be a
        /// comma-separated list of numeric IDs such as "5,8", as string.Join builds elsewhere here.
        /// The caller binds :DtaEnvio, :Status, :IdLogEnvio and :Transacao.
        /// </summary>
        public string AtualizaLogEnvio(string ids)
        {
            return @"UPDATE NORVINO_PROMO_SERVICO SET
						DTA_ENVIO = :DtaEnvio,
						STATUS = :Status,
						ID_LOG_ENVIO = :IdLogEnvio,
						TRANSACAO = :Transacao
					WHERE
						ID in (" + ids + ")";
        }

        /// <summary>
        /// Finds the record by the request's key fields and deletes it, returning "" when the
        /// feature is inactive or nothing matches.
        /// </summary>
        public string ExcluiRegistroNorvinoPromoServico(OfiServicoSolicitadoModel servicoSolicitado, IDbTransaction transaction = null)
        {
            if (!BeltaroPromoAtivo(servicoSolicitado.Empresa, transaction))
            {
                return "";
            }
            long id = ObterIdNorvinoPromoServico(servicoSolicitado.Empresa, servicoSolicitado.Revenda, servicoSolicitado.Contato, servicoSolicitado.Servico, servicoSolicitado.NroSolicitacao, servicoSolicitado.NroLancamento, transaction);
            if (id > 0)
            {
                return ExcluiRegistroNorvinoPromoServico(id, transaction);
            }
            return "";
        }

        /// <summary>
        /// Deletes by ID without checking whether the feature is active. The delete message
        /// includes the affected-row count.
        /// </summary>
        public string ExcluiRegistroNorvinoPromoServico(long id, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM NORVINO_PROMO_SERVICO WHERE ID = :Id";

            try
            {
                // Child benefit rows are removed first, in the same transaction, because they
                // reference this row through ID_NORVINO_PROMO_SERVICO. Deleting the parent first
                // would leave them pointing to a missing row.
                norvinoPromoSerPromocaoModulo.ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(id, transaction);

                NorvinoPromoServicoModel parametro = new()
                {
                    Id = id
                };

                int registros = DbContext.Execute(sql, parametro, transaction);
                if (registros > 0)
                {
                    return $"{registros} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception ex)
            {
                // Unlike the update methods, this wraps the error with a null second argument and
                // the code 412.
                throw new MelveLin.ExceptionManager.BeltaroException($"Erro ao excluir registro na tabela 'NORVINO_PROMO_SERVICO'." + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Returns SQL only. The launch value is bound as :NroLancamento, not :NroLancamentoSol, so
        /// the caller's parameter object must use that name.
        /// </summary>
        public string ItemSelecionadoBeltaroPromo()
        {
            return @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						SERVICO Servico,
						QUANTIDADE Quantidade,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO_SOL NroLancamentoSol,
						NRO_ORCAMENTO NroOrcamento,
						NRO_LANCAMENTO_ORC NroLancamentoOrc,
						NRO_OS NroOs,
						NRO_LANCAMENTO_OS NroLancamentoOs,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						DTA_APLICACAO DtaAplicacao,
						DTA_ATUALIZACAO DtaAtualizacao,
						DTA_ENVIO DtaEnvio,
						SEQUENCIA Sequencia,
						STATUS Status,
						ID_LOG_INCLUSAO IdLogInclusao,
						ID_LOG_ENVIO IdLogEnvio,
						TRANSACAO Transacao
					FROM NORVINO_PROMO_SERVICO
                   WHERE EMPRESA = :Empresa
                     AND REVENDA = :Revenda
                     AND CONTATO = :Contato
                     AND NRO_LANCAMENTO_SOL = :NroLancamento
                     AND NRO_SOLICITACAO = :NroSolicitacao ";
        }
        /// <summary>
        /// Returns true only when the contact has service rows and the child module reports a
        /// positive count for the comma-joined IDs and mapVersion. With no rows it returns false
        /// without a second query.
        /// </summary>
        public bool VerificaSeExisteMapVersionDifenrenteNoAtendimento(BeltaroPromoBaseRequest request, string mapVersion, IDbTransaction transaction = null)
        {
            var idsPromo = ObterIdsAtendimentoNorvinoPromoServico(request.Empresa, request.Revenda, request.Contato, transaction) ?? new List<long>();
            if (idsPromo.Count <= 0)
            {
                return false;
            }
            string ids = string.Join(",", idsPromo);

            return norvinoPromoSerPromocaoModulo.ExisteMapVersionDifenrenteNoAtendimento(ids, mapVersion, transaction) > 0;
        }

        public int RetornaOpcaoSelecionadaNoAtendimento(BeltaroPromoBaseRequest request, string mapVersion, IDbTransaction transaction = null)
        {
            // Request and launch numbers are passed only when request.Servico is set. Without a
            // service, the exclusion filter is off and every row of the contact is considered.
            // With no rows found, it returns -1 and skips the option lookup.
            var idsPromo = ObterIdsAtendimentoNorvinoPromoPecaDesconsiderandoPecaSelecionada(request.Empresa, request.Revenda, request.Contato, request.Servico == null ? null : request.NroSolicitacao, request.Servico == null ? null : request.NroLancamentoSol, transaction) ?? new List<long>();
            if (idsPromo.Count <= 0)
            {
                return -1;
            }
            string ids = string.Join(",", idsPromo);
            return norvinoPromoSerPromocaoModulo.RetornaOpcaoSelecionada(ids, mapVersion, transaction);
        }

        /// <summary>
        /// The feature counts as active only when both checks pass. First the product license for
        /// code "ILP" must be released for the company. Then a GER_PARAMETRO_BELTARO_PROMO row must
        /// exist with non-blank URL_MOTOR and COMPANY_ID. COALESCE maps null to a single space, so
        /// both a null value and a lone space fail the comparison.
        /// </summary>
        private bool BeltaroPromoAtivo(int empresa, IDbTransaction transaction = null)
        {
            if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "ILP", false))
            {
                return false;
            }
            string sql = @"SELECT count(0)
					FROM GER_PARAMETRO_BELTARO_PROMO 
					WHERE EMPRESA = :empresa 
                      and coalesce(URL_MOTOR, ' ') != ' '
                      and coalesce(COMPANY_ID, ' ') != ' '";
            if (DbContext.ExecuteScalar<int>(sql, new { empresa }, transaction) > 0)
            {
                return true;
            }
            return false;
        }

    }
}
