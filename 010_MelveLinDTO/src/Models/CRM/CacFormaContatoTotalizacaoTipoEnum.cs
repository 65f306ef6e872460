namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Explicit values 1 to 4. Adding a member must not reuse a number.
    /// </summary>
    public enum CacFormaContatoTotalizacaoTipoEnum
    {
        ContatosEmDia = 1,
        ContatosAtrasados = 2,
        VendasPerdidas = 3,
        VendasRealizadas = 4,
        /// <summary>
        /// The names CacFormaContatoModulo reads: open and late contacts, won and lost sales.
        /// </summary>
        CLIENTES_EM_ABERTO = ContatosEmDia,
        CLIENTES_ATRASADOS = ContatosAtrasados,
        PERDA = VendasPerdidas,
        VENDAS = VendasRealizadas
    }
}
