/*
 * Describes order movements for a part. EncomendaItemModel is one movement line.
 * PecaEncomendaModel wraps a list of those lines between an opening balance and a closing balance.
 * Nothing here computes the balances or checks them against the lines.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class EncomendaItemModel
    {
        public string Transacao { get; set; }

        public DateTime Data { get; set; }

        public long NotaFiscal { get; set; }

        public string Serie { get; set; }

       
        public double Quantidade { get; set; }


       
        public double ValorUnitario { get; set; }

       
        public double ValorTotal { get; set; }

        public int CodigoCliente { get; set; }

       
        public string Nome { get; set; }
        
        /// <summary>
        /// Newtonsoft.Json neither writes nor reads this property, so it exists only on the server
        /// side of any JSON exchange.
        /// </summary>
        [JsonIgnore]
        public char? NfSimplesFatura { get; set; }
    }

    public class PecaEncomendaModel
    {
        public List<EncomendaItemModel> Encomendas { get; set; }

       
        public double SaldoInicial { get; set; }

       
        public double SaldoFinal { get; set; }
    }
}
