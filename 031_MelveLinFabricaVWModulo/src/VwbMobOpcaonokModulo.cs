/*
 * Maintains VWB_MOB_OPCAONOK rows keyed by ID and MARCA through the inherited DbContext, using an
 * ATIVO flag where the sibling classes delete. Inativa switches every active row of a MARCA to
 * 'N'. Atualiza updates or inserts a record after checking its key and writes ATIVO from the
 * model, so it can set a row's flag again after Inativa. Each public method passes its optional
 * transaction to every statement it runs.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMobOpcaonokModulo: BaseModulo
    {
        public VwbMobOpcaonokModulo() : this(null)
        {
        }

        public VwbMobOpcaonokModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns rows whatever their ATIVO value; no filter is applied on the flag or on MARCA.
        /// </summary>
        public List<VwbMobOpcaonokModel> ObterLista(IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    ATIVO Ativo						            																
					       From VWB_MOB_OPCAONOK";

            return DbContext.ObterLista<VwbMobOpcaonokModel>(sql, null, transaction);
        }

        public VwbMobOpcaonokModel Obter(VwbMobOpcaonokBaseModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
                                    ATIVO Ativo						            																
					       From VWB_MOB_OPCAONOK
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobOpcaonokModel>(sql, registro, transaction);
        }

        /// <summary>
        /// An existence check on (ID, MARCA) picks Altera or Insere; both get the same transaction
        /// argument.
        /// </summary>
        public void Atualiza(VwbMobOpcaonokModel registro, IDbTransaction transaction = null)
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

        public bool ExisteRegistro(VwbMobOpcaonokBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_OPCAONOK", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Soft deactivation: rows of pMarca flagged 'S' become 'N', rows already 'N' and rows of
        /// other MARCA values are left alone, and nothing is deleted.
        /// </summary>
        public void Inativa(string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_OPCAONOK Set 
                                ATIVO = 'N' 
                            Where MARCA = :Marca
                                and ATIVO = 'S'";
            DbContext.Execute(sql, new { Marca = pMarca }, transaction);
        }

        /// <summary>
        /// Inserts all four columns, ATIVO included, from the model's properties.
        /// </summary>
        private void Insere(VwbMobOpcaonokModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Insert into VWB_MOB_OPCAONOK 
                                (ID,
                                MARCA,
                                DESCRICAO,
                                ATIVO)
                            Values
                                (:Id,
                                :Marca,
                                :Descricao,
                                :Ativo)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Writes DESCRICAO and ATIVO; unlike Inativa, this sets ATIVO to whatever the model
        /// carries.
        /// </summary>
        private void Altera(VwbMobOpcaonokModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_OPCAONOK Set
                                DESCRICAO = :Descricao,
                                ATIVO = :Ativo
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
