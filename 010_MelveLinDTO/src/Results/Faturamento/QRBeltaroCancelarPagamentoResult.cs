/*
 * Maps a QRBeltaro cancellation response: a success flag, a message and a CancelData refund
 * record. No constructor creates data, so it stays null when absent. Here date_time is parsed to
 * DateTime, while other QRBeltaro models keep it as a string.
 */
using System;

namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroCancelarPagamentoResult
    {
        public bool success { get; set; } 
        public string message { get; set; }
        public CancelData data { get; set; } 
    }

    public class CancelData
    {
        public string refund_id { get; set; }
        public decimal value { get; set; } 
        public DateTime date_time { get; set; }
        public int refund_status_code { get; set; }
        public string cancel_numberext { get; set; } 
        public bool financial_transaction { get; set; }
        public string api_version { get; set; } 
        public string refund_status { get; set; } 
    }
}
