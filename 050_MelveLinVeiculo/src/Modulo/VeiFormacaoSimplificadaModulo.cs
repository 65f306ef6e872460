/*
 * Saves a simplified vehicle-purchase formation (values and percentages for the vehicle, add-ons,
 * own funds, financing, leasing, consortium and trade-in) as a row of VEI_FORMACAO_SIMPLIFICADA.
 * PostVeiFormacaoSimplificada works as an upsert. It looks for an existing row with the same
 * company, dealer and contact. If one is found, it takes that row's SEQUENCIA and hands the model
 * to PutVeiFormacaoSimplificada. If none is found, it inserts a new row. Both methods go through
 * Conexao.GetInstance() and rethrow any failure as a plain Exception that keeps only the original
 * message.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFormacaoSimplificadaModulo
    {
        #region [ POST ]
        /// <summary>
        /// Upsert keyed by EMPRESA, REVENDA and CONTATO. The caller's Sequencia is used only when
        /// no matching row exists. Otherwise it is overwritten with the stored one.
        /// </summary>
        public void PostVeiFormacaoSimplificada(VeiFormacaoSimplificadaModel obj)
        {
            try
            {
                // Empresa, Revenda and Contato are concatenated straight into the text through
                // their ToString forms, unlike the insert below, which binds named parameters from
                // obj.
                string sql = @"  select SEQUENCIA
                                     from VEI_FORMACAO_SIMPLIFICADA
                                    where EMPRESA = " + obj.Empresa + @"
                                     and REVENDA = " + obj.Revenda + @"
                                     and CONTATO = " + obj.Contato
                ;
                var res = Conexao.GetInstance().GetData(sql).Tables[0];

                // With no ORDER BY, if several rows share the same company, dealer and contact,
                // the one whose SEQUENCIA is used is whichever the database returns first.
                if (res.Rows.Count > 0)
                {
                    // Example: a stored SEQUENCIA of 7 becomes obj.Sequencia = 7.0, so the update
                    // below targets WHERE SEQUENCIA = 7.
                    obj.Sequencia = res.Rows[0]["SEQUENCIA"].ToString().ToDouble();
                    // Any failure inside Put is caught there and rethrown, then caught again by
                    // this method's catch. The final message therefore starts with the insert
                    // prefix followed by the update prefix.
                    PutVeiFormacaoSimplificada(obj);
                }
                else
                {
                    // Every :Name placeholder must match a property of
                    // VeiFormacaoSimplificadaModel, because Execute receives the model itself as
                    // the parameter source.
                    sql = @"insert into VEI_FORMACAO_SIMPLIFICADA 
                        ( SEQUENCIA, DTA_FORMACAO, EMPRESA, REVENDA, CONTATO, FICHA, VAL_VEICULO, VAL_AGREGADOS, PER_AGREGADOS, VAL_RECURSO_PROPRIO, PER_RECURSO_PROPRIO, VAL_FINANCIAMENTO, PER_FINANCIAMENTO, VAL_LEASING, PER_LEASING, 
                          VAL_CONSORSIO, PER_CONSORSIO, VAL_USADO_TROCA, PER_USADO_TROCA, VAL_TROCO_USADO, FORMA_CONTATO) values 
                        (:Sequencia, :DataFormacao, :Empresa, :Revenda, :Contato, :Ficha, :ValVeiculo, :ValAgregados, :PerAgregados, :ValRecursoProprio, :PerRecursoProprio, :ValFinanciamento, :PerFinanciamento, :ValLeasing, :PerLeasing, 
                         :ValConsorsio, :PerConsorsio, :ValUsadoTroca, :PerUsadoTroca, :ValTrocoUsado, :FormaContato)"
                    ;
                    Conexao.GetInstance().Execute(sql, obj);
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over. The original exception is not attached as an
                // inner exception.
                throw new Exception("Falha ao inserir na tabela VEI_FORMACAO_SIMPLIFICADA. " + ex.Message);
            }
        }
        #endregion

        #region [ IU ]
        /// <summary>
        /// Updates only the value, percentage and FORMA_CONTATO columns, located by SEQUENCIA.
        /// DTA_FORMACAO, EMPRESA, REVENDA, CONTATO and FICHA keep their stored values. Called
        /// directly, it needs obj.Sequencia already set, otherwise no existing row is matched.
        /// </summary>
        public void PutVeiFormacaoSimplificada(VeiFormacaoSimplificadaModel obj)
        {
            try
            {
                string sql = @"update VEI_FORMACAO_SIMPLIFICADA set VAL_VEICULO = :ValVeiculo, 
                                                                    VAL_AGREGADOS = :ValAgregados, 
                                                                    PER_AGREGADOS = :PerAgregados, 
                                                                    VAL_RECURSO_PROPRIO = :ValRecursoProprio, 
                                                                    PER_RECURSO_PROPRIO = :PerRecursoProprio, 
                                                                    VAL_FINANCIAMENTO = :ValFinanciamento, 
                                                                    PER_FINANCIAMENTO = :PerFinanciamento, 
                                                                    VAL_LEASING = :ValLeasing,
                                                                    PER_LEASING = :PerLeasing,
                                                                    VAL_CONSORSIO = :ValConsorsio,
                                                                    PER_CONSORSIO = :PerConsorsio,
                                                                    VAL_USADO_TROCA = :ValUsadoTroca,
                                                                    PER_USADO_TROCA = :PerUsadoTroca,
                                                                    VAL_TROCO_USADO = :ValTrocoUsado,
                                                                    FORMA_CONTATO = :FormaContato
                                where SEQUENCIA = :Sequencia";
                Conexao.GetInstance().Execute(sql, obj);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao atualizar na tabela VEI_FORMACAO_SIMPLIFICADA. " + ex.Message);
            }
        }
        #endregion
    }
}
