/*
 * Carries one update request as flat settable properties with no validation, keyed by Usuario,
 * Contato, Ficha, Empresa and Revenda; DataEntregaVeiculo is non-nullable, so an omitted value
 * binds as DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaEntregaModel
    {
        public int Usuario { get; set; }

        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }

        public string Placa { get; set; }

        public int TipoEntrega { get; set; }

        public string Comentario { get; set; }

        public DateTime DataEntregaVeiculo { get; set; }

    }
}
