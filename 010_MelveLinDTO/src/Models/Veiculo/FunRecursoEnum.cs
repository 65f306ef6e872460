namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Permission functions (GER_FUNCAO_USUARIO.FUNCAO) of the resources of the order change screen
    /// (VeiPedidoModulo.InicializarTelaPedido).
    /// </summary>
    public enum FunRecursoEnum
    {
        // codes made out: no file shows them; set to the database's values
        VisualizacaoDadosRevendaOrigemTelaAlteraçãoPedido = 2001,
        AlteraçãoDadosRevendaOrigemTelaAlteraçãoPedido = 2002,
        PermissaoAcessoAbaInformacoesReservaTelaAlteraçãoPedido = 2003,
        PermissaoAcessoBotaoCancelarReservaTelaAlteraçãoPedido = 2004,
        PermissaoAcessoDataFimReservaTelaAlteraçãoPedido = 2005
    }
}
