namespace MelveLin.Geral.Modulos
{
    public partial class GerAprovacaoModulo
    {
        /// <summary>
        /// The workshop form (named descrObs_:, obsZerar_:, cliente_:, situacao_: ...): registers the request for
        /// approval of the function, with complemento_ as the text of the request and descrObs_ as its observation;
        /// situacao_ is the approval number to reuse (-1: a new one) and tipo the origin of the approval. The value
        /// asked is the item's value or, when given, the total asked. obsZerar_, cliente_, valorTotalOS_ and
        /// totalItem_ have no column in the request the approval module writes.
        /// </summary>
        public static string VerificaFuncaoESituacaoAprovacao(int empresa,
                                                              int revenda,
                                                              long contato,
                                                              int usuario,
                                                              int funcao,
                                                              string descrObs_,
                                                              bool obsZerar_,
                                                              int cliente_,
                                                              long situacao_,
                                                              char tipo,
                                                              double valorPeca_,
                                                              double valorTotalOS_,
                                                              double totalSolicitado_,
                                                              double totalItem_,
                                                              string complemento_)
        {
            return VerificaFuncaoESituacaoAprovacao(empresa,
                                                    revenda,
                                                    contato,
                                                    usuario,
                                                    funcao,
                                                    mensagemSolicitacaoAprovacao: complemento_,
                                                    solicitarAprovacao: true,
                                                    codigoAprovacao: situacao_,
                                                    tipoOperacao: tipo,
                                                    valorSolicitado: (decimal)(totalSolicitado_ > 0 ? totalSolicitado_ : valorPeca_),
                                                    mensagemObservacao: descrObs_ ?? "");
        }
    }
}
