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

        /// <summary>
        /// The quote form of the parts counter (named usuario:, funcao:, pergunta:, usuarioAprovador: ...): asks the
        /// approval of the function for the service, with pergunta as the question and the parts and services totals
        /// as the value asked; mensagemDefault goes as the request's observation. Returns the approval module's
        /// message. The order data (isOrigemServico, origem, km, horas) has no column in the approval request.
        /// </summary>
        public static string VerificaFuncaoESituacaoAprovacao(int empresa,
                                                              int revenda,
                                                              long contato,
                                                              int usuario,
                                                              Enumeradores.Funcao funcao,
                                                              string pergunta,
                                                              bool isOrigemServico,
                                                              int? usuarioAprovador,
                                                              int origem,
                                                              char statusOrdem,
                                                              int km,
                                                              int horas,
                                                              decimal valorTotalPecas,
                                                              decimal valorTotalServico,
                                                              string mensagemDefault)
        {
            return VerificaFuncaoESituacaoAprovacao(empresa,
                                                    revenda,
                                                    contato,
                                                    usuario,
                                                    (int)funcao,
                                                    mensagemSolicitacaoAprovacao: pergunta,
                                                    solicitarAprovacao: true,
                                                    codigoAprovador: usuarioAprovador,
                                                    tipoOperacao: statusOrdem,
                                                    valorSolicitado: valorTotalPecas + valorTotalServico,
                                                    mensagemObservacao: mensagemDefault);
        }
    }
}
