/*
 * Maintains FAT_IMP_FISCAL_REFERENCIA rows, keyed by empresa, revenda, printer and printer
 * position, each of which carries a second position value. The class lists, inserts, updates and
 * deletes these rows and checks that a row exists. Every write is followed by a GravaLogAlteracao
 * entry with an action code, the table name, a key string and before and after images. Update and
 * delete load the existing row first so the log keeps its prior contents.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo
{
    public class FatReferenciaCruzadaModulo : BaseModulo
    {
        /// <summary>
        /// Shared helper used only to write the change log after insert, update and delete.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Aliases map the columns onto FatReferenciaCruzadaModel properties. The trailing space
        /// lets a where clause follow directly.
        /// </summary>
        private const string SQL_SELECT = @"select EMPRESA as Empresa,
                                                   REVENDA as Revenda,
                                                   IMPRESSORA as Impressora,
                                                   POSICAO_IMPRESSORA as PosicaoImpressora,
                                                   POSICAO_APOLLO as PosicaoApollo
                                              from FAT_IMP_FISCAL_REFERENCIA ";
        public List<FatReferenciaCruzadaModel> GetFatMntReferenciaCruzada(int Empresa, int Revenda)
        {
            // Empresa and Revenda are interpolated into the SQL text rather than passed as
            // parameters.
            return DbContext.ObterLista<FatReferenciaCruzadaModel>($"{SQL_SELECT} where EMPRESA = {Empresa} and REVENDA = {Revenda}");
        }

        public void PostFatMntReferenciaCruzada(FatReferenciaCruzadaModel model)
        {
            string insert = @"insert into FAT_IMP_FISCAL_REFERENCIA 
                                           (EMPRESA,
                                            REVENDA,
                                            IMPRESSORA,
                                            POSICAO_IMPRESSORA,
                                            POSICAO_APOLLO)
                                     values
                                           (:Empresa,
                                            :Revenda,
                                            :Impressora,
                                            :PosicaoImpressora,
                                            :PosicaoApollo)";
            DbContext.Execute(insert, model);

            // The insert logs the same model twice. The key is empresa-revenda-impressora-posicao;
            // for example, 1, 2, 3 and "A" give "1-2-3-A".
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I",
                "FAT_IMP_FISCAL_REFERENCIA",
                $"{model.Empresa}-{model.Revenda}-{model.Impressora}-{model.PosicaoImpressora}",
                model, model);
        }

        /// <summary>
        /// Unlike the update in FatRefTransacaoOrigemModulo, model here carries the new values, and
        /// the Impressora and PosicaoImpressora arguments are the current key used to find the row.
        /// </summary>
        public void PutFatMntReferenciaCruzada(FatReferenciaCruzadaModel model,
            int Impressora, string PosicaoImpressora)
        {
            var Parameters = new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Impressora = model.Impressora,
                PosicaoImpressora = model.PosicaoImpressora,
                PosicaoApollo = model.PosicaoApollo,
                ImpressoraOld = Impressora,
                PosicaoImpressoraOld = PosicaoImpressora,
            };

            // This repeats SQL_SELECT with an old-key filter. It is read before the update,
            // because the update may rewrite both key columns and the old key would then match
            // nothing.
            FatReferenciaCruzadaModel modelOld = DbContext.Obter<FatReferenciaCruzadaModel>(@"select EMPRESA as Empresa,
                                                   REVENDA as Revenda,
                                                   IMPRESSORA as Impressora,
                                                   POSICAO_IMPRESSORA as PosicaoImpressora,
                                                   POSICAO_APOLLO as PosicaoApollo
                                              from FAT_IMP_FISCAL_REFERENCIA  where EMPRESA = :Empresa
                                                                                           and REVENDA = :Revenda
                                                                                           and IMPRESSORA = :ImpressoraOld
                                                                                           and POSICAO_IMPRESSORA = :PosicaoImpressoraOld", Parameters);

            // All three non-empresa/revenda columns are overwritten from model, so the caller must
            // send the full new row, not only the changed fields.
            string update = @"update FAT_IMP_FISCAL_REFERENCIA
                                    set IMPRESSORA = :Impressora,
                                        POSICAO_IMPRESSORA = :PosicaoImpressora,
                                        POSICAO_APOLLO = :PosicaoApollo
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and IMPRESSORA = :ImpressoraOld
                                    and POSICAO_IMPRESSORA = :PosicaoImpressoraOld";
            DbContext.Execute(update, Parameters);

            // The log key is built from the new printer and position in model, while modelOld
            // holds the row as it was.
            _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A",
                "FAT_IMP_FISCAL_REFERENCIA",
                $"{model.Empresa}-{model.Revenda}-{model.Impressora}-{model.PosicaoImpressora}",
                modelOld, model);
        }

        public void DeleteFatMntReferenciaCruzada(int Empresa, int Revenda, int Impressora, string PosicaoImpressora)
        {
            var Parameters = new
            {
                Empresa = Empresa,
                Revenda = Revenda,
                Impressora = Impressora,
                PosicaoImpressora = PosicaoImpressora,
            };

            // The row is loaded before the delete, since nothing remains to read for the log
            // afterward.
            FatReferenciaCruzadaModel modelOld = DbContext.Obter<FatReferenciaCruzadaModel>(@"select EMPRESA as Empresa,
                                                   REVENDA as Revenda,
                                                   IMPRESSORA as Impressora,
                                                   POSICAO_IMPRESSORA as PosicaoImpressora,
                                                   POSICAO_APOLLO as PosicaoApollo
                                              from FAT_IMP_FISCAL_REFERENCIA  where EMPRESA = :Empresa
                                                                                           and REVENDA = :Revenda
                                                                                           and IMPRESSORA = :Impressora
                                                                                           and POSICAO_IMPRESSORA = :PosicaoImpressora", Parameters);
            string delete = @"delete from FAT_IMP_FISCAL_REFERENCIA
                                      where EMPRESA = :Empresa
                                        and REVENDA = :Revenda
                                        and IMPRESSORA = :Impressora
                                        and POSICAO_IMPRESSORA = :PosicaoImpressora";
            DbContext.Execute(delete, Parameters);

            // A delete logs the removed row as both before and after image.
            _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E",
                "FAT_IMP_FISCAL_REFERENCIA",
                $"{Empresa}-{Revenda}-{Impressora}-{PosicaoImpressora}",
                modelOld, modelOld);
        }

        /// <summary>
        /// Returns true only when the query yields exactly 1, the constant selected for a matching
        /// row.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda, int Impressora, string PosicaoImpressora)
        {
            return DbContext.ObterScalar<int>(@"select 1
                                                  from FAT_IMP_FISCAL_REFERENCIA
                                                 where EMPRESA = :Empresa
                                                   and REVENDA = :Revenda
                                                   and IMPRESSORA = :Impressora
                                                   and POSICAO_IMPRESSORA = :PosicaoImpressora",
                                                  new
                                                  {
                                                      Empresa = Empresa,
                                                      Revenda = Revenda,
                                                      Impressora = Impressora,
                                                      PosicaoImpressora = PosicaoImpressora,
                                                  }) == 1;
        }
    }
}
