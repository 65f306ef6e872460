/*
 * Paged part line for a service call, adding catalogue data, a linked stock transfer and a
 * purchase status to the extended part line. CorStatus and MensagemStatus give the linked transfer
 * priority: when ItemTransferencia is set they repeat the Status and invoice logic of
 * DadosTransferenciaSimplificadaModel.Cor and Mensagem, and only without it do they read
 * StatusProvidencia. When neither is present, or a code has no case, the colour is the enum
 * default and the message is empty.
 */
using MelveLin.DTO.Models.Tordavo;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPecasItemPaginado : ManutencaoAtendimentoPecasItemAutoshop
    {
        public string UtilizacaoItem { get; set; }
        public string TordavoIdProduto { get; set; }
        /// <summary>
        /// Worked out again on each read from TordavoIdProduto and stock on hand.
        /// </summary>
        public EnumSemaforoTordavo SemaforoCatalogo => SemaforoTordavo.SelecionaSemaforoTordavo(TordavoIdProduto, QuantidadeDisponivelEstoque);
        public TordavoProdutoCesta ProdutoTordavo { get; set; }
        /// <summary>
        /// When set, this alone decides CorStatus and MensagemStatus, and StatusProvidencia is
        /// ignored.
        /// </summary>
        public DadosTransferenciaSimplificadaModel ItemTransferencia { get; set; }
        /// <summary>
        /// Purchase status read only when no transfer is linked; codes '0' to '9' each have a case.
        /// </summary>
        public char? StatusProvidencia { get; set; }
        /// <summary>
        /// A transfer is checked first, so an item with both a transfer and a StatusProvidencia is
        /// coloured by the transfer alone.
        /// </summary>
        public CorItemCestaAtendimento CorStatus
        {
            get
            {
                if (ItemTransferencia != null)
                {
                    // Same mapping as DadosTransferenciaSimplificadaModel.Cor; a transfer with
                    // Status '4' or an unknown code does not fall back to StatusProvidencia but
                    // reaches the default colour.
                    switch (ItemTransferencia.Status)
                    {
                        case '0':
                            return CorItemCestaAtendimento.Pendente;
                        case '1':
                        case '2':
                            if (ItemTransferencia.NfEntradaEfetivada)
                            {
                                return CorItemCestaAtendimento.Entregue;
                            }
                            else if (ItemTransferencia.NfTransferenciaEmitida)
                            {
                                return CorItemCestaAtendimento.Enviado;
                            }
                            else
                            {
                                // With neither invoice, a full attendance ('1') still shows
                                // pending and a partial one ('2') shows partially attended.
                                if (ItemTransferencia.Status == '1')
                                {
                                    return CorItemCestaAtendimento.Pendente;
                                }
                                else
                                {
                                    return CorItemCestaAtendimento.AtendidoParcialmente;
                                }
                            }
                        case '3':
                            return CorItemCestaAtendimento.Recusado;
                    }
                }
                else if (StatusProvidencia != null)
                {
                    // Codes '1' to '3' share Enviado and '4', '5', '7' share Entregue, while '6'
                    // alone is partial and '8', '9' are refused.
                    switch (StatusProvidencia)
                    {
                        case '0':
                            return CorItemCestaAtendimento.Pendente;
                        case '1':
                        case '2':
                        case '3':
                            return CorItemCestaAtendimento.Enviado;
                        case '4':
                        case '5':
                        case '7':
                            return CorItemCestaAtendimento.Entregue;
                        case '6':
                            return CorItemCestaAtendimento.AtendidoParcialmente;
                        case '8':
                        case '9':
                            return CorItemCestaAtendimento.Recusado;
                    }
                }


                // Reached with no transfer and a null StatusProvidencia, or with a code that no
                // case covers.
                return default(CorItemCestaAtendimento);
            }
        }
        /// <summary>
        /// Text that follows CorStatus branch for branch, using the transfer's quantities when
        /// linked and this line's Quantidade otherwise.
        /// </summary>
        public string MensagemStatus
        {
            get
            {
                if (ItemTransferencia != null)
                {
                    switch (ItemTransferencia.Status)
                    {
                        case '0':
                            return $"{ItemTransferencia.QtdPedido} Itens pendentes de transferência";
                        case '1':
                        case '2':
                            if (ItemTransferencia.NfEntradaEfetivada)
                            {
                                return $"{ItemTransferencia.QtdTransf}/{ItemTransferencia.QtdPedido} Itens entregues pelo fornecedor";
                            }
                            else if (ItemTransferencia.NfTransferenciaEmitida)
                            {
                                return $"{ItemTransferencia.QtdTransf}/{ItemTransferencia.QtdPedido} Itens enviado pelo fornecedor";
                            }
                            else
                            {
                                if (ItemTransferencia.Status == '1')
                                {
                                    return $"{ItemTransferencia.QtdTransf}/{ItemTransferencia.QtdPedido} Itens pendentes de transferência";
                                }
                                else
                                {
                                    return $"{ItemTransferencia.QtdTransf}/{ItemTransferencia.QtdPedido} Itens atendidos parcialmente";
                                }
                            }
                        case '3':
                            return "Transferência recusada";
                    }
                }
                else if (StatusProvidencia != null)
                {
                    switch (StatusProvidencia)
                    {
                        case '0':
                            // Quantidade is a double, so interpolation formats it with the current
                            // culture, for example 1.5 or 1,5.
                            return $"{Quantidade} Itens pendentes de compra";
                        case '1':
                        case '2':
                        case '3':
                            return $"{Quantidade} Itens requisitados";
                        case '4':
                        case '5':
                        case '7':
                            return $"{Quantidade} Itens recebidos";
                        case '6':
                            // Prints Quantidade before QtdAlocada: Quantidade 4 and QtdAlocada 2
                            // read "4/2 Itens recebidos parcialmente".
                            return $"{Quantidade}/{QtdAlocada} Itens recebidos parcialmente";
                        case '8':
                        case '9':
                            return $"{Quantidade} Itens cancelados";
                    }
                }


                // The same fall-through cases as CorStatus give an empty string.
                return "";
            }

        }

    }
}
