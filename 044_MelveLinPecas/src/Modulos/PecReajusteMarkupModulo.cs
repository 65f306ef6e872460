/*
 * Maintains markup adjustment bands in PEC_REAJUSTE_MARKUP, where each row links a value range
 * VALOR1 to VALOR2 for an empresa to an adjustment percentage and a base price. All reads share
 * the column list from GetSelectString. The Verifica methods let a caller check, before writing,
 * that a code exists, that the bounds are in order and that the range does not overlap another
 * code. Range bounds are written into the SQL as text with the comma swapped for a dot, while the
 * other model fields are bound as parameters. SelRegistroIntervalosReajuste builds the setup for a
 * multi-select lookup over one empresa's bands.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecReajusteMarkupModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Read only by SelRegistroIntervalosReajuste, as the empresa filter of the lookup.
        /// </summary>
        public int Empresa { get; set; }

        public List<PecReajusteMarkupModel> GetPecManutencaoReajustesPrecosMarkup(int empresa)
        {
            // Rows come back ordered by empresa and then by adjustment code.
            var pSqlString = $@"{GetSelectString()} where EMPRESA={empresa} order by EMPRESA, COD_REAJUSTE_MARKUP";
            return Conexao.GetInstance().ObterLista<PecReajusteMarkupModel>(pSqlString);
        }

        private static string GetSelectString()
        {
            // The lower-camel-case aliases match the model's property names so ObterLista can fill
            // them; every read in the class reuses this text.
            return @"select
                        EMPRESA as empresa,
                        COD_REAJUSTE_MARKUP as codReajusteMarkup,
                        VALOR1 as valor1,
                        VALOR2 as valor2,
                        PCT_REAJUSTE as pctReajuste,
                        PRECO_BASE as precoBase
                    from PEC_REAJUSTE_MARKUP";
        }

        public void PostPecManutencaoReajustesPrecosMarkup(PecReajusteMarkupModel model)
        {
            // ToString follows the current culture, so under a comma-decimal culture 12,5 becomes
            // "12.5" and is read by SQL as one number rather than two list items.
            string valor1 = model.valor1.ToString().Replace(',', '.');
            string valor2 = model.valor2.ToString().Replace(',', '.');

            var comand = $@"insert into PEC_REAJUSTE_MARKUP 
                                    (EMPRESA, COD_REAJUSTE_MARKUP, VALOR1, VALOR2, PCT_REAJUSTE, PRECO_BASE)
                                values
                                    (:empresa, :codReajusteMarkup, {valor1}, {valor2}, :pctReajuste, :precoBase)";
            Conexao.GetInstance().Execute(comand, model);
        }

        /// <summary>
        /// The SET clause takes the code from the model while WHERE uses the argument, so the row's
        /// code can be changed, e.g. from 3 to 7.
        /// </summary>
        public void PutPecManutencaoReajustesPrecosMarkup(PecReajusteMarkupModel model, int empresa, int codReajustesMarkup)
        {
            string valor1 = model.valor1.ToString().Replace(',', '.');
            string valor2 = model.valor2.ToString().Replace(',', '.');
            var comand = $@"update PEC_REAJUSTE_MARKUP set
                                    COD_REAJUSTE_MARKUP = :codReajusteMarkup,
                                    VALOR1 = {valor1},
                                    VALOR2 = {valor2},
                                    PCT_REAJUSTE = :pctReajuste,
                                    PRECO_BASE = :precoBase
                                where
                                        EMPRESA = {empresa} and
                                        COD_REAJUSTE_MARKUP = {codReajustesMarkup}";
            Conexao.GetInstance().Execute(comand, model);
        }

        public void DeleteManutencaoReajustesPrecosMarkup(int empresa, int codReajustesMarkup)
        {
            var comand = $@"delete from PEC_REAJUSTE_MARKUP 
                                where
                                    EMPRESA = {empresa} and
                                    COD_REAJUSTE_MARKUP = {codReajustesMarkup}";
            // The statement carries no parameters and goes through ManipulasiData instead of
            // Execute.
            Conexao.GetInstance().ManipulasiData(comand);
        }

        //Verifica se possui codigo no banco de dados
        public bool VerificaBanco(int empresa, int codReajustesMarkup)
        {
            // True only when a row with this empresa and code exists.
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and COD_REAJUSTE_MARKUP = {codReajustesMarkup}";
            return Conexao.GetInstance().Obter<PecReajusteMarkupModel>(sql) != null;
        }

        //Verifica os valores 
        public bool VerificaValores(PecReajusteMarkupModel model)
        {
            // True means the bounds are reversed: valor1 10 and valor2 5 give true, while equal
            // bounds give false.
            if (model.valor1 > model.valor2)
                return true;
            return false;
        }
        //Verifica se os valores estão entre outros intervalos
        //Nesse caso retornará o codigo para validação do banco e do modelo
        public int VerificaRetornaValores(PecReajusteMarkupModel model)
        {
            string valor1 = model.valor1.ToString().Replace(',', '.');
            string valor2 = model.valor2.ToString().Replace(',', '.');
            // Two ranges overlap when the stored start is at or below the new end and the stored
            // end is at or above the new start. Stored 100–200 against new 150–300 matches because
            // 100 <= 300 and 200 >= 150, and ranges that only touch at 100 also match.
            var sql = $@"{GetSelectString()}
                                                        where EMPRESA = {model.empresa}
                                                            and VALOR1 <= {valor2}
                                                            and VALOR2 >= {valor1}";
            // Returns the code of the first overlapping row whose code differs from the model's
            // own, so a row being edited does not count as its own conflict.
            return Conexao.GetInstance().ObterLista<PecReajusteMarkupModel>(sql).Find(r => r.codReajusteMarkup != model.codReajusteMarkup).codReajusteMarkup;
        }
        //Verifica se os valores estão entre outros intervalos e se possui o mesmo codigo
        public bool VerificaValoresBanco(PecReajusteMarkupModel model)
        {
            string valor1 = model.valor1.ToString().Replace(',', '.');
            string valor2 = model.valor2.ToString().Replace(',', '.');
            var sql = $@"{GetSelectString()}
                                                        where EMPRESA = {model.empresa}
                                                            and VALOR1 <= {valor2}
                                                            and VALOR2 >= {valor1}";
            // Same overlap test as above: true only when a row with a different code overlaps;
            // overlap only with the model's own code gives false.
            var retorno = Conexao.GetInstance().ObterLista<PecReajusteMarkupModel>(sql);
            if (retorno != null && retorno.Count > 0 )
            {
                if (!retorno.Exists(r => r.codReajusteMarkup != model.codReajusteMarkup))
                    return false;
                return true;
            }
            return false;
        }

        public static SelRegistro SelRegistroIntervalosReajuste(PecReajusteMarkupModulo pFiltro)
        {
            // The bounds are cast to VARCHAR(20) for display. The first column is the key, several
            // rows may be picked, and the earlier picks come from the filter's Selecionados.
            SelRegistro vRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód.Reajuste",
                fSeparadorCampo = "-",
                fSeparadorRegistro = ", ",
                fCommandText = $@" select 
                                                DISTINCT COD_REAJUSTE_MARKUP, 
                                                CAST(VALOR1 AS  VARCHAR(20)) VALOR1, 
                                                CAST(VALOR2 AS VARCHAR(20)) VALOR2, 
                                                PCT_REAJUSTE, 
                                                PRECO_BASE 
                                            from PEC_REAJUSTE_MARKUP  
                                                where EMPRESA = {pFiltro.Empresa}
                                                order by COD_REAJUSTE_MARKUP, VALOR1",
                Colunas = new string[] { "Cód.Reajuste", "Valor1", "Valor2", "% Reajuste", "Preço Base" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = pFiltro.Selecionados
            };

            return vRegistro;
        }
        public List<PecReajusteMarkupModel> GetCodReajusteMarkup(string where)
        {
            // The argument is appended as written after the select, so the caller supplies the
            // whole clause including the WHERE keyword, e.g. "where EMPRESA = 1".
            string vSql = $@"{GetSelectString()} {where}";
            return Conexao.GetInstance().ObterLista<PecReajusteMarkupModel>(vSql);
        }
    }
}
