/*
 * Request that sends a batch of DistribuicaoContatosResponse rows in Contatos together with
 * routing options. These are optional numeric codes, selection strings, scheduling dates and four
 * nullable enum-typed choices. Required on CodigoEmpresa and CodigoRevenda accepts any int.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class EncaminharContatoRequest
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }
        public int? Departamento { get; set; }

        public int? FormaContato { get; set; }

        public int? TipoContato { get; set; }

        public int? SubTipoContato { get; set; }

        public int? OrigemTrafego { get; set; }

        public int? Campanha { get; set; }

        public string DescricaoSemCampanha { get; set; }

        public string SelecionadosSelRegVendedor { get; set; }

        public string SelecionadosSelRegDepto { get; set; }

        /// <summary>
        /// DataPrimeiroContato is not nullable, so an omitted value becomes DateTime.MinValue
        /// instead of null.
        /// </summary>
        public DateTime DataPrimeiroContato { get; set; }

        public DateTime? MesAnoAgendamento { get; set; }

        public bool EncaminharContatoUltimoUsuario { get; set; }

        public TipoSelecao? TipoSelecao { get; set; }

        public OrigemEmpresaRevenda? OrigemEmpresaRevenda { get; set; }

        public PrioridadeEncaminhamento? PrioridadeEncaminhamento { get; set; }

        public Funcao? Funcao { get; set; }

        public bool? ConsistirDeptoInformado { get; set; }

        /// <summary>
        /// Contatos has no initializer, so it stays null until assigned.
        /// </summary>
        public List<DistribuicaoContatosResponse> Contatos { get; set; }
    }
}
