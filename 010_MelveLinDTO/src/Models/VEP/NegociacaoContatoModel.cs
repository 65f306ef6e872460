/*
 * Pairs a contact id with its contact date.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class NegociacaoContatoModel
    {
        public DateTime DataContato { get; set; }
        public long Contato { get; set; }
    }
}
