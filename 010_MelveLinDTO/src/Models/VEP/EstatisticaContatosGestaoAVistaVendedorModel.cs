/*
 * One contact statistic row: a count, the contact id, its date and the client's name.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class EstatisticaContatosGestaoAVistaVendedorModel
    {
        public int QuantidadeContatos { get; set; }
        public long Contato { get; set; }
        public DateTime DataContato { get; set; }
        public string NomeCliente { get; set; }
    }
}
