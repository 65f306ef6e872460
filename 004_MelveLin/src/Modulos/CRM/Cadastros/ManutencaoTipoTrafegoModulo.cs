/*
 * Reads, inserts, updates and deletes rows of CAC_TIPO_TRAFEGO keyed by EMPRESA and TIPO_TRAFEGO,
 * and builds a SelRegistro pick list from them. Each write runs its SQL through DbContext and then
 * records an audit entry with FuncoesGerais.GravaLogAlteracao. The entry takes I, A or E as the
 * operation and "empresa-tipoTrafego" as the key. Put and Delete first read the current row with
 * GetSelectString so that the log can hold the values from before the change. The read, the write
 * and the log run in that order as separate calls.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Modulos.CRM.Cadastros
{
   /// <summary>
   /// Maintenance of the traffic types (CAC_TIPO_TRAFEGO), in the form of ManutencaoTipoAtendimentoModulo.
   /// </summary>
   public class ManutencaoTipoTrafegoModulo : BaseModulo
   {
      /// <summary>
      /// Used by Get for the generic query and by every write for the audit log.
      /// </summary>
      private readonly FuncoesGerais _funcoesGerais = new();

      #region Obter

      /// <summary>
      /// The aliases match the property names of ManutencaoTipoTrafegoModels so that Obter can map
      /// columns to properties. The trailing space lets callers append a where clause directly.
      /// </summary>
      private static string GetSelectString()
      {
         return @"select EMPRESA as empresa,
                            TIPO_TRAFEGO as tipoTrafego,
                            DES_TIPO_TRAFEGO as desTipoTrafego,
                            ATIVO as ativo,
                            TIPO as tipo
                       from CAC_TIPO_TRAFEGO ";
      }

      /// <summary>
      /// The condition string carries both the filter and the ordering. For example, Empresa 3
      /// gives "EMPRESA =3 order by TIPO_TRAFEGO".
      /// </summary>
      public DataSet Get(int Empresa)
      {
         return _funcoesGerais.BuscaParametros(
            new[] { "EMPRESA", "TIPO_TRAFEGO", "DES_TIPO_TRAFEGO", "ATIVO", "TIPO" },
            "CAC_TIPO_TRAFEGO",
            new[] { "EMPRESA =" + Empresa + " order by TIPO_TRAFEGO" }
         );
      }

      #endregion Obter

      #region Post

      public void Post(ManutencaoTipoTrafegoModels model)
      {
         var sql = $@"insert into CAC_TIPO_TRAFEGO (EMPRESA,
                                                         TIPO_TRAFEGO,
                                                         DES_TIPO_TRAFEGO,
                                                         ATIVO,
                                                         TIPO) 
                                                 values (:empresa,
                                                         :tipoTrafego,
                                                         :desTipoTrafego,
                                                         :ativo,
                                                         :tipo)";

         // The :empresa, :tipoTrafego and other placeholders are filled from the model's
         // properties of the same names.
         DbContext.Execute(sql, model);

         // An insert has no earlier row, so the model is logged as both the old and the new value.
         _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "I", "CAC_TIPO_TRAFEGO", $"{model.empresa}-{model.tipoTrafego}", model, model);
      }

      #endregion Post

      #region Put

      /// <summary>
      /// tipoTrafegoOriginal picks the row, which allows the key itself to change. For example,
      /// original 5 with model.tipoTrafego 7 rewrites row 5 as code 7.
      /// </summary>
      public void Put(ManutencaoTipoTrafegoModels model, int tipoTrafegoOriginal)
      {
         // This read must come before the update, because afterwards the row may no longer exist
         // under the original code.
         ManutencaoTipoTrafegoModels registroAntigo = DbContext.Obter<ManutencaoTipoTrafegoModels>($"{GetSelectString()} where EMPRESA = :empresa and TIPO_TRAFEGO = :tipoTrafegoOriginal", new { model.empresa, tipoTrafegoOriginal });

         var sql = $@"update CAC_TIPO_TRAFEGO
                               set TIPO_TRAFEGO = :tipoTrafego,
                                   DES_TIPO_TRAFEGO = :desTipoTrafego,
                                   ATIVO = :ativo,
                                   TIPO = :tipo
                             where EMPRESA = :empresa
                               and TIPO_TRAFEGO = :tipoTrafegoOriginal";

         // An anonymous object is used because tipoTrafegoOriginal is not a property of the model.
         DbContext.Execute(sql, new { model.empresa, model.tipoTrafego, model.desTipoTrafego, model.ativo, model.tipo, tipoTrafegoOriginal });

         // The log key uses the new code. In the example above with empresa 3, the key is "3-7"
         // while registroAntigo holds code 5.
         _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "CAC_TIPO_TRAFEGO", $"{model.empresa}-{model.tipoTrafego}", registroAntigo, model);
      }

      #endregion Put

      #region Delete

      public void Delete(int empresa, int tipoTrafego)
      {
         // The row is read before the delete so that its values can still be logged once it is
         // gone.
         ManutencaoTipoTrafegoModels registroAntigo = DbContext.Obter<ManutencaoTipoTrafegoModels>($"{GetSelectString()} where EMPRESA = :empresa and TIPO_TRAFEGO = :tipoTrafego", new { empresa, tipoTrafego });

         var sql = @"delete from CAC_TIPO_TRAFEGO
                             where EMPRESA = :empresa
                               and TIPO_TRAFEGO = :tipoTrafego";

         DbContext.Execute(sql, new { empresa, tipoTrafego });

         // After a delete only the old values exist, so they are logged as both the old and the
         // new value.
         _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_TIPO_TRAFEGO", $"{empresa}-{tipoTrafego}", registroAntigo, registroAntigo);
      }

      #endregion Delete

      #region Outros métodos

      /// <summary>
      /// Builds a code/description pick list of this company's traffic types, sorted by
      /// description. MultiplaEscolha and Selecionados are passed through from the filter
      /// unchanged.
      /// </summary>
      public SelRegistro SelRegistroCacTipoTrafego(SelRegistroCacTipoTrafegoRequest filtro)
      {
         var request = new SelRegistro
         {
            fChaveTipoString = false,
            fCampoChave = "Cód.",
            fCampoDescricao = "Descrição",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            Colunas = new string[] { "Cód.", "Descrição" },
            fIndice = 0,
            fMultiplaEscolha = filtro.MultiplaEscolha,
            fCommandText = $@" SELECT TIPO_TRAFEGO, DES_TIPO_TRAFEGO
                   FROM CAC_TIPO_TRAFEGO
                   WHERE EMPRESA = {filtro.Empresa}
                  ORDER BY DES_TIPO_TRAFEGO",
            fSelecionados = filtro.Selecionados,
         };

         // execute runs fCommandText on this same object, and that executed object is what the
         // caller receives.
         request.execute();

         return request;
      }

      #endregion Outros métodos
   }
}
