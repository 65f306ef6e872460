/*
 * Reads and writes rows of the PEC_CONFIG_IMP table, which link a printer to start and end values
 * for zone, street, shelf unit, shelf and number under one empresa and revenda pair. It also lists
 * printers from GER_IMPRESSORA. Every method builds an SQL string and passes it to the object
 * returned by Conexao.GetInstance(). Reads reuse the column list from GetSelectString. Insert and
 * update bind model properties through colon-prefixed named parameters, while the key values are
 * written into the SQL text directly.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecConfigImpModulo
    {
        public List<PecConfigImpModel> GetMntConfiguracaoImpressoras(int empresa, int revenda)
        {
            var sql = GetSelectString();
            // The closing space in GetSelectString's string is what lets this clause be appended
            // without a separator; rows come back ordered by CONFIGURACAO.
            sql += $" where EMPRESA = {empresa} and REVENDA = {revenda} order by CONFIGURACAO";

            return Conexao.GetInstance().ObterLista<PecConfigImpModel>(sql, false);
        }

        /// <summary>
        /// Each column is aliased to the camel-case name of a PecConfigImpModel property, so the
        /// list and single-row readers can map columns onto properties by name; changing an alias
        /// without the matching property breaks that mapping.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select
                        EMPRESA as empresa,
                        REVENDA as revenda,
                        CONFIGURACAO as configuracao,
                        IMPRESSORA as impressora,
                        ZONA_INI as zonaIni,
                        ZONA_FIM as zonaFim,
                        RUA_INI as ruaIni,
                        RUA_FIM as ruaFim,
                        ESTANTE_INI as estanteIni,
                        ESTANTE_FIM as estanteFim,
                        PRATELEIRA_INI as prateleiraIni,
                        PRATELEIRA_FIM as prateleiraFim,
                        NUMERO_INI as numeroIni,
                        NUMERO_FIM as numeroFim
                    from PEC_CONFIG_IMP ";
        }

        public List<GerImpressora> SelecionaImpressora(int empresa, int revenda)
        {
            // Only the printer number and its description are selected, aliased to the
            // GerImpressora property names, and ordered by printer number.
            var sql = $"select IMPRESSORA as impressora, DES_IMPRESSORA as desImpressora from GER_IMPRESSORA where EMPRESA = {empresa} and REVENDA = {revenda} order by IMPRESSORA";
            return Conexao.GetInstance().ObterLista<GerImpressora>(sql, false);
        }

        public void PostMntConfiguracaoImpressoras(PecConfigImpModel model)
        {
            // Execute fills each :name placeholder from the model property of the same name, so
            // the model itself must carry empresa, revenda and configuracao; renaming only a
            // property or only a placeholder breaks the binding.
            var sql = @"insert into PEC_CONFIG_IMP 
                                    (EMPRESA, 
                                     REVENDA, 
                                CONFIGURACAO, 
                                  IMPRESSORA, 
                                    ZONA_INI, 
                                    ZONA_FIM, 
                                     RUA_INI, 
                                     RUA_FIM, 
                                 ESTANTE_INI,
                                 ESTANTE_FIM, 
                              PRATELEIRA_INI, 
                              PRATELEIRA_FIM, 
                                  NUMERO_INI, 
                                    NUMERO_FIM)
                              values
                                  (:empresa,
                                   :revenda,
                                   :configuracao,
                                   :impressora, 
                                   :zonaIni,
                                   :zonaFim, 
                                   :ruaIni, 
                                   :ruaFim, 
                                   :estanteIni, 
                                   :estanteFim,
                                   :prateleiraIni ,
                                   :prateleiraFim ,
                                   :numeroIni,
                                   :numeroFim)";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutMntConfiguracaoImpressoras(PecConfigImpModel model, int empresa, int revenda, int configuracao)
        {
            // The row is located by the method arguments, not by the model, while :configuracao
            // from the model sets the new value. For example, passing configuracao 3 with
            // model.configuracao 5 renumbers row 3 to 5. EMPRESA and REVENDA are absent from the
            // SET list and keep their values.
            var sql = $@"update PEC_CONFIG_IMP set
                                    CONFIGURACAO = :configuracao,
                                    IMPRESSORA = :impressora,
                                    ZONA_INI = :zonaIni,
                                    ZONA_FIM = :zonaFim,
                                    RUA_INI = :ruaIni,
                                    RUA_FIM = :ruaFim,
                                    ESTANTE_INI = :estanteIni,
                                    ESTANTE_FIM = :estanteFim,
                                    PRATELEIRA_INI = :prateleiraIni,
                                    PRATELEIRA_FIM = :prateleiraFim,
                                    NUMERO_INI = :numeroIni,
                                    NUMERO_FIM = :numeroFim
                               where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    CONFIGURACAO = {configuracao}";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteMntConfiguracaoImpressoras(int empresa, int revenda, int configuracao)
        {
            // Deletes every row matching all three key values. It goes through ManipulasiData with
            // no model, because nothing is bound.
            var sql = $@"delete from PEC_CONFIG_IMP 
                                where
                                    EMPRESA = {empresa} and
                                    REVENDA = {revenda} and
                                    CONFIGURACAO = {configuracao}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// RETORNA SE O ITEM DA TABELA PEC_CONFIG_IMP 
        /// EXISTE OU NÃO
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int configuracao)
        {
            // Reuses the shared select with the full key in the WHERE clause; the result is true
            // whenever Obter returns a non-null model.
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and REVENDA = {revenda} and CONFIGURACAO = {configuracao}";
            return Conexao.GetInstance().Obter<PecConfigImpModel>(sql, false) != null;
        }
    }
}
