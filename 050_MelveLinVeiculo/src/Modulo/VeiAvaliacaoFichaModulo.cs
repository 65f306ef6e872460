/*
 * Maintains the VEI_AVALIACAO_FICHA row that ties a company, revenda and evaluation to a ficha
 * with a TIPO, and looks up the type 'A' ficha of an evaluation linked to a proposal.
 * PostVeiAvaliacaoFicha works as an upsert: it checks whether the four-column key exists, then
 * either updates TIPO through PutVeiAvaliacaoFicha or inserts a new row. The write methods go
 * through Conexao.GetInstance(), while the lookups use DbContext. ObterFichaAvaliacaoAprovada also
 * accepts a transaction, so it can run inside one the caller has already opened.
 */
using System;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoFichaModulo : BaseModulo
    {
        #region Construtor

        /// <summary>
        /// The context is optional. What a null context means is decided by BaseModulo.
        /// </summary>
        public VeiAvaliacaoFichaModulo(IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
        }

        #endregion

        #region Métodos
        
        public void PostVeiAvaliacaoFicha(VeiAvaliacaoFichaModel obj)
        {
            try
            {
                // Checks for a row with the full key of company, revenda, evaluation and ficha.
                // The key values are written into the text from ToString rather than bound as
                // parameters.
                string cmdText = @"  select AVALIACAO
                                    from VEI_AVALIACAO_FICHA
                                   where EMPRESA = " + obj.Empresa.ToString() +  @" 
                                     and REVENDA = " + obj.Revenda.ToString() +  @"
                                     and AVALIACAO = " + obj.Avaliacao.ToString() + @"
                                     and FICHA = " + obj.Ficha.ToString();


                // Any returned row leads to an update of TIPO, and no row leads to an insert.
                // Example: posting the same key twice inserts the row the first time and updates
                // TIPO the second time.
                if (Conexao.GetInstance().GetData(cmdText, null, false).Tables[0].Rows.Count > 0)
                {
                    PutVeiAvaliacaoFicha(obj);
                }
                else
                { 
                    cmdText = @"insert into VEI_AVALIACAO_FICHA 
                        ( EMPRESA, REVENDA, AVALIACAO, FICHA, TIPO) values 
                        (:Empresa, :Revenda, :Avaliacao, :Ficha, :Tipo)";

                    Conexao.GetInstance().Execute(cmdText, obj);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from PutVeiAvaliacaoFicha, is rethrown as a new
                // Exception that keeps only the inner message after this prefix. The inner
                // exception and its stack trace are not attached.
                throw new Exception("Falha ao inserir na tabela VEI_AVALIACAO_FICHA. " + ex.Message);
            }
        }

        public void PutVeiAvaliacaoFicha(VeiAvaliacaoFichaModel obj)
        { 
            try
            {
                string cmdText = @"update VEI_AVALIACAO_FICHA set TIPO = :Tipo
                                where EMPRESA = :Empresa 
                                  and REVENDA = :Revenda 
                                  and AVALIACAO = :Avaliacao
                                  and FICHA = :Ficha";
                Conexao.GetInstance().Execute(cmdText, obj);
            }
            catch (Exception ex)
            {
                // When the call comes from PostVeiAvaliacaoFicha, a failure here ends up with both
                // the update prefix and the insert prefix in its message.
                throw new Exception("Falha ao atualizar na tabela VEI_AVALIACAO_FICHA. " + ex.Message);
            }
        }

        public int? RetornaFichaAvaliacao(int empresa, int revenda, int avaliacao)
        {
            // The inner joins count a ficha only when its evaluation is linked through
            // VEI_AVALIACAO_PROPOSTA to an existing VEI_PROPOSTA and its TIPO is 'A'.
            string cmdText = @"select AVAF.FICHA 
                     from VEI_AVALIACAO_FICHA AVAF 
                    inner join VEI_AVALIACAO_PROPOSTA AVAP on 
                               (AVAP.EMPRESA = AVAF.EMPRESA 
                                and AVAP.REVENDA = AVAF.REVENDA 
                                and AVAP.AVALIACAO = AVAF.AVALIACAO) 
                    inner join VEI_PROPOSTA PRO on 
                               (PRO.EMPRESA = AVAP.EMPRESA 
                                and PRO.REVENDA = AVAP.REVENDA 
                                and PRO.PROPOSTA = AVAP.PROPOSTA) 
                    where AVAF.EMPRESA = :empresa
                      and AVAF.REVENDA = :revenda
                      and AVAF.AVALIACAO =  :avaliacao
                      and AVAF.TIPO = 'A' ";

            return DbContext.ExecuteScalar<int?>(cmdText, new
            {
                empresa = empresa,
                revenda = revenda,
                avaliacao = avaliacao
            });
        }

        /// <summary>
        /// Runs the same query as RetornaFichaAvaliacao, but reads the result as long? and runs on
        /// the caller's transaction.
        /// </summary>
        public long? ObterFichaAvaliacaoAprovada(int empresa, int revenda, int avaliacao, IDbTransaction transaction)
        {
            string cmdText = @"SELECT AVAF.FICHA
                                FROM VEI_AVALIACAO_FICHA AVAF
                          INNER JOIN VEI_AVALIACAO_PROPOSTA AVAP ON (AVAP.EMPRESA = AVAF.EMPRESA
                                                                 AND AVAP.REVENDA = AVAF.REVENDA
                                                                 AND AVAP.AVALIACAO = AVAF.AVALIACAO)
                          INNER JOIN VEI_PROPOSTA PRO ON (PRO.EMPRESA = AVAP.EMPRESA
                                                      AND PRO.REVENDA = AVAP.REVENDA
                                                      AND PRO.PROPOSTA = AVAP.PROPOSTA)
                               WHERE AVAF.EMPRESA = :empresa
                                 AND AVAF.REVENDA = :revenda
                                 AND AVAF.AVALIACAO = :avaliacao
                                 AND AVAF.TIPO = 'A'";

            return DbContext.ExecuteScalar<long?>(cmdText, new
            {
                empresa = empresa,
                revenda = revenda,
                avaliacao = avaliacao
            }, transaction);
        }

        #endregion
    }
}
