/*
 * Maintains the PEC_MODELO_FREQUENCIA rows of a company: a text model code, description,
 * TIPO_PONTUACAO, twelve monthly values, VAL_PONTUACAO_A, B and C, and CLASSIFICA_ITEM_NOVO. The
 * list and model-choice queries go through the DbContext inherited from BaseModulo with a bound
 * :empresa. Insert, update, delete and the existence check go through Conexao.GetInstance().
 * Because MODELO is a string, the methods that write it into the SQL text first double each single
 * quote so the value stays inside its quoted literal.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecModeloFrequenciaModulo : BaseModulo
    {
        /// <summary>
        /// Every frequency model of the company with all columns, ordered by code; :empresa is
        /// filled from the anonymous object.
        /// </summary>
        public List<PecModeloFrequenciaCompletaModel> GetModeloFrequencia(int empresa)
        {
            string sql = GetSelectString() + " where EMPRESA = :empresa order by MODELO ";
            return DbContext.ObterLista<PecModeloFrequenciaCompletaModel>(sql, new { empresa });
        }

        /// <summary>
        /// Shared column list ending at the FROM table, so callers append " where ..." directly;
        /// the Pascal case aliases match PecModeloFrequenciaCompletaModel's properties.
        /// </summary>
        static string GetSelectString()
        {
            return @"select 
                         EMPRESA as Empresa,
                         MODELO as Modelo,       
                         DES_MODELO as DesModelo,
                         TIPO_PONTUACAO as TipoPontuacao,
                         MES01 as Mes01,
                         MES02 as Mes02,
                         MES03 as Mes03,
                         MES04 as Mes04,
                         MES05 as Mes05,
                         MES06 as Mes06,
                         MES07 as Mes07,
                         MES08 as Mes08,
                         MES09 as Mes09,
                         MES10 as Mes10,
                         MES11 as Mes11,
                         MES12 as Mes12,
                         VAL_PONTUACAO_A as ValPontuacaoA,
                         VAL_PONTUACAO_B as ValPontuacaoB,
                         VAL_PONTUACAO_C as ValPontuacaoC,
                         CLASSIFICA_ITEM_NOVO as ClassificaItemNovo
                    from PEC_MODELO_FREQUENCIA ";
        }

        /// <summary>
        /// Inserts a full row; the twenty placeholders are named after the model's properties and
        /// must stay in step with them.
        /// </summary>
        public void PostPecModeloFrequencia(PecModeloFrequenciaCompletaModel model)
        {
            string sql = @"insert into PEC_MODELO_FREQUENCIA 
                                       (EMPRESA, 
                                        MODELO, 
                                        DES_MODELO, 
                                        TIPO_PONTUACAO, 
                                        MES01, 
                                        MES02, 
                                        MES03, 
                                        MES04, 
                                        MES05, 
                                        MES06, 
                                        MES07, 
                                        MES08, 
                                        MES09, 
                                        MES10, 
                                        MES11, 
                                        MES12, 
                                        VAL_PONTUACAO_A, 
                                        VAL_PONTUACAO_B, 
                                        VAL_PONTUACAO_C, 
                                        CLASSIFICA_ITEM_NOVO)
                                values
                                        (:Empresa, 
                                         :Modelo, 
                                         :DesModelo, 
                                         :TipoPontuacao, 
                                         :Mes01, 
                                         :Mes02, 
                                         :Mes03, 
                                         :Mes04, 
                                         :Mes05, 
                                         :Mes06,
                                         :Mes07, 
                                         :Mes08, 
                                         :Mes09, 
                                         :Mes10, 
                                         :Mes11, 
                                         :Mes12, 
                                         :ValPontuacaoA, 
                                         :ValPontuacaoB, 
                                         :ValPontuacaoC, 
                                         :ClassificaItemNovo)";

            Conexao.GetInstance().Execute<PecModeloFrequenciaCompletaModel>(sql, model);
        }

        /// <summary>
        /// The row is found by model.Empresa and the Modelo argument, which is quoted into the text
        /// with each ' doubled (O'X becomes 'O''X'). MODELO is then set from model.Modelo, so a
        /// code can be changed by passing the old one as Modelo and the new one in the model.
        /// </summary>
        public void PutPecModeloFrequencia(PecModeloFrequenciaCompletaModel model, string Modelo)
        {
            string sql;

            sql = @"update PEC_MODELO_FREQUENCIA set
                                    MODELO = :Modelo,
                                    DES_MODELO = :DesModelo,
                                    TIPO_PONTUACAO = :TipoPontuacao,
                                    MES01 = :Mes01,
                                    MES02 = :Mes02,
                                    MES03 = :Mes03,
                                    MES04 = :Mes04,
                                    MES05 = :Mes05,
                                    MES06 = :Mes06,
                                    MES07 = :Mes07,
                                    MES08 = :Mes08,
                                    MES09 = :Mes09,
                                    MES10 = :Mes10,
                                    MES11 = :Mes11,
                                    MES12 = :Mes12,
                                    VAL_PONTUACAO_A = :ValPontuacaoA,
                                    VAL_PONTUACAO_B = :ValPontuacaoB,
                                    VAL_PONTUACAO_C = :ValPontuacaoC,
                                    CLASSIFICA_ITEM_NOVO = :ClassificaItemNovo
                                where
                                     EMPRESA = :Empresa and
                                     MODELO = '" + Modelo?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute<PecModeloFrequenciaCompletaModel>(sql, model);
        }

        /// <summary>
        /// Empresa is written as an int and Modelo as a quoted literal with its quotes doubled, so
        /// no parameter object is passed.
        /// </summary>
        public void DeletePecModeloFrequencia(int Empresa, string Modelo)
        {
            string sql;

            sql = $@"delete from PEC_MODELO_FREQUENCIA 
                                where
                                    EMPRESA = {Empresa} and
                                    MODELO = '{Modelo?.Replace("'", "''")}'";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// True when the filtered select returns a non-null row; both keys go into the text, so
        /// Obter runs without a parameter object.
        /// </summary>
        public bool VerificaBanco(int Empresa, string Modelo)
        {

            var sql = GetSelectString() + $" where EMPRESA = {Empresa} and MODELO = '{Modelo?.Replace("'", "''")}'";
            return Conexao.GetInstance().Obter<PecModeloFrequenciaCompletaModel>(sql) != null;
        }
    

        /// <summary>
        /// Code and description of one company's frequency models, for the model choice of the
        /// part groups.
        /// </summary>
        public List<PecModeloFrequenciaModel> SelecionarModeloFrequencia(int empresa)
        {
            string sql = @"select MODELO as modelo,
                                  DES_MODELO as desModelo
                             from PEC_MODELO_FREQUENCIA
                            where EMPRESA = :empresa
                            order by MODELO ";
            // Reads into the shorter PecModeloFrequenciaModel, which receives only modelo and
            // desModelo.
            return DbContext.ObterLista<PecModeloFrequenciaModel>(sql, new { empresa });
        }
    }
}
