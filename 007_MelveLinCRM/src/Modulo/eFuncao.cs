namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Codes of the system functions (permissions) the CRM modules check through
    /// FuncoesGerais.PermissaoFuncao.
    /// </summary>
    public enum eFuncao
    {
        /// <summary>
        /// Sees the client's contact history of every company and branch, not only the current one.
        /// </summary>
        VisualizarHistorico = 159,
        /// <summary>
        /// Enables the button that deletes a follow-up (the same function ContatosInteressesModulo checks).
        /// </summary>
        BtnExcluirProvidencia = 662
    }
}
