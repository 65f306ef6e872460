using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using System;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// The QR Beltaro gateway as an online payment method (items of Tipo/Subtipo 'Q'): creates,
    /// queries and cancels the payment of a FAT_PAGTO_QRLINX_ITEM through QRBeltaroModulo, in the
    /// environment of the item's dealer (GER_REVENDA.AMBIENTE_QRLINX).
    /// </summary>
    public class QRBeltaroPagamentoOnline : IMeioPagamentoOnline
    {
        private readonly QRBeltaroModulo _qrBeltaro = new QRBeltaroModulo();
        private readonly FatCadastroPdvModulo _cadastroPdv = new FatCadastroPdvModulo();

        public PagamentoQRBeltaroInfo CriaPagamento(PagamentoQRBeltaroModel pagamento)
        {
            var item = pagamento.Item;
            var valor = (double)item.Valor;

            var modelo = new QRBeltaroCriarPagamentoModel
            {
                order_numberext = NumeroExterno(item),
                pos_id = item.PosId,
                amount = valor,
                subtotal = valor
            };
            modelo.payments.Add(new QRBeltaroPagamentoModel { value = valor });

            var retorno = _qrBeltaro.CriaPagamento(modelo, Ambiente(item));
            var dados = retorno.data ?? new QRBeltaroPagamentoResultDataModel();

            return new PagamentoQRBeltaroInfo
            {
                Identificador = dados.payment_id,
                IdTransacao = dados.order_id,
                QRCode = dados.qrcode,
                QRLink = dados.qrlink,
                UrlPagamento = dados.wallets?.FirstOrDefault(w => !string.IsNullOrEmpty(w.payment_link))?.payment_link,
                MetodoPagamento = dados.payment_status?.wallets?.name,
                Status = Situacao(dados.payment_status?.id ?? 0, SituacaoPagamentoQRBeltaro.Criado),
                MensagemRetorno = retorno.message
            };
        }

        public PagamentoQRBeltaroInfo ConsultaPagamento(PagamentoQRBeltaroItem item)
        {
            var retorno = _qrBeltaro.ConsultaSituacao(item.Identificador, Ambiente(item));
            var dados = retorno.data ?? new QRBeltaroConsultaSituacaoPagamentoDataModel();

            // What the status query does not carry (QR code, payment URL, receipt) stays as stored.
            return new PagamentoQRBeltaroInfo
            {
                Identificador = item.Identificador,
                IdTransacao = string.IsNullOrEmpty(dados.transaction_id) ? item.IdTransacao : dados.transaction_id,
                QRCode = item.QRCode,
                QRLink = item.QRLink,
                UrlPagamento = item.UrlPagamento,
                Comprovante = item.Comprovante,
                MetodoPagamento = string.IsNullOrEmpty(dados.payment_method) ? item.MetodoPagamento : dados.payment_method,
                Status = Situacao(dados.payment_status?.id ?? 0, item.Status),
                MensagemRetorno = retorno.message
            };
        }

        public void CancelaPagamento(PagamentoQRBeltaroItem item)
        {
            var modelo = new QRBeltaroCancelarPagamentoModel
            {
                payment_id = item.Identificador,
                pos_id = item.PosId,
                value = item.Valor,
                cancel_numberext = NumeroExterno(item),
                reason_message = "Pagamento cancelado"
            };

            _qrBeltaro.CancelaPagamento(modelo, Ambiente(item));
        }

        private int Ambiente(PagamentoQRBeltaroItem item)
        {
            return _cadastroPdv.BuscaAmbienteRevenda(item.Empresa, item.Revenda);
        }

        /// <summary>
        /// The item's key as the order number the gateway keeps: empresa-revenda-contato-sequencia.
        /// </summary>
        private static string NumeroExterno(PagamentoQRBeltaroItem item)
        {
            return $"{item.Empresa}-{item.Revenda}-{item.Contato}-{item.Sequencia}";
        }

        /// <summary>
        /// The gateway's payment_status.id uses the codes of SituacaoPagamentoQRBeltaro; Liquidado
        /// (5) is only set here once the payment is booked, so it and unknown codes keep the
        /// current status.
        /// </summary>
        private static SituacaoPagamentoQRBeltaro Situacao(int id, SituacaoPagamentoQRBeltaro atual)
        {
            if (id == (int)SituacaoPagamentoQRBeltaro.Liquidado || !Enum.IsDefined(typeof(SituacaoPagamentoQRBeltaro), id))
                return atual;

            return (SituacaoPagamentoQRBeltaro)id;
        }
    }
}
