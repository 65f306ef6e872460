namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Permission function codes (GER_USUARIO functions) checked through FuncoesGerais.PermissaoFuncao.
    /// </summary>
    public enum Funcoes
    {
        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// Opens the customer history (MostraMovFiscal).
        /// </summary>
        OFI_HISTORICO_CLIENTE = 9101,
        /// <summary>
        /// Sees the customer history of every salesperson's department, not only the user's own.
        /// </summary>
        OFI_REL_HCT_VEN_CONS_TODOS = 9102,
        /// <summary>
        /// Gives a discount on a parts item (function 2, the one PecConsultaAtendimentoBalcaoModulo asks for a
        /// discount request of type 2).
        /// </summary>
        DESCONTO_ITEM = 2,
        // code made out: no file shows it; set to the database's value
        /// <summary>
        /// Overrides the unit value of a new item in the parts selection.
        /// </summary>
        OVERRIDE_VALOR_NOVO_ITEM = 9215,
        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// Changes the registration data of parts items in bulk (the manufacturer's item update).
        /// </summary>
        ALTERAR_REGISTRO_PECAS = 9240,
        /// <summary>
        /// Changes the entry and exit tax codes of parts items in bulk.
        /// </summary>
        ALTERA_TRIBUTACAO_REGISTROS_PECAS = 9241
    }
}
