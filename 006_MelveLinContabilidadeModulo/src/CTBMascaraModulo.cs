/*
 * Reads, inserts, updates and deletes CTB_MASCARA rows, each keyed by Empresa, Revenda and
 * GRUPO_CONTABIL. Every query starts from one shared column list whose aliases match the
 * CTBMascara properties, so rows map to the model by name. After each write, GravaLogAlteracao is
 * called with the row's key text and a before and after state. Put and Delete read the stored row
 * first so that call gets the prior state.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Contabilidade.Modulo;

public class CTBMascaraModulo : BaseModulo
{
    /// <summary>
    /// A single helper per module instance, used only for the change-log call after each write.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new();

    public List<CTBMascara> GetCTBMascara(int Empresa, int Revenda)
    {
        // Rows come back ordered by accounting group.
        string select = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} order by GRUPO_CONTABIL";

        return Conexao.GetInstance().ObterLista<CTBMascara>(select);
    }

    /// <summary>
    /// Ends at the FROM clause so each caller can append its own where clause; the aliases must
    /// keep matching CTBMascara property names.
    /// </summary>
    private static string GetSelectString()
    {
        return @"select  
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        GRUPO_CONTABIL as GrupoContabil,
                        MASCARA as Mascara
                     from CTB_MASCARA";
    }

    public void PostCTBMascara(CTBMascara model)
    {
        var insert = @"insert into CTB_MASCARA 
                                    (EMPRESA, REVENDA, GRUPO_CONTABIL, MASCARA)
                                values
                                    (:Empresa, :Revenda, :GrupoContabil, :Mascara)";
        Conexao.GetInstance().Execute(insert, model);

        // An insert has no prior state, so the new model is passed as both states. The key text
        // joins the three key values with dashes, e.g. 1-2-10.
        _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "CTB_MASCARA", $"{model.Empresa}-{model.Revenda}-{model.GrupoContabil}", model, model);
    }

    /// <summary>
    /// GrupoContabil is the group currently stored and model.GrupoContabil is the new one, so the
    /// key itself can change.
    /// </summary>
    public void PutCTBMascara(CTBMascara model, string GrupoContabil)
    {
        // Read before the update, since afterwards a changed row can no longer be found by its old
        // group.
        var itemAntigo = DbContext.Obter<CTBMascara>($@"{GetSelectString()} where EMPRESA = :Empresa and REVENDA = :Revenda and GRUPO_CONTABIL = :GrupoContabil",
            new { Empresa = model.Empresa, Revenda = model.Revenda, GrupoContabil });

        var insert = @"update CTB_MASCARA set
                                    GRUPO_CONTABIL = :GrupoContabil,
                                    MASCARA = :Mascara
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    GRUPO_CONTABIL = :GrupoContabilAtual";
        // GrupoContabilAtual carries the old group into the where clause while GrupoContabil sets
        // the new value, e.g. moving group 10 to 12 matches 10 and writes 12.
        Conexao.GetInstance().Execute(insert, new
        {
            GrupoContabil = model.GrupoContabil,
            Mascara = model.Mascara,
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            GrupoContabilAtual = GrupoContabil
        });

        // The log key uses the new group, not the old one.
        _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "A", "CTB_MASCARA", $"{model.Empresa}-{model.Revenda}-{model.GrupoContabil}", itemAntigo, model);
    }

    public void DeleteCTBMascara(int Empresa, int Revenda, string GrupoContabil)
    {
        // Read before deleting; this snapshot is then passed as both the before and after state.
        var itemAntigo = DbContext.Obter<CTBMascara>($@"{GetSelectString()} where EMPRESA = :Empresa and REVENDA = :Revenda and GRUPO_CONTABIL = :GrupoContabil",
            new { Empresa, Revenda, GrupoContabil });

        var delete = @"delete from CTB_MASCARA 
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    GRUPO_CONTABIL = :GrupoContabil";
        Conexao.GetInstance().Execute(delete, new { Empresa, Revenda, GrupoContabil });

        _funcoesGerais.GravaLogAlteracao(Empresa, Revenda, "E", "CTB_MASCARA", $"{Empresa}-{Revenda}-{GrupoContabil}", itemAntigo, itemAntigo);
    }

    /// <summary>
    /// True when a row with this exact three-part key exists, which lets a caller check for an
    /// existing key before calling Post.
    /// </summary>
    public bool VerificaBanco(int Empresa, int Revenda, string GrupoContabil)
    {
        var select = GetSelectString() + " where EMPRESA = :Empresa and REVENDA = :Revenda and GRUPO_CONTABIL = :GrupoContabil";
        return DbContext.Obter<CTBMascara>(select, new { Empresa, Revenda, GrupoContabil }) != null;
    }
}
