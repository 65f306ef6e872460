/*
 * Maintains header rows in CTB_RATEIO and reads their detail rows from CTB_RATEIO_DETALHE joined
 * to CTB_CENTRO_CUSTO. Header queries build on GetSelectString, whose aliases match
 * CTBRateioModel. Each header write is followed by a GravaLogAlteracao call keyed by Empresa,
 * Revenda and Rateio. Put and Delete read the existing header first so the log also gets its prior
 * state. Most filter values are written straight into the SQL text, while model fields are bound
 * by name.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Text;

namespace MelveLin.Contabilidade.Modulo;

public class CTBRateioModulo : BaseModulo
{
    /// <summary>
    /// Used only for the change-log call after each header write.
    /// </summary>
    private readonly FuncoesGerais _funcoesGerais = new();

    /// <summary>
    /// Returns the detail rows of one header, each paired with its CTB_CENTRO_CUSTO row.
    /// </summary>
    public List<CTBRateioSubTelaModel> GetRateioSubTabela(int empresa, int revenda, int rateio)
    {
        StringBuilder select = new StringBuilder();

        // The CENTRO_CUSTO join also compares EMPRESA and REVENDA, so a code is matched only
        // within the same company and revenda.
        select.Append($@"SELECT {GetSelectStringSubTela()}
                                    FROM CTB_CENTRO_CUSTO CENTRO_CUSTO, CTB_RATEIO_DETALHE RATEIO_DETALHE
                                    WHERE RATEIO_DETALHE.CENTRO_CUSTO = CENTRO_CUSTO.CENTRO_CUSTO
                                       and RATEIO_DETALHE.EMPRESA = {empresa}
                                       and RATEIO_DETALHE.REVENDA = {revenda}
                                       and RATEIO_DETALHE.RATEIO = {rateio}
                                       and CENTRO_CUSTO.EMPRESA = RATEIO_DETALHE.EMPRESA
                                       and CENTRO_CUSTO.REVENDA = RATEIO_DETALHE.REVENDA
                                     ORDER BY RATEIO_DETALHE.RATEIO");

        return Conexao.GetInstance().ObterLista<CTBRateioSubTelaModel>(select.ToString());
    }

    /// <summary>
    /// Returns only the column list, without SELECT or FROM, unlike GetSelectString, so the caller
    /// must supply both.
    /// </summary>
    private static string GetSelectStringSubTela()
    {
        // Empresa and Revenda are read from CENTRO_CUSTO; the join makes them equal to the detail
        // row's values.
        return @"RATEIO_DETALHE.REVENDA_CENTRO_CUSTO AS RevendaCentroCusto,
                        CENTRO_CUSTO.EMPRESA AS Empresa,
                        CENTRO_CUSTO.REVENDA AS Revenda,
                        RATEIO_DETALHE.RATEIO AS Rateio,
                        CENTRO_CUSTO.CENTRO_CUSTO AS CentroCusto,
                        RATEIO_DETALHE.PERCENTUAL AS Percentual";
    }

    /// <summary>
    /// Every header of one company and revenda, ordered by RATEIO.
    /// </summary>
    public List<CTBRateioModel> GetRateioPrincipal(int empresa, int revenda)
    {
        string select = $"{GetSelectString()} WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY RATEIO";

        return Conexao.GetInstance().ObterLista<CTBRateioModel>(select);
    }

    /// <summary>
    /// Returns only the number and description, without the UTILIZAR_REVENDA_RATEIO flag.
    /// </summary>
    public List<CTBRateioModelOrigemPag> GetRateioOrigemPag(int empresa, int revenda)
    {
        string select = $@"SELECT RATEIO AS Rateio, DES_RATEIO AS DesRateio FROM CTB_RATEIO
                                 WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY RATEIO";
        return Conexao.GetInstance().ObterLista<CTBRateioModelOrigemPag>(select);
    }

    /// <summary>
    /// The parameters bind to the model's Empresa, Revenda, Rateio, DesRateio and
    /// UtilizarRevendaRateio properties.
    /// </summary>
    public void PostRateioPrincipal(CTBRateioModel model)
    {
        var insert = $@"INSERT INTO CTB_RATEIO ( EMPRESA , REVENDA , RATEIO , DES_RATEIO , UTILIZAR_REVENDA_RATEIO )
                                values (:Empresa, :Revenda, :Rateio, :DesRateio, :UtilizarRevendaRateio)";
        Conexao.GetInstance().Execute(insert, model);

        // An insert has no prior state, so the model is passed as both states; the key text is
        // e.g. 1-2-5.
        _funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "I", "CTB_RATEIO", $"{model.Empresa}-{model.Revenda}-{model.Rateio}", model, model);
    }

    /// <summary>
    /// True when a header with this exact key exists.
    /// </summary>
    public bool VerificaBanco(int empresa, int revenda, int rateio)
    {
        var select = $"{GetSelectString()} WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND RATEIO = {rateio}";
        return Conexao.GetInstance().Obter<CTBRateioModel>(select) != null;
    }

    /// <summary>
    /// empresa, revenda and rateioUpdate find the stored row, and model supplies the new values,
    /// which may include a different Rateio number. model.Empresa and model.Revenda are not used in
    /// the where clause.
    /// </summary>
    public void PutRateioPrincipal(CTBRateioModel model, int empresa, int revenda, int rateioUpdate)
    {
        // Read before the update, since afterwards a renumbered row cannot be found by
        // rateioUpdate.
        var itemAntigo = DbContext.Obter<CTBRateioModel>($@"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and RATEIO = {rateioUpdate}");

        var update = $@"update CTB_RATEIO set RATEIO = :Rateio,
                                                        DES_RATEIO = :DesRateio, 
                                                        UTILIZAR_REVENDA_RATEIO = :UtilizarRevendaRateio
                                    where EMPRESA = {empresa}
                                    and REVENDA = {revenda}
                                    and RATEIO = {rateioUpdate}";
        // Only Rateio, DesRateio and UtilizarRevendaRateio are bound from the model; the key
        // values are already in the text.
        Conexao.GetInstance().Execute(update, model);

        // The log key uses the new Rateio number with the empresa and revenda arguments.
        _funcoesGerais.GravaLogAlteracao(empresa, revenda, "A", "CTB_RATEIO", $"{empresa}-{revenda}-{model.Rateio}", itemAntigo, model);
    }

    public void DeleteRateioPrincipal(int empresa, int revenda, int rateio)
    {
        // Snapshot taken before deleting, then logged as both states.
        var itemAntigo = DbContext.Obter<CTBRateioModel>($@"{GetSelectString()} where EMPRESA = {empresa} and REVENDA = {revenda} and RATEIO = {rateio}");

        var delete = $"DELETE FROM CTB_RATEIO WHERE EMPRESA = {empresa} AND REVENDA = {revenda} AND RATEIO = {rateio}";
        // Runs through ManipulasiData with no parameter object, since every value is already in
        // the text.
        Conexao.GetInstance().ManipulasiData(delete);

        _funcoesGerais.GravaLogAlteracao(empresa, revenda, "E", "CTB_RATEIO", $"{empresa}-{revenda}-{rateio}", itemAntigo, itemAntigo);
    }

    /// <summary>
    /// Ends at the FROM clause so callers can append a where clause.
    /// </summary>
    private static string GetSelectString()
    {
        return @"SELECT EMPRESA AS Empresa,
                            REVENDA AS Revenda,
                            RATEIO AS Rateio,
                            DES_RATEIO AS DesRateio,
                            UTILIZAR_REVENDA_RATEIO AS UtilizarRevendaRateio
                            FROM CTB_RATEIO";
    }
}
