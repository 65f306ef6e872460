/*
 * Plain carrier of Empresa, Revenda, Usuario, a date and a SelBancos string; no validation
 * attributes apply.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro.Compartilhado
{
    public class FinBancoDataFechamento
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime Data { get; set; }
        public string SelBancos { get; set; }
    }
}
