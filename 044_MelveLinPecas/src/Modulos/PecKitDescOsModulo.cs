/*
 * Keeps the numbered OS description lines of each kit in PEC_KIT_DESC_OS, keyed by company, kit
 * and SEQUENCIAL_DESC_OS. GetPecKitDescOs and InsertPecKitDescOsList open and commit their own
 * transaction when none is passed. When one is passed, they join it and leave commit and rollback
 * to the caller. IncluiDescricaoServicoLorneren adds one line after the highest sequence, and
 * DeletePecKitDescOs removes one line by sequence. Bad input throws BeltaroException with code
 * 412, and database failures are wrapped with code 500.
 */
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Pecas.Modulos
{
    public class PecKitDescOsModulo : BaseModulo
    {
        #region CONSTRUTOR

        public PecKitDescOsModulo() : this(null)
        {

        }

        public PecKitDescOsModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        #endregion

        #region CONSULTAR
        /// <summary>
        /// Validation runs before any transaction opens, so a zero Empresa or Kit throws 412
        /// directly. A failing query is rethrown as 500 with the Kit in the message.
        /// </summary>
        public List<PecKitDescOsModel> GetPecKitDescOs(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            bool externalTransaction = transaction != null;

            if (Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
            }

            if (Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
            }

            if (!externalTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }


            try
            {
                // Column names here have no alias, unlike the checklist query, because
                // GetSelectString selects from the table alone.
                String sql = GetSelectString() + @" where EMPRESA = :Empresa and KIT = :Kit order by SEQUENCIAL_DESC_OS ";

                var Retorno = DbContext.ObterLista<PecKitDescOsModel>(sql, new { Empresa, Kit }, transaction);

                if (!externalTransaction)
                {
                    DbContext.CommitTransaction();
                }

                return Retorno;

            }
            catch (Exception ex)
            {
                if (!externalTransaction)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                throw new BeltaroException(ex, $"Falha ao pesquisar Descrição OS com Kit: {Kit}", ex.Message, new StackTrace(true), 500);
            }

        }

        private static string GetSelectString()
        {
            return @"SELECT 
                       EMPRESA Empresa, 
                       KIT Kit,
                       SEQUENCIAL_DESC_OS SequencialDescOS,
                       DESCRICAO_OS DescricaoOs
                    FROM PEC_KIT_DESC_OS ";
        }


        public void IncluiDescricaoServicoLorneren(IncluiPecKitDescOsModel model)
        {
            if (model.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
            }

            if (model.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
            }

            string sql = @"select max(SEQUENCIAL_DESC_OS) + 1 Valor
                             from PEC_KIT_DESC_OS 
                                where EMPRESA = :Empresa
                                and KIT = :Kit";

            int result = DbContext.ExecuteScalar<int>(sql, model);


            sql = @"INSERT INTO PEC_KIT_DESC_OS (EMPRESA,KIT,SEQUENCIAL_DESC_OS,DESCRICAO_OS) values (:Empresa, :Kit, :result, :DescricaoOs) ";

            DbContext.Execute(sql, new
            {
                Empresa = model.Empresa,
                Kit = model.Kit,
                result = result,
                DescricaoOs = model.DescricaoOs
            });
        }



        /// <summary>
        /// Lines are not renumbered after a delete. Example: deleting 1 from 0,1,2 leaves 0,2, and
        /// the next insert still gets 3.
        /// </summary>
        public void DeletePecKitDescOs(int Empresa, int Kit, int SequencialDesOs)
        {

            if (Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", (StackTrace)null, 412);
            }

            if (Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", (StackTrace)null, 412);
            }

            // Sequence 0 is valid here, matching the first line added by
            // IncluiDescricaoServicoLorneren. Only negative values are rejected.
            if (SequencialDesOs < 0)
            {
                throw new BeltaroException("Nenhuma Sequencial Descrição OS informada!", (StackTrace)null, 412);
            }


            string sql = "DELETE FROM PEC_KIT_DESC_OS WHERE EMPRESA = :Empresa and KIT = :Kit and SEQUENCIAL_DESC_OS = :SequencialDesOs";

            DbContext.Execute(sql, new
            {
                Empresa = Empresa,
                Kit = Kit,
                SequencialDesOs = SequencialDesOs
            });

        }



        /// <summary>
        /// Copies each line into kit ProximoNumero, keeping its SequencialDescOS and ignoring the
        /// Kit on the item. A null or empty list inserts nothing and still returns true.
        /// </summary>
        public bool InsertPecKitDescOsList(List<PecKitDescOsModel> ListModel, int ProximoNumero, IDbTransaction transaction = null)
        {
            bool retorno = false;

            bool externalTransaction = transaction != null;

            if (!externalTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }

            try
            {

                if ((ListModel != null) && (ListModel.Count > 0))
                {
                    foreach (PecKitDescOsModel itemSalvar in ListModel)
                    {
                        string sql = @" insert into PEC_KIT_DESC_OS (EMPRESA, 
                                                              KIT, 
                                                              SEQUENCIAL_DESC_OS, 
                                                              DESCRICAO_OS) 
                                  values(
                                      :Empresa,
                                      :Kit,
                                      :SequencialDescOS,
                                      :DescricaoOs)";

                        DbContext.ExecuteCommand(sql, new { itemSalvar.Empresa, Kit = ProximoNumero, itemSalvar.SequencialDescOS, itemSalvar.DescricaoOs }, transaction);
                    }

                    if (!externalTransaction)
                    {
                        // Commits only a transaction this method opened. A caller's transaction
                        // stays open for the caller to finish.
                        DbContext.CommitTransaction(transaction);
                    }

                    retorno = true;
                }

                retorno = true;
            }
            catch (Exception ex)
            {
                if (!externalTransaction)
                {
                    // Rolls back only its own transaction, then wraps the error with code 500.
                    DbContext.RollbackTransaction(transaction);
                }

                throw new BeltaroException(ex, "Falha ao gravar registro na tabela PEC_KIT_DESC_OS", ex.Message, new StackTrace(true), 500);
            }

            return retorno;
        }
        #endregion
    }


}
