/*
 * Inserts and updates answer rows in SCA_CHECKLIST_ITENS for one checklist. SalvarChecklist calls
 * them once per item, after the base checklist id is set on the request. Each method builds a
 * ScaChecklistItemModel from the item and its parent request, binds it to named placeholders, and
 * returns the affected-row count.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaChecklistItemModulo : BaseModulo
    {
        public int CriaItemChecklist(ScaChecklistItemSalvarRequest item, ScaChecklistSalvarRequest checklist, IDbTransaction transaction = null)
        {
            var sql = @"
                    INSERT INTO SCA_CHECKLIST_ITENS(
                        ID_CHECK_ITEM,
                        ID_CHECK_BASE,
                        EMPRESA,
                        REVENDA,
                        LISTA_VERIFICACAO,
                        ORDEM,
                        CHECKLIST,
                        OK,
                        MEIO_TERMO,
                        NAO_OK,
                        NAO_APLICA,
                        OBSERVACAO)
                    VALUES(
                        :IdCheckItem,
                        :IdCheckBase,
                        :Empresa,
                        :Revenda,
                        :ListaVerificacao,
                        :Ordem,
                        :Checklist,
                        :Ok,
                        :MeioTermo,
                        :NaoOk,
                        :NaoAplica,
                        :Observacao)
                    ";

            var model = new ScaChecklistItemModel(item, checklist);
            // The new item id is assigned through BuscaProximoNumero before the insert runs.
            model.IdCheckItem = new Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_CHECKLIST_ITEM", "ID_CHECK_ITEM", 1, "", 0);

            return DbContext.ExecuteCommand(sql, model, transaction);
        }

        public int AtualizaItemChecklist(ScaChecklistItemSalvarRequest item, ScaChecklistSalvarRequest checklist, IDbTransaction transaction = null)
        {
            // Matches by ID_CHECK_ITEM and rewrites every other column, including the parent
            // ID_CHECK_BASE, from the model.
            var sql = @"
                    UPDATE SCA_CHECKLIST_ITENS SET
                        ID_CHECK_BASE = :IdCheckBase,
                        EMPRESA = :Empresa,
                        REVENDA = :Revenda,
                        LISTA_VERIFICACAO = :ListaVerificacao,
                        ORDEM = :Ordem,
                        CHECKLIST = :Checklist,
                        OK = :Ok,
                        MEIO_TERMO = :MeioTermo,
                        NAO_OK = :NaoOk,
                        NAO_APLICA = :NaoAplica,
                        OBSERVACAO = :Observacao
                    WHERE
                        ID_CHECK_ITEM = :IdCheckItem
                    ";

            // No new id is drawn here; the model keeps the IdCheckItem that came with the item.
            var model = new ScaChecklistItemModel(item, checklist);

            return DbContext.ExecuteCommand(sql, model, transaction);
        }
    }
}
