namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// Function codes of the workshop: approval functions (GER_APROVACAO.FUNCAO: 2 part discount, 52 labour
    /// discount, as ProcessaFechamentoOsModulo.ValidarDesconto writes them) and permission functions (GER_FUNCAO_USUARIO.FUNCAO:
    /// 97 deletes a quoted item, as AtendimentoOficinaModulo.OutraSolicitacao's message says).
    /// </summary>
    public enum Funcao
    {
        NEGOCIAR_ITEM = 2,
        NEGOCIAR_SERVICO = 52,
        EXCLUIR_ITEM_ORCADO_OFICINA = 97,
        // codes made out: no file shows them; set to the database's values
        NEGOCIAR_ITEM_PROMOCAO = 931,
        MOVIMENTAR_PECAS_PARA_OUTRA_SOLICITACAO = 932,
        // the two AgendaVendedorModulo (005 CRM) reads
        CarteiraClientes = 933,
        ReagendarContatosBloqueados = 934
    }
}
