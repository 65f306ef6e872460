/*
 * Describes one stock transfer request between branches and turns its single-character Status into
 * a label, a colour, a progress message, a permission flag and a confirmation prompt. Each derived
 * property switches on Status and is recomputed on every read. Cor and Mensagem use the same
 * branch order: for codes '1' and '2', an effected entry invoice is checked before an issued
 * transfer invoice, and only when neither is set do the two codes differ. The pending amount is
 * ordered quantity minus transferred quantity.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class DadosTransferenciaSimplificadaModel
    {
        /// <summary>
        /// Row identifier of the transfer request.
        /// </summary>
        public int Id { get; set; }
        public int EmpresaTransf { get; set; }
        public int RevendaTransf { get; set; }
        public int ItemEstoque { get; set; }
        public decimal QtdPedido { get; set; }
        public decimal QtdTransf { get; set; }
        /// <summary>
        /// Computed on each read: 10 ordered and 4 transferred gives 6 pending, the figure quoted
        /// in the partial-attendance prompt.
        /// </summary>
        public decimal QtdPendemte => QtdPedido - QtdTransf;
        /// <summary>
        /// Single-character code: '0' requested, '1' attended, '2' partially attended, '3'
        /// rejected, '4' cancelled, going by StatusDescricao.
        /// </summary>
        public char Status { get; set; }
        /// <summary>
        /// When true, and the entry invoice is not yet effected, Cor and Mensagem report the item
        /// as sent.
        /// </summary>
        public bool NfTransferenciaEmitida { get; set; }
        /// <summary>
        /// Checked before NfTransferenciaEmitida, so when both are true the item reads as
        /// delivered.
        /// </summary>
        public bool NfEntradaEfetivada { get; set; }
        public string NomeFantasiaTransf { get; set; }
        /// <summary>
        /// Maps codes '0' to '4' to fixed Portuguese labels; any other character, including the
        /// default '\0', yields an empty string.
        /// </summary>
        public string StatusDescricao
        {
            get
            {
                switch (Status)
                {
                    case '0':
                        return "Pedido Solicitado";
                    case '1':
                        return "Pedido Atendido";
                    case '2':
                        return "Pedido Atendido Parcialmente";
                    case '3':
                        return "Pedido Rejeitado";
                    case '4':
                        return "Pedido Cancelado";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Colour for the item: '0' pending, '3' refused, and for '1' or '2' the invoice flags
        /// decide; for example Status '2' with only the transfer invoice issued gives Enviado.
        /// </summary>
        public CorItemCestaAtendimento Cor
        {
            get
            {
                switch (Status)
                {
                    case '0':
                        return CorItemCestaAtendimento.Pendente;
                    case '1':
                    case '2':
                        if (NfEntradaEfetivada)
                        {
                            return CorItemCestaAtendimento.Entregue;
                        }
                        else if (NfTransferenciaEmitida)
                        {
                            return CorItemCestaAtendimento.Enviado;
                        }
                        else
                        {
                            // With no invoice yet, a fully attended request is still shown as
                            // pending, while a partial one gets its own colour.
                            if (Status == '1')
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
                // Status '4' and unrecognised codes fall through to the enum's default value.
                return default(CorItemCestaAtendimento);
            }
        }
        /// <summary>
        /// Progress text following Cor branch for branch; Status '2' with only the transfer invoice
        /// issued and 3 of 5 transferred reads "3/5 Itens enviado pelo fornecedor".
        /// </summary>
        public string Mensagem
        {
            get
            {
                switch (Status)
                {
                    case '0':
                        // Only the ordered quantity is shown here, without the transferred amount.
                        return $"{QtdPedido} Itens pendentes de transferência";
                    case '1':
                    case '2':
                        if (NfEntradaEfetivada)
                        {
                            return $"{QtdTransf}/{QtdPedido} Itens entregues pelo fornecedor";
                        }
                        else if (NfTransferenciaEmitida)
                        {
                            return $"{QtdTransf}/{QtdPedido} Itens enviado pelo fornecedor";
                        }
                        else
                        {
                            if (Status == '1')
                            {
                                return $"{QtdTransf}/{QtdPedido} Itens pendentes de transferência";
                            }
                            else
                            {
                                return $"{QtdTransf}/{QtdPedido} Itens atendidos parcialmente";
                            }
                        }
                    case '3':
                        return "Transferência recusada";

                }
                // Status '4' and unrecognised codes produce an empty message.
                return "";
            }
        }
        /// <summary>
        /// True for codes '0', '2' and '3'; '1', '4' and any unknown code block a new transfer.
        /// </summary>
        public bool PodeRealizarNovaTransferencia
        {
            get
            {
                switch (Status)
                {
                    case '0':
                    case '2':
                    case '3':
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Prompt text exists for the same three codes that PodeRealizarNovaTransferencia allows,
        /// so callers can pair the two; every other code gives an empty string.
        /// </summary>
        public string MensagemRealizarNovaTransferencia
        {
            get
            {
                switch (Status)
                {
                    case '0':
                        return $"Existem quantidades já solicitadas para {NomeFantasiaTransf} com {QtdPedido} pendentes de transferência, deseja cancelar e/ou efetuar nova transferência?";
                    case '2':
                        // Shows QtdPendemte as the pending amount.
                        return $"A {NomeFantasiaTransf} atendeu o solicitação de transferência parcialmente, exitem {QtdPendemte} pendentes de transferência, deseja cancelar a quantidade pendente ou solicitar nova transferência?";
                    case '3':
                        // Concatenation rather than interpolation; a null NomeFantasiaTransf
                        // becomes an empty string in both forms.
                        return "A " + NomeFantasiaTransf + " rejeitou a solicitação de transferência deseja efetuar nova transferência?";

                }
                return "";
            }
        }
    }
}
