/*
 * Reads and writes the VWB_MOB_CATEGORIA table, whose rows are identified by ID and MARCA
 * together. Atualiza is the write entry point: it checks ExisteRegistro inside one transaction and
 * then calls the private Altera or Insere. It commits or rolls back only through the ownership
 * flag that BeginTransaction reports. Inativa marks a brand's active rows inactive, and ObterLista
 * and Obter read rows back.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.VW.Modulo
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Infra.Modulos;
    using DTO.Models.Fabrica.VW;
    using Infra.Utils;

    public class VwbMobCategoriaModulo : BaseModulo
    {
        public VwbMobCategoriaModulo() : this(null)
        {
        }

        public VwbMobCategoriaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<VwbMobCategoriaModel> ObterLista(IDbTransaction transaction = null)
        {
            var sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            ATIVO Ativo,
						            IMAGEM_CAT ImagemCat						
					       From VWB_MOB_CATEGORIA";
                
            // There are no parameters and no filter, so inactive rows are returned too.
            return DbContext.ObterLista<VwbMobCategoriaModel>(sql, null, transaction);
        }

        /// <summary>
        /// Matches on the same ID and MARCA pair used by ExisteRegistro and Altera; the Id and
        /// Marca properties of registro feed the two placeholders.
        /// </summary>
        public VwbMobCategoriaModel Obter(VwbMobCategoriaBaseModel registro, IDbTransaction transaction = null)
        {
            var strSqlCmd =
                @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            ATIVO Ativo,
						            IMAGEM_CAT ImagemCat						
					       From VWB_MOB_CATEGORIA
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobCategoriaModel>(strSqlCmd, registro, transaction);
        }

        public void Atualiza(VwbMobCategoriaModel registro, IDbTransaction transaction = null)
        {
            // The returned transaction replaces the argument, and transactionOwner is passed to
            // both CommitTransaction and RollbackTransaction so each acts on the same ownership
            // decision.
            transaction = BeginTransaction(out bool transactionOwner, transaction);

            try
            {
                // The check and the write share the transaction, so the upsert sees one consistent
                // state: an existing key is updated, otherwise a row is inserted.
                if (ExisteRegistro(registro, transaction))
                {
                    Altera(registro, transaction);
                }
                else
                {
                    Insere(registro, transaction);
                }

                CommitTransaction(transactionOwner, transaction);
            }
            catch (Exception)
            {
                 // Rollback runs before the bare throw, which rethrows the original exception with
                 // its stack trace.
                 RollbackTransaction(transactionOwner, transaction);
                 throw;
            }
          
        }

        public bool ExisteRegistro(VwbMobCategoriaBaseModel registro, IDbTransaction transaction = null)
        {
            return ExisteRegistro("VWB_MOB_CATEGORIA", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Only rows of pMarca with ATIVO 'S' change to 'N'; rows of other brands or with other
        /// ATIVO values stay as they are. This method opens no transaction of its own.
        /// </summary>
        public void Inativa(string pMarca, IDbTransaction transaction = null)
        {
            var strSqlCmd = @"Update VWB_MOB_CATEGORIA Set 
                                ATIVO = 'N' 
                            Where MARCA = :Marca
                                and ATIVO = 'S'";

            DbContext.Execute(strSqlCmd, new { Marca = pMarca }, transaction);
        }


        private void Insere(VwbMobCategoriaModel registro, IDbTransaction transaction = null)
        {
            var strSqlCmd = @"Insert into VWB_MOB_CATEGORIA
                                (ID,
                                MARCA,
                                DESCRICAO,
                                ATIVO,
                                IMAGEM_CAT)
                            Values
                                (:Id,
                                :Marca,
                                :Descricao,
                                :Ativo,
                                :ImagemCat)";

            // ImagemCat is wrapped in DbContextClobParameter while the other fields bind as plain
            // values; Altera wraps it the same way, so both writes must change together.
            DbContext.Execute(strSqlCmd, new {
                                    Id = registro.Id, 
                                    Marca = registro.Marca,
                                    Descricao = registro.Descricao,
                                    Ativo = registro.Ativo,
                                    ImagemCat = new DbContextClobParameter(registro.ImagemCat)
                                }, transaction);
        }

        private void Altera(VwbMobCategoriaModel registro, IDbTransaction transaction = null)
        {
            // ID and MARCA appear only in the WHERE clause, so this update never changes a row's
            // key.
            var strSqlCmd = @"Update VWB_MOB_CATEGORIA Set
                                DESCRICAO = :Descricao,
                                ATIVO = :Ativo,
                                IMAGEM_CAT = :ImagemCat
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(strSqlCmd, new
            {
                Id = registro.Id,
                Marca = registro.Marca,
                Descricao = registro.Descricao,
                Ativo = registro.Ativo,
                ImagemCat =  new DbContextClobParameter(registro.ImagemCat)
            }, transaction);
        }
    }
}
