/*
 * Reads and updates complementary history rows: one shared select, aliased to the model's property
 * names, feeds both the code-ordered list and the existence check, while the update changes only
 * the description of the row chosen by its code.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Infra.Modulos;

namespace MelveLin.Contabilidade.Modulo;

/// <summary>
/// Automatic complementary histories (CTB_HISTORICO_COMPLEMENTAR), keyed by their code alone, with
/// no company or dealer.
/// </summary>
public class CTBHistoricoComplementarModulo : BaseModulo
{
    /// <summary>
    /// Has no where or order by, so each caller appends its own clause.
    /// </summary>
    private static string GetSelectString()
    {
        return @"select HISTORICO_COMPLEMENTAR as HistoricoComplementar,
                        DESCRICAO as Descricao
                   from CTB_HISTORICO_COMPLEMENTAR";
    }

    public List<CTBHistoricoComplementarModel> GetHistoricoComplementar()
    {
        return DbContext.ObterLista<CTBHistoricoComplementarModel>(GetSelectString() + " order by HISTORICO_COMPLEMENTAR");
    }

    public bool VerificaBanco(int historicoComplementar)
    {
        // True when a row with that code exists; the model is read only to test it against null.
        return DbContext.Obter<CTBHistoricoComplementarModel>(GetSelectString() + " where HISTORICO_COMPLEMENTAR = :historicoComplementar", new { historicoComplementar }) != null;
    }

    /// <summary>
    /// historicoComplementarUpdate picks the row; the model gives its new description.
    /// </summary>
    public void UpdateHistoricoComplementar(CTBHistoricoComplementarModel model, int historicoComplementarUpdate)
    {
        var update = @"update CTB_HISTORICO_COMPLEMENTAR
                          set DESCRICAO = :Descricao
                        where HISTORICO_COMPLEMENTAR = :historicoComplementarUpdate";

        // The model's HistoricoComplementar is not bound, so only DESCRICAO changes and the key is
        // never rewritten.
        DbContext.Execute(update, new { model.Descricao, historicoComplementarUpdate });
    }
}
