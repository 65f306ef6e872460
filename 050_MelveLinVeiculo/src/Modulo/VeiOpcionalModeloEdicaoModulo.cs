/*
 * Maintains per-edition optional prices in VEI_OPCIONAL_MODELO_EDICAO, keyed by company, model,
 * optional, model year and edition, and also resolves a chassis's optionals with their effective
 * price. The single-row read by full key is used by the update and delete, which fetch the row's
 * earlier state before writing so GravaLogAlteracao receives it. Inserts pass the new model as
 * both states. Inserts, updates and deletes pass "I", "A" and "E" respectively, each with the
 * hyphen-joined key.
 */
namespace MelveLin.Veiculo.Modulo;

using System.Collections.Generic;
using Infra.Modulos;
using Utils.CNPComponentes;
using ExceptionManager;
using Dapper;
using DTO.Models;
using DTO.Filtros;
using DTO.Models.VeiculoCompartilhado;
using System.Linq;
using Geral;
using Utils;
using DTO.Models.Veiculo;

public class VeiOpcionalModeloEdicaoModulo : BaseModulo
{   private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

    public List<ReturnCodigoDescricaoModel> GetOpcionaisVeiculo(InputCodigoDescricaoModel dadosOrigem)
    {
        // The price uses the first non-null value in this order: the proposal's value, the chassis
        // record's value, the edition value matched on the chassis's model year and edition, and
        // finally the model's base value. For example, with no proposal row and a null value on
        // the chassis record, the edition price is used. The edition and proposal joins are outer
        // joins, so a missing row only drops out of the fallback. It does not remove the optional.
        var sqlCommand = @"select m.EMPRESA Empresa, f.modelo Modelo, f.opcional Opcional, m.opcional_pub OpcionalPub, 
                         o.des_opcional DesOpcional, coalesce(p.val_opcional, f.val_opcional, e.val_opcional, m.val_opcional) ValOpcional
                         from ofi_ficha_opcional f 
                         inner join ofi_ficha_seguimento s 
                         on(s.chassi = f.chassi) 
                         inner join vei_opcional_modelo m 
                         on(m.empresa = f.empresa 
                         and m.modelo = f.modelo 
                         and m.opcional = f.opcional) 
                         inner join vei_opcional o 
                         on(o.opcional = m.opcional) 
                         left outer join vei_opcional_modelo_edicao e 
                         on(e.empresa = f.empresa 
                         and e.modelo = f.modelo 
                         and e.opcional = f.opcional 
                         and e.ano_modelo = s.ano_modelo 
                         and e.edicao = s.edicao) 
                         left outer join vei_proposta_opcional p 
                         on(p.empresa = :Empresa
                         and p.revenda = :Revenda
                         and p.proposta = :Proposta
                         and p.opcional = f.opcional) 
                         where f.empresa = s.empresa 
                         and f.chassi = :Chassi";
        // Dapper binds :Empresa, :Revenda, :Proposta and :Chassi by property name from
        // dadosOrigem.
        return DbContext.ObterLista<ReturnCodigoDescricaoModel>(sqlCommand, dadosOrigem);
    }
    public List<VeiOpcionalModeloEdicaoModel> ObterListaVeiOpcionalModeloEdicao(AlteraConteudoOpcionalModeloRequest model)
    {
        // Returns the rows for every model year and edition of one company, model and optional.
        var sqlCommand = $@"SELECT EMPRESA Empresa,
						       MODELO Modelo,
						       OPCIONAL Opcional,
							   EDICAO Edicao,
							   VAL_OPCIONAL ValOpcional,
							   ANO_MODELO AnoModelo
							   FROM VEI_OPCIONAL_MODELO_EDICAO
						 WHERE EMPRESA = :Empresa 
						   AND MODELO = :Modelo 
						   AND OPCIONAL = :Opcional ";

        return DbContext.ObterLista<VeiOpcionalModeloEdicaoModel>(sqlCommand, new { model.Empresa, model.Modelo, model.Opcional });
    }

