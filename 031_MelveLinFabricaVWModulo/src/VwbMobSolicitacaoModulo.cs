/*
 * Persists VWB_MOB_SOLICITACAO rows keyed by ID and MARCA through the inherited DbContext. Reads
 * map each column onto VwbMobSolicitacaoModel by alias. Atualiza checks the key and then updates
 * or inserts, and Deleta prunes one MARCA to a set of IDs. The select and the insert list the same
 * sixteen columns and the update lists the fourteen non-key ones, so a column added to the table
 * has to be added to all three statements for reads and writes to carry it. Every public method
 * passes its optional transaction to each statement it runs.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Linq;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbMobSolicitacaoModulo: BaseModulo
    {
        public VwbMobSolicitacaoModulo() : this(null)
        {
        }

        public VwbMobSolicitacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every row, active or not and of any MARCA; the column aliases are the names the
        /// model is filled by.
        /// </summary>
        public List<VwbMobSolicitacaoModel> ObterLista(IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            LISTA_MIDIAS ListaMidias,
						            ID_ITEMCHECK IdItemcheck,
						            ID_OPCAONOK IdOpcaonok,
						            OPERACAO Operacao,
						            CONDICAO_KM CondicaoKm,
						            TOLERANCIA_KM ToleranciaKm,
						            CONDICAO_TEMPO CondicaoTempo,
						            TOLERANCIA_TEMPO ToleranciaTempo,
						            LISTA_CODIGO_PPSO ListaCodigoPpso,
						            LISTA_VIDEOS ListaVideos,
						            TIPO_CLASSIFICACAO TipoClassificacao,
						            LISTA_MIDIA_DESCRICAO ListaMidiaDescricao,
						            ATIVO Ativo						            						            																
					       From VWB_MOB_SOLICITACAO";

            return DbContext.ObterLista<VwbMobSolicitacaoModel>(sql, null, transaction);
        }

        /// <summary>
        /// Uses the same column list as ObterLista, narrowed by the ID and MARCA taken from the
        /// argument; only those two fields of registro are read.
        /// </summary>
        public VwbMobSolicitacaoModel Obter(VwbMobSolicitacaoBaseModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Select   ID Id,
                                    MARCA Marca,
						            DESCRICAO Descricao,
						            LISTA_MIDIAS ListaMidias,
						            ID_ITEMCHECK IdItemcheck,
						            ID_OPCAONOK IdOpcaonok,
						            OPERACAO Operacao,
						            CONDICAO_KM CondicaoKm,
						            TOLERANCIA_KM ToleranciaKm,
						            CONDICAO_TEMPO CondicaoTempo,
						            TOLERANCIA_TEMPO ToleranciaTempo,
						            LISTA_CODIGO_PPSO ListaCodigoPpso,
						            LISTA_VIDEOS ListaVideos,
						            TIPO_CLASSIFICACAO TipoClassificacao,
						            LISTA_MIDIA_DESCRICAO ListaMidiaDescricao,
						            ATIVO Ativo						            						            																
					       From VWB_MOB_SOLICITACAO
                           Where ID = :Id
                                and MARCA = :Marca";

            return DbContext.Obter<VwbMobSolicitacaoModel>(sql, registro, transaction);
        }

        /// <summary>
        /// Upsert on the (ID, MARCA) pair: ExisteRegistro and the chosen write share the
        /// transaction argument, so when one is passed they commit or roll back together.
        /// </summary>
        public void Atualiza(VwbMobSolicitacaoModel registro, IDbTransaction transaction = null)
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

        /// <summary>
        /// Delegates to the base check with the table name and a filter on ID and MARCA, both bound
        /// from registro.
        /// </summary>
        public bool ExisteRegistro(VwbMobSolicitacaoBaseModel registro, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("VWB_MOB_SOLICITACAO", "ID = :Id and MARCA = :Marca", registro, transaction);
        }

        /// <summary>
        /// Removes rows of pMarca whose ID is absent from pIds: with pIds [10, 20] under MARCA 'C',
        /// row 'C'/30 is deleted, while 'C'/10, 'C'/20 and all rows of other MARCA values remain.
        /// </summary>
        public void Deleta(List<int> pIds, string pMarca, IDbTransaction transaction = null)
        {
            string sql = @"Delete from VWB_MOB_SOLICITACAO 
                            Where ID not in :Ids 
                                and MARCA = :Marca";
            DbContext.Execute(sql, new { Ids = pIds, Marca = pMarca }, transaction);
        }

        /// <summary>
        /// Inserts all sixteen columns in the same order as the select, each bound from the model
        /// property of the matching name.
        /// </summary>
        private void Insere(VwbMobSolicitacaoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Insert into VWB_MOB_SOLICITACAO 
                                (ID,
                                MARCA,
					            DESCRICAO,
					            LISTA_MIDIAS,
					            ID_ITEMCHECK,
					            ID_OPCAONOK,
					            OPERACAO,
					            CONDICAO_KM,
					            TOLERANCIA_KM,
					            CONDICAO_TEMPO,
					            TOLERANCIA_TEMPO,
					            LISTA_CODIGO_PPSO,
					            LISTA_VIDEOS,
					            TIPO_CLASSIFICACAO,
					            LISTA_MIDIA_DESCRICAO,
					            ATIVO)
                            Values
                                (:Id,
                                :Marca,
					            :Descricao,
					            :ListaMidias,
					            :IdItemcheck,
					            :IdOpcaonok,
					            :Operacao,
					            :CondicaoKm,
					            :ToleranciaKm,
					            :CondicaoTempo,
					            :ToleranciaTempo,
					            :ListaCodigoPpso,
					            :ListaVideos,
					            :TipoClassificacao,
					            :ListaMidiaDescricao,
					            :Ativo)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Rewrites the fourteen non-key columns, ATIVO included, so every stored value is replaced
        /// by the model's and none is kept from the existing row.
        /// </summary>
        private void Altera(VwbMobSolicitacaoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"Update VWB_MOB_SOLICITACAO Set
                                DESCRICAO = :Descricao,
					            LISTA_MIDIAS = :ListaMidias,
					            ID_ITEMCHECK = :IdItemcheck,
					            ID_OPCAONOK = :IdOpcaonok,
					            OPERACAO = :Operacao,
					            CONDICAO_KM = :CondicaoKm,
					            TOLERANCIA_KM = :ToleranciaKm,
					            CONDICAO_TEMPO = :CondicaoTempo,
					            TOLERANCIA_TEMPO = :ToleranciaTempo,
					            LISTA_CODIGO_PPSO = :ListaCodigoPpso,
					            LISTA_VIDEOS = :ListaVideos,
					            TIPO_CLASSIFICACAO = :TipoClassificacao,
					            LISTA_MIDIA_DESCRICAO = :ListaMidiaDescricao,
					            ATIVO = :Ativo
                            Where ID = :Id
                                and MARCA = :Marca";

            DbContext.Execute(sql, registro, transaction);
        }
    }
}
