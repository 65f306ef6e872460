/*
 * Reads, inserts and checks for rows in CAC_REGISTRO_VISITA, each identified by company, dealer
 * and contact. Column aliases and parameter names match CacRegistroVisitaModel properties, so
 * DbContext can map rows and bind values directly.
 */
using System;
using System.Data;

using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.CRM.Modulo
{
        public class CacRegistroVisitaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, leaving BaseModulo to decide which
        /// DbContext is used.
        /// </summary>
        public CacRegistroVisitaModulo() : this(null) { }

        public CacRegistroVisitaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns at most one row, looked up by the three-part key. Each column is aliased to its
        /// model property name.
        /// </summary>
        public CacRegistroVisitaModel ObterCacRegistroVisita(int pEmpresa, int pRevenda, long pContato)
        {
            String sql = @"Select	EMPRESA Empresa,
									REVENDA Revenda,
									CONTATO Contato,
									CLIENTE Cliente,
									NRO_CONTATO NroContato,
									CLIENTE_CONFIRMADO ClienteConfirmado,
									FROTA_REVISADA FrotaRevisada,
									INTENCAO_INVESTIR IntencaoInvestir,
									ACAO_SUGESTAO AcaoSugestao,
									ACAO_RECLAMACAO AcaoReclamacao,
									SUGESTAO_VEICULOS SugestaoVeiculos,
									SUGESTAO_ASSIS_TECNICA SugestaoAssisTecnica,
									SUGESTAO_PECAS SugestaoPecas,
									SUGESTAO_FINANCEIRO SugestaoFinanceiro,
									RECLAMACAO_VEICULOS ReclamacaoVeiculos,
									RECLAMACAO_ASSIS_TECNICA ReclamacaoAssisTecnica,
									RECLAMACAO_PECAS ReclamacaoPecas,
									RECLAMACAO_FINANCEIRO ReclamacaoFinanceiro,
									INFO_CONCORRENTES InfoConcorrentes
						  From CAC_REGISTRO_VISITA
						  Where EMPRESA = :Empresa 
							and REVENDA = :Revenda 
							and CONTATO = :Contato ";

            // The anonymous object's property names (Empresa, Revenda, Contato) must match the
            // :Empresa, :Revenda and :Contato placeholders.
            return DbContext.Obter<CacRegistroVisitaModel>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato });
        }

        /// <summary>
        /// Every column is bound by name from the registro properties. Passing a transaction lets
        /// the insert commit or roll back together with other work done under it. When none is
        /// passed, DbContext.Execute receives null.
        /// </summary>
        public void CriaRegistroCacRegistroVisita(CacRegistroVisitaModel registro, IDbTransaction transaction = null)
        {
            String sql = @"Insert into CAC_REGISTRO_VISITA (
							EMPRESA,
							REVENDA,
							CONTATO,
							CLIENTE,
							NRO_CONTATO,
							CLIENTE_CONFIRMADO,
							FROTA_REVISADA,
							INTENCAO_INVESTIR,
							ACAO_SUGESTAO,
							ACAO_RECLAMACAO,
							SUGESTAO_VEICULOS,
							SUGESTAO_ASSIS_TECNICA,
							SUGESTAO_PECAS,
							SUGESTAO_FINANCEIRO,
							RECLAMACAO_VEICULOS,
							RECLAMACAO_ASSIS_TECNICA,
							RECLAMACAO_PECAS,
							RECLAMACAO_FINANCEIRO,
							INFO_CONCORRENTES
						) Values (
							:Empresa,
							:Revenda,
							:Contato,
							:Cliente,
							:NroContato,
							:ClienteConfirmado,
							:FrotaRevisada,
							:IntencaoInvestir,
							:AcaoSugestao,
							:AcaoReclamacao,
							:SugestaoVeiculos,
							:SugestaoAssisTecnica,
							:SugestaoPecas,
							:SugestaoFinanceiro,
							:ReclamacaoVeiculos,
							:ReclamacaoAssisTecnica,
							:ReclamacaoPecas,
							:ReclamacaoFinanceiro,
							:InfoConcorrentes)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Uses the base class existence check with the same three-part key as
        /// ObterCacRegistroVisita, so both methods find the same row.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato)
        {
            return base.ExisteRegistro("CAC_REGISTRO_VISITA", "EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato", new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato });
        }
    }
}
