/*
 * Request and result shapes for searching atendimentos by company and store. AtendimentoRequest is
 * a filter whose criteria are all optional apart from the two codes marked [Required].
 * AtendimentoResult pairs one client number and chassis with a list of AtendimentoBase rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One row of a search result; Atendimento is an Int64 here, the same width as Contato in
    /// OfiAtendimento.
    /// </summary>
    public class AtendimentoBase
    {

        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }

        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }


        public Int64? Atendimento { get; set; }

        public int? NumeroOrdemServico { get; set; }

        public string Placa { get; set; }

        public int? CodigoVendedor { get; set; }

        public DateTime? DataContato { get; set; }

        public DateTime? DataAgendamento { get; set; }

        public string Chassi { get; set; }

        public int Cliente { get; set; }

    }

    /// <summary>
    /// Every criterion except the two codes is nullable, so a null criterion is simply not set.
    /// </summary>
    public class AtendimentoRequest 
    {

        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }

        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }


        public Int64? CodigoContato { get; set; }
        /// <summary>
        /// EnumSituacao is nested, so callers write AtendimentoRequest.EnumSituacao.
        /// </summary>
        public EnumSituacao? Situacao { get; set; }

        public int? NumeroOrcamento { get; set; }

        public int? CodigoCliente { get; set; }

        public string Chassi { get; set; }

        public int? NumeroOrdemServico { get; set; }

        public string Placa { get; set; }

        public int? CodigoVendedor { get; set; }

        public DateTime? DataContato { get; set; }

        public DateTime? DataAgendamento { get; set; }

        /// <summary>
        /// The values jump from 2 to 9, so casting any other integer yields a value with no named
        /// member.
        /// </summary>
        public enum EnumSituacao
        {
            Aberto = 1,
            Fechado =2,
            // ATENDE.SITUACAO 9, the value the visit filter reads for it.
            Cancelado = 9
        }
    }

    public class AtendimentoResult 
    {
        public int NroCliente { get; set; }


        public string NroChassi { get; set; }

        public List<AtendimentoBase> Atendimento { get; set; }
    }
}
