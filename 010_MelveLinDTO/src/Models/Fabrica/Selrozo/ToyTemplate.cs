namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Spreadsheet templates of the Selrozo reports. Each member's name is the file name stored
    /// in TOY_ARQUIVO_TEMPLATE.NOME_ARQUIVO (looked up uppercased and trimmed) and the name of the
    /// generated file; ToyArquivoTemplateModulo lists these names as the valid templates.
    /// </summary>
    public enum ToyTemplate
    {
        Clientes_Agendados_PreOS,
        DIASESTOQUETAXAATENDIMENTO,
        EstoqueTaxaServico,
        ListaManutencao,
        PARAMETRIZACAO_TEMPO_DE_ENTREGA,
        PECAS_ESTOQUE_24_SEMANAS_TOPMOTOR,
        PlanilhaKaizen_ComDemandas,
        PlanilhaKaizen_SemDemandas,
        PlanilhaPecasEstoqueEstudoMatriz,
        PlanilhaPecasEstoqueEstudoMatrizAtualizada,
        PolEstoqueAnalitico,
        PolEstoqueSintetico,
        RelatorioGestaoAcessorios,
        RelatorioSugestao,
        SugestaoCompra,
        TOYOTAOFIC0730SISDIA,
        ToyFornecedorTempoEntrega,
        ToyTemplate_PlanilhaPecasEstoque24Semanas,
        ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Estoque,
        ToyTemplate_PlanilhaPecasEstoqueEstudoMatriz_Matriz,
        ToyTemplate_PlanilhaPecasEstoqueTaxaServico,
        toy_kpi_duotec
    }
}
