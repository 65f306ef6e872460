/*
 * Keeps one DRARORO_RECALL_REALIZADO row per company, dealer, recall codes and chassi, recording
 * whether a recall was done. ExisteRecallRealizado checks for a row under selectable criteria.
 * Atualiza chooses insert, update or delete from whether a row exists and from the Realizado flag,
 * where 'X' means remove. All statements bind the same model and accept an optional transaction,
 * so callers can group them.
 */
using System.Data;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class DRARORORecallRealizadoModulo : BaseModulo
    {
        public DRARORORecallRealizadoModulo() : this(null)
        {

        }

        public DRARORORecallRealizadoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Always matches both recall codes and the chassi. By default it also requires this
        /// company, dealer and contact, and REALIZADO = 'S'. pFiltrarSomenteRecall drops the owner
        /// fields so any dealer's row counts, and pFiltrarRealizado = false accepts any status;
        /// (true, false) asks whether the chassi has any row for the recall at all.
        /// </summary>
        public bool ExisteRecallRealizado(DRARORORecallRealizadoModel parametros, bool pFiltrarSomenteRecall = false, bool pFiltrarRealizado = true, IDbTransaction transaction = null)
        {
            string condicaoIgnorarDadosProprietario = string.Empty;

            if (!pFiltrarSomenteRecall)
            {
                condicaoIgnorarDadosProprietario =
                    @" and EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato";
            }

            if (pFiltrarRealizado)
            {
                condicaoIgnorarDadosProprietario += " and REALIZADO = 'S' ";
            }

            return ExisteRegistro("DRARORO_RECALL_REALIZADO", $@"COD_RECALL_DPC = :CodRecallDpc
                                                                    and COD_RECALL = :CodRecall
                                                                    and CHASSI = :Chassi                                                                    
                                                                    {condicaoIgnorarDadosProprietario}", parametros, transaction);
        }

        public void Atualiza(DRARORORecallRealizadoModel parametros, IDbTransaction transaction = null)
        {
            // The row must belong to this company and dealer, with any contact and any status.
            if (ExisteRegistro("DRARORO_RECALL_REALIZADO", @"EMPRESA = :Empresa
                                                                    and REVENDA = :Revenda
                                                                    and COD_RECALL = :CodRecall
                                                                    and COD_RECALL_DPC = :CodRecallDpc
                                                                    and CHASSI = :Chassi", parametros, transaction))
            {
                // 'X' removes the row, but Deleta adds the contact condition, so a row stored
                // under another contact stays.
                if (parametros.Realizado == 'X')
                {
                    Deleta(parametros, true, transaction);
                }
                else
                {
                    // Any other value overwrites the status, justification and contact of the row
                    // found.
                    Altera(parametros, transaction);
                }
            }
            else if (parametros.Realizado != 'X')
            {
                // Reached only when no row exists and Realizado is not 'X', so a removal request
                // for a missing row does nothing.
                Insere(parametros, transaction);
            }
        }

        /// <summary>
        /// Writes all nine columns, including DTA_RECALL, which Altera never changes afterwards.
        /// </summary>
        private void Insere(DRARORORecallRealizadoModel parametros, IDbTransaction transaction = null)
        {
            string sql = @"Insert into DRARORO_RECALL_REALIZADO
                                (EMPRESA,
                                REVENDA,
                                COD_RECALL,
                                COD_RECALL_DPC,
                                CHASSI,
                                DTA_RECALL,
                                REALIZADO,
                                JUSTIFICATIVA,
                                CONTATO)
                            Values
                                (:Empresa,
                                :Revenda,
                                :CodRecall,
                                :CodRecallDpc,
                                :Chassi,
                                :DataRecall,
                                :Realizado,
                                :Justificativa,
                                :Contato)";

            DbContext.Execute(sql, parametros, transaction: transaction);
        }

        private void Altera(DRARORORecallRealizadoModel parametros, IDbTransaction transaction = null)
        {
            string sql = @"Update DRARORO_RECALL_REALIZADO Set
                                REALIZADO = :Realizado,
                                JUSTIFICATIVA = :Justificativa,                                
                                CONTATO = :Contato
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and COD_RECALL = :CodRecall
                                and COD_RECALL_DPC = :CodRecallDpc
                                and CHASSI = :Chassi";

            DbContext.Execute(sql, parametros, transaction: transaction);
        }

        /// <summary>
        /// Deletes by the five key columns; with pConsiderarContato the contact must match too,
        /// otherwise rows of every contact for that key are removed.
        /// </summary>
        private void Deleta(DRARORORecallRealizadoModel parametros, bool pConsiderarContato = false, IDbTransaction transaction = null)
        {
            string extraFiltro = string.Empty;
            if (pConsiderarContato)
            {
                extraFiltro = " and CONTATO = :Contato ";
            }

            string sql = $@"Delete from DRARORO_RECALL_REALIZADO
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and COD_RECALL = :CodRecall
                                and COD_RECALL_DPC = :CodRecallDpc
                                and CHASSI = :Chassi
                                {extraFiltro}";

            DbContext.Execute(sql, parametros, transaction: transaction);
        }
    }
}
