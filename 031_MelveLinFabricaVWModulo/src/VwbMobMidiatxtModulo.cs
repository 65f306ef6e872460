/*
 * Reads and writes rows of the VWB_MOB_MIDIATXT table, each keyed by the pair ID and MARCA,
 * through the DbContext that BaseModulo exposes. Reads map aliased columns onto
 * VwbMobMidiatxtModel. Atualiza checks whether the key exists and then picks an update or an
 * insert. The two Deleta overloads remove rows of one MARCA, either all of them or all except a
 * kept set of IDs. Every public method takes an optional transaction and hands it to each
 * statement it runs, so a caller can group several calls into one unit.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMobMidiatxtModulo: BaseModulo
    {
        public VwbMobMidiatxtModulo() : this(null)
        {
        }

        public VwbMobMidiatxtModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every row of the table with no filter on MARCA; each column is aliased to a
        /// model property name so the rows can be filled by name.
        /// </summary>
        public List<VwbMobMidiatxtModel> ObterLista(IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_MIDIA IdMidia,
                                    TITULO Titulo,
                                    TEXTO Texto						            																
					       From VWB_MOB_MIDIATXT";

            return DbContext.ObterLista<VwbMobMidiatxtModel>(sql, null, transaction);
        }

        /// <summary>
        /// Only the Id and Marca of the argument are bound here, so a base model is enough and its
        /// other fields play no part.
        /// </summary>
        public VwbMobMidiatxtModel Obter(VwbMobMidiatxtBaseModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            ID_MIDIA IdMidia,
                                    TITULO Titulo,
                                    TEXTO Texto						            																
					       From VWB_MOB_MIDIATXT
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobMidiatxtModel>(sql, registro, transaction);
        }

        /// <summary>
        /// Upsert on the (ID, MARCA) key: the existence check and the write it chooses both receive
        /// the same transaction argument, so passing one keeps them in one unit.
        /// </summary>
        public void Atualiza(VwbMobMidiatxtModel registro, IDbTransaction transaction = null)
        {
            if (ExisteRegistro(registro, transaction))
            {
                Altera(registro, transaction);
            }
            else
            {
                Insere(registro, transaction);
            }
        }

        public bool ExisteRegistro(VwbMobMidiatxtBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_MIDIATXT", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Keeps only the listed IDs for this MARCA: with pIds [1, 2] and MARCA 'A', a row 'A'/3 is
        /// deleted, while 'A'/1, 'A'/2 and every row of another MARCA value stay.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Delete from VWB_MOB_MIDIATXT 
                            Where ID not in :Ids 
                                and MARCA = :Marca";
            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

        /// <summary>
        /// Clears every row of one MARCA, unlike the overload above, which spares a set of IDs.
        /// </summary>
        public void Deleta(string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Delete from VWB_MOB_MIDIATXT 
                            Where MARCA = :Marca";
            DbContext.Execute(sql, new { Marca = pMarca }, transaction);
        }

        private void Insere(VwbMobMidiatxtModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Insert into VWB_MOB_MIDIATXT 
                                (ID,
                                MARCA,
                                ID_MIDIA,
                                TITULO,
                                TEXTO)
                            Values
                                (:Id,
                                :Marca,
                                :IdMidia,
                                :Titulo,
                                :Texto)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// ID and MARCA form the WHERE key and are never changed here; only the three data columns
        /// are overwritten.
        /// </summary>
        private void Altera(VwbMobMidiatxtModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_MIDIATXT Set
                                ID_MIDIA = :IdMidia,
                                TITULO = :Titulo,
                                TEXTO = :Texto
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
