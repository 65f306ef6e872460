using System.Data;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    /// <summary>
    /// Implementa os méotodos para a tabela INT_CHAMADA_RECALL
    /// </summary>
    public class IntChamadaRecallModulo : BaseModulo
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public IntChamadaRecallModulo() : this(null)
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="dbContext">Passou o dbContext para conexão</param>
        public IntChamadaRecallModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Obtém um registro da INT_CHAMADA_RECALL por chave primária.
        /// </summary>
        /// <param name="pChassi">PK.</param>
        /// <param name="transaction">Transação do banco</param>
        /// <returns>Retorna um objeto do tipo Model preenchida com o registro</returns>
        public IntChamadaRecallModel Obter(string pChassi, IDbTransaction transaction = null)
        {
            // Aliases map onto IntChamadaRecallModel by property name.
            var comando = @" Select  CHASSI Chassi,
                                            CHAVE_ACESSO ChaveAcesso,
                                            NUM_OPCAO NumOpcao,
                                            NUMERO_DN NumeroDn,
                                            STATUS_CONSISTENCIA StatusConsistencia 
                                    From INT_CHAMADA_RECALL 
                                    Where CHASSI = :Chassi";
            // Returns null when no row exists for the chassis.
            return DbContext.Obter<IntChamadaRecallModel>(comando, new { Chassi = pChassi }, transaction);
        }

        /// <summary>
        /// Obtém o status da consistência da integração
        /// </summary>
        /// <param name="pChassi">PK.</param>
        /// <param name="transaction">Transação do banco</param>
        /// <returns>Retorna o status da consistência da integração</returns>
        public string ObterStatusConsistencia(string pChassi, IDbTransaction transaction = null)
        {
            // A null or empty status means the carmaker's reply has not yet been written for this
            // chassis.
            var comando = @" Select STATUS_CONSISTENCIA 
                                    From INT_CHAMADA_RECALL 
                                    Where CHASSI = :Chassi";
            // Null both when the row is missing and when the status is still empty.
            return DbContext.ExecuteScalar<string>(comando, new { Chassi = pChassi }, transaction);
        }

        /// <summary>
        /// Insere um registro na INT_CHAMADA_RECALL.
        /// </summary>
        /// <param name="registro">Novo valor para o registro.</param>
        /// <param name="transaction">Transação do banco</param>
        public void Insere(IntChamadaRecallModel registro, IDbTransaction transaction = null)
        {
            // CHASSI is the key; inserting a chassis that already has a row will fail, so callers
            // check ExisteRegistro first.
            var comando = @"Insert into INT_CHAMADA_RECALL (
                                        CHASSI,
                                        CHAVE_ACESSO,
                                        NUM_OPCAO,
                                        NUMERO_DN,
                                        STATUS_CONSISTENCIA
                                    ) VALUES (
                                        :Chassi,
                                        :ChaveAcesso,
                                        :NumOpcao,
                                        :NumeroDn,
                                        :StatusConsistencia
                                    )";
            // Bound by property name from the model, so each :Name must match a property of
            // IntChamadaRecallModel.
            DbContext.ExecuteCommand(comando, registro, transaction);
        }

        /// <summary>
        /// Altera um registro na INT_CHAMADA_RECALL.
        /// </summary>
        /// <param name="registro">Novo valor para o registro.</param>
        /// <param name="transaction">Transação do banco</param>
        public void Altera(IntChamadaRecallModel registro, IDbTransaction transaction = null)
        {
            // The key column CHASSI is only used in the filter and is never changed.
            var comando = @"Update INT_CHAMADA_RECALL Set 
                                        CHAVE_ACESSO = :ChaveAcesso,
                                        NUM_OPCAO = :NumOpcao,
                                        NUMERO_DN = :NumeroDn,
                                        STATUS_CONSISTENCIA = :StatusConsistencia
                                   Where CHASSI = :Chassi";
            // Affects zero rows without error when the chassis has no row.
            DbContext.ExecuteCommand(comando, registro, transaction);
        }

        /// <summary>
        /// Remove um registro da INT_CHAMADA_RECALL.
        /// </summary>
        /// <param name="pChassi">PK.</param>
        /// <param name="transaction">Transação do banco</param>
        public void Deleta(string pChassi, IDbTransaction transaction = null)
        {

            // Deleting a chassis with no row changes nothing.
            var comando = @"Delete From INT_CHAMADA_RECALL Where CHASSI = :Chassi";
            DbContext.ExecuteCommand(comando, new { Chassi = pChassi }, transaction);
        }

        /// <summary>
        /// Altera o registro da INT_CHAMADA_RECALL para a consulta de Recall
        /// </summary>
        /// <param name="pChassi">Chassi do veículo</param>
        /// <param name="pEmpresa">Empresa</param>
        /// <param name="pRevenda">Revenda</param>
        /// <param name="parametrosRecall">Parâmetros para a consulta ao Recall da Lorneren.</param>
        /// <param name="transaction">Transação do banco</param>
        public void AlteraParaConsultaRecall(string pChassi, int? pEmpresa = null, int? pRevenda = null,
            HonParametroRecallModel parametrosRecall = null, IDbTransaction transaction = null)
        {
            // Read inside the supplied transaction, so it sees uncommitted changes made in that
            // transaction.
            var intChamadaRecall = Obter(pChassi, transaction);

            // Parameters passed in by the caller take priority; the database lookup runs only when
            // they are absent.
            if (parametrosRecall == null)
            {
                if (pEmpresa != null && pRevenda != null)
                {
                    // This may still return null when the dealership has no configuration row,
                    // which then fails on the assignment below.
                    parametrosRecall = new HonParametroModulo().ObterDadosRecall(
                        pEmpresa.Value, pRevenda.Value, transaction
                    );
                }
                else
                {
                    // Without either ready parameters or both keys there is nothing to take the
                    // access key from.
                    throw new BeltaroException("Necessário informar a empresa e a revenda.");
                }
            }

            // Only the access key is refreshed; NumOpcao and NumeroDn keep their stored values.
            intChamadaRecall.ChaveAcesso = parametrosRecall.ChaveAcesso;
            // Clearing the status marks the row as pending, which is what the polling loop waits
            // to see filled again.
            intChamadaRecall.StatusConsistencia = null;
            // Runs within the transaction the caller passed.
            Altera(intChamadaRecall, transaction);
        }

        /// <summary>
        /// Indica se existe no banco um registro com a chave informada.
        /// </summary>
        /// <param name="pChassi">Chassi do veículo.</param>
        /// <returns>Se existe o registro.</returns>
        public bool ExisteRegistro(string pChassi)
        {
            // Used to choose between Altera and Insere for the same chassis.
            return ExisteRegistro("INT_CHAMADA_RECALL", "CHASSI = :Chassi", new { Chassi = pChassi });
        }
    }
}
