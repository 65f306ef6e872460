/*
 * Reads and maintains SCA_ORDEM_SERVICO_MOTORISTA, one row per dealer (EMPRESA, REVENDA) and
 * contact (CONTATO), holding the order number, driver and absence data. Each method builds
 * parameterized SQL and runs it through the inherited DbContext, with an optional transaction
 * passed through. Overloads turn separate key values into a ScaOrdemServicoMotoristaBaseModel and
 * delegate to the version that takes the key object. Writes report a status string chosen by
 * affected row count. Update and delete wrap database errors in BeltaroException, while insert
 * lets them propagate.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Driver and absence records for service orders, kept through the BaseModulo database context.
    /// </summary>
    public class ScaOrdemServicoMotoristaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the injecting constructor with a null context and leaves BaseModulo to handle
        /// it.
        /// </summary>
        public ScaOrdemServicoMotoristaModulo() : this((IMelveLinDbContext)null) { }

        /// <summary>
        /// Lets a caller supply the database context to use.
        /// </summary>
        public ScaOrdemServicoMotoristaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        
        /// <summary>
        /// Obtém lista de SCA_ORDEM_SERVICO_MOTORISTA por meio dos campoS chaves
        /// </summary>
        public List<ScaOrdemServicoMotoristaModel> ObterListaScaOrdemServicoMotorista(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns every row for one dealer, with no contact filter. An empty list means the
            // dealer has none.
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               MOTORISTA Motorista,
                               MOTORISTA_AUSENTE MotoristaAusente,
                               MOTIVO_AUSENCIA MotivoAusencia
                          FROM SCA_ORDEM_SERVICO_MOTORISTA
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";
            // The anonymous property names bind to :empresa and :revenda.
            return DbContext.ObterLista<ScaOrdemServicoMotoristaModel>(sql, new { empresa, revenda }, transaction);
        }
        
        /// <summary>
        /// Obtém registro de SCA_ORDEM_SERVICO_MOTORISTA por meio dos campoS chaves
        /// </summary>
        public ScaOrdemServicoMotoristaModel ObterRegistroScaOrdemServicoMotorista(int empresa, int revenda, int contato, IDbTransaction transaction = null) 
            => ObterRegistroScaOrdemServicoMotorista(new ScaOrdemServicoMotoristaBaseModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            }, transaction);
        
        /// <summary>
        /// Obtém registro de SCA_ORDEM_SERVICO_MOTORISTA por meio de objeto com os campos chaves.
        /// </summary>
        /// <param name="identificadorRegistro">Chave do registro ScaOrdemServicoMotoristaModel</param>
        public ScaOrdemServicoMotoristaModel ObterRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Matches the full key, so at most the one row for that contact is expected.
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NRO_OS NroOs,
                               MOTORISTA Motorista,
                               MOTORISTA_AUSENTE MotoristaAusente,
                               MOTIVO_AUSENCIA MotivoAusencia
                          FROM SCA_ORDEM_SERVICO_MOTORISTA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato";
            // The key object's Empresa, Revenda and Contato properties fill the placeholders.
            return DbContext.Obter<ScaOrdemServicoMotoristaModel>(sql, identificadorRegistro, transaction);
        }
        
        /// <summary>
        /// Cria registro de  ScaOrdemServicoMotorista
        /// </summary>
        public string CriaRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, IDbTransaction transaction = null)
        {
            // Writes all seven columns straight from registro's properties. A duplicate key or
            // other database error is not caught here.
            var sql = @"INSERT INTO SCA_ORDEM_SERVICO_MOTORISTA (EMPRESA,
                                                                 REVENDA,
                                                                 CONTATO,
                                                                 NRO_OS,
                                                                 MOTORISTA,
                                                                 MOTORISTA_AUSENTE,
                                                                 MOTIVO_AUSENCIA)
                                                         VALUES (:Empresa,
                                                                 :Revenda,
                                                                 :Contato,
                                                                 :NroOs,
                                                                 :Motorista,
                                                                 :MotoristaAusente,
                                                                 :MotivoAusencia)";
            // Returns success only when at least one row was inserted.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }
        
        /// <summary>
        /// Altera registro de ScaOrdemServicoMotorista por meio de objeto com os campos chaves.
        /// </summary>
        /// <param name="registro">O registro.</param>
        public string AlteraRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, IDbTransaction transaction = null)
        
        => AlteraRegistroScaOrdemServicoMotorista(registro, new ScaOrdemServicoMotoristaBaseModel()
        {
            Empresa = registro.Empresa,
            Revenda = registro.Revenda,
            Contato = registro.Contato
        }, transaction);

        /// <summary>
        /// Altera registro de ScaOrdemServicoMotorista por meio de objeto com os campos chaves.
        /// </summary>
        /// <param name="registro">O registro.</param>
        /// <param name="identificadorRegistro">Chave do registro ScaOrdemServicoMotoristaModel</param>
        public string AlteraRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel registro, ScaOrdemServicoMotoristaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET also rewrites the key columns, while WHERE matches the Original* values from
            // identificadorRegistro. A record can therefore be moved to a new key. Example:
            // identifier contact 10 and registro contact 12 turns row 10 into row 12.
            var sql = @"UPDATE SCA_ORDEM_SERVICO_MOTORISTA SET EMPRESA = :Empresa,
                                                               REVENDA = :Revenda,
                                                               CONTATO = :Contato,
                                                               NRO_OS = :NroOs,
                                                               MOTORISTA = :Motorista,
                                                               MOTORISTA_AUSENTE = :MotoristaAusente,
                                                               MOTIVO_AUSENCIA = :MotivoAusencia
                                                         WHERE EMPRESA = :OriginalEmpresa
                                                           AND REVENDA = :OriginalRevenda
                                                           AND CONTATO = :OriginalContato";
            try
            {
                // ScaOrdemServicoMotoristaUpdateModel combines the new values with the original
                // key for binding.
                if (DbContext.Execute(sql, new ScaOrdemServicoMotoristaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException with the full inner exception text
                // appended.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_ORDEM_SERVICO_MOTORISTA'." +
                                               "Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
                                               ex.ToString());
            }
        }
        
        /// <summary>
        /// Exclui registro de ScaOrdemServicoMotorista por meio dos campos chaves.
        /// </summary>
        public string ExcluiRegistroScaOrdemServicoMotorista(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
        {
            // Deletes the row for one contact of one dealer.
            var sql = @"DELETE FROM SCA_ORDEM_SERVICO_MOTORISTA
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND CONTATO = :Contato";

            try
            {
                // A model object serves only to carry the three key values as parameters.
                var linhasAfetadas = DbContext.Execute(sql, new ScaOrdemServicoMotoristaModel() { Empresa = Empresa, Revenda = Revenda, Contato = Contato }, transaction);
                // The success message starts with the number of rows removed.
                if (linhasAfetadas > 0)
                    return linhasAfetadas + "registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Database errors are wrapped in BeltaroException with the inner exception text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_ORDEM_SERVICO_MOTORISTA'." + ex.ToString());
            }
        }     
    }
}
