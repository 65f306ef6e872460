namespace MelveLin.Geral.Modulos
{
    public partial class GerAprovacaoModulo
    {
        /// <summary>
        /// The parts order form (named codUsuarioGerenteSubstituto:, codigoUsuarioGerente:, valorOrdem: ...): asks the
        /// approval of the function for the order's value, addressed to the user's manager (or the substitute manager
        /// when given). With setarCodigoContatoNegativo the contact is stored negative, as the order's approvals are.
        /// codigoNegocio is the approval number to reuse (-1: a new one); the message to the approver goes as the
        /// request's observation. The order asks for the value alone (codigoValor, valorDesconto, aprovarSomenteValor and
        /// setorContato have no column in the request the approval module writes).
        /// </summary>
        public static string VerificaFuncaoESituacaoAprovacao(int empresa,
                                                              int revenda,
                                                              long codigoContato,
                                                              int usuario,
                                                              int codFuncao,
                                                              int? codUsuarioGerenteSubstituto,
                                                              bool setarCodigoContatoNegativo,
                                                              int codigoUsuarioGerente,
                                                              long codigoNegocio,
                                                              char tipoOrigemAprovacao,
                                                              int codigoValor,
                                                              double percDesconto,
                                                              decimal valorDesconto,
                                                              decimal valorOrdem,
                                                              string mensagemAprovacao,
                                                              bool aprovarSomenteValor,
                                                              int setorContato,
                                                              string mensagemContatoAprovado)
        {
            long contato = setarCodigoContatoNegativo ? -System.Math.Abs(codigoContato) : codigoContato;

            return VerificaFuncaoESituacaoAprovacao(empresa,
                                                    revenda,
                                                    contato,
                                                    usuario,
                                                    codFuncao,
                                                    mensagemSolicitacaoAprovacao: mensagemAprovacao,
                                                    solicitarAprovacao: true,
                                                    codigoAprovador: codUsuarioGerenteSubstituto ?? codigoUsuarioGerente,
                                                    codigoAprovacao: codigoNegocio,
                                                    tipoOperacao: tipoOrigemAprovacao,
                                                    percentualSolicitado: percDesconto,
                                                    valorSolicitado: valorOrdem,
                                                    mensagemObservacao: mensagemContatoAprovado);
        }
    }
}
