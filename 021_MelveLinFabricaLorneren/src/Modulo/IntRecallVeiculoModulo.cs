using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    /// <summary>
    /// Implementa os méotodos para a tabela INT_RECALL_VEICULO
    /// </summary>
    public class IntRecallVeiculoModulo : BaseModulo
    {
        /// <summary>
        /// A null STATUS is reported as 'P', so callers never see a null status.
        /// </summary>
        private const string COLUNAS = "CHASSI Chassi, CAMPANHA Campanha, DESCR_CAMPANHA Descricao, " +
            "COALESCE(STATUS, 'P') Status";

        /// <summary>
        /// Construtor
        /// </summary>
        public IntRecallVeiculoModulo() : this(null)
        {

        }
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Passou o dbContext para conexão</param>
        public IntRecallVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Obtém uma lista de registros da INT_RECALL_VEICULO com a chave estrangeira informada.
        /// </summary>
        /// <param name="pChassi">Chassi do veículo</param>
        /// <param name="pOrdenaStatus">Se deve retornar ordenado por status</param>
        /// <param name="transaction">Transação do banco</param>
        /// <returns>Uma lista com registros da INT_RECALL_VEICULO com a chave estrangeira informada.</returns>
        public List<IntRecallVeiculoModel> ObterLista(string pChassi, bool pOrdenaStatus = true, IDbTransaction transaction = null)
        {
            // Empty order keeps the database's own row order.
            var wOrder = string.Empty;
            if (pOrdenaStatus)
            {
                // Sorting uses the raw column, so null statuses sort by the database's null
                // ordering even though they are shown as 'P'.
                wOrder = " Order by STATUS";
            }

            // Only the fixed column list and the fixed ORDER BY text are concatenated; the chassis
            // is bound.
            var comando = @" Select  " + COLUNAS + @"
                                    From INT_RECALL_VEICULO
                                    Where CHASSI = :Chassi
                                    " + wOrder;
            // Returns an empty list, not null, when there are no campaigns, assuming ObterLista
            // follows that convention.
            return DbContext.ObterLista<IntRecallVeiculoModel>(comando, new { Chassi = pChassi }, transaction);
        }

        /// <summary>
        /// Obtém registro da INT_RECALL_VEICULO.
        /// </summary>
        /// <param name="pChassi">Chassi do veículo</param>
        /// <param name="pCampanha">Número da campanha</param>
        /// <param name="transaction">Transação do banco</param>
        /// <returns>Registro da INT_RECALL_VEICULO com a chave informada.</returns>
        public IntRecallVeiculoModel Obter(string pChassi, string pCampanha = null, IDbTransaction transaction = null)
        {
            // With no campaign given, the filter is by chassis only and any one of its campaigns
            // may be returned.
            var comando = @" Select  " + COLUNAS + @"
                                    From INT_RECALL_VEICULO
                                    Where CHASSI = :Chassi
                                    " + ((!string.IsNullOrEmpty(pCampanha)) ? " and CAMPANHA = :Campanha" : "");
            // Campanha is always passed, even when unused by the SQL text.
            return DbContext.Obter<IntRecallVeiculoModel>(comando, new { Chassi = pChassi, Campanha = pCampanha }, transaction);
        }
    }
}
