namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// VW Autoservice interfaces, as the module enables them and stamps their last send in
    /// VWB_PARAMETRO. The interface names the send methods use (IntegracaoNFeEntrada, CK3..CK7)
    /// share the value of the payload name the parameter update switches on (SERVICO: the XML/NFe
    /// column, VENDAS: CK3, PECAS: CK4, RESUMO_MENSAL: CK5, ORDENS_SERVICO: CK6, VEICULOS: CK7).
    /// </summary>
    public enum AutoserviceOperacoes
    {
        SERVICO = 1,
        VENDAS = 2,
        PECAS = 3,
        RESUMO_MENSAL = 4,
        ORDENS_SERVICO = 5,
        VEICULOS = 6,

        IntegracaoNFeEntrada = SERVICO,
        IntegracaoNFeSaidaCk3 = VENDAS,
        CK4 = PECAS,
        CK5 = RESUMO_MENSAL,
        CK6 = ORDENS_SERVICO,
        CK7 = VEICULOS
    }
}
