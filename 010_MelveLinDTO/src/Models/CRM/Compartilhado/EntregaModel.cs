/*
 * Holds the same four entry fields as AtualizaEntregaModel without its keys, except that
 * DataEntregaVeiculo here is nullable.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class EntregaModel
    {
        public string Placa { get; set; }

        public int TipoEntrega { get; set; }

        public string Comentario { get; set; }

        public DateTime? DataEntregaVeiculo { get; set; }
    }
}
