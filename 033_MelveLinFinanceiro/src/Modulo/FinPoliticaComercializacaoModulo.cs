/*
 * Reads and maintains commercialization policy rows in FIN_POLITICA_COMERCIALIZACAO, keyed by
 * Empresa, Revenda and the policy code, through the DbContext inherited from BaseModulo. All reads
 * share one column list from GetSelectString, whose aliases match the model's property names so
 * that rows map onto FinPoliticaComercializacaoModel. Insert, update and delete each call
 * GravaLogAlteracao afterwards with an operation letter, the table name, a hyphen-joined key
 * string and before and after images of the row. Update and delete read the stored row first so
 * that the log has it.
 */
using System.Collections.Generic;
using MelveLin.DTO;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data.SqlClient;
using Dapper;
using Spire.Pdf.Graphics;
using System.Linq;

namespace MelveLin.Financeiro.Modulo
{
    public class FinPoliticaComercializacaoModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper whose GravaLogAlteracao records the insert, update and delete made by this
        /// class.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        public List<FinPoliticaComercializacaoModel> GetFinPoliticaComercializacao(int Empresa, int Revenda)
        {
            // Filters on Empresa and Revenda and sorts the result by policy code.
            var SQL = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} order by POLITICA_COMERCIALIZACAO";

            return DbContext.ObterLista<FinPoliticaComercializacaoModel>(SQL);
        }

        private static string GetSelectString()
        {
            // The trailing spaces after the table name let callers append a where clause directly
            // to this text.
            return @"select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        POLITICA_COMERCIALIZACAO as PoliticaComercializacao,
                        DES_POLITICA_COMERCIALIZACAO as DesPoliticaComercializacao
                    from FIN_POLITICA_COMERCIALIZACAO  ";
        }

        public void PostFinPoliticaComercializacao(FinPoliticaComercializacaoModel model)
        {
            var SQL = @"insert into FIN_POLITICA_COMERCIALIZACAO 
                                      ( EMPRESA , 
                                        REVENDA , 
                                        POLITICA_COMERCIALIZACAO , 
                                        DES_POLITICA_COMERCIALIZACAO )
                                values
                                      (:Empresa, 
                                       :Revenda, 
                                       :PoliticaComercializacao, 
                                       :DesPoliticaComercializacao)";

            DbContext.Execute(SQL, model);

            // An insert has no prior row, so the model is passed as both the before and after
            // image. For Empresa 1, Revenda 2 and policy 10 the key string is "1-2-10".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "FIN_POLITICA_COMERCIALIZACAO", $"{model.Empresa}-{model.Revenda}-{model.PoliticaComercializacao}", model, model);
        }

        public void PutFinPoliticaComercializacao(FinPoliticaComercializacaoModel model, int PoliticaComercializacao)
        {
            // Read before the update so the log gets the row as it was stored. It is located by
            // the PoliticaComercializacao argument, not by the model's code.
            var old = DbContext.Obter<FinPoliticaComercializacaoModel>($@"{GetSelectString()} where EMPRESA = {model.Empresa} and REVENDA = {model.Revenda} and POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}");

            // The argument is the code currently stored and the model carries the new one, so this
            // update can renumber a policy: argument 3 with model code 5 finds row 3 and rewrites
            // it as 5, and the log key then uses 5.
            string SQL = @$"update FIN_POLITICA_COMERCIALIZACAO set
                                    POLITICA_COMERCIALIZACAO = :PoliticaComercializacao,
                                    DES_POLITICA_COMERCIALIZACAO = :DesPoliticaComercializacao
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}";

            DbContext.Execute(SQL, model);

            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "FIN_POLITICA_COMERCIALIZACAO", $"{model.Empresa}-{model.Revenda}-{model.PoliticaComercializacao}", old, model);
        }

        public void DeleteFinPoliticaComercializacao(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            // Captured before deletion because the row is gone afterwards; it is logged as both
            // the before and the after image.
            var old = DbContext.Obter<FinPoliticaComercializacaoModel>($@"{GetSelectString()} where EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}");

            string SQL = $@"delete from FIN_POLITICA_COMERCIALIZACAO 
                                 where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}";

            DbContext.Execute(SQL);

            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "FIN_POLITICA_COMERCIALIZACAO", $"{Empresa}-{Revenda}-{PoliticaComercializacao}", old, old);
        }

        public bool VerificaBanco(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            // Returns true only when the key row exists and the scalar read back equals 1.
            string SQL = $@"select 1 from FIN_POLITICA_COMERCIALIZACAO where EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}";

            return DbContext.ObterScalar<int>(SQL) == 1;
        }
    }
}
