/*
 * Reads, inserts, updates and deletes rows of VEI_SUBSIDIO_PERIODO, keyed by empresa, subsidio and
 * periodo, through the shared Conexao instance. Each write method logs the change with
 * GravaLogAlteracao after its SQL has run. Update and delete first read the current row so that
 * the log carries its state. GetSelectString supplies the common column list, aliased to the
 * VeiSubsidioPeriodoModel property names, and each caller appends its own WHERE clause.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiSubsidioPeriodoModulo
    {
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every period of one subsidy for the company, ordered by PERIODO. Subsidio is
        /// written inline with each single quote doubled, so O'X becomes 'O''X'. A null Subsidio
        /// interpolates as an empty string, giving SUBSIDIO = ''.
        /// </summary>
        public List<VeiSubsidioPeriodoModel> GetVeiSubsidioPeriodo(int Empresa, string Subsidio)
        {
            var selectString = GetSelectString()
                + " where EMPRESA = " + Empresa
                + $" and SUBSIDIO = '{Subsidio?.Replace("'", "''")}' order by PERIODO";

            return Conexao.GetInstance().ObterLista<VeiSubsidioPeriodoModel>(selectString);
        }

        /// <summary>
        /// The aliases match the model's property names so ObterLista and Obter can map each column
        /// by name. Callers append the WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as Empresa,
                        SUBSIDIO as Subsidio,
                        PERIODO as Periodo,
                        INICIO as Inicio,
                        FINAL as Final,
                        PER_SUBSIDIO as PerSubsidio
                    from VEI_SUBSIDIO_PERIODO ";
        }

        public void PostVeiSubsidioPeriodo(VeiSubsidioPeriodoModel model)
        {
            var updateString = @"insert into VEI_SUBSIDIO_PERIODO (EMPRESA, SUBSIDIO, PERIODO, INICIO, FINAL, PER_SUBSIDIO)
                                values (:Empresa, :Subsidio, :Periodo, :Inicio, :Final, :PerSubsidio)";

            Conexao.GetInstance().Execute(updateString, model);

            // The log key is empresa-subsidio-periodo, and the inserted model is passed as both
            // the before and the after state.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_SUBSIDIO_PERIODO", $"{model.Empresa}-{model.Subsidio}-{model.Periodo}", model, model);
        }

        /// <summary>
        /// Periodo is the row's current period and model.Periodo is the value written, so the key
        /// can change: Periodo 3 with model.Periodo 4 moves period 3 to 4.
        /// </summary>
        public void PutVeiSubsidioPeriodo(VeiSubsidioPeriodoModel model, int Periodo)
        {
            var selectString = GetSelectString()
                + $" WHERE EMPRESA = {model.Empresa} and SUBSIDIO = '{model.Subsidio?.Replace("'", "''")}' and PERIODO = {Periodo}";

            // Read before the update so that the log receives the old values.
            VeiSubsidioPeriodoModel modelAntes = Conexao.GetInstance().Obter<VeiSubsidioPeriodoModel>(selectString);

            var updateString = $@"update VEI_SUBSIDIO_PERIODO 
                                 set PERIODO = :Periodo,
                                     INICIO = :Inicio,
                                     FINAL = :Final,
                                     PER_SUBSIDIO = :PerSubsidio
                                 where
                                     EMPRESA = :Empresa and
                                     SUBSIDIO = :Subsidio and
                                     PERIODO = {Periodo}";

            Conexao.GetInstance().Execute(updateString, model);

            // Logged under the old key Periodo, with the row as it was before the update and the
            // new model.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_SUBSIDIO_PERIODO", $"{model.Empresa}-{model.Subsidio}-{Periodo}", modelAntes, model);
        }

        public void DeleteVeiSubsidioPeriodo(int Empresa, string Subsidio, int Periodo)
        {
            var selectString = GetSelectString()
                + $" WHERE EMPRESA = {Empresa} and SUBSIDIO = '{Subsidio?.Replace("'", "''")}' and PERIODO = {Periodo}";

            // Fetched before deleting because the row no longer exists afterwards. It is logged as
            // both states.
            VeiSubsidioPeriodoModel model = Conexao.GetInstance().Obter<VeiSubsidioPeriodoModel>(selectString);


            var deleteString = $@"delete from VEI_SUBSIDIO_PERIODO 
                                 where EMPRESA = {Empresa} and
                                       SUBSIDIO = '{Subsidio?.Replace("'", "''")}' and
                                       PERIODO = {Periodo}";

            Conexao.GetInstance().ManipulasiData(deleteString);

            _funcoesGerais.GravaLogAlteracao(Empresa, 1, "E", "VEI_SUBSIDIO_PERIODO", $"{Empresa}-{Subsidio}-{Periodo}", model, model);
        }

        /// <summary>
        /// Returns true when Obter returns a row for this full key.
        /// </summary>
        public bool VerificaBanco(int Empresa, string Subsidio, int Periodo)
        {
            var selectString = GetSelectString()
                + $@"  where
                                 EMPRESA = {Empresa} and
                                 SUBSIDIO = '{Subsidio?.Replace("'", "''")}' and
                                 PERIODO = {Periodo}";

            VeiSubsidioPeriodoModel model = Conexao.GetInstance().Obter<VeiSubsidioPeriodoModel>(selectString);

            return model != null;
        }
    }
}
