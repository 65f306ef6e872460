/*
 * Maintains VEI_OPCIONAL_CONTEUDO rows, each keyed by company, model, optional and content code.
 * Reads return either every content row for one company, model and optional, ordered by content,
 * or a single row by the full key. Each insert and delete is followed by a GravaLogAlteracao call
 * that carries the hyphen-joined key. AlteraConteudoOpcionalModelo combines these: it reads the
 * current list, deletes each row through the single-row delete, then inserts one row per selected
 * code.
 */
namespace MelveLin.Veiculo.Modulo;

using System;
using System.Collections.Generic;
using Infra.Modulos;
using Utils.CNPComponentes;
using ExceptionManager;
using Dapper;
using DTO.Models;
using DTO.Filtros;
using DTO.Models.VeiculoCompartilhado;
using Geral;
using Utils;
using DTO.Models.Veiculo;

public class VeiOpcionalConteudoModulo : BaseModulo
{   private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
    public List<VeiOpcionalConteudoModel> ObterListaVeiOpcionalConteudo(AlteraConteudoOpcionalModeloRequest model)
    {
        var sqlCommand = @"SELECT EMPRESA Empresa,
						       MODELO Modelo,
						       OPCIONAL Opcional,
						       CONTEUDO Conteudo
					      FROM VEI_OPCIONAL_CONTEUDO
						 WHERE EMPRESA = :Empresa 
						   AND MODELO = :Modelo 
						   AND OPCIONAL = :Opcional 
                         ORDER BY CONTEUDO " ;

        // Only Empresa, Modelo and Opcional are bound from the request; its other fields play no
        // part in the filter.
        return this.DbContext.ObterLista<VeiOpcionalConteudoModel>(sqlCommand, new { model.Empresa, model.Modelo, model.Opcional });
    }

    public List<VeiOpcionalConteudoModel> ObterListaVeiOpcionalConteudoComDescricao(AlteraConteudoOpcionalModeloRequest model)
    {
        List<VeiOpcionalConteudoModel> list = ObterListaVeiOpcionalConteudo(model);
        var moduloConteudo = new VeiConteudoModulo();

        // One VeiConteudoModulo instance serves every row, but ObterDescricaoConteudo is still
        // called once per row, so a list of five rows makes five lookups.
        list.ForEach(x => x.DesConteudo = moduloConteudo.ObterDescricaoConteudo(x.Conteudo));

        return list;
    }

    public VeiOpcionalConteudoModel? ObterVeiOpcionalConteudo(int empresa, string modelo, int opcional, int conteudo)
    {
        var sqlCommand = @"SELECT 
						EMPRESA Empresa,
						MODELO Modelo,
						OPCIONAL Opcional,
						CONTEUDO Conteudo
					FROM VEI_OPCIONAL_CONTEUDO
						 where EMPRESA = :empresa AND
						 	   MODELO = :modelo AND 
						 	   OPCIONAL = :opcional AND
						 	   CONTEUDO = :conteudo	ORDER BY CONTEUDO ";

        return DbContext.Obter<VeiOpcionalConteudoModel>(sqlCommand, new { empresa, modelo, opcional, conteudo });
    }

    public void CriaVeiOpcionalConteudo(VeiOpcionalConteudoModel model)
    {
        var sqlCommand = @"INSERT INTO VEI_OPCIONAL_CONTEUDO (
					EMPRESA,
					MODELO,
					OPCIONAL,
					CONTEUDO)
					VALUES 
				   (:Empresa,
					:Modelo,
					:Opcional,
					:Conteudo)";

        DbContext.Execute(sqlCommand, model);

        // The log key joins the four key fields in column order; for example, company 1, model
        // "X", optional 5 and content 3 give "1-X-5-3". "I" is the operation code passed for
        // inserts.
        funcoesGerais.GravaLogAlteracao(model.Empresa, 1, "I", "VEI_OPCIONAL_CONTEUDO", $"{model.Empresa}-{model.Modelo}-{model.Opcional}-{model.Conteudo}", model, model, null);
    }

    public void ExcluiVeiOpcionalConteudo(int empresa, string modelo, int opcional, int conteudo)
    {
        // The row is read before the DELETE so the log call receives its prior state. It is null
        // when no row matches the key.
        var itemOpcional = ObterVeiOpcionalConteudo(empresa, modelo, opcional,conteudo);
        var sqlCommand = @"DELETE FROM VEI_OPCIONAL_CONTEUDO WHERE EMPRESA = :empresa
					AND MODELO = :modelo
					AND OPCIONAL = :opcional 
					AND CONTEUDO = :conteudo ";

        DbContext.Execute(sqlCommand, new { empresa, modelo, opcional, conteudo });

        funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "VEI_OPCIONAL_CONTEUDO", $"{empresa}-{modelo}-{opcional}-{conteudo}", itemOpcional, itemOpcional, null);
    }

    public void AlteraConteudoOpcionalModelo(AlteraConteudoOpcionalModeloRequest model)
    {
        var listaConteudos = ObterListaVeiOpcionalConteudo(model);

        foreach (var conteudo in listaConteudos)
        {
            // Each row is removed through ExcluiVeiOpcionalConteudo rather than one bulk DELETE,
            // so every removed row gets its own lookup and its own log entry.
            ExcluiVeiOpcionalConteudo(conteudo.Empresa, conteudo.Modelo, conteudo.Opcional, conteudo.Conteudo);
        }

        if (string.IsNullOrEmpty(model.ConteudoSelecionados))
        {
            throw new BeltaroException("Nenhuma informação selecionada!", null, 412);
        }

        // Each comma-separated entry becomes one inserted row; for example, "3,7" inserts content
        // 3 and then content 7 under the request's company, model and optional.
        var conteudos = model.ConteudoSelecionados.Split(",");

        foreach (var conteudoModel in conteudos)
        {
            CriaVeiOpcionalConteudo(new VeiOpcionalConteudoModel
            {
                Empresa = model.Empresa,
                Conteudo = conteudoModel.ToInt(),
                Modelo = model.Modelo,
                Opcional = model.Opcional,
            });
        }
    }
}
