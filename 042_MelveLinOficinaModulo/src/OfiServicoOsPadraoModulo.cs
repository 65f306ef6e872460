/*
 * Maintains OFI_SERVICO_OS_PADRAO, the default services per order type for a company and branch.
 * The module lists, inserts, updates and deletes these rows, and it supplies the defaults used
 * when a service order is opened. The read methods only run a query and pass an optional
 * transaction through. The three write methods start their own transaction when none is given, run
 * one statement and commit; on any exception they roll back and rethrow as BeltaroException, and
 * on success they return a Portuguese status message. Update and delete find a row by matching all
 * six of its columns. The queries translate the order-type codes 'E', 'G', 'I' and 'R', and any
 * other code maps to null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Holds no state of its own; every method goes through the DbContext inherited from
    /// BaseModulo.
    /// </summary>
    public class OfiServicoOsPadraoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so BaseModulo decides how a null
        /// context is handled.
        /// </summary>
        public OfiServicoOsPadraoModulo() : this(null)
        {
        }

        public OfiServicoOsPadraoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns the default services for one order type, each with the service type that the
        /// branch's parameters assign to that order type. For example, tipoOs 'G' returns each 'G'
        /// default with TipoServicoSol read from TIPO_SERV_PAD_OSGAR. The inner join needs an
        /// OFI_PARAMETRO row for the same company and branch with UTILIZA_SERV_PADRAO = 'S'.
        /// Without that row the list is empty, even when defaults exist.
        /// </summary>
        public List<OfiServicoOsPadraoAberturaOs> ObtemDadosSolicitacaoPadraoAberturaOs(int empresa, int revenda, string tipoOs, IDbTransaction transaction = null)
        {
            var param = new
            {
                empresa,
                revenda,
                tipoOs
            };
            return DbContext.ObterLista<OfiServicoOsPadraoAberturaOs>(@"SELECT OSP.SERVICO Servico,
                                                                           OSP.VALOR Valor,
                                                                           OSP.MECANICO Mecanico,
                                                                           CASE OSP.TIPO_OS
                                                                                WHEN 'E' THEN OPR.TIPO_SERV_PAD_OSEXT
                                                                                WHEN 'G' THEN OPR.TIPO_SERV_PAD_OSGAR
                                                                                WHEN 'I' THEN OPR.TIPO_SERV_PAD_OSINT
                                                                                WHEN 'R' THEN OPR.TIPO_SERV_PAD_OSREV
                                                                            END TipoServicoSol
                                                                      from OFI_SERVICO_OS_PADRAO OSP
                                                                     inner JOIN OFI_PARAMETRO OPR
                                                                        on OPR.EMPRESA = OSP.EMPRESA
                                                                       and OPR.REVENDA = OSP.REVENDA
                                                                       and OPR.UTILIZA_SERV_PADRAO = 'S'
                                                                     where OSP.EMPRESA = :empresa
                                                                       and OSP.REVENDA = :revenda
                                                                       and OSP.TIPO_OS = :tipoOs", param, transaction);
        }

        /// <summary>
        /// Commits on success even when the caller supplied the transaction, so a caller cannot
        /// group this insert with later statements. On failure it rolls back the caller's
        /// transaction and wraps the error in BeltaroException.
        /// </summary>
        public string InsereOfiServicoOsPadrao(ObtemDadosOfiServicoOsPadrao request, IDbTransaction transaction = null)
        {
            if (transaction == null)
            {
                // The transaction opened here belongs to this method, which ends it with the
                // commit or rollback below.
                transaction = DbContext.IniciaTransacao();
            }
            try
            {
                // The placeholders bind by name to the request properties Empresa, Revenda,
                // Servico, TipoOs, Mecanico and Valor. Those property names on
                // ObtemDadosOfiServicoOsPadrao must stay in step with the SQL.
                DbContext.Execute(@"insert into OFI_SERVICO_OS_PADRAO (EMPRESA, 
                                                                   REVENDA, 
                                                                   SERVICO,
                                                                   TIPO_OS, 
                                                                   MECANICO,
                                                                   VALOR)
                                                           values (:Empresa, 
                                                                   :Revenda, 
                                                                   :Servico, 
                                                                   :TipoOs, 
                                                                   :Mecanico, 
                                                                   :Valor)", request, transaction);
                DbContext.FazCommit(transaction);
                // Callers receive this message only on success; a failure throws and never returns
                // a string.
                return "Serviço Padrão inserido com sucesso.";
            }
            catch (Exception e)
            {
                DbContext.FazRollback(transaction);
                // The wrapper carries the original exception as its inner exception, the
                // exception's full ToString() text, and a StackTrace captured here with file
                // information requested.
                throw new BeltaroException(e, "Erro ao Inserir Serviço Padrão.", e.ToString(), new StackTrace(true));
            }
        }

        /// <summary>
        /// Replaces one default-service row with new values. The new service, order type, mechanic
        /// and value come from DadosAtualizados, cast to ObtemDadosOfiServicoOsPadrao. Company and
        /// branch come only from DadosAntigos, so a row cannot be moved to another company or
        /// branch. Transaction handling follows the insert: the method opens its own transaction
        /// when none is passed, commits on success, and on failure rolls back and throws
        /// BeltaroException.
        /// </summary>
        public string UpdateOfiServicoOsPadrao(AlteraOfiServicoOsPadrao request, IDbTransaction transaction = null)
        {
            if (transaction == null)
            {
                transaction = DbContext.IniciaTransacao();
            }
            // The casts in the parameter object run inside this try. If DadosAtualizados is of
            // another type, the InvalidCastException is rolled back and wrapped in the same way as
            // a database error.
            try
            {
                // The WHERE clause must match all six old values, so the row changes only if it
                // still holds exactly what DadosAntigos holds. If any column was altered
                // beforehand, no row matches and nothing is updated. Because SQL equality with
                // null is never true, a null old value in any of these columns also matches no
                // row.
                DbContext.Execute(@"Update OFI_SERVICO_OS_PADRAO set SERVICO = :Servico, 
                                                                 TIPO_OS = :TipoOs,
                                                                 MECANICO = :Mecanico,
                                                                 VALOR = :Valor
                                                           where EMPRESA = :Empresa
                                                             and REVENDA = :Revenda
                                                             and SERVICO = :ServicoAntigo
                                                             and TIPO_OS = :TipoOsAntigo
                                                             and MECANICO = :MecanicoAntigo
                                                             and VALOR = :ValorAntigo",
                    new
                    {
                        ((ObtemDadosOfiServicoOsPadrao)request.DadosAtualizados).Servico,
                        ((ObtemDadosOfiServicoOsPadrao)request.DadosAtualizados).TipoOs,
                        ((ObtemDadosOfiServicoOsPadrao)request.DadosAtualizados).Mecanico,
                        ((ObtemDadosOfiServicoOsPadrao)request.DadosAtualizados).Valor,
                        request.DadosAntigos.Empresa,
                        request.DadosAntigos.Revenda,
                        ServicoAntigo = request.DadosAntigos.Servico,
                        TipoOsAntigo = request.DadosAntigos.TipoOs,
                        MecanicoAntigo = request.DadosAntigos.Mecanico,
                        ValorAntigo = request.DadosAntigos.Valor
                    }, transaction);
                // The commit and the success message follow whenever Execute does not throw,
                // including when the WHERE clause matched no row.
                DbContext.FazCommit(transaction);
                return "Serviço Padrão atualizado com sucesso.";
            }
            catch (Exception e)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e, "Erro ao Atualizar Serviço Padrão.", e.ToString(), new StackTrace(true));
            }
        }

        /// <summary>
        /// Deletes the default-service rows that equal the request in all six columns. Every
        /// identical duplicate is removed. A request that matches nothing deletes nothing, yet it
        /// still commits and returns the success message. Transaction handling is the same as in
        /// the insert.
        /// </summary>
        public string DeletaServicoPadrao(ObtemDadosOfiServicoOsPadrao request, IDbTransaction transaction = null)
        {
            if (transaction == null)
            {
                transaction = DbContext.IniciaTransacao();
            }
            try
            {
                // Binds Empresa, Revenda, Servico, TipoOs, Mecanico and Valor by name from the
                // request, the same properties the insert uses. A row read by
                // ObtemDadosOfiServicoOsPadrao can therefore be passed back unchanged to delete
                // it.
                DbContext.Execute(@"DELETE FROM OFI_SERVICO_OS_PADRAO
                                 WHERE EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and SERVICO = :Servico
                                   and TIPO_OS = :TipoOs
                                   and MECANICO = :Mecanico
                                   and VALOR = :Valor",
                    request, transaction);
                DbContext.FazCommit(transaction);
                return "Serviço Padrão Excluído com sucesso.";
            }
            catch (Exception e)
            {
                DbContext.FazRollback(transaction);
                throw new BeltaroException(e, "Erro ao Excluir Serviço Padrão.", e.ToString(), new StackTrace(true));
            }
        }
        
		/// <summary>
		/// Lists every default service of a company and branch in the same shape that the insert
		/// and delete accept. The query has no joins, so rows appear whether or not matching
		/// service or mechanic rows exist. There is no ORDER BY, so the list order is unspecified.
		/// </summary>
		public List<ObtemDadosOfiServicoOsPadrao> ObtemDadosOfiServicoOsPadrao(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var param = new
			{
			 empresa,
			 revenda
			};

			return DbContext.ObterLista<ObtemDadosOfiServicoOsPadrao>(@"SELECT EMPRESA Empresa,
						                                                       REVENDA Revenda,
						                                                       SERVICO Servico,
						                                                       TIPO_OS TipoOs,
						                                                       MECANICO Mecanico,
						                                                       VALOR Valor
				                                                          from OFI_SERVICO_OS_PADRAO 
                                                                         where EMPRESA = :empresa
                                                                           AND REVENDA = :revenda", param, transaction);
		}

        /// <summary>
        /// Returns the same rows as ObtemDadosOfiServicoOsPadrao, with display fields added: an
        /// order-type label, the labor summary description, the service model and the mechanic
        /// name. All three joins are inner joins. A default row is therefore left out when its
        /// service, its mechanic for that company and branch, or its labor entry is missing, so
        /// this list can be shorter than the plain one.
        /// </summary>
        public List<DadosServicoPadrao> RetornaServicoPadrao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var param = new
            {
                empresa,
                revenda
            };
            return DbContext.ObterLista<DadosServicoPadrao>(@"  SELECT OSP.EMPRESA Empresa,
		                                                               OSP.REVENDA Revenda,
		                                                               OSP.SERVICO Servico,
		                                                               OSP.TIPO_OS TipoOs,
		                                                               OSP.MECANICO Mecanico,
		                                                               OSP.VALOR Valor,
 	                                                              CASE OSP.TIPO_OS
 		                                                               WHEN 'E' THEN
 			                                                               'Externa'
 		                                                               WHEN 'G' THEN
 			                                                               'Garantia'
 		                                                               WHEN 'I' THEN
 			                                                               'Interna'
 		                                                               WHEN 'R' THEN
 			                                                               'Revisão'
 	                                                               END TipoOsDesc,
 	                                                                   OMO.DES_RESUMIDA DesResumida,
 	                                                                   OSR.MODELO_SERVICO ModeloServico,
 	                                                                   OMC.NOME NomeMecanico
                                                                  FROM OFI_SERVICO_OS_PADRAO OSP
                                                                 INNER JOIN OFI_SERVICO OSR
                                                                    ON OSR.SERVICO = OSP.SERVICO
                                                                   AND OSR.EMPRESA = OSP.EMPRESA
                                                                 INNER JOIN OFI_MECANICO OMC
                                                                    ON OMC.MECANICO = OSP.MECANICO
                                                                   AND OMC.EMPRESA = OSP.EMPRESA
                                                                   AND OMC.REVENDA = OSP.REVENDA
                                                                 INNER JOIN OFI_MAODEOBRA OMO
                                                                    ON OMO.EMPRESA = OSR.EMPRESA
                                                                   AND OMO.MAODEOBRA = OSR.MAODEOBRA
                                                                 WHERE OSP.EMPRESA = :empresa
                                                                   AND OSP.REVENDA = :revenda", param, transaction);
        }
    }
}
