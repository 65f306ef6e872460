/*
 * Maintains rows of CAC_TIPO_ATENDIMENTO, keyed by EMPRESA plus COD_TIPO_ATENDIMENTO: it lists
 * them, inserts, updates and deletes them, and builds a selection list. Insert and update bind the
 * model's properties to named parameters. Put and Delete first read the stored row with the shared
 * select text, so the change log receives its earlier values. Each write is followed by a
 * GravaLogAlteracao call with the company, a one-letter operation code ("I", "A" or "E") and a key
 * such as 3-15 for company 3, code 15.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Modulos.CRM.Cadastros
{
   public class ManutencaoTipoAtendimentoModulo : BaseModulo
   {
      private readonly FuncoesGerais _funcoesGerais = new();

      #region Obter

      /// <summary>
      /// The column aliases match the property names used on ManutencaoTipoAtendimentoModels. The
      /// trailing space lets callers append a where clause directly.
      /// </summary>
      private static string GetSelectString()
      {
         return @"select EMPRESA as empresa,
                            COD_TIPO_ATENDIMENTO as codTipoAtendimento,
                            DESCRICAO as descricao,
                            EFETIVO as efetivo
                       from CAC_TIPO_ATENDIMENTO ";
      }

      public DataSet Get(int Empresa)
      {
         // The ordering travels inside the condition string; for Empresa 3 it reads EMPRESA =3
         // order by COD_TIPO_ATENDIMENTO.
         return _funcoesGerais.BuscaParametros(
            new[] { "EMPRESA", "COD_TIPO_ATENDIMENTO", "DESCRICAO", "EFETIVO" },
            "CAC_TIPO_ATENDIMENTO",
            new[] { "EMPRESA =" + Empresa + " order by COD_TIPO_ATENDIMENTO" }
         );
      }

      #endregion Obter

      #region Post

      public void Post(ManutencaoTipoAtendimentoModels model)
      {
         var sql = $@"insert into CAC_TIPO_ATENDIMENTO (EMPRESA,
                                                             COD_TIPO_ATENDIMENTO,
                                                             DESCRICAO,
                                                             EFETIVO) 
                                                     values (:empresa,
                                                             :codTipoAtendimento,
                                                             :descricao,
                                                             :efetivo)";

         DbContext.Execute(sql, model);

         // No earlier row exists, so the model is passed as both the old and the new value.
         _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "CAC_TIPO_ATENDIMENTO", $"{model.empresa}-{model.codTipoAtendimento}", model, model);
      }

      #endregion Post

      #region Put

      public void Put(ManutencaoTipoAtendimentoModels model, long codTipoAtendimentoAnterior)
      {
         // The row is read before the update and by the previous code, because the update may
         // change COD_TIPO_ATENDIMENTO; a lookup afterwards by the old code would find nothing.
         ManutencaoTipoAtendimentoModels registroAntigo = DbContext.Obter<ManutencaoTipoAtendimentoModels>($"{GetSelectString()} where EMPRESA = {model.empresa} and COD_TIPO_ATENDIMENTO = {codTipoAtendimentoAnterior}");

         // The where clause uses codTipoAtendimentoAnterior rather than model.codTipoAtendimento,
         // so changing code 10 to 12 updates the row still stored as 10.
         var sql = $@"update CAC_TIPO_ATENDIMENTO
                               set COD_TIPO_ATENDIMENTO = :codTipoAtendimento,
                                   DESCRICAO = :descricao,
                                   EFETIVO = :efetivo
                             where EMPRESA = :empresa
                               and COD_TIPO_ATENDIMENTO = {codTipoAtendimentoAnterior}";

         DbContext.Execute(sql, model);

         // The log key uses the new code, while the old values come from the row read before the
         // update.
         _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "CAC_TIPO_ATENDIMENTO", $"{model.empresa}-{model.codTipoAtendimento}", registroAntigo, model);
      }

      #endregion Put

      #region Delete

      public void Delete(int empresa, int codTipoAtendimento)
      {
         // This read must come before the delete; afterwards the row no longer exists.
         ManutencaoTipoAtendimentoModels registroAntigo = DbContext.Obter<ManutencaoTipoAtendimentoModels>($"{GetSelectString()} where EMPRESA = {empresa} and COD_TIPO_ATENDIMENTO = {codTipoAtendimento}");

         var sql = $@"delete from CAC_TIPO_ATENDIMENTO
                                  where EMPRESA = {empresa}
                                    and COD_TIPO_ATENDIMENTO = {codTipoAtendimento}";

         DbContext.Execute(sql);

         // The deleted row is passed as both values because no new state remains.
         _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_TIPO_ATENDIMENTO", $"{empresa}-{codTipoAtendimento}", registroAntigo, registroAntigo);
      }

      #endregion Delete

      #region Outros métodos

      public SelRegistro SelRegistroCacTipoAtendimento(SelRegistroCacTipoAtendimentoRequest filtro)
      {
         // Rows are limited to the request's company and sorted by description. The caller's
         // previous selections and its multiple-choice flag are passed through unchanged.
         var request = new SelRegistro
         {
            fChaveTipoString = false,
            fCampoChave = "Cód.",
            fCampoDescricao = "Descrição",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            Colunas = new string[] { "Cód.", "Descrição", "Efetivo" },
            fIndice = 0,
            fMultiplaEscolha = filtro.MultiplaEscolha,
            fCommandText = $@" SELECT COD_TIPO_ATENDIMENTO, DESCRICAO, EFETIVO
                   FROM CAC_TIPO_ATENDIMENTO      
                   WHERE EMPRESA = {filtro.Empresa}
                  ORDER BY DESCRICAO",
            fSelecionados = filtro.Selecionados,
         };

         // execute runs against this configured object, which is then returned as the response.
         request.execute();

         return request;
      }

      #endregion Outros métodos
   }
}