    public VeiOpcionalModeloEdicaoModel? ObterVeiOpcionalModeloEdicao(int empresa, string modelo, int opcional, int anoModelo, char edicao)
    {
        var sqlCommand = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						OPCIONAL Opcional,
						EDICAO Edicao,
						VAL_OPCIONAL ValOpcional,
						ANO_MODELO AnoModelo
					FROM VEI_OPCIONAL_MODELO_EDICAO
						 WHERE EMPRESA = :empresa AND 
						 	   MODELO = :modelo AND 
						 	   OPCIONAL = :opcional AND
							   ANO_MODELO = :anoModelo AND 
						 	   EDICAO = :edicao ";

        // Returns null when no row matches all five key values.
        return DbContext.Obter<VeiOpcionalModeloEdicaoModel>(sqlCommand, new { empresa, modelo, opcional, anoModelo, edicao });
    }

    public void CriaVeiOpcionalModeloEdicao(VeiOpcionalModeloEdicaoModel model)
    {
        var sqlCommand = $@"INSERT INTO VEI_OPCIONAL_MODELO_EDICAO (
					EMPRESA,
					MODELO,
					OPCIONAL,
					EDICAO,
					VAL_OPCIONAL,
					ANO_MODELO)
					VALUES (
					:Empresa,
					:Modelo,
					:Opcional,
					:Edicao,
					:ValOpcional,
					:AnoModelo)";

        DbContext.Execute(sqlCommand, model);

        funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_OPCIONAL_MODELO_EDICAO", $"{model.Empresa}-{model.Modelo}-{model.Opcional}-{model.AnoModelo}-{model.Edicao}", model, model, null);
    }

    public void AlteraVeiOpcionalModeloEdicao(VeiOpcionalModeloEdicaoModel model, char edicaoOriginal, int anoModeloOriginal)
    {
        // The earlier state is looked up with the original year and edition, because the update
        // below may change both.
        var oldModel = ObterVeiOpcionalModeloEdicao(model.Empresa, model.Modelo, model.Opcional, anoModeloOriginal, edicaoOriginal);

        // SET also writes the key columns while WHERE matches the original year and edition, so an
        // edit can move a row. For example, original 2020/'A' saved as 2021/'B' rewrites that same
        // row.
        var sqlCommand = $@"UPDATE VEI_OPCIONAL_MODELO_EDICAO SET 
						EMPRESA = :Empresa,
						MODELO = :Modelo,
						OPCIONAL = :Opcional,
						EDICAO = :Edicao,
						VAL_OPCIONAL = :ValOpcional,
						ANO_MODELO = :AnoModelo
					WHERE
						EMPRESA = :Empresa
					AND MODELO = :Modelo
					AND OPCIONAL = :Opcional
					AND EDICAO = :edicaoOriginal
					AND ANO_MODELO = :anoModeloOriginal";
        DbContext.Execute(sqlCommand, new { model.Empresa, model.Modelo, model.Opcional, model.Edicao, model.ValOpcional, model.AnoModelo, edicaoOriginal, anoModeloOriginal });

        // The log key is built from the original year and edition, with the earlier and new states
        // passed side by side.
        funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "A", "VEI_OPCIONAL_MODELO_EDICAO", $"{model.Empresa}-{model.Modelo}-{model.Opcional}-{anoModeloOriginal}-{edicaoOriginal}", oldModel, model, null);
    }

    /// <summary>
    /// Parameters here come in the order edicao, anoModelo, which is the reverse of
    /// ObterVeiOpcionalModeloEdicao's order, so callers must not swap them.
    /// </summary>
    public void ExcluiVeiOpcionalModeloEdicao(int empresa, string modelo, int opcional, char edicao, int anoModelo)
    {
        var oldModel = ObterVeiOpcionalModeloEdicao(empresa, modelo, opcional, anoModelo, edicao);

        var sqlCommand = @"DELETE FROM VEI_OPCIONAL_MODELO_EDICAO WHERE EMPRESA = :empresa
					AND MODELO = :modelo
					AND OPCIONAL = :opcional
					AND EDICAO = :edicao
					AND ANO_MODELO = :anoModelo";

        DbContext.Execute(sqlCommand, new { empresa, modelo, opcional, edicao, anoModelo });

        // The deleted row's earlier state is passed as both states. It is null when no row
        // matched.
        funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_OPCIONAL_MODELO_EDICAO", $"{empresa}-{modelo}-{opcional}-{anoModelo}-{edicao}", oldModel, oldModel, null);
    }
}
