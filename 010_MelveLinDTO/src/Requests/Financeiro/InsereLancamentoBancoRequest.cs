/*
 * Holds the data for a bank entry: company, revenda, type, amounts, bank, group, transaction,
 * dates and user. Only Banco is nullable; every other numeric or date field defaults to 0 or
 * default(DateTime) when absent.
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class InsereLancamentoBancoRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        
        public string HistoricoTitulo { get; set; }
        
        /// <summary>
        /// Becomes "CP" unless the caller sets another Tipo.
        /// </summary>
        public string Tipo { get; set; } = "CP";
        
        public Decimal Valor { get; set; }
        
        public int? Banco { get; set; }
        
        public int Grupo { get; set; }
        
        public int Transacao { get; set; }
        
        /// <summary>
        /// These decimal components are separate from Valor and default to 0 when not supplied.
        /// </summary>
        public Decimal ValHoldBack { get; set; }

        public Decimal ValFloorPlan { get; set; }
     
        public Decimal Bonus { get; set; }
     
        public Decimal Contribuicao { get; set; }
        
        public DateTime DataCredito { get; set; }

        public DateTime LancamentoData { get; set; }

        public int iLcRevenda { get; set; }
    
        public int Usuario { get; set; }
    }
}
